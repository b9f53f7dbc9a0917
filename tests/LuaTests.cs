/*
 * Tests run Lua through LuaManager, with scripts written into the per-test Lua folder or zipped
 * into bundles. The Lua code calls the bound C# types and stores what it sees in a global table T.
 * Results are checked by Lua assert, or read back through the CallFunc variants for xUnit to
 * check. Most tests create the LuaManager with Boot first, while the GameManager test relies on
 * GameManager to create it.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using LuaInterface;
using UnityEngine;
using Xunit;

public class LuaTests : HostTest
{
    static void Boot()
    {
        new GameObject("LuaManager").AddComponent<LuaManager>();
    }

    static void Lua(string code)
    {
        LuaManager.DoString(code);
    }

    /// <summary>
    /// A name may contain a subfolder, which must already exist.
    /// </summary>
    void Script(string name, string code)
    {
        File.WriteAllText(scripts + "/" + name + ".lua", code);
    }

    [Fact]
    public void CallFuncVariantsPassArgumentsAndReadResults()
    {
        Boot();
        Lua(@"T = {}
function T.Same(a, b) return a == b end
function T.Two(n) return n, n * 2 end
function T.Pack(...) return {...} end
function T.Keep(go, s) T.kept = go.name .. s end");
        // CallFunc returns the Lua result as a bool; "a" == 3 is false in Lua.
        Assert.True(LuaManager.CallFunc("T.Same", 3, 3));
        Assert.False(LuaManager.CallFunc("T.Same", "a", 3));
        // CallFunc_Mutiple returns every result the function gives, here n and n * 2.
        Assert.Equal(new[] { 4, 8 }, LuaManager.CallFunc_Mutiple("T.Two", 4));
        // Values come back from a Lua table as Lua types, so the integer 2 returns as the double
        // 2.0.
        Assert.Equal(new object[] { "a", 2.0, true }, LuaManager.CallFunc_Luatable("T.Pack", "a", 2, true).ToArray());
        // A GameObject passed to Lua exposes its name there.
        LuaManager.CallFunc_Void("T.Keep", new GameObject("Go"), "!");
        Lua("assert(T.kept == 'Go!', T.kept)");
    }

    [Fact]
    public void ScriptsLoadFromTheLuaBundleBeforeTheFolder()
    {
        Boot();
        // LoginPanel exists in both the bundle and the folder; after LoadLuaScript, Require takes
        // the bundle copy.
        Zip(P("lua_login.unity3d"), "Assets/Lua/Login/LoginPanel.lua.bytes", "LoginPanel = {from = 'bundle'}");
        Script("LoginPanel", "LoginPanel = {from = 'folder'}");
        Directory.CreateDirectory(scripts + "/common");
        Script("common/Util", "Util = {from = 'folder'}");
        ResourceManager.LoadLuaScript("lua_login");
        LuaManager.Require("LoginPanel");
        // DoFile reads common/Util from the folder, because no bundle holds it.
        LuaManager.DoFile("common/Util");
        Lua("assert(LoginPanel.from == 'bundle' and Util.from == 'folder')");
        // A script found in neither place throws LuaException.
        Assert.Throws<LuaException>(() => LuaManager.Require("Missing"));
    }

    [Fact]
    public void LuaHandlersReceivePostedEventsAndSocketMessages()
    {
        Boot();
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // Lua registers an event listener and a game observer, then connects to the test's
        // listener.
        Lua(@"T = {}
local mc = MessageCenter.GetInstance()
function T.OnEvent(d) T.ev = d end
function T.OnMsg(m) T.msg = m.type .. ':' .. m.msgId .. ':' .. m.buffer end
mc:AddEventListener('LuaTestEvent', T.OnEvent)
mc:addGameObsever(7101, T.OnMsg)
T.sm = SocketManager.GetInstance()
T.sm.CurrIP = '127.0.0.1'
T.sm.CurrPORT = " + ((IPEndPoint)listener.LocalEndpoint).Port + @"
T.sm:Connect()
function T.Connected() return T.sm:isSocketConnect() end
function T.Pump() mc:UpdateMessage() return T.msg ~= nil end");
        using (TcpClient peer = listener.AcceptTcpClient())
        {
            Assert.True(Host.Run(() => LuaManager.CallFunc("T.Connected"), 5));
            // The 17-byte frame is read and echoed back unchanged, so the client receives its own
            // message as type 2, id 7101.
            Lua("T.sm:SendGameMessage(7101, 'a\\0b', -1) MessageCenter.GetInstance():PostEvent('LuaTestEvent', 'hi')");
            byte[] frame = new byte[17];
            for (int n = 0; n < frame.Length;) n += peer.GetStream().Read(frame, n, frame.Length - n);
            peer.GetStream().Write(frame, 0, frame.Length);
            // Pump calls UpdateMessage until the echoed message reaches OnMsg.
            Assert.True(Host.Run(() => LuaManager.CallFunc("T.Pump"), 5));
            // The buffer keeps the embedded zero byte, and after Closed the socket no longer
            // reports connected.
            Lua(@"T.sm:Closed()
local mc = MessageCenter.GetInstance()
mc:RemoveEventListener('LuaTestEvent', T.OnEvent)
mc:removeGameObserver(7101, T.OnMsg)
assert(T.ev == 'hi' and T.msg == '2:7101:a\0b' and not T.Connected(), T.msg)");
        }
        listener.Stop();
    }

    [Fact]
    public void WrongArgumentsToABindingAreLuaErrors()
    {
        Boot();
        // pcall catches each binding error, and the text is matched: argument count, argument
        // type, indexing a nil value, and a missing overload.
        Lua(@"local sm = SocketManager.GetInstance()
local ok, err = pcall(sm.SendGameMessage, sm, 'x')
assert(not ok and err:find(""no overload for method takes '2' arguments""), err)
ok, err = pcall(MessageCenter.GetInstance().addGameObsever, MessageCenter.GetInstance(), 'x', print)
assert(not ok and err:find('bad argument #2 %(number expected, got string%)'), err)
ok, err = pcall(function() return SocketMessage.msgId end)
assert(not ok and err:find('attempt to index msgId on a nil value'), err)
ok, err = pcall(UnityEngine.GameObject.Find)
assert(not ok and err:find('no overload'), err)");
        // A Lua built-in can be called directly by name.
        Assert.False(LuaManager.CallFunc("rawequal", 1, 2));
    }

    [Fact]
    public void GameManagerBootsLuaOnceShowsTheLockScreenAndPostsFocus()
    {
        // A UIRoot exists first, because the lock panel is parented under it.
        GameObject root = new GameObject("UIRoot");
        root.AddComponent<UIRoot>();
        new GameObject("GameManager").AddComponent<GameManager>();
        LuaManager first = LuaManager.instance;
        LuaState state = LuaManager.GetState();
        GameObject second = new GameObject("GameManager2");
        // A second GameManager creates neither a new LuaManager nor a new LuaState.
        second.AddComponent<GameManager>();
        Assert.Equal("LuaManager(Clone)", first.name);
        Assert.Same(first, LuaManager.instance);
        Assert.Same(state, LuaManager.GetState());
        // The second GameManager is destroyed at once so that it cannot act in later frames.
        UnityEngine.Object.DestroyImmediate(second);

        GameManager.ShowLockScreen();
        GameObject panel = GameManager.lockPanel;
        Assert.True(panel.activeSelf);
        // The lock panel sits directly under UIRoot at depth 100, and Show and Hide toggle its
        // active state.
        Assert.Equal(100, panel.GetComponent<UIPanel>().depth);
        Assert.Same(root.transform, panel.transform.parent);
        GameManager.HideLockScreen();
        Assert.False(panel.activeSelf);

        List<string> got = new List<string>();
        EventCallbeck get = d => got.Add("get"), lost = d => got.Add("lost");
        MessageCenter.GetInstance().AddEventListener(EventNameDefine.GetFocusEvent, get);
        MessageCenter.GetInstance().AddEventListener(EventNameDefine.LostFocusEvent, lost);
        // Focus false posts LostFocusEvent and true posts GetFocusEvent; both are delivered in
        // that order at UpdateMessage.
        Host.SendToAll("OnApplicationFocus", false);
        Host.SendToAll("OnApplicationFocus", true);
        MessageCenter.GetInstance().UpdateMessage();
        MessageCenter.GetInstance().RemoveEventListener(EventNameDefine.GetFocusEvent, get);
        MessageCenter.GetInstance().RemoveEventListener(EventNameDefine.LostFocusEvent, lost);
        Assert.Equal(new[] { "lost", "get" }, got);
    }

    [Fact]
    public void UiBindingsDrivePanelsWidgetsAndGameObjects()
    {
        Boot();
        // Each UI bundle is named prefab_ plus the lower-cased prefab name, and showing a panel
        // also adds the mask prefab under it.
        Zip(P("Android"), "AssetBundleManifest", "prefab_mask.unity3d:\nprefab_testpanel.unity3d:\nprefab_testwidget.unity3d:");
        Zip(P("prefab_mask.unity3d"), "mask.prefab", ". UITexture");
        Zip(P("prefab_testpanel.unity3d"), "TestPanel.prefab", ". UIPanel\nbtn UISprite\nbar UISlider");
        Zip(P("prefab_testwidget.unity3d"), "TestWidget.prefab", ". UISprite");
        // UIMgr defines the global T that the later Lua fills.
        Script("UIMgr", "T = {}");
        // TestPanel appends each lifecycle call to calls; SetParam's first result, 2, becomes
        // panelType.
        Script("TestPanel", @"TestPanel = {calls = ''}
for _, n in ipairs({'Awake', 'Start', 'OnEnable', 'OnDisable'}) do TestPanel[n] = function() TestPanel.calls = TestPanel.calls .. n .. ' ' end end
function TestPanel.InitComponent(go) TestPanel.go = go end
function TestPanel.SetParam() return 2, 10 end");
        // The widget's New returns an instance table, and its InitComponent takes that table as
        // self.
        Script("TestWidget", @"TestWidget = {Awake = print, Start = print, OnEnable = print, OnDisable = print}
function TestWidget.New() return {} end
function TestWidget.InitComponent(self, go) self.go = go end");
        GameObject root = new GameObject("UIRoot");
        root.AddComponent<UIRoot>();
        root.AddComponent<UIManager>();
        // One frame lets UIManager start before Lua uses UIManager.instance.
        Host.Frame();
        Lua(@"local ui = UIManager.instance
ui:showPanel('TestPanel')
local p = ui:getPanel('TestPanel')
p.layer = 3
assert(ui:isDisplayUI('TestPanel') and p.isShowing and p.panelType == 2 and p.layer == 3 and p.gameObject == TestPanel.go)
assert(p.transform:Find('mask'):GetComponent('UITexture').name == 'mask')
local btn = p.transform:Find('btn').gameObject
p:AddClick(btn, function(go) T.click = go.name end)
local bar = TestPanel.go.transform:Find('bar')
p:AddChange(bar:GetComponent('UISlider'), function(go) T.change = go.name end)
local w = ui:AddUIWidget(btn, 'TestWidget')
w.go:GetComponent('BaseWidget'):AddClick(w.go, function(self, go) T.wclick = self == w and go.name end)
T.copy = ResouceHelper.AddChild(btn, bar.gameObject)
T.copy:SetActive(false)
T.p, T.btn = p, btn");
        // This frame runs the panel's Start, the third entry in calls.
        Host.Frame();
        Transform btn = UIManager.instance.getPanel("TestPanel").transform.Find("btn");
        btn.gameObject.SendMessage("OnClick");
        // A widget click passes the widget table as self, so the callback can compare it with w.
        btn.Find("TestWidget(Clone)").gameObject.SendMessage("OnClick");
        // Setting the slider's value fires the AddChange callback.
        btn.parent.Find("bar").GetComponent<UISlider>().value = 0.5f;
        Lua(@"assert(T.click == 'btn' and T.wclick == 'TestWidget(Clone)' and T.change == 'bar')
assert(T.btn.transform:Find('bar(Clone)') == T.copy.transform)
UIManager.instance:DestroyChildren(T.btn.transform)
T.p:hide()
assert(not T.p.isShowing and not UIManager.instance:isDisplayUI('TestPanel') and T.btn.transform:Find('bar(Clone)') == nil)
assert(TestPanel.calls == 'Awake OnEnable Start OnDisable ', TestPanel.calls)");
    }

    [Fact]
    public void TileAndSpineBindingsReachTheirComponents()
    {
        Boot();
        // Both grids hold children 3 and 7; the ChupaiGrid holds three children a, b and c.
        Zip(P("tiles.unity3d"), "Tiles.prefab", "hand IndexGrid\nhand/3 UISprite MJUIDragDropItem\nhand/3/s UISprite\nhand/7 UISprite\nhand/7/s UISprite\n"
            + "two IndexGridTwo\ntwo/3 UISprite\ntwo/3/s UISprite\ntwo/7 UISprite\ntwo/7/s UISprite\nmj MJGrid UIDragDropItemSelf\n"
            + "out ChupaiGrid\nout/a\nout/b\nout/c\nin UIInputSelf\nin/Label UILabel\nanim UISprite NGUISequenceFrame");
        Transform t = ((GameObject)UnityEngine.Object.Instantiate(AssetBundle.LoadFromFile(dir + "/persistent/tiles.unity3d").LoadAsset("Tiles"))).transform;
        t.Find("hand").GetComponent<UIGrid>().sorting = t.Find("two").GetComponent<UIGrid>().sorting = UIGrid.Sorting.Custom;
        Lua(@"local t = UnityEngine.GameObject.Find('Tiles(Clone)').transform
t:Find('hand'):GetComponent('IndexGrid'):SetLaiZiId(7)
t:Find('two'):GetComponent('IndexGridTwo'):SetLaiZiId(7)
assert(t:Find('mj'):GetComponent('MJGrid') and t:Find('mj'):GetComponent('UIDragDropItemSelf'))
local out = t:Find('out'):GetComponent('ChupaiGrid')
out.startOneLine = true
out:init(5, 10, 20, 2)
assert(out.maxNum == 2 and out.cellHeight == 20 and out.arrangement == 0)
local drag = t:Find('hand/3'):GetComponent('MJUIDragDropItem')
drag:ForceRelease(nil)
drag:OnApplicationFocus(false)
t:Find('in'):GetComponent('UIInputSelf'):InitLimit(4, {r = 1, g = 0, b = 0})
local anim = t:Find('anim'):GetComponent('NGUISequenceFrame')
anim.spriteNames = {'a', 'b'}
anim.fireRate = 20
assert(anim.spriteNames[2] == 'b' and anim.fireRate == 20 and anim.ActivateWait == false)
function Mix(data, idle, hu)
  local d = Spine.AnimationStateData.New(data)
  d.DefaultMix = 0.25
  d:SetMix('idle', 'hu', 0.5)
  return {d:GetMix(idle, hu), d:GetMix(hu, idle)}
end");
        // Grid positions are checked only after this frame: in IndexGrid child 7 sits at x 0,
        // while in IndexGridTwo child 3 does.
        Host.Frame();
        Assert.Equal(0f, t.Find("hand/7").localPosition.x);
        Assert.Equal(0f, t.Find("two/3").localPosition.x);
        Assert.Equal(new Vector3(15, 0, 0), t.Find("out/b").localPosition);
        // With maxNum 2, the third ChupaiGrid child wraps to a new row 20 lower.
        Assert.Equal(new Vector3(0, -20, 0), t.Find("out/c").localPosition);
        UIInputSelf input = t.Find("in").GetComponent<UIInputSelf>();
        // The Lua table without an alpha becomes red with an alpha of 1.
        Assert.Equal(new object[] { 4, new Color(1, 0, 0, 1) }, new object[] { input.characterLimit, input.activeTextColor });
        Assert.Equal("a", t.Find("anim").GetComponent<UISprite>().spriteName);
        Spine.SkeletonData data = Spine.SkeletonData.FromJson("{\"animations\": {\"idle\": {}, \"hu\": {}}}");
        object[] mix = LuaManager.CallFunc_Luatable("Mix", data, data.FindAnimation("idle"), data.FindAnimation("hu")).ToArray();
        // idle to hu uses the explicit mix of 0.5, and hu to idle falls back to DefaultMix 0.25;
        // both return as doubles.
        Assert.Equal(new object[] { 0.5, 0.25 }, mix);
    }

    [Fact]
    public void ManagerBindingsWorkFromLua()
    {
        Boot();
        Zip(P("Android"), "AssetBundleManifest", "res_a.unity3d:");
        Zip(P("res_a.unity3d"), "a.txt", "a");
        // The reply file is a 4-byte big-endian length of 2 followed by "ok", and HttpManager
        // reads it through chatUrl.
        File.WriteAllBytes(dir + "/reply.bin", new byte[] { 0, 0, 0, 2, 111, 107 });
        LoginObject.chatUrl = dir + "/reply.bin";
        AndroidJavaObject.Handlers["GetWxInfo"] = a => "12,34";
        Script("LoginPanel", @"LoginPanel = {InitComponent = print, OnEnable = print, Start = print, OnDisable = print}
function LoginPanel.ShowAppleButton(s) T.apple = s end");
        // The Set...Instance functions run when the managers start, and they hand the instances to
        // Lua.
        Lua(@"T = {}
function SetHttpManagerInstance(m) T.http = m end
function SetShareManagerInstance(m) T.share = m end
function SetChatVoiceManagerInstance(m) T.voice = m end");
        GameObject go = new GameObject("Managers");
        // Every manager and the isTest flag are in place before any of them starts on activation.
        go.SetActive(false);
        go.AddComponent<LoginManager>().isTest = true;
        foreach (System.Type t in new[] { typeof(HttpManager), typeof(ShareManager), typeof(ChatVoiceManager), typeof(PayManager), typeof(BuglyObject), typeof(SDKManager), typeof(ModuleDownloadManager) })
            go.AddComponent(t);
        go.SetActive(true);
        Host.Frame();
        Host.Frame();
        Lua(@"local mc = MessageCenter.GetInstance()
function T.Lock() T.lock = true end
function T.Loc(j) T.loc = j end
mc:AddEventListener('ShowLockEvent', T.Lock)
mc:AddEventListener('LocationInfoBack', T.Loc)
function T.Click(go) T.click = go.name end
LoginManager.instance:AddClick(UnityEngine.GameObject.Find('Managers'), T.Click)
LoginManager.instance:StartResourceLoad({'res_a'})
LocalSaveUtil.filePath = '" + dir + @"/lua.dat'
LocalSaveUtil.wxInfoSavePath = '" + dir + @"/wx'
LocalSaveUtil.WriteConfig('cfg')
T.share:reciveAppleButton('apple')
T.share:ShowTips('hi')
T.share:DeleteWxInfo()
T.http:SendHttpChatMessage(7, 'q', function(m) T.reply = m.buffer end)
BuglyObject.instance:ReceiveAllId('12,34')
PayManager.Instance:showPayLock()
CustomSDKManager.GetLocationInfoByTencentLBS()
T.voice.use = true
assert(LocalSaveUtil.ReadConfig() == 'cfg!' and LocalSaveUtil.WxInfoExit() == '0,0,0' and PhoneUtil.GetPhoneState() == 'pc|100')
assert(T.share:GetRoomIdBattleId() == '12,34' and T.apple == 'apple' and T.voice.use and ModuleDownloadManager.Instance)
function T.Done() mc:UpdateMessage() return T.reply == 'ok' and T.lock and T.loc ~= nil end");
        // The poll waits for the HTTP reply, both events and the res_a load.
        Assert.True(Host.Run(() => LuaManager.CallFunc("T.Done") && ResourceManager.AssetBundleIsLoad("res_a"), 5));
        go.SendMessage("OnClick");
        Lua(@"assert(T.click == 'Managers')
MessageCenter.GetInstance():RemoveEventListener('ShowLockEvent', T.Lock)
MessageCenter.GetInstance():RemoveEventListener('LocationInfoBack', T.Loc)
T.click = nil LoginManager.instance:RemoveClick(UnityEngine.GameObject.Find('Managers'), T.Click)");
        // After RemoveClick, a click no longer reaches the Lua callback.
        go.SendMessage("OnClick");
        Lua("assert(T.click == nil)");
        // LoginObject.roomId holds the first value of the "12,34" pair.
        Assert.Equal(12, LoginObject.roomId);
        // ShowTips reaches the Android call log with its text.
        Assert.Contains(AndroidJavaObject.Calls, c => c.Key == "ShowTips" && (string)c.Value[0] == "hi");
    }
}
