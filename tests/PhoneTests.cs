/*
 * Drives the game's phone-facing code and its voice chat inside the test host. Java calls are
 * recorded in AndroidJavaObject.Calls and answered by handlers that Java installs, and answers
 * come back the way the phone sends them, as messages to named GameObjects through Send. The
 * constructor points the WeChat info file into the test folder, instantiates the LuaManager prefab
 * and subscribes one listener per watched MessageCenter event, and Dispose removes those same
 * listeners and zeroes the room and battle ids. Tests read posted events through Flush, which
 * pumps MessageCenter first. The two voice tests share the ChatMgr Lua script, whose recorded
 * callbacks Result reads back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using LuaInterface;
using StandIn;
using UnityEngine;
using Xunit;
using YunvaIM;
using Object = UnityEngine.Object;

// The phone side and voice chat: the host plays the game's Java activity through
// AndroidJavaObject.Handlers, answering as UnitySendMessage does with GameObject.Find(..).SendMessage.
public class PhoneTests : HostTest
{
    /// <summary>
    /// Each entry is the event name, a space, then the event data, so an event posted with no data
    /// reads "ReceiveAllId ".
    /// </summary>
    readonly List<string> events = new List<string>();
    /// <summary>
    /// Kept so Dispose can remove exactly the delegates the constructor added.
    /// </summary>
    readonly Dictionary<string, EventCallbeck> listeners = new Dictionary<string, EventCallbeck>();

    public PhoneTests()
    {
        LocalSaveUtil.wxInfoSavePath = dir + "/persistent/wxinfo";
        Object.Instantiate(Resources.Load("LuaManager"));
        foreach (string name in new[] { "ShowLoginLockEvent", "loginPlatformSuccess", "ShareSuccessCallBack", "LocationInfoBack", "ReceiveAllId" })
        {
            // Each listener captures its own n, so it prefixes entries with the event it was
            // registered for.
            string n = name;
            listeners[n] = d => events.Add(n + " " + d);
            MessageCenter.GetInstance().AddEventListener(n, listeners[n]);
        }
    }

    public override void Dispose()
    {
        foreach (var l in listeners)
        {
            MessageCenter.GetInstance().RemoveEventListener(l.Key, l.Value);
        }
        // These statics are set by the ReceiveAllId test; zeroing them keeps the values out of
        // later tests.
        LoginObject.roomId = LoginObject.battleId = 0;
        base.Dispose();
    }

    /// <summary>
    /// Returns the live list, not a copy, so entries accumulate across calls within one test.
    /// </summary>
    List<string> Flush()
    {
        MessageCenter.GetInstance().UpdateMessage();
        return events;
    }

    static void Lua(string code)
    {
        LuaManager.DoString(code);
    }

    // The arguments of the last call of that Java method, or null.
    static object[] Called(string method)
    {
        // When no call matches, LastOrDefault gives the default pair, whose Value is null; when a
        // method was called more than once, the newest arguments win.
        return AndroidJavaObject.Calls.LastOrDefault(c => c.Key == method).Value;
    }

    static void Java(string method, Func<object[], object> handler)
    {
        // A later handler for the same method replaces the earlier one, and the handler's return
        // value is what the caller gets, as GetWxInfo's "12,34" shows below.
        AndroidJavaObject.Handlers[method] = handler;
    }

    static void Send(string obj, string method, string arg)
    {
        // GameObject.Find matches by name among active objects, so the receiver must exist and be
        // active.
        GameObject.Find(obj).SendMessage(method, arg);
    }

    [Fact]
    public void ShareManagerLogsInSharesAndAnswersTheJavaSide()
    {
        // The platform URL is served only while the login runs; the sharing steps after this block
        // make no HTTP request.
        using (HttpStandIn http = new HttpStandIn(dir))
        {
            LoginObject.platUrl = http.Url("platform");
            new GameObject("SDKManager").AddComponent<SDKManager>();
            new GameObject("ShareManager").AddComponent<ShareManager>();
            Lua("function SetShareManagerInstance(s) Share = s end");
            // The Login handler answers synchronously, sending the token, openid and refresh token
            // to SDKManager as the phone would.
            Java("Login", a => { Send("SDKManager", "ReveiceMessage", "tok,openid1,refresh"); return null; });
            Java("GetWxInfo", a => "12,34");
            // One frame lets the new components run their start-up before Lua calls through Share.
            Host.Frame();

            // WeChat login: the Java side's answer reaches SDKManager, which saves it and posts the login.
            Lua("Share:WXLogin()");
            Assert.True(Host.Run(() => Flush().Contains("loginPlatformSuccess "), 10));
            Assert.Contains("ShowLoginLockEvent ", events);
            // WxInfoExit reads the saved info back, and it ends with the openid and refresh token
            // from the Login answer.
            Assert.EndsWith(",openid1,refresh", LocalSaveUtil.WxInfoExit());
            SDKManager.instance.CheckWXInfoIsExist();
            // CheckWXInfoIsExist passes the three saved parts, in saved order, to CheckTokeCanUse.
            Assert.Equal(new object[] { "tok", "openid1", "refresh" }, Called("CheckTokeCanUse"));
        }

        // GetRoomIdBattleId returns the GetWxInfo handler's "12,34", and DeleteWxInfo resets the
        // saved info to "0,0,0".
        Lua(@"Share:WXShareUrl(1, 'http://h/r?id=5', 'Room 5', 'Join')
Share:ShowTips('hi')
Share:WXSharePicture(0)
RoomIds = Share:GetRoomIdBattleId()
Share:DeleteWxInfo()
assert(RoomIds == '12,34', RoomIds)");
        Assert.Equal(new object[] { 1, "http://h/r?id=5", "Room 5", "Join" }, Called("ShareUrl"));
        Assert.Equal(new object[] { "hi" }, Called("ShowTips"));
        Assert.Equal("0,0,0", LocalSaveUtil.WxInfoExit());

        // The screen is captured at the end of the frame: a JPEG of the screen's size.
        Assert.Null(Called("SharePicture"));
        // Before this frame the capture has not yet run, which is why SharePicture was still
        // uncalled.
        Host.Frame();
        object[] pic = Called("SharePicture");
        // The SharePicture arguments are the share type, the JPEG bytes and the byte count.
        byte[] jpg = (byte[])pic[1];
        using (Bitmap image = new Bitmap(new MemoryStream(jpg)))
        {
            Assert.Equal(new object[] { 0, jpg.Length, Screen.width, Screen.height }, new object[] { pic[0], pic[2], image.Width, image.Height });
        }

        // Java's callbacks: a share result, and the Apple button answer to the login panel.
        Send("ShareManager", "ShareCallBack", "0");
        Assert.Contains("ShareSuccessCallBack ", Flush());
        // LoginManager loads this module; ShowAppleButton keeps its argument in the global Apple
        // so Lua can assert it.
        File.WriteAllText(scripts + "/LoginSDKPanel.lua", @"LoginSDKPanel = {}
function LoginSDKPanel.InitComponent() end
function LoginSDKPanel.OnEnable() end
function LoginSDKPanel.Start() end
function LoginSDKPanel.ShowAppleButton(s) Apple = s end");
        new GameObject("LoginManager").AddComponent<LoginManager>();
        // Two frames let LoginManager start up and load the panel module before the Apple answer
        // is sent.
        Host.Frame();
        Host.Frame();
        Send("ShareManager", "reciveAppleButton", "1");
        Lua("assert(Apple == '1')");
    }

    [Fact]
    public void PhoneStateClipboardLocationAndExitPerPlatform()
    {
        new GameObject("SDKManager").AddComponent<SDKManager>();
        new GameObject("UI Root").AddComponent<UIRoot>();
        new GameObject("ExitListener").AddComponent<ExitListener>();

        // Editor: no phone; the location request answers with the error reply at once.
        Lua("assert(PhoneUtil.GetPhoneState() == 'pc|100')");
        CustomSDKManager.GetLocationInfoByTencentLBS();
        // Escape on the editor platform opens no exit panel.
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        Assert.Contains("LocationInfoBack {\"error\":\"404\"}", Flush());
        Assert.Null(GameObject.Find("ExitPanel(Clone)"));
        Assert.Empty(AndroidJavaObject.Calls);

        // From here calls go through the Java handlers; carrier reachability gives the '4G'
        // prefix, and the handler's "87" follows the bar.
        Application.platform = RuntimePlatform.Android;
        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        string clip = null;
        Java("GetPhoneState", a => "87");
        // The copy handler stores the text in clip and the get handler returns it, so a copy can
        // be read back.
        Java("copyTextToClipboard", a => clip = (string)a[0]);
        Java("getTextFromClipboard", a => clip);
        // The location handler answers synchronously through SDKManager, which posts
        // LocationInfoBack.
        Java("getLocationByTencentLBS", a => { Send("SDKManager", "ReceiveLocationInfoBack", "{\"lat\":30.5}"); return null; });
        Lua(@"assert(PhoneUtil.GetPhoneState() == '4G|87')
PhoneUtil.CallToKeFu('vip', 'Bob')
CustomSDKManager.GetLocationInfoByTencentLBS()");
        ClipboardManager.CopyToClipboard("room 123456");
        Assert.Equal("room 123456", clip);
        // CopyToClipboard also reads the clipboard back through getTextFromClipboard.
        Assert.NotNull(Called("getTextFromClipboard"));
        Assert.Equal(new object[] { "vip", "Bob" }, Called("CallKeFu"));
        Assert.Contains("LocationInfoBack {\"lat\":30.5}", Flush());

        // Android's back key opens the exit dialog: cancel hides it, confirm asks the activity to exit.
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        GameObject panel = GameObject.Find("ExitPanel(Clone)");
        Assert.True(panel.activeSelf);
        panel.transform.Find("cancel").gameObject.SendMessage("OnClick");
        Assert.False(panel.activeSelf);
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        panel.transform.Find("confirm").gameObject.SendMessage("OnClick");
        // Confirm is the only path that reaches the activity's AppExit.
        Assert.NotNull(Called("AppExit"));
    }

    [Fact]
    public void AnalyticsCrashReportsStartCountIpTypeAndIap()
    {
        BuglyObject bugly = new GameObject("BuglyObject").AddComponent<BuglyObject>();
        Host.Frame();
        UMSdkManager um = UMSdkManager.GetInstance();
        // On the editor platform UMeng calls make no Java call.
        um.AccountLogin("u1");
        Assert.Empty(AndroidJavaObject.Calls);
        Application.platform = RuntimePlatform.Android;
        um.AccountLogin("u1");
        um.AccountLoginByProfile("wx", "u1");
        um.AccountLogout();
        um.AddUMTag("vip");
        um.AddUMAlias("bob");
        // Each call maps to one Java method; AccountLoginByProfile passes the provider before the
        // id, and AccountLogout passes no arguments, hence the trailing space.
        Assert.Equal(new[] { "UMengAccount u1", "UMengAccount wx,u1", "UMengAccountLogOut ", "AddUMTag vip", "AddUMAlias bob" },
            AndroidJavaObject.Calls.Select(c => c.Key + " " + string.Join(",", c.Value)));

        // Java's room/battle ids: the event only when one is set.
        Send("BuglyObject", "ReceiveAllId", "5,6");
        // "5,6" posts ReceiveAllId with no data while "0," posts nothing, so Flush holds a single
        // entry.
        Send("BuglyObject", "ReceiveAllId", "0,");
        Assert.Equal(new[] { "ReceiveAllId " }, Flush());
        Send("BuglyObject", "ReceiveAllId", "7,8");
        // The ids of the last message are parsed into LoginObject's statics.
        Assert.Equal(new[] { 7, 8 }, new[] { LoginObject.roomId, LoginObject.battleId });
        bugly.SendReportException("LuaException", "at main.lua:3", "boom");
        // The report line names the app id and the exception's name.
        Assert.True(Logged("Bugly report [YOUR_ANDROID_APP_ID] LuaException"));

        using (HttpStandIn http = new HttpStandIn(dir))
        {
            LoginObject.startCountUrl = http.Url("startCount");
            Java("GetIMEI", a => "860000000000001");
            // The coroutine is started on the BuglyObject because the test needs a live
            // MonoBehaviour to run it.
            bugly.StartCoroutine(StartCount.SendStartCount());
            // The HTTP server records requests on its own thread, so the list is read under its
            // lock.
            Assert.True(Host.Run(() => { lock (http.StartCounts) return http.StartCounts.Count > 0; }, 10));
            Assert.Equal("860000000000001", http.StartCounts[0]);
        }

        string ip;
        AddressFamily family;
        // An IPv4 literal comes back unchanged with the InterNetwork family.
        CompatibilityIP.GetIpType("127.0.0.1", "9000", out ip, out family);
        Assert.Equal("127.0.0.1 InterNetwork", ip + " " + family);

        // IOSIAP's binding: equality through Unity's ==, and printing.
        IOSIAP iap = new GameObject("IAP").AddComponent<IOSIAP>();
        // Same checks == on the same component, ~= on a different one, and that tostring of x
        // contains 'IAP'.
        Lua("function Same(x, y, z) return x == y and x ~= z and tostring(x):find('IAP') ~= nil end");
        Assert.True(LuaManager.CallFunc("Same", iap, iap, new GameObject("IAP2").AddComponent<IOSIAP>()));
    }

    [Fact]
    public void PhoneCallsThatThrowAreReportedToBugly()
    {
        new GameObject("BuglyObject").AddComponent<BuglyObject>();
        Application.platform = RuntimePlatform.Android;
        LoginObject.startCountUrl = "http://127.0.0.1:1/startCount";
        foreach (string m in new[] { "GetPhoneState", "CallKeFu", "AddUMTag", "GetIMEI" })
        {
            // Every listed Java method throws, so each wrapper's failure path runs.
            Java(m, a => { throw new InvalidOperationException("java is down"); });
        }
        // With the Java call failing, the state falls back to 'wifi|' with nothing after the bar.
        Assert.Equal("wifi|", PhoneUtil.GetPhoneState());
        PhoneUtil.CallToKeFu("vip", "Bob");
        UMSdkManager.GetInstance().AddUMTag("vip");
        IEnumerator count = StartCount.SendStartCount();
        // The start count coroutine ends at its first step without yielding once GetIMEI fails.
        Assert.False(count.MoveNext());
        lock (Host.Logs)
        {
            // One Bugly report per failing method: four methods, four lines.
            Assert.Equal(4, Host.Logs.Count(l => l.Contains("Bugly report") && l.Contains("java is down")));
        }
    }

    /// <summary>
    /// The Lua chat manager the C# side calls back into: tip codes go into Tips and other callbacks
    /// into Got; UploadFile stores the recording's path and time and passes the path straight to
    /// Voice:UploadFile, so a finished recording goes on to upload.
    /// </summary>
    const string ChatMgr = @"Tips, Got = {}, {}
function SetChatVoiceManagerInstance(v) Voice = v end
ChatMgr = {}
function ChatMgr.ShowVoiceTips(code) Tips[#Tips + 1] = code end
function ChatMgr.GetVolumeCallBack(v) Got[#Got + 1] = 'volume ' .. v end
function ChatMgr.UploadFile(path, time) Rec, RecTime = path, time Voice:UploadFile(path) end
function ChatMgr.UploadFileFail() Got[#Got + 1] = 'uploadFail' end
function ChatMgr.VoiceUpCallBack(path, url, id) Url, FileId = url, id Got[#Got + 1] = 'uploaded' end
function ChatMgr.SpecialFuncLua(s) Got[#Got + 1] = 'special ' .. s end
function Result() return {table.concat(Got, ';'), table.concat(Tips, ';'), Rec or '', RecTime or 0, Url or '', FileId or ''} end";

    /// <summary>
    /// The object stays inactive while use is set, so the component sees the value when it first
    /// wakes; the frame lets its Start run.
    /// </summary>
    ChatVoiceManager Voice(bool use)
    {
        GameObject go = new GameObject("ChatVoiceManager");
        go.SetActive(false);
        ChatVoiceManager voice = go.AddComponent<ChatVoiceManager>();
        voice.use = use;
        go.SetActive(true);
        Host.Frame();
        return voice;
    }

    /// <summary>
    /// Six fields: Got and Tips joined with ';', the recording path, its time, the upload URL and
    /// the file id.
    /// </summary>
    static object[] Result()
    {
        return LuaManager.CallFunc_Luatable("Result").ToArray();
    }

    [Fact]
    public void VoiceChatRecordsUploadsDownloadsAndPlays()
    {
        YunVaImSDK.storePath = dir + "/store";
        LoginObject.nickname = "Bob";
        LoginObject.playerId = "1000001";
        Lua(ChatMgr);
        Voice(true);
        Lua("Voice:YunVaLogin() Voice:RecordStartRequest()");
        // About 120 ms of recording, which is why the recorded time below must be at least 100.
        Thread.Sleep(120);
        Lua("Voice:RecordStopRequest()");
        Assert.True(Logged("登录成功"));
        object[] r = Result();
        string rec = (string)r[2], url = (string)r[4];
        // "volume 0" may come more than once: a destroyed manager's volume listener stays subscribed.
        Assert.Matches("^(volume 0;)+uploaded$", (string)r[0]);
        Assert.Equal("", r[1]);
        Assert.StartsWith(dir + "/persistent/", rec);
        Assert.True(File.Exists(rec) && Convert.ToDouble(r[3]) >= 100);
        // The file id is the last segment of the uploaded URL's path.
        Assert.Equal(r[5], Path.GetFileName(new Uri(url).LocalPath));

        // Downloads the uploaded URL to got.amr, plays it by URL and by path, stops, then calls
        // the bridge function.
        Lua(string.Format(@"Voice:DownloadFile('{0}', '{1}/got.amr', FileId)
Voice:PlayRecordByUrl('{0}')
Voice:PlayRecord('{1}/got.amr', '')
Voice:StopRecord()
Voice:SpecialFunc('bridge')", url, dir));
        // The downloaded file matches the recording byte for byte.
        Assert.Equal(File.ReadAllBytes(rec), File.ReadAllBytes(dir + "/got.amr"));
        Assert.EndsWith("uploaded;special bridge", (string)Result()[0]);
        Assert.Equal("", Result()[1]);
        Assert.False(YunVaImSDK.instance.playing);
    }

    [Fact]
    public void VoiceCallsThatFailReachShowVoiceTips()
    {
        YunVaImSDK.storePath = dir + "/store";
        Lua(ChatMgr);
        // A file where the SDK's folder should be: init fails.
        File.WriteAllText(dir + "/persistent/chatVoice", "");
        ChatVoiceManager voice = Voice(true);
        // With init failed, these three calls put uploadFail in Got and four codes in Tips, in the
        // order asserted.
        Lua(string.Format(@"Voice:RecordStopRequest()
Voice:PlayRecordByPath('{0}/none.amr')
Voice:DownloadFile('file:///{0}/none.amr', '{0}/got.amr', 'x')", dir));
        Assert.Equal(new object[] { "uploadFail", "-1;-3;-4;-4" }, Result().Take(2));

        // Init again with the folder free, log in; destroying the manager logs out, and a manager
        // without use does not log in again.
        File.Delete(dir + "/persistent/chatVoice");
        // Tips is emptied first, so the next codes stand alone.
        Lua("Tips = {} Voice:YunVaInit() Voice:YunVaLogin()");
        Assert.True(Logged("登录成功"));
        File.WriteAllText(dir + "/rec.amr", "#!AMR");
        Object.Destroy(voice.gameObject);
        // The new manager has use false, so its YunVaLogin does not log in and the upload reports
        // -2.
        Voice(false);
        Lua(string.Format("Voice:YunVaLogin() Voice:UploadFile('{0}/rec.amr')", dir));
        Assert.Equal("-2", Result()[1]);
    }
}
