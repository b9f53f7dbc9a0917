/*
 * Runs the game's NGUI layer under the test host, with Lua modules written to the scripts folder
 * and prefabs zipped into asset bundles. Boot starts LuaManager, defines the Lua helpers Log, Note
 * and Module, and writes one prefab_<name> bundle per name and content pair along with a manifest
 * listing them. UIScene adds a mask prefab, a UIMgr script that defines Panel and Args, and the
 * UIRoot and UIManager objects. Panel scripts call Note from their lifecycle functions, and Log
 * takes and clears the text, so tests assert the exact order of calls. The later tests build
 * tweens, grids, inputs, drag items and sorting directly on GameObjects.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using LuaInterface;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// UIManager/BasePanel/BaseWidget/ExitPanel, LoginManager, TweenMoveManager, grids,
// input, drag, sequence frames and sorting: run as the game runs them, Lua modules from a folder.
public class UITests : HostTest
{
    void Script(string name, string code)
    {
        // Overwrites any earlier script of the same name, as the Card and Form tests rely on.
        File.WriteAllText(scripts + "/" + name + ".lua", code);
    }

    static void Lua(string code)
    {
        LuaManager.DoString(code);
    }

    // The events the Lua modules logged since the last call.
    static string Log()
    {
        // TakeLog returns the log and empties it, so each call sees only the notes made since the
        // last one.
        return (string)LuaManager.CallFunc_Luatable("TakeLog").ToArray()[0];
    }

    // Boots Lua as GameManager does and writes prefab_<name> bundles ("Name", "prefab lines" pairs)
    // with their manifest into the persistent data folder.
    void Boot(params string[] prefabs)
    {
        // Module(name) builds a table whose five functions each note 'name.function' followed by
        // any arguments; ShowAppleButton('1') notes "LoginSDKPanel.ShowAppleButton 1".
        Object.Instantiate(Resources.Load("LuaManager"));
        Lua(@"Log = ''
function TakeLog() local l = Log Log = '' return {l} end
function Note(s) Log = Log .. s .. ' ' end
function Module(name)
  local M = {}
  for _, f in ipairs({'InitComponent', 'OnEnable', 'Start', 'OnDisable', 'ShowAppleButton'}) do M[f] = function(...) Note(table.concat({name .. '.' .. f, ...}, ' ')) end end
  _G[name] = M
end");
        string manifest = "";
        // prefabs holds name and content pairs, so i steps by two and the array needs an even
        // length.
        for (int i = 0; i < prefabs.Length; i += 2)
        {
            // Names are lowercased: "ModA" becomes prefab_moda.unity3d.
            string bundle = "prefab_" + prefabs[i].ToLower() + ".unity3d";
            manifest += bundle + ":\n";
            // Prefab text has one line per object, a path ('.' for the root) followed by its
            // components, as in "list/inner UIScrollView UIPanel".
            Zip(P(bundle), prefabs[i] + ".prefab", prefabs[i + 1]);
        }
        // The manifest lists each bundle followed by a colon, one per line.
        Zip(P("Android"), "AssetBundleManifest", manifest);
    }

    // The UI scene: a UIRoot and, beside it, the UIManager, whose Start runs UIMgr.lua. UIMgr
    // defines Panel(name, type, depth), the module every test panel script is made of, and
    // Args(tag), a handler noting its arguments.
    GameObject UIScene(params string[] prefabs)
    {
        // Every scene gets the mask prefab first, a single UITexture.
        Boot(new[] { "mask", ". UITexture" }.Concat(prefabs).ToArray());
        // Panel's SetParam hands back kind and depth; Args notes its tag then each argument,
        // tables as their id or 'x,y', userdata by name and anything else through tostring, so a
        // Vector2(3, -4) reads "3.0,-4.0".
        Script("UIMgr", @"UIMgr = {}
function Panel(name, kind, depth)
  local M = {}
  for _, f in ipairs({'Awake', 'Start', 'OnEnable', 'OnDisable'}) do M[f] = function() Note(name .. '.' .. f) end end
  function M.InitComponent(go) M.go = go M.panel = go:GetComponent('BasePanel') Note(name .. '.Init') end
  function M.SetParam() return kind, depth end
  _G[name] = M
end
function Args(tag) return function(...) local s = tag
  for _, a in ipairs({...}) do local t = type(a) s = s .. ' ' .. (t == 'table' and (a.id or a.x .. ',' .. a.y) or t == 'userdata' and a.name or tostring(a)) end
  Note(s) end end");
        GameObject root = new GameObject("UIRoot");
        root.AddComponent<UIRoot>();
        new GameObject("UIManager").AddComponent<UIManager>();
        // The frame lets UIManager's Start run UIMgr.lua.
        Host.Frame();
        return root;
    }

    static BasePanel Panel(string name)
    {
        return UIManager.instance.getPanel(name);
    }

    [Fact]
    public void UIManagerShowsModulePanelsInTurnAndSkinPanelsOverThem()
    {
        GameObject root = UIScene("ModA", ". UIPanel", "ModB", ". UIPanel", "Skin", ". UIPanel\nlist UIScrollView UIPanel\nlist/inner UIScrollView UIPanel");
        Script("ModA", "Panel('ModA', 1, 5)");
        Script("ModB", "Panel('ModB', 1, 6)");
        Script("Skin", "Panel('Skin', 2, 20)");
        Lua("assert(UIMgr) UIManager.instance:showPanel('ModA')");
        Host.Frame();
        // Start comes last, one frame after the panel was shown.
        Assert.Equal("ModA.Init ModA.Awake ModA.OnEnable ModA.Start ", Log());
        BasePanel a = Panel("ModA");
        Assert.Same(root.transform, a.transform.parent);
        Assert.Equal(5, a.GetComponent<UIPanel>().depth);

        Lua("UIManager.instance:showPanel('ModB') UIManager.instance:showPanel('Skin')");
        Host.Frame();
        // Showing ModB disables ModA after ModB's OnEnable, while the kind 2 Skin leaves ModB
        // shown; both Starts arrive on the next frame.
        Assert.Equal("ModB.Init ModB.Awake ModB.OnEnable ModA.OnDisable Skin.Init Skin.Awake Skin.OnEnable ModB.Start Skin.Start ", Log());
        UIManager ui = UIManager.instance;
        Assert.Equal(new[] { false, true, true }, new[] { ui.isDisplayUI("ModA"), ui.isDisplayUI("ModB"), ui.isDisplayUI("Skin") });
        Transform skin = Panel("Skin").transform;
        // Nested panels count up from the panel's depth: 20 for the panel, then 21 and 22.
        Assert.Equal(new[] { 20, 21, 22 }, new[] { skin, skin.Find("list"), skin.Find("list/inner") }.Select(t => t.GetComponent<UIPanel>().depth));
        // The mask sits at -100, below the panel's widgets.
        Assert.Equal(-100, skin.Find("mask").GetComponent<UITexture>().depth);
        skin.Find("mask").gameObject.SendMessage("OnClick");
        Assert.False(skin.gameObject.activeSelf || ui.isDisplayUI("Skin"));
        // Showing the hidden Skin again re-enables it, and hideAllSkinPanel disables it, giving
        // the OnEnable and OnDisable in the log.
        ui.showPanel("Skin");
        ui.hideAllSkinPanel();
        Assert.False(skin.gameObject.activeSelf);
        Assert.Equal("Skin.OnDisable Skin.OnEnable Skin.OnDisable ", Log());

        Screen.width = 1920;
        Screen.height = 1080;
        root.GetComponent<UIRoot>().scalingStyle = UIRoot.Scaling.Constrained;
        // With a 1920 by 1080 screen and constrained scaling, the NGUI size reads 1280 by 720, the
        // screen divided by 1.5.
        Assert.Equal(new[] { 1280, 720 }, new[] { ui.NGUIWidth, ui.NGUIHeight });
        // The screen size is put back so later steps see the test default.
        Screen.width = 1280;
        Screen.height = 720;

        // Hidden panels shown 600 s ago are destroyed; the one still shown stays.
        Host.Skip(600);
        Host.Frame();
        Lua("UIManager.instance:StartCoroutine(UIManager.instance:checkOutDatePanel())");
        Host.Frame();
        // Destroyed Unity objects compare equal to null through Unity's ==.
        Assert.True(a == null && skin == null && Panel("ModB") != null);
        Assert.Equal(new[] { false, false, true }, new[] { ui.containPanel("ModA"), ui.containPanel("Skin"), ui.containPanel("ModB") });
    }

    [Fact]
    public void APanelShownTwiceIsListedOnceAndReusedAfterHiding()
    {
        UIScene("ModA", ". UIPanel", "ModB", ". UIPanel", "Skin", ". UIPanel");
        Script("ModA", "Panel('ModA', 1, 5)");
        Script("ModB", "Panel('ModB', 1, 6)");
        Script("Skin", "Panel('Skin', 2, 20)");
        UIManager ui = UIManager.instance;
        ui.showPanel("ModA");
        // The second show of a shown panel adds no second Init, Awake or OnEnable.
        ui.showPanel("ModA");
        ui.showPanel("ModB");
        Assert.False(ui.isDisplayUI("ModA"));
        ui.showPanel("Skin");
        // Showing an already shown Skin again notes nothing; only hide and show give OnDisable
        // then OnEnable.
        ui.showPanel("Skin");
        Panel("Skin").hide();
        ui.showPanel("Skin");
        Assert.Equal("ModA.Init ModA.Awake ModA.OnEnable ModB.Init ModB.Awake ModB.OnEnable ModA.OnDisable "
            + "Skin.Init Skin.Awake Skin.OnEnable Skin.OnDisable Skin.OnEnable ", Log());
        Transform skin = Panel("Skin").transform;
        // The reused panel still has a single mask.
        Assert.Single(skin.GetComponentsInChildren<UITexture>(true));
        skin.Find("mask").gameObject.SendMessage("OnClick");
        Assert.False(ui.isDisplayUI("Skin") || skin.gameObject.activeSelf);
        Assert.Equal("Skin.OnDisable ", Log());
    }

    [Fact]
    public void BackKeyClosesClosableSkinPanelsThenAsksToExit()
    {
        GameObject root = UIScene("Menu", ". UIPanel", "Lock", ". UIPanel");
        Script("Menu", "Panel('Menu', 2, 10)");
        // Lock removes its mask click on every enable, so a mask click leaves it shown.
        Script("Lock", "Panel('Lock', 2, 30) function Lock.OnEnable() Lock.panel:RemoveMaskClick() end");
        Application.platform = RuntimePlatform.Android;
        Lua("UIManager.instance:showPanel('Menu') UIManager.instance:showPanel('Lock')");
        BasePanel menu = Panel("Menu"), locked = Panel("Lock");
        locked.transform.Find("mask").gameObject.SendMessage("OnClick");
        Assert.True(locked.isShowing);
        Lua("Lock.panel:hide() UIManager.instance:showPanel('Lock')");
        // Lock cannot close, so it never went on the back-key stack, and hiding it leaves Menu there:
        // Escape closes Menu below it.
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        Assert.Equal(new[] { false, true }, new[] { menu.isShowing, locked.isShowing });
        // A panel that stops being closable after it was shown is dropped from the stack unclosed.
        Lua("UIManager.instance:showPanel('Menu') Menu.panel.canClose = false");
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        // The Escape drops Menu, now not closable, from the stack without closing it and opens no
        // exit dialog.
        Assert.True(menu.isShowing && Object.FindObjectOfType<ExitPanel>() == null);
        // With the stack empty, Escape opens the ExitPanel under the UI root.
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        ExitPanel exit = Object.FindObjectOfType<ExitPanel>();
        Assert.Same(root.transform, exit.transform.parent);
        exit.transform.Find("cancel").gameObject.SendMessage("OnClick");
        Assert.False(exit.gameObject.activeSelf);
        // Escape reshows the cancelled dialog and leaves the other panels as they are.
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        Assert.True(exit.gameObject.activeSelf && menu.isShowing && locked.isShowing);
        // Nothing reaches Java until confirm is clicked.
        Assert.Empty(AndroidJavaObject.Calls);
        exit.transform.Find("confirm").gameObject.SendMessage("OnClick");
        Assert.Equal("AppExit", AndroidJavaObject.Calls.Single().Key);
    }

    [Fact]
    public void WidgetsAndPanelBindingsCallLuaWithTheirArguments()
    {
        UIScene("ModA", ". UIPanel", "Tool", ". UIPanel\nbtn UISprite\nbar UISlider\nin UIInput\nin/Label UILabel", "Card", ". UISprite\nface UISprite", "Plain", ". UISprite");
        Script("ModA", "Panel('ModA', 1, 5)");
        // Every handler notes through Args; the slider change reaches Tool.DoValueChange, and the
        // 'unused' tag never appears in the log.
        Script("Tool", @"Panel('Tool', 1, 3)
function Tool.InitComponent(go)
  local p, t = go:GetComponent('BasePanel'), go.transform
  local btn = t:Find('btn').gameObject
  p:AddNoSoundClick(btn, Args('nosound'))
  p:AddPress(btn, Args('press'))
  p:AddHover(btn, Args('hover'))
  p:AddDrag(btn, Args('drag'))
  p:AddDragOut(btn, Args('dragout'))
  p:AddValueChange(t:Find('bar'):GetComponent('UISlider'), Args('unused'))
  p:AddInputEvent(t:Find('in'):GetComponent('UIInput'), Args('submit'))
  Note('Tool.Init')
end
function Tool.DoValueChange() Note('value') end");
        // New numbers each instance, so the logs read Card1 and Card2; the lifecycle functions
        // receive the instance as self.
        Script("Card", @"Card = {n = 0}
function Card.New() Card.n = Card.n + 1 return {id = Card.n} end
for _, f in ipairs({'Awake', 'Start', 'OnEnable', 'OnDisable'}) do Card[f] = function(self) Note('Card' .. self.id .. '.' .. f) end end
function Card.InitComponent(self, go)
  local w, face = go:GetComponent('BaseWidget'), go.transform:Find('face').gameObject
  w:AddDragOver(face, Args('dragover'))
  w:AddPress(face, Args('press'))
  w:AddNoSoundClick(face, Args('nosound'))
  w:AddDoubleClick(face, Args('double'))
  Note('Card' .. self.id .. '.Init')
end");
        UIManager ui = UIManager.instance;
        ui.showPanel("ModA");
        GameObject a = Panel("ModA").gameObject;
        Log();
        // AddUIWidget returns the table from Card.New, and AddUIWidgetNoScript returns the bare
        // clone.
        Lua(@"local ui, a = UIManager.instance, ModA.go
Cards = {ui:AddUIWidget(a, 'Card'), ui:AddUIWidget(a, 'Card')}
ui:AddUIWidgetWithScript(a, 'Tool')
assert(Cards[2].id == 2 and ui:AddUIWidgetNoScript(a, 'Plain').name == 'Plain(Clone)')");
        // Only the widget added with AddUIWidgetWithScript carries a Self component named Tool.
        Assert.Single(a.GetComponentsInChildren<Self>(), s => s.widgetName == "Tool");
        Host.Frame();
        // The Cards note OnEnable at once, Tool notes only Init and Awake, and the Starts, ModA's
        // included, come on the next frame.
        Assert.Equal("Card1.Init Card1.Awake Card1.OnEnable Card2.Init Card2.Awake Card2.OnEnable Tool.Init Tool.Awake ModA.Start Card1.Start Card2.Start Tool.Start ", Log());
        GameObject face = a.transform.Find("Card(Clone)/face").gameObject, btn = a.transform.Find("Tool(Clone)/btn").gameObject;
        // Both objects get every event, and only the bound ones note, so the order below follows
        // this loop.
        foreach (GameObject go in new[] { face, btn })
        {
            go.SendMessage("OnPress", true);
            go.SendMessage("OnClick");
            go.SendMessage("OnDragOver", btn);
            go.SendMessage("OnDragOut", face);
        }
        face.SendMessage("OnDoubleClick");
        btn.SendMessage("OnHover", false);
        btn.SendMessage("OnDrag", new Vector2(3, -4));
        // Widget handlers receive the instance table first, noted as its id 1; panel handlers
        // start with the GameObject. A click on face is only noted as nosound, and the card gets
        // no dragout nor the tool a dragover.
        Assert.Equal("press 1 face true nosound 1 face dragover 1 face press btn true nosound btn dragout btn double 1 face hover btn false drag btn 3.0,-4.0 ", Log());
        UISlider bar = btn.transform.parent.Find("bar").GetComponent<UISlider>();
        bar.value = 0.5f;
        // Only the first value change notes 'value'; after RemoveValueChange the 0.25 change notes
        // nothing.
        btn.transform.parent.GetComponent<BasePanel>().RemoveValueChange(bar);
        bar.value = 0.25f;
        btn.transform.parent.Find("in").SendMessage("OnSelect", true);
        // The newline submits the input, and the handler receives the UIInput, noted by name as
        // 'in'.
        Host.Type("hi\n");
        Host.Frame();
        Assert.Equal("value submit in ", Log());
    }

    [Fact]
    public void RemoveBindingsStopOnlyThatLuaFunction()
    {
        UIScene("Form", ". UIPanel\nin UIInput\nin/Label UILabel\nbtn UISprite\nbar UISlider", "Card", ". UISprite");
        // The widget adds then removes each binding with the same function, so none should note.
        Script("Card", @"Card = {New = function() return {id = 1} end}
for _, f in ipairs({'Awake', 'Start', 'OnEnable', 'OnDisable'}) do Card[f] = function() end end
function Card.InitComponent(self, go)
  local w, f = go:GetComponent('BaseWidget'), Args('widget')
  for _, e in ipairs({'Click', 'DragOver', 'Press', 'NoSoundClick', 'DoubleClick'}) do w['Add' .. e](w, go, f) w['Remove' .. e](w, go, f) end
end");
        // The panel's press remover is named RemovePresss, so Press gets an extra s; the second
        // input handler is the only binding left, since the first is removed and every other is
        // removed right after it is added.
        Script("Form", @"Panel('Form', 1, 3)
function Form.InitComponent(go)
  local p, t = go:GetComponent('BasePanel'), go.transform
  local i, btn, f = t:Find('in'):GetComponent('UIInput'), t:Find('btn').gameObject, Args('panel')
  Form.submit = Args('submit')
  p:AddInputEvent(i, Form.submit)
  p:AddInputEvent(i, Args('other'))
  p:RemoveInputEvent(i, Form.submit)
  for _, e in ipairs({'Click', 'NoSoundClick', 'Press', 'Hover', 'Drag', 'DragOut'}) do p['Add' .. e](p, btn, f) p['Remove' .. e .. (e == 'Press' and 's' or '')](p, btn, f) end
  p:AddChange(t:Find('bar'):GetComponent('UISlider'), f)
  p:RemoveChange(t:Find('bar'):GetComponent('UISlider'), f)
  UIManager.instance:AddUIWidget(go, 'Card')
end");
        UIManager.instance.showPanel("Form");
        Host.Frame();
        Log();
        Transform form = Panel("Form").transform;
        foreach (GameObject go in new[] { form.Find("btn").gameObject, form.Find("Card(Clone)").gameObject })
        {
            go.SendMessage("OnClick");
            go.SendMessage("OnDoubleClick");
            go.SendMessage("OnPress", true);
            go.SendMessage("OnHover", true);
            go.SendMessage("OnDrag", new Vector2(1, 1));
            go.SendMessage("OnDragOver", go);
            go.SendMessage("OnDragOut", go);
        }
        form.Find("bar").GetComponent<UISlider>().value = 0.5f;
        form.Find("in").SendMessage("OnSelect", true);
        Host.Type("hi\n");
        Host.Frame();
        // Only the surviving input handler notes, showing that removing one function keeps the
        // other on the same input.
        Assert.Equal("other in ", Log());
    }

    [Fact]
    public void LoadScenceClosesTheSocketDropsTheManagersAndLoadsTheScene()
    {
        UIScene();
        // A panel with no bundle throws a LuaException and is not registered.
        Assert.Throws<LuaException>(() => Lua("UIManager.instance:showPanel('Missing')"));
        Assert.False(UIManager.instance.containPanel("Missing"));
        string[] managers = { "GameManager", "AudioManager", "PayManager" };
        // These managers survive scene loads, so loadScence has to drop them itself.
        foreach (string name in managers)
            Object.DontDestroyOnLoad(new GameObject(name));
        // Port 0 lets the OS pick a free port, read back from the endpoint.
        TcpListener server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        SocketManager socket = Connect(((IPEndPoint)server.LocalEndpoint).Port);
        using (TcpClient peer = server.AcceptTcpClient())
        {
            Assert.True(Host.Run(socket.isSocketConnect, 5));
            string loaded = null;
            SceneManager.onLoad = name => loaded = name;
            // The socket closes and the managers go at once, while the scene itself loads on the
            // next frame, after which no UIRoot remains.
            Lua("UIManager.instance:loadScence('Game')");
            Assert.False(socket.isSocketConnect());
            Assert.True(managers.All(n => GameObject.Find(n) == null));
            Host.Frame();
            Assert.True(loaded == "Game" && Object.FindObjectOfType<UIRoot>() == null);
        }
        server.Stop();
        // Pumps MessageCenter so no queued message is left for later tests.
        MessageCenter.GetInstance().UpdateMessage();
    }

    [Fact]
    public void LoginManagerRunsTheLoginModuleThatLoadsItsPanelResourcesAndAudio()
    {
        Boot("LoginSDKPanel", ". UIPanel\nwx UISprite", "Hall", ". UIPanel");
        // The audio key is the clip's file name without extension, 'Click'.
        Zip(P("audio_hall.unity3d"), "Assets/Audio/Click.wav", "");
        // InitComponent loads the panel from its bundle and binds the wx click, which loads the
        // Login scene; Start asks for the hall bundle and the hall audio.
        Script("LoginSDKPanel", @"Module('LoginSDKPanel')
function LoginSDKPanel.InitComponent()
  local lm = LoginManager.instance
  local wx = lm:LoadPanel('prefab_loginsdkpanel', 'LoginSDKPanel').transform:Find('wx').gameObject
  lm:AddClick(wx, function(go) Note('click ' .. go.name) lm:LoadGameScence('Login') end)
  Note('LoginSDKPanel.Init')
end
function LoginSDKPanel.Start()
  LoginManager.instance:StartResourceLoad({'prefab_hall'})
  LoginManager.instance:StartAudioLoad({'audio_hall'})
  Note('LoginSDKPanel.Start')
end");
        Script("LoginPanel", "Module('LoginPanel')");
        Lua("function SetShareManagerInstance(s) Share = s end");
        // Builds the login scene; LoginManager stays inactive until isTest is set, and with isTest
        // true the second load runs the LoginPanel module.
        System.Action<bool> scene = isTest =>
        {
            GameObject root = new GameObject("UIRoot");
            root.AddComponent<UIRoot>();
            new GameObject("ExitListener").AddComponent<ExitListener>();
            GameObject go = new GameObject("LoginManager");
            go.SetActive(false);
            go.AddComponent<LoginManager>().isTest = isTest;
            go.SetActive(true);
        };
        scene(false);
        new GameObject("ShareManager").AddComponent<ShareManager>();
        // Resource and audio loads finish over several frames, so the test polls for both.
        Assert.True(Host.Run(() => AudioManager.audios.ContainsKey("Click") && ResourceManager.AssetBundleIsLoad("prefab_hall"), 5));
        Assert.Equal("LoginSDKPanel.Init LoginSDKPanel.OnEnable LoginSDKPanel.Start ", Log());
        GameObject panel = GameObject.Find("LoginSDKPanel(Clone)");
        Assert.Same(Object.FindObjectOfType<UIRoot>().transform, panel.transform.parent);
        // The phone answers the apple button check through UnitySendMessage, also from Lua.
        GameObject.Find("ShareManager").SendMessage("reciveAppleButton", "1");
        // Lua's call reaches the panel just as the phone's message does, giving ShowAppleButton 1
        // then 0.
        Lua("Share:reciveAppleButton('0')");
        Application.platform = RuntimePlatform.Android;
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        ExitPanel exit = Object.FindObjectOfType<ExitPanel>();
        Assert.Same(panel.transform.parent, exit.transform.parent);
        exit.transform.Find("confirm").gameObject.SendMessage("OnClick");
        Assert.Equal("AppExit", AndroidJavaObject.Calls.Single().Key);

        // The scene load rebuilds the login scene with isTest, so the log continues with
        // LoginPanel.
        SceneManager.onLoad = name => scene(true);
        panel.transform.Find("wx").gameObject.SendMessage("OnClick");
        Host.Frame();
        Host.Frame();
        Assert.Equal("LoginSDKPanel.ShowAppleButton 1 LoginSDKPanel.ShowAppleButton 0 click wx LoginSDKPanel.OnDisable LoginPanel.InitComponent LoginPanel.OnEnable LoginPanel.Start ", Log());
    }

    [Fact]
    public void TileTweensFollowEachSeatsPathOnUnscaledTimeAndCallBack()
    {
        new GameObject("TweenMoveManager").AddComponent<TweenMoveManager>();
        TweenMoveManager tweens = TweenMoveManager.Instance;
        Host.Frame();
        // Time is stopped, so the tweens can only move on unscaled time.
        Time.timeScale = 0;
        var halfway = new List<KeyValuePair<Transform, Vector3>>();
        // Each tile records where it should be halfway, in creation order.
        System.Func<float, float, GameObject> tile = (x, y) =>
        {
            GameObject go = new GameObject("tile");
            halfway.Add(new KeyValuePair<Transform, Vector3>(go.transform, new Vector3(x, y, 0)));
            return go;
        };
        var done = new List<string>();
        Vector3 diagonal = new Vector3(100, 100, 0), right = new Vector3(100, 0, 0), up = new Vector3(0, 100, 0);
        // Halfway along a linear-eased path: between the lifted points of a draw (height 80, seat 0
        // twice that), at the peak of a discard (height 20, seat 0 twice that); seat 4 goes straight.
        float[] draw = { 50, 210, -30, 50, 50, -30, 130, 50, 50, 50 }, discard = { 50, 40, -20, 50, 50, -20, 20, 50, 50, 0 };
        for (int seat = 0; seat < 5; seat++)
        {
            string s = seat.ToString();
            // The 20 is spanned by the two 10-second skips below, so the first skip lands halfway.
            tweens.MoPaiTweenByWeizhi(seat, tile(draw[2 * seat], draw[2 * seat + 1]), diagonal, () => done.Add("draw" + s), 20, 1);
            tweens.DaPaiTweenByWeizhi(seat, tile(discard[2 * seat], discard[2 * seat + 1]), seat % 2 == 1 ? up : right, () => done.Add("discard" + s), 20, 1);
        }
        tweens.MoveNormal(tile(50, 0), right, () => done.Add("move"), 20, 1);
        GameObject eased = new GameObject("eased");
        // Given no more arguments, this move is already at its target by the halfway check.
        tweens.MoveNormal(eased, up);
        Host.Frame();
        Host.Skip(10);
        Host.Frame();
        foreach (var t in halfway)
            Assert.True(Vector3.Distance(t.Key.localPosition, t.Value) < 3, t.Key.localPosition + " " + t.Value);
        Assert.Equal(up, eased.transform.localPosition);
        Assert.Empty(done);
        Host.Skip(10);
        Host.Frame();
        // Callbacks fire in the order the tweens were started.
        Assert.Equal("draw0 discard0 draw1 discard1 draw2 discard2 draw3 discard3 draw4 discard4 move", string.Join(" ", done));
        // The first four tiles end on their targets: draw0 and draw1 on the diagonal, discard0
        // right and discard1 up.
        Assert.Equal(new[] { diagonal, right, diagonal, up }, halfway.Take(4).Select(t => t.Key.localPosition));
    }

    // A hand grid of tiles named by their ids, each a sprite with a face sprite, 60 wide.
    static T Hand<T>(params int[] ids) where T : UIGrid
    {
        // The grid stays inactive until the test has set its options, so it first arranges with
        // them.
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        T grid = go.AddComponent<T>();
        grid.cellWidth = 60;
        foreach (int id in ids)
        {
            GameObject tile = new GameObject(id.ToString()), face = new GameObject("face");
            tile.AddComponent<UISprite>();
            face.AddComponent<UISprite>();
            tile.transform.parent = go.transform;
            face.transform.parent = tile.transform;
        }
        return grid;
    }

    static string Order(UIGrid grid)
    {
        // Tiles are listed left to right as name:tile depth/face depth, whatever their child
        // order.
        var tiles = Enumerable.Range(0, grid.transform.childCount).Select(i => grid.transform.GetChild(i)).OrderBy(t => t.localPosition.x);
        return string.Join(" ", tiles.Select(t => t.name + ":" + t.GetComponent<UISprite>().depth + "/" + t.Find("face").GetComponent<UISprite>().depth));
    }

    [Fact]
    public void HandGridsPutTheWildTileFirstOrLastAndDiscardsGoInRows()
    {
        IndexGrid hand = Hand<IndexGrid>(7, 5, 3, 9, 5, 1);
        IndexGridTwo other = Hand<IndexGridTwo>(7, 5, 3, 9, 5, 1);
        MJGrid plain = Hand<MJGrid>(7, 5, 3);
        hand.sorting = other.sorting = UIGrid.Sorting.Custom;
        hand.SetLaiZiId(5);
        other.SetLaiZiId(5);
        foreach (UIGrid grid in new UIGrid[] { hand, other, plain })
            grid.gameObject.SetActive(true);
        Host.Frame();
        // The wild 5s come first, the rest ascend, each tile's depth counts up from 0 and its face
        // sits one above.
        Assert.Equal("5:0/1 5:1/2 1:2/3 3:3/4 7:4/5 9:5/6", Order(hand));
        // IndexGridTwo reverses this: the rest descend and the wild 5s go last.
        Assert.Equal("9:0/1 7:1/2 3:2/3 1:3/4 5:4/5 5:5/6", Order(other));
        Assert.Equal(new[] { 0f, 60, 120, 180, 240, 300 }, Enumerable.Range(0, 6).Select(i => hand.transform.GetChild(i).localPosition.x).OrderBy(x => x));
        // MJGrid keeps the child order and leaves every depth at 0.
        Assert.Equal("7:0/0 5:0/0 3:0/0", Order(plain));
        // A new wild tile after a draw: the grid repositions on its next frame.
        hand.SetLaiZiId(9);
        hand.repositionNow = true;
        Host.Frame();
        Assert.StartsWith("9:0/1 1:1/2 3:2/3 5:3/4", Order(hand));

        // Discards: rows of maxNum, cellWidth along x and cellHeight down; vertical seats go down
        // first; startOneLine starts only the first row at x.
        GameObject seat = new GameObject("discards");
        for (int i = 0; i < 5; i++)
            new GameObject("d" + i).transform.parent = seat.transform;
        ChupaiGrid discards = seat.AddComponent<ChupaiGrid>();
        // From the positions: start 10, cell width 40, cell height 50, two per row, so d3 is row
        // 1, column 1 at (10 + 40, -50).
        discards.init(10, 40, 50, 2);
        System.Func<IEnumerable<Vector3>> at = () => Enumerable.Range(0, 5).Select(i => seat.transform.GetChild(i).localPosition);
        Assert.Equal(new[] { new Vector3(10, 0, 0), new Vector3(50, 0, 0), new Vector3(10, -50, 0), new Vector3(50, -50, 0), new Vector3(10, -100, 0) }, at());
        discards.arrangement = ChupaiGrid.Arrangement.Vertical;
        discards.startOneLine = true;
        discards.Reposition();
        // Vertical rows run down first; with startOneLine only the first column is offset by the
        // 10, so d0 is at (0, -10) and d2 at (40, 0).
        Assert.Equal(new[] { new Vector3(0, -10, 0), new Vector3(0, -60, 0), new Vector3(40, 0, 0), new Vector3(40, -50, 0), new Vector3(80, 0, 0) }, at());
    }

    [Fact]
    public void InputSelfStopsAtItsLimitCountingWideCharactersTwice()
    {
        GameObject go = new GameObject("name");
        UIInputSelf input = go.AddComponent<UIInputSelf>();
        new GameObject("Label").AddComponent<UILabel>().transform.parent = go.transform;
        // A limit of 4 where a wide character counts as 2, and red label text.
        input.InitLimit(4, new Color(1, 0, 0, 1));
        go.SendMessage("OnSelect", true);
        var values = new List<string>();
        foreach (string typed in new[] { "ab中", "c", "\b\bcd", "中", "ef" })
        {
            Host.Type(typed);
            Host.Frame();
            values.Add(input.value);
        }
        // "ab中" fills all 4, so "c" is dropped; two backspaces leave "a", then "cd" makes 3; "中"
        // would make 5 and is dropped; "e" makes 4 and "f" is dropped.
        Assert.Equal(new[] { "ab中", "ab中", "acd", "acd", "acde" }, values);
        UILabel label = go.GetComponentInChildren<UILabel>();
        Assert.Equal(new object[] { "acde", new Color(1, 0, 0, 1) }, new object[] { label.text, label.color });
    }

    class DropTarget : MonoBehaviour
    {
        public List<GameObject> dropped = new List<GameObject>();

        void OnDrop(GameObject go)
        {
            dropped.Add(go);
        }
    }

    [Fact]
    public void TilesDragAndDropSequenceFramesCycleAndRenderersAreSorted()
    {
        MJGrid hand = Hand<MJGrid>(1, 2, 3);
        foreach (Transform t in Enumerable.Range(0, 3).Select(hand.transform.GetChild))
            t.gameObject.AddComponent<MJUIDragDropItem>();
        hand.gameObject.SetActive(true);
        DropTarget table = new GameObject("table").AddComponent<DropTarget>();
        GameObject tile = hand.transform.GetChild(1).gameObject, loose = new GameObject("loose");
        loose.AddComponent<UIDragDropItemSelf>();
        GameObject fx = new GameObject("fx");
        fx.SetActive(false);
        fx.AddComponent<UISprite>();
        NGUISequenceFrame frames = fx.AddComponent<NGUISequenceFrame>();
        frames.spriteNames = new[] { "a", "b", "c" };
        frames.ActivateWait = true;
        fx.SetActive(true);
        GameObject mesh = new GameObject("mesh"), child = new GameObject("child");
        child.transform.parent = mesh.transform;
        // The null entry is in the array that the renderer shares, so the check below reads the
        // first material directly.
        Material[] materials = { new Material(), null };
        child.AddComponent<MeshRenderer>().sharedMaterials = materials;
        SZUISort sort = mesh.AddComponent<SZUISort>();
        mesh.AddComponent<MeshRenderer>();
        SZUIRenderQueue queue = mesh.AddComponent<SZUIRenderQueue>();
        queue.renderQueue = 3100;
        queue.runOnlyOnce = true;
        Host.Frame();
        // SZUISort gives the root renderer sorting order 1, the queue is applied to the child's
        // material, and runOnlyOnce disables the component afterwards.
        Assert.True(mesh.GetComponent<MeshRenderer>().sortingOrder == 1 && materials[0].renderQueue == 3100 && !queue.enabled);
        sort.SetUIOrder(5);
        Assert.Equal(5, mesh.GetComponent<MeshRenderer>().sortingOrder);

        // A hand tile dragged up and forced onto the table is dropped there and goes back in line.
        tile.SendMessage("OnPress", true);
        tile.SendMessage("OnDrag", new Vector2(5, 100));
        // Tile 2 starts at x 60, so the drag of (5, 100) moves it to (65, 100).
        Assert.Equal(new Vector3(65, 100, 0), tile.transform.localPosition);
        tile.GetComponent<MJUIDragDropItem>().ForceRelease(table.gameObject);
        Host.Frame();
        Assert.Equal(new Vector3(60, 0, 0), tile.transform.localPosition);
        // Losing focus mid-drag releases it on nothing.
        tile.SendMessage("OnPress", true);
        tile.SendMessage("OnDrag", new Vector2(0, 50));
        // The drag ends on focus loss without a drop, and the tile returns to its slot at x 60.
        Host.SendToAll("OnApplicationFocus", false);
        Assert.False(tile.GetComponent<MJUIDragDropItem>().isDragging);
        Host.Frame();
        Assert.Equal(new Vector3(60, 0, 0), tile.transform.localPosition);
        // A plain drag item drops on what is under the pointer when the drag ends.
        loose.SendMessage("OnPress", true);
        loose.SendMessage("OnDrag", new Vector2(1, 1));
        // Set only while the drag ends, then cleared so nothing later sees a hovered object.
        UICamera.hoveredObject = table.gameObject;
        loose.SendMessage("OnDragEnd");
        UICamera.hoveredObject = null;
        Assert.Equal(new[] { tile, loose }, table.dropped);

        // 10 sprites a second; reactivating with ActivateWait starts over and waits a full interval.
        var shown = new List<string>();
        // A negative wait means reactivate: the first time with ActivateWait, then with it turned
        // off.
        foreach (double wait in new[] { 0.1, 0.1, -1, 0.05, 0.06, -1 })
        {
            if (wait < 0)
            {
                fx.SetActive(false);
                fx.SetActive(true);
                frames.ActivateWait = false;
            }
            else
            {
                Host.Skip(wait);
                Host.Frame();
            }
            shown.Add(fx.GetComponent<UISprite>().spriteName);
        }
        // Traced: 0.1 s shows b, another 0.1 c; the reactivation with ActivateWait starts over at
        // a and 0.05 s keeps a; at 0.11 s b shows; reactivating without the wait keeps b.
        Assert.Equal("b c a a b b", string.Join(" ", shown));
    }
}
