using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using LuaInterface;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// J15 UIManager/BasePanel/BaseWidget/ExitPanel, J16 LoginManager, J19 TweenMoveManager, J20 grids,
// input, drag, sequence frames and sorting: run as the game runs them, Lua modules from a folder.
public class UITests : HostTest
{
    readonly string scripts;

    public UITests()
    {
        scripts = dir + "/lua";
        Directory.CreateDirectory(scripts);
        LuaFileUtils.AddSearchPath(scripts);
    }

    public override void Dispose()
    {
        LuaFileUtils.searchPaths.Remove(scripts);
        ResourceManager.allAssetBundles.Clear();
        ResourceManager.mainABs.Clear();
        AudioManager.audios.Clear();
        AudioManager.audioAssetBundle.Clear();
        SceneManager.onLoad = null;
        Time.timeScale = 1;
        base.Dispose();
    }

    void Script(string name, string code)
    {
        File.WriteAllText(scripts + "/" + name + ".lua", code);
    }

    static void Lua(string code)
    {
        LuaManager.DoString(code);
    }

    // The events the Lua modules logged since the last call.
    static string Log()
    {
        return (string)LuaManager.CallFunc_Luatable("TakeLog").ToArray()[0];
    }

    // Boots Lua as GameManager does and writes prefab_<name> bundles ("Name", "prefab lines" pairs)
    // with their manifest into the persistent data folder.
    void Boot(params string[] prefabs)
    {
        Object.Instantiate(Resources.Load("LuaManager"));
        Lua(@"Log = ''
function TakeLog() local l = Log Log = '' return {l} end
function Note(s) Log = Log .. s .. ' ' end");
        string manifest = "";
        for (int i = 0; i < prefabs.Length; i += 2)
        {
            string bundle = "prefab_" + prefabs[i].ToLower() + ".unity3d";
            manifest += bundle + ":\n";
            Zip(bundle, prefabs[i] + ".prefab", prefabs[i + 1]);
        }
        Zip("Android", "AssetBundleManifest", manifest);
    }

    void Zip(string file, params string[] entries)
    {
        using (ZipOutputStream zip = new ZipOutputStream(File.Create(dir + "/persistent/" + file)))
            for (int i = 0; i < entries.Length; i += 2)
            {
                zip.PutNextEntry(new ZipEntry(entries[i]));
                byte[] b = Encoding.UTF8.GetBytes(entries[i + 1]);
                zip.Write(b, 0, b.Length);
            }
    }

    // The UI scene: a UIRoot and, beside it, the UIManager, whose Start runs UIMgr.lua. UIMgr
    // defines Panel(name, type, depth), the module every test panel script is made of.
    GameObject UIScene(params string[] prefabs)
    {
        Boot(new[] { "mask", ". UITexture" }.Concat(prefabs).ToArray());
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
        Assert.Equal("ModA.Init ModA.Awake ModA.OnEnable ModA.Start ", Log());
        BasePanel a = Panel("ModA");
        Assert.Same(root.transform, a.transform.parent);
        Assert.Equal(5, a.GetComponent<UIPanel>().depth);

        Lua("UIManager.instance:showPanel('ModB') UIManager.instance:showPanel('Skin')");
        Host.Frame();
        Assert.Equal("ModB.Init ModB.Awake ModB.OnEnable ModA.OnDisable Skin.Init Skin.Awake Skin.OnEnable ModB.Start Skin.Start ", Log());
        UIManager ui = UIManager.instance;
        Assert.Equal(new[] { false, true, true }, new[] { ui.isDisplayUI("ModA"), ui.isDisplayUI("ModB"), ui.isDisplayUI("Skin") });
        Transform skin = Panel("Skin").transform;
        Assert.Equal(new[] { 20, 21, 22 }, new[] { skin, skin.Find("list"), skin.Find("list/inner") }.Select(t => t.GetComponent<UIPanel>().depth));
        Assert.Equal(-100, skin.Find("mask").GetComponent<UITexture>().depth);
        skin.Find("mask").gameObject.SendMessage("OnClick");
        Assert.False(skin.gameObject.activeSelf || ui.isDisplayUI("Skin"));
        ui.showPanel("Skin");
        ui.hideAllSkinPanel();
        Assert.False(skin.gameObject.activeSelf);
        Assert.Equal("Skin.OnDisable Skin.OnEnable Skin.OnDisable ", Log());

        Screen.width = 1920;
        Screen.height = 1080;
        root.GetComponent<UIRoot>().scalingStyle = UIRoot.Scaling.Constrained;
        Assert.Equal(new[] { 1280, 720 }, new[] { ui.NGUIWidth, ui.NGUIHeight });
        Screen.width = 1280;
        Screen.height = 720;

        // Hidden panels shown 600 s ago are destroyed; the one still shown stays.
        Host.Skip(600);
        Host.Frame();
        ui.StartCoroutine(ui.checkOutDatePanel());
        Host.Frame();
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
        ui.showPanel("ModA");
        ui.showPanel("ModB");
        Assert.False(ui.isDisplayUI("ModA"));
        ui.showPanel("Skin");
        ui.showPanel("Skin");
        Panel("Skin").hide();
        ui.showPanel("Skin");
        Assert.Equal("ModA.Init ModA.Awake ModA.OnEnable ModB.Init ModB.Awake ModB.OnEnable ModA.OnDisable "
            + "Skin.Init Skin.Awake Skin.OnEnable Skin.OnDisable Skin.OnEnable ", Log());
        Transform skin = Panel("Skin").transform;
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
        Script("Lock", "Panel('Lock', 2, 30) function Lock.OnEnable() Lock.panel:RemoveMaskClick() end");
        Application.platform = RuntimePlatform.Android;
        Lua("UIManager.instance:showPanel('Menu') UIManager.instance:showPanel('Lock')");
        BasePanel menu = Panel("Menu"), locked = Panel("Lock");
        locked.transform.Find("mask").gameObject.SendMessage("OnClick");
        Assert.True(locked.isShowing);
        // Lock cannot close, so it never went on the back-key stack: Escape closes Menu below it.
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        Assert.Equal(new[] { false, true }, new[] { menu.isShowing, locked.isShowing });
        // A panel that stops being closable after it was shown is dropped from the stack unclosed.
        Lua("UIManager.instance:showPanel('Menu') Menu.panel.canClose = false");
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        Assert.True(menu.isShowing && Object.FindObjectOfType<ExitPanel>() == null);
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        ExitPanel exit = Object.FindObjectOfType<ExitPanel>();
        Assert.Same(root.transform, exit.transform.parent);
        exit.transform.Find("cancel").gameObject.SendMessage("OnClick");
        Assert.False(exit.gameObject.activeSelf);
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        Assert.True(exit.gameObject.activeSelf && menu.isShowing && locked.isShowing);
        Assert.Empty(AndroidJavaObject.Calls);
        exit.transform.Find("confirm").gameObject.SendMessage("OnClick");
        Assert.Equal("AppExit", AndroidJavaObject.Calls.Single().Key);
    }

    [Fact]
    public void WidgetsAndPanelBindingsCallLuaWithTheirArguments()
    {
        UIScene("ModA", ". UIPanel", "Tool", ". UIPanel\nbtn UISprite\nbar UISlider\nin UIInput\nin/Label UILabel", "Card", ". UISprite\nface UISprite", "Plain", ". UISprite");
        Script("ModA", "Panel('ModA', 1, 5)");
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
        Lua(@"local ui, a = UIManager.instance, ModA.go
Cards = {ui:AddUIWidget(a, 'Card'), ui:AddUIWidget(a, 'Card')}
Tool.go = ui:AddUIWidgetWithScript(a, 'Tool')
Plain = ui:AddUIWidgetNoScript(a, 'Plain')
assert(Cards[2].id == 2 and Plain.transform.parent == a.transform and Plain:GetComponent('Self') == nil)");
        Host.Frame();
        Assert.Equal("Card1.Init Card1.Awake Card1.OnEnable Card2.Init Card2.Awake Card2.OnEnable Tool.Init Tool.Awake Card1.Start Card2.Start Tool.Start ", Log());
        GameObject face = a.transform.Find("Card(Clone)/face").gameObject, btn = a.transform.Find("Tool(Clone)/btn").gameObject;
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
        Assert.Equal("press 1 face true nosound 1 face press btn true nosound btn dragout btn double 1 face hover btn false drag btn 3.0,-4.0 ", Log());
        UISlider bar = btn.transform.parent.Find("bar").GetComponent<UISlider>();
        bar.value = 0.5f;
        Panel("ModA").GetComponent<BasePanel>();
        btn.transform.parent.GetComponent<BasePanel>().RemoveValueChange(bar);
        bar.value = 0.25f;
        btn.transform.parent.Find("in").SendMessage("OnSelect", true);
        Host.Type("hi\n");
        Host.Frame();
        Assert.Equal("value submit in ", Log());
    }
}
