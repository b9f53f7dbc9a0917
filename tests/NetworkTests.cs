using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using LuaInterface;
using StandIn;
using UnityEngine;
using Xunit;

// The network parts (socket, HTTP messages, platform login, payment, start count) run
// against the stand-in servers on 127.0.0.1, with the scene objects the game holds.
public class NetworkTests : HostTest
{
    readonly HttpStandIn http;
    /// <summary>
    /// Filled by Watch callbacks and read by Events and Saw; every access goes through a lock on
    /// this list.
    /// </summary>
    readonly List<string> events = new List<string>();
    /// <summary>
    /// Each listener Watch adds is kept here so Dispose can remove that same delegate from the
    /// shared MessageCenter.
    /// </summary>
    readonly List<KeyValuePair<string, EventCallbeck>> watched = new List<KeyValuePair<string, EventCallbeck>>();
    /// <summary>
    /// A field initializer, so it captures the static download path before any test changes it;
    /// Dispose writes it back.
    /// </summary>
    readonly string savedDownloadPath = ResUpdateManagerTwo.downloadPath;

    public NetworkTests()
    {
        Directory.CreateDirectory(dir + "/cdn");
        http = new HttpStandIn(dir + "/cdn");
        LocalSaveUtil.wxInfoSavePath = dir + "/wxinfo";
        LoginObject.platUrl = http.Url("platform");
        LoginObject.lobbyBeforeUrl = http.Url("lobbyBefore");
        LoginObject.lobbyAfterUrl = http.Url("lobbyAfter");
        LoginObject.chatUrl = http.Url("chat");
        LoginObject.logUrl = http.Url("log");
        LoginObject.startCountUrl = http.Url("startCount");
        LoginObject.addOrderUrl = http.Url("addOrder");
        LoginObject.transactionSuccessUrl = http.Url("transactionSuccess");
        // Both are cleared so a test starts with no login; the lobby, pay and login tests set or
        // check them.
        LoginObject.playerId = null;
        LoginObject.signCode = null;
    }

    public override void Dispose()
    {
        Host.SendToAll("OnApplicationQuit");
        foreach (var w in watched)
        {
            // The listener is removed with the exact delegate stored by Watch; a new lambda would
            // not match it.
            MessageCenter.GetInstance().RemoveEventListener(w.Key, w.Value);
        }
        ResUpdateManagerTwo.downloadPath = savedDownloadPath;
        http.Dispose();
        base.Dispose();
    }

    // The objects of the game's first scene, and the Lua side they hand themselves to.
    static void Scene()
    {
        new GameObject("UI Root").AddComponent<UIRoot>();
        UnityEngine.Object.Instantiate(Resources.Load("LuaManager"));
        // MYGC keeps whatever the managers hand to Lua, so MYGC.Check("http",
        // HttpManager.instance) can confirm the handoff. LobbyBack stores the error id it is given
        // in MYGC.err.
        LuaManager.DoString(@"MYGC = {}
function SetHttpManagerInstance(h) MYGC.http = h end
function SetShareManagerInstance(s) MYGC.share = s end
function MYGC.LobbyBack(id) MYGC.err = id end
function MYGC.Check(what, v) return MYGC[what] == v end");
        // One GameObject per manager type, named after the type, so GameObject.Find("SDKManager")
        // can locate it later.
        foreach (Type t in new[] { typeof(SocketCenter), typeof(HttpManager), typeof(SDKManager), typeof(ShareManager), typeof(PayManager), typeof(BuglyObject) })
        {
            new GameObject(t.Name).AddComponent(t);
        }
        // One frame is run after the scene objects are created and before a test drives them.
        Host.Frame();
    }

    void Watch(params string[] names)
    {
        foreach (string name in names)
        {
            // The event name is recorded, plus a space and the payload when that payload is a
            // string. For example, LocationInfoBack with {"error":"404"} is recorded as one entry
            // holding both.
            EventCallbeck cb = d => { lock (events) events.Add(name + (d is string ? " " + d : "")); };
            MessageCenter.GetInstance().AddEventListener(name, cb);
            watched.Add(new KeyValuePair<string, EventCallbeck>(name, cb));
        }
    }

    string[] Events()
    {
        lock (events)
        {
            // Copy and clear happen under one lock, so an event raised in between is neither lost
            // nor returned twice.
            string[] all = events.ToArray();
            events.Clear();
            return all;
        }
    }

    bool Saw(string name)
    {
        lock (events)
        {
            return events.Contains(name);
        }
    }

    static bool LockShown
    {
        // False when no lock panel exists yet, not only when it is hidden.
        get { return GameManager.lockPanel != null && GameManager.lockPanel.activeSelf; }
    }

    static string[] Calls(string method)
    {
        lock (AndroidJavaObject.Calls)
        {
            // Each recorded call's arguments are joined with "|". For example,
            // CheckTokeCanUse("tok7","open7","ref7") becomes "tok7|open7|ref7".
            return AndroidJavaObject.Calls.Where(c => c.Key == method).Select(c => string.Join("|", c.Value)).ToArray();
        }
    }

    // A server of the test's own that answers one POST with the given bytes (replies the
    // stand-ins never make: a bad length, a refused login).
    static string OneReply(byte[] reply)
    {
        // Nothing listens on the chosen port until Start below.
        string url = "http://127.0.0.1:" + HttpStandIn.FreePort() + "/";
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        listener.BeginGetContext(ar =>
        {
            HttpListenerContext c = listener.EndGetContext(ar);
            // The request body is read in full before the reply bytes are written.
            c.Request.InputStream.CopyTo(Stream.Null);
            c.Response.OutputStream.Write(reply, 0, reply.Length);
            c.Response.Close();
            // The listener closes after its first request, so the URL answers exactly one POST.
            listener.Close();
        }, null);
        return url;
    }

    static string RefusedUrl()
    {
        // Nothing is started on this port, so a connection to it is refused while the port stays
        // free.
        return "http://127.0.0.1:" + HttpStandIn.FreePort() + "/";
    }

    static byte[] Framed(string json)
    {
        byte[] body = Encoding.UTF8.GetBytes(json);
        // The length header is four bytes but only the last one is set, so the body must be under
        // 256 bytes. {"isSuccess":false} is 19 bytes and gets the header 0,0,0,19.
        return new byte[] { 0, 0, 0, (byte)body.Length }.Concat(body).ToArray();
    }

    static LuaByteBuffer Bytes(string s)
    {
        return new LuaByteBuffer(Encoding.UTF8.GetBytes(s));
    }

    [Fact]
    public void SocketConnectsSendsEveryOverloadAndLocksUntilTheReply()
    {
        Scene();
        Watch("ShowLockEvent", "HideLockEvent", "Socket_ConnectSuccess", "Socket_ConnectFail", "Socket_DisConnect");
        using (GameStandIn game = new GameStandIn())
        {
            SocketManager sm = Connect(game.Port);
            Assert.True(Host.Run(() => Saw("Socket_ConnectSuccess"), 5));
            // Connecting shows the lock and hides it again before the success event.
            Assert.Equal(new[] { "ShowLockEvent", "HideLockEvent", "Socket_ConnectSuccess" }, Events());
            Assert.True(sm.isSocketConnect());

            List<string> got = new List<string>();
            // Each message is recorded as type:id:data in hex, so the test can check the bytes
            // each overload wrote.
            DeelMessage record = m => got.Add(m.type + ":" + m.msgId + ":" + (m.data == null ? "-" : BitConverter.ToString(m.data)));
            for (int id = 7201; id <= 7213; id++)
            {
                MessageCenter.GetInstance().addGameObsever(id, record);
                MessageCenter.GetInstance().addEngineObsever(id, record);
            }
            // The id 7201 with no payload arrives with null data and is recorded as "-".
            sm.SendMessage(7201, 2, -1);
            sm.SendMessage(7202, 2, (short)258, -1);
            sm.SendMessage(7203, 2, 258, -1);
            sm.SendMessage(7204, 2, 258L, -1);
            sm.SendMessage(7205, 2, 1.0, -1);
            sm.SendMessage(7206, 2, true, -1);
            sm.SendMessage(7207, 2, "ab", -1);
            sm.SendMessage(7208, 2, (byte)9, -1);
            sm.SendMessage(7209, 2, new byte[] { 1, 2 }, -1);
            sm.SendGameMessage(7210, Bytes("g"), -1);
            sm.SendEngineMessage(7211, Bytes("e"), -1);
            sm.SendNullEngineMessage(7212, -1);
            sm.SendOneByteEngineMessage(7213, -1);
            // Thirteen sends are made, one per overload, so the wait ends when all of them have
            // come back.
            Assert.True(Host.Run(() => got.Count == 13, 5));
            for (int id = 7201; id <= 7213; id++)
            {
                MessageCenter.GetInstance().removeGameObserver(id, record);
                MessageCenter.GetInstance().removeEngineObsever(id, record);
            }
            // Only the set of replies is checked, not the order they arrived in. Sorting puts type
            // 1 (engine) before type 2 (game).
            got.Sort();
            // The expected data follows the byte layout. The short 258 is 01-02 and the int 258 is
            // 00-00-01-02. The long is eight bytes, and 1.0 is its eight IEEE bytes high byte
            // first. "ab" carries a two-byte length 00-02 before 61-62. The text payloads "e" and
            // "g" are 65 and 67.
            Assert.Equal(new[] { "1:7211:65", "1:7212:-", "1:7213:00", "2:7201:-", "2:7202:01-02", "2:7203:00-00-01-02",
                "2:7204:00-00-00-00-00-00-01-02", "2:7205:3F-F0-00-00-00-00-00-00", "2:7206:01", "2:7207:00-02-61-62",
                "2:7208:09", "2:7209:01-02", "2:7210:67" }, got);
            // No lock events were raised by any of these sends.
            Assert.Empty(Events());

            // Waiting for a reply shows the lock until that id (or id 100) comes back.
            foreach (short id in new short[] { 7220, 100 })
            {
                // The trailing short is the reply id to wait for. On the second pass id 100 is
                // sent while still waiting for 7220, and the lock still hides.
                sm.SendMessage(id, 2, (short)7220);
                Assert.True(Host.Run(() => Saw("HideLockEvent"), 5));
                Assert.Equal(new[] { "ShowLockEvent", "HideLockEvent" }, Events());
                Assert.False(LockShown);
            }

            // A disconnect broadcast (2-byte length + reason) comes back and its reason is logged.
            sm.SendMessage((short)MessageDefine.BROADCAST_DISCONNECT, 1, "bye", -1);
            Assert.True(Host.Run(() => Logged("断线：bye"), 5));

            // No reply within 20 s: the lock hides and the socket disconnects; a send while
            // closed disconnects again.
            sm.SendMessage(7230, 2, (short)7231);
            Host.Frame();
            Assert.True(LockShown);
            // Skipping 21 seconds passes the 20-second reply wait.
            Host.Skip(21);
            Host.Frame();
            Assert.False(LockShown || sm.isSocketConnect());
            Assert.True(Host.Run(() => Saw("Socket_DisConnect"), 5));
            // Distinct is applied because the disconnect may be reported more than once.
            Assert.Equal(new[] { "ShowLockEvent", "Socket_DisConnect" }, Events().Distinct());
            sm.SendMessage(7240, 2, -1);
            Host.Frame();
            // A send after the disconnect is logged and raises the disconnect event again.
            Assert.True(Logged("clienSocket not connetct") && Saw("Socket_DisConnect"));
        }

        SocketManager.GetInstance().Closed();
    }

    [Fact]
    public void SocketConnectToARefusedPortFails()
    {
        Scene();
        Watch("ShowLockEvent", "HideLockEvent", "Socket_ConnectSuccess", "Socket_ConnectFail");
        // A free port with no listener makes the connect attempt fail.
        SocketManager sm = Connect(HttpStandIn.FreePort());
        Assert.True(Host.Run(() => Saw("Socket_ConnectFail"), 5));
        Assert.Equal(new[] { "ShowLockEvent", "HideLockEvent", "Socket_ConnectFail" }, Events());
        // The connect attempt shows the lock, and a failed attempt must leave it hidden.
        Assert.False(sm.isSocketConnect() || LockShown);
    }

    [Fact]
    public void SocketClosedByTheServerDisconnects()
    {
        Scene();
        Watch("Socket_DisConnect");
        // Port 0 lets the system pick a free port, which is read back from LocalEndpoint for
        // Connect.
        TcpListener server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        // One client is accepted and closed at once, so the socket sees the server end the
        // connection.
        server.BeginAcceptTcpClient(ar => server.EndAcceptTcpClient(ar).Close(), null);
        SocketManager sm = Connect(((IPEndPoint)server.LocalEndpoint).Port);
        Assert.True(Host.Run(() => Saw("Socket_DisConnect"), 5));
        Assert.False(sm.isSocketConnect());
        server.Stop();
    }

    [Fact]
    public void HttpSendsEachMessageAndRewritesTheGateway()
    {
        Scene();
        Assert.True(LuaManager.CallFunc("MYGC.Check", "http", HttpManager.instance));
        Watch("loginPlatformSuccess");
        // Logging in first gives LoginObject a player id and sign code; the refusal test shows the
        // lobby request is checked against the sign code.
        SDKManager.instance.ReveiceMessage("tok6,open6,ref6");
        Assert.True(Host.Run(() => Saw("loginPlatformSuccess"), 5));

        List<string> got = new List<string>();
        DeelMessage record = m => got.Add(Encoding.UTF8.GetString(m.data));
        HttpManager.instance.SendHttpLoginMessage(11, Bytes("login"), record);
        Assert.True(Host.Run(() => got.Count == 1, 5));
        HttpManager.instance.SendHttpLobbyMessage(12, Bytes("lobby"), record);
        Assert.True(Host.Run(() => got.Count == 2, 5));
        HttpManager.instance.SendHttpChatMessage(13, Bytes("chat"), record);
        Assert.True(Host.Run(() => got.Count == 3, 5));
        HttpManager.instance.SendHttpLogMessage(14, Bytes("log"), record);
        Assert.True(Host.Run(() => got.Count == 4, 5));
        Assert.Equal(new[] { "login", "lobby", "chat", "log" }, got);

        // GameWay "0": the gateway is LoginObject.localUrl; otherwise it is read from wanguangUrl.
        ResUpdateManagerTwo.downloadPath = http.Url("");
        File.WriteAllText(dir + "/cdn/GameWay", "0");
        LoginObject.localUrl = "{\"cz\":\"cz.local\",\"ls\":\"ls.local\",\"pt\":\"pt.local\"}";
        HttpManager.instance.LoadWanGuanPath();
        Assert.True(Host.Run(() => Logged("获得网关信息并赋值成功"), 5));
        string port = http.Port.ToString();
        // Each URL keeps its port and path and only its host changes by key. Platform and
        // lobbyAfter take pt, chat and startCount take ls, and addOrder takes cz.
        Assert.Equal(new[] { "http://pt.local:" + port + "/platform", "http://pt.local:" + port + "/lobbyAfter", "http://ls.local:" + port + "/chat",
            "http://ls.local:" + port + "/startCount", "http://cz.local:" + port + "/addOrder" },
            new[] { LoginObject.platUrl, LoginObject.lobbyAfterUrl, LoginObject.chatUrl, LoginObject.startCountUrl, LoginObject.addOrderUrl });
        // With GameWay removed, the gateway is read from wanguangUrl instead.
        File.Delete(dir + "/cdn/GameWay");
        File.WriteAllText(dir + "/cdn/gateway.json", "{\"cz\":\"127.0.0.1\",\"ls\":\"127.0.0.1\",\"pt\":\"127.0.0.1\"}");
        LoginObject.wanguangUrl = http.Url("gateway.json");
        // The same success line is logged again, so the old logs are cleared to make the next wait
        // meaningful.
        Host.Logs.Clear();
        HttpManager.instance.LoadWanGuanPath();
        Assert.True(Host.Run(() => Logged("获得网关信息并赋值成功"), 5));
        Assert.Equal(http.Url("lobbyBefore"), LoginObject.lobbyBeforeUrl);
        Assert.Equal(http.Url("transactionSuccess"), LoginObject.transactionSuccessUrl);
    }

    [Fact]
    public void HttpErrorsHideTheLockDropBadLengthsAndReportLobbyRefusals()
    {
        Scene();
        Watch("HideLoginLockEvent");
        int delivered = 0;
        DeelMessage record = m => delivered++;

        // The server is down: a tip, HideLoginLockEvent and the lock hidden.
        LoginObject.chatUrl = RefusedUrl();
        // The lock is shown first, so hiding it can be observed.
        GameManager.ShowLockScreen();
        HttpManager.instance.SendHttpChatMessage(13, Bytes("chat"), record);
        Assert.True(Host.Run(() => Saw("HideLoginLockEvent"), 5));
        Assert.False(LockShown);
        Assert.Equal(new[] { "连接服务器超时" }, Calls("ShowTips"));

        // A reply whose length is out of range is dropped.
        LoginObject.logUrl = OneReply(new byte[] { 0, 0, 1, 0, 7 });
        HttpManager.instance.SendHttpLogMessage(14, Bytes("log"), record);
        Assert.True(Host.Run(() => Logged("http返回数据长度错误：256"), 5));

        // A lobby request with a sign code the login did not issue: LobbyBack gets the error id.
        LoginObject.playerId = "1000001";
        LoginObject.signCode = "forged";
        HttpManager.instance.SendHttpLobbyMessage(12, Bytes("lobby"), record);
        Assert.True(Host.Run(() => LuaManager.CallFunc("MYGC.Check", "err", HttpStandIn.WrongSignCode), 5));
        // None of the three failed requests reached the callback.
        Assert.Equal(0, delivered);
    }

    [Fact]
    public void PlatformLogsInSavesTheTokenAndLogsInAgainFromTheSavedInfo()
    {
        Scene();
        Watch("ShowLoginLockEvent", "HideLoginLockEvent", "loginPlatformSuccess", "ReceiveAllId", "LocationInfoBack");
        SDKManager.instance.ReveiceMessage("tok7,open7,ref7");
        Assert.True(Host.Run(() => Saw("loginPlatformSuccess"), 5));
        Assert.Equal(new[] { "ShowLoginLockEvent", "loginPlatformSuccess" }, Events());
        // The token is saved encrypted, and the open id and refresh token are saved as plain text.
        Assert.Equal(EncryptUtil.Encrypt("tok7") + ",open7,ref7", LocalSaveUtil.WxInfoExit());
        string player = LoginObject.playerId, sign = LoginObject.signCode;
        Assert.True(player.Length == 7 && sign.Length > 0 && LoginObject.userId.Length > 0);
        Assert.Equal(new object[] { "1001", "wx_open7", 1 }, new object[] { LoginObject.channelId, LoginObject.nickname, LoginObject.sex });

        // Saved info: the phone checks the decrypted token and answers "true": login again.
        AndroidJavaObject.Handlers["CheckTokeCanUse"] = a =>
        {
            // The phone's answer is delivered through SendMessage to the SDKManager object.
            GameObject.Find("SDKManager").SendMessage("ReceiveTokenCanUse", "true");
            return null;
        };
        // The player id is cleared so the check below has to log in again to set it.
        LoginObject.playerId = null;
        SDKManager.instance.CheckWXInfoIsExist();
        Assert.Equal(new[] { "tok7|open7|ref7" }, Calls("CheckTokeCanUse"));
        Assert.True(Host.Run(() => Saw("loginPlatformSuccess"), 5));
        Assert.Equal(player, LoginObject.playerId);
        // The saved token logs in as the same player but gets a new sign code.
        Assert.NotEqual(sign, LoginObject.signCode);
        foreach (string nothing in new[] { "0,0,0", "(null),(null),(null)" })
        {
            LocalSaveUtil.SaveWxInfo(nothing);
            SDKManager.instance.CheckWXInfoIsExist();
        }
        // "0,0,0" and "(null),(null),(null)" count as no saved info, so the phone is not asked
        // again.
        Assert.Single(Calls("CheckTokeCanUse"));

        Events();
        // A "(null)" token is not used for a login; the next call with tok8 is the one awaited.
        SDKManager.instance.ReceiveRefreshToken("(null),x,y");
        SDKManager.instance.ReceiveRefreshToken("tok8,open8,ref8");
        Assert.True(Host.Run(() => Saw("loginPlatformSuccess"), 5));
        Assert.Equal("wx_open8", LoginObject.nickname);

        Events();
        SDKManager.instance.ReceiveAllId("12,34");
        Assert.Equal(new[] { 12, 34 }, new[] { LoginObject.roomId, LoginObject.battleId });
        SDKManager.instance.ReceiveRoomIdBattleId("5,");
        // The empty battle field after the comma becomes 0.
        Assert.Equal(new[] { 5, 0 }, new[] { LoginObject.roomId, LoginObject.battleId });
        Host.Frame();
        Assert.Equal(new[] { "ReceiveAllId", "LocationInfoBack {\"error\":\"404\"}" }, Events());
    }

    [Fact]
    public void PlatformLoginThatFailsHidesTheLoginLock()
    {
        Scene();
        Watch("HideLoginLockEvent", "loginPlatformSuccess");
        LoginObject.platUrl = RefusedUrl();
        SDKManager.instance.ReveiceMessage("tok,open,ref");
        Assert.True(Host.Run(() => Saw("HideLoginLockEvent"), 5));
        Assert.Equal(new[] { "HideLoginLockEvent" }, Events());
        LoginObject.platUrl = OneReply(Framed("{\"isSuccess\":false}"));
        SDKManager.instance.ReveiceMessage("tok,open,ref");
        Assert.True(Host.Run(() => Saw("HideLoginLockEvent"), 5));
        Assert.Equal(new[] { "服务器连接失败", "登陆平台失败" }, Calls("ShowTips"));
        Assert.Null(LoginObject.playerId);
    }

    [Fact]
    public void PayAddsAnOrderAsksThePhoneToPayAndReportsTheTransaction()
    {
        Scene();
        Watch("ShowLockEvent", "HideLockEvent");
        PayManager.currentOrderNum = PayManager.currentShangpinId = null;

        // No player: reported, not sent.
        PayManager.Instance.transactionSuccess("receipt");
        Host.Frame();
        Assert.True(Logged("苹果充值回调还没登录"));
        Assert.Empty(Events());

        // An order before login is refused: no current order, nothing asked of the phone.
        http.Prices["card10"] = "10";
        PayManager.Instance.AddOrder("card10", "ten cards");
        Assert.True(Host.Run(() => Saw("HideLockEvent"), 5));
        Assert.Equal(new[] { "ShowLockEvent", "HideLockEvent" }, Events());
        Assert.Null(PayManager.currentOrderNum);
        Assert.Empty(Calls("WxPayRequest").Concat(Calls("ShowTips")));

        LoginObject.playerId = "1234567";
        PayManager.Instance.AddOrder("card10", "ten cards");
        Assert.True(Host.Run(() => Saw("HideLockEvent"), 5));
        Assert.Equal(new[] { "ShowLockEvent", "HideLockEvent" }, Events());
        Assert.Equal(new[] { "1234567-1", "card10" }, new[] { PayManager.currentOrderNum, PayManager.currentShangpinId });
        string[] pay = Calls("WxPayRequest");
        Assert.Single(pay);
        // The phone receives the price, the description and a JSON order that carries the order
        // number.
        Assert.StartsWith("10|ten cards|{", pay[0]);
        Assert.Contains("\"order_id\":\"1234567-1\"", pay[0]);

        // The billing stand-in answers unpaid unless the test says it was paid.
        PayManager.Instance.transactionSuccess("receipt");
        Assert.True(Host.Run(() => Logged("交易失败"), 5));
        http.Paid = true;
        PayManager.Instance.transactionSuccess("receipt");
        Assert.True(Host.Run(() => Logged("交易成功"), 5));

        Host.Frame();
        // Any events left from the payments are drained, so only the two lock calls are compared.
        Events();
        PayManager.Instance.showPayLock();
        PayManager.Instance.hidePayLock();
        Host.Frame();
        Assert.Equal(new[] { "ShowLockEvent", "HideLockEvent" }, Events());
    }

    [Fact]
    public void StartCountPostsTheImeiWhenItAndTheUrlAreKnown()
    {
        Scene();
        MonoBehaviour runner = PayManager.Instance;
        // The first run has no GetIMEI handler, and the second has no URL.
        runner.StartCoroutine(StartCount.SendStartCount());
        AndroidJavaObject.Handlers["GetIMEI"] = a => "imei-42";
        LoginObject.startCountUrl = null;
        runner.StartCoroutine(StartCount.SendStartCount());
        LoginObject.startCountUrl = http.Url("startCount");
        runner.StartCoroutine(StartCount.SendStartCount());
        Assert.True(Host.Run(() => { lock (http.StartCounts) return http.StartCounts.Count > 0; }, 5));
        // This runs a further 0.3 s with no condition, so a late second post would show up in the
        // check below.
        Host.Run(() => false, 0.3);
        // Only the run with both the IMEI and the URL posted anything.
        Assert.Equal(new[] { "imei-42" }, http.StartCounts);
    }
}
