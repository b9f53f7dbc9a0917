/*
 * Each test lays out StreamingAssets, persistent and CDN files under dir, builds the scene objects
 * one update manager needs, and waits through Host.Run until a scene change, a confirm dialog or a
 * Lua log entry appears. It then checks the files written, the saved version text and static state
 * such as LoginObject. Put writes every fixture, and Screen, DownLoadScene and ModuleScene build
 * the scenes. Dialog and Click read and press the shared confirm panel. The constructor starts a
 * fresh HTTP server on dir/cdn for each test, and Dispose closes it.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The resource updaters and module download against the stand-in CDN (files under dir/cdn).
public class UpdaterTests : HostTest
{
    /// <summary>
    /// Expected dialog text when the version request fails, as in the offline test; tests compare
    /// it with the sprite name that Dialog appends.
    /// </summary>
    const string NetError = "获取版本信息失败，您的设备可能没有连接到网络，请连接网络后再次下载";
    /// <summary>
    /// Expected dialog text when a downloaded file fails its md5 check, its download or its
    /// unpacking.
    /// </summary>
    const string DownloadError = "更新文件时出现错误，您的设备可能没有连接到网络，请连接网络后再次下载";
    readonly HttpStandIn cdn;

    public UpdaterTests()
    {
        Directory.CreateDirectory(dir + "/cdn");
        cdn = new HttpStandIn(dir + "/cdn");
        // downloadPath is static, so each test must overwrite it with its own server's URL;
        // otherwise it would point at an earlier, already disposed server.
        ResUpdateManagerTwo.downloadPath = cdn.Url("");
    }

    public override void Dispose()
    {
        cdn.Dispose();
        base.Dispose();
    }

    static string Scene { get { return SceneManager.GetActiveScene().name; } }

    static byte[] Bytes(object o)
    {
        // Accepts only a byte array or a string, which is encoded as UTF-8; any other type fails
        // the cast, and null ends up in GetBytes and throws.
        return o as byte[] ?? Encoding.UTF8.GetBytes((string)o);
    }

    static string Md5(byte[] b)
    {
        // Lowercase two-digit hex per byte gives the 32-character digest the list lines carry, for
        // example "Android.zip|<md5>|<length>".
        return string.Concat(MD5.Create().ComputeHash(b).Select(x => x.ToString("x2")));
    }

    void Put(string path, object content)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(dir + "/" + path));
        File.WriteAllBytes(dir + "/" + path, Bytes(content));
    }

    string Read(string path)
    {
        return File.ReadAllText(dir + "/" + path);
    }

    static void Run(Func<bool> until)
    {
        // Fails the test unless the condition becomes true within the limit of 10 given to
        // Host.Run.
        Assert.True(Host.Run(until, 10));
    }

    // The service-path file: paths that the gateway (GameWay "0": localUrl, else the file at wanguangUrl) prefixes with hosts.
    string Service()
    {
        // All three gateway keys point at this test's server, so every prefixed service path
        // resolves back to the local CDN.
        string host = "127.0.0.1:" + cdn.Port, gate = "{\"cz\":\"" + host + "\",\"ls\":\"" + host + "\",\"pt\":\"" + host + "\"}";
        Put("cdn/gate", gate);
        // The gateway is given twice, inline as localUrl and as a downloadable file at
        // wanguangUrl, so either GameWay choice reaches the same host; for example platUrl
        // "/platform" is expected back as cdn.Url("platform").
        return "platUrl=/platform\nstartCountUrl=/startCount\nisSDK=true\nversionError=reinstall\nnewUrl=" + cdn.Url("new.apk")
            + "\nlocalUrl=" + gate + "\nwanguangUrl=" + cdn.Url("gate") + "\n";
    }

    static GameObject Child(GameObject parent, string path)
    {
        // Reuses an existing child for each path segment and creates only the missing ones, so
        // "loading/bg" and a later "loading" share one "loading" object.
        foreach (string n in path.Split('/'))
        {
            Transform t = parent.transform.Find(n);
            if (t == null)
            {
                t = new GameObject(n).transform;
                t.parent = parent.transform;
            }
            parent = t.gameObject;
        }
        return parent;
    }

    static void UIRoot()
    {
        new GameObject("UI Root").AddComponent<UIRoot>();
    }

    // The update scene of ResUpdateManagerTwo and ResUpdateManager: textures from textures_login in StreamingAssets, slider and tips as public fields.
    T Screen<T>(Action<T, UISlider, UILabel> set) where T : MonoBehaviour
    {
        UIRoot();
        // The bundle named Android stands for the manifest, listing textures_login.unity3d, which
        // holds the four textures the screen loads.
        Put("streaming/Android/Android", ZipBytes("AssetBundleManifest", "textures_login.unity3d:\n"));
        Put("streaming/Android/textures_login.unity3d", ZipBytes("com_dlbjing.png", "", "logo.png", "", "jdt_dlb.png", "", "jdt_dla.png", ""));
        GameObject go = new GameObject("UpdateScreen");
        // While the object is inactive, Unity delays Awake on the added components, so set can
        // assign the slider, tips and paths before the manager first runs.
        go.SetActive(false);
        foreach (string n in new[] { "bg", "logo", "loading/bg", "loading/Foreground" })
            Child(go, n).AddComponent<UITexture>();
        T m = go.AddComponent<T>();
        set(m, Child(go, "loading").AddComponent<UISlider>(), Child(go, "tips").AddComponent<UILabel>());
        go.SetActive(true);
        // Shows that activation alone loaded the login textures out of the StreamingAssets bundle.
        Assert.NotNull(go.transform.Find("loading/Foreground").GetComponent<UITexture>().mainTexture);
        return m;
    }

    static ConfirmPanel Panel { get { return UnityEngine.Object.FindObjectOfType<ConfirmPanel>(); } }

    // The shown dialog as "text|button sprite", null when hidden.
    static string Dialog()
    {
        ConfirmPanel p = Panel;
        // For example a failed md5 gives DownloadError + "|word_cxlianji"; the text is null when
        // no ConfirmPanel exists.
        return p == null ? null : p.transform.Find("text").GetComponent<UILabel>().text + "|" + p.transform.Find("button").GetComponent<UISprite>().spriteName;
    }

    static void Click()
    {
        // SendMessage calls OnClick on every component of the button object, which acts like a tap
        // on the dialog's single button.
        Panel.transform.Find("button").gameObject.SendMessage("OnClick");
    }

    [Fact]
    public void ResUpdateManagerTwoCopiesDownloadsUnzipsAndLoadsLoginSDK()
    {
        // The StreamingAssets list entry carries an "Android/" prefix and differs from the
        // persistent one (new against old), which is the change that sets off the refresh.
        Put("streaming/newfiles.txt", "Android/cfg.txt|new|3\n");
        Put("streaming/Android/cfg.txt", "new");
        Put("persistent/newfiles.txt", "cfg.txt|old|3\n");
        Put("persistent/cfg.txt", "old");
        Put("persistent/Version", "4|1|2\n");
        // A zip inside the package zip: the Lua script bundle is itself an archive holding
        // Login.lua.bytes.
        byte[] pack = ZipBytes("dabao_luascript.unity3d", ZipBytes("Assets/Lua/Login.lua.bytes", "Login = {}"), "ui_login.unity3d", "ui");
        Put("cdn/Android/Version", "4|1|2\n");
        Put("cdn/2/Android/files.txt", "Android.zip|" + Md5(pack) + "|" + pack.Length + "\n");
        Put("cdn/2/Android/Android.zip", pack);
        Put("cdn/GameParamWX_Android", Service());
        // "0" selects the inline localUrl gateway rather than downloading wanguangUrl.
        Put("cdn/GameWay", "0");
        // The device identifier the Java bridge returns here is expected among the start-count
        // requests the server records.
        AndroidJavaObject.Handlers["GetIMEI"] = a => "imei-1";
        UILabel tips = null;
        Screen<ResUpdateManagerTwo>((m, s, t) => { m.loading = s; m.tips = tips = t; });
        Run(() => Scene == "LoginSDK");
        // the changed StreamingAssets list refreshed the copy and cleared the saved Version, so package 2 came down
        Assert.Equal("new", Read("persistent/cfg.txt"));
        // The copied list entry is expected without the "Android/" prefix, matching the flattened
        // persistent layout.
        Assert.Equal("cfg.txt|new|3", Read("persistent/newfiles.txt").Trim());
        Assert.Equal("ui", Read("persistent/ui_login.unity3d"));
        Assert.Equal("4|1|2", Read("persistent/Version").Trim());
        Assert.Equal("资源更新完毕", tips.text);
        // "2" matches the package number that was downloaded from cdn/2.
        Assert.Equal("2", LoginObject.resVersion);
        Assert.True(LoginObject.isSdk);
        Assert.Equal(cdn.Url("platform"), LoginObject.platUrl);
        Assert.Contains("imei-1", cdn.StartCounts);
        Assert.NotNull(ResourceManager.GetLuaAssetbundle("login.lua.bytes"));
    }

    [Fact]
    public void ResUpdateManagerTwoRetriesAWrongMd5AndOffersExitAfterFive()
    {
        byte[] pack = ZipBytes("a.txt", "a");
        Put("cdn/Android/Version", "4|2\n");
        // "0123" can never equal a real 32-character digest, so every attempt fails after the
        // download.
        Put("cdn/2/Android/files.txt", "Android.zip|0123|" + pack.Length + "\n");
        Put("cdn/2/Android/Android.zip", pack);
        Screen<ResUpdateManagerTwo>((m, s, t) => { m.loading = s; m.tips = t; });
        // Attempts one to four show the reconnect button, and each press clears the dialog and
        // retries.
        for (int i = 1; i < 5; i++)
        {
            Run(() => Dialog() == DownloadError + "|word_cxlianji");
            Click();
            Assert.Null(Dialog());
        }
        // The fifth failure switches the button to the exit sprite, and pressing it asks the host
        // to quit.
        Run(() => Dialog() == DownloadError + "|word_tcyxi");
        Assert.False(File.Exists(dir + "/persistent/a.txt"));
        // Package 2 is never recorded: the saved Version stays 4|1 instead of the server's 4|2.
        Assert.Equal("4|1", Read("persistent/Version").Trim());
        Click();
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void ResUpdateManagerTwoRecordsNoPackageWithAnEntryThatFailedToUnpack()
    {
        // The bad zip keeps its file under a subfolder, which the test name treats as an entry
        // that fails to unpack; the good zip has the same file at top level.
        byte[] bad = ZipBytes("sub/a.txt", "a"), good = ZipBytes("a.txt", "a");
        Put("cdn/Android/Version", "4|1|2\n");
        Put("cdn/GameParamWX_Android", Service());
        Put("cdn/2/Android/files.txt", "Android.zip|" + Md5(bad) + "|" + bad.Length + "\n");
        Put("cdn/2/Android/Android.zip", bad);
        Screen<ResUpdateManagerTwo>((m, s, t) => { m.loading = s; m.tips = t; });
        Run(() => Dialog() == DownloadError + "|word_cxlianji");
        // After the failed unpack, package 2 is not saved in Version, so the retry downloads it
        // again.
        Assert.Equal("4|1", Read("persistent/Version").Trim());
        // The CDN is swapped before the click, so the retry started by the button fetches the good
        // package.
        Put("cdn/2/Android/files.txt", "Android.zip|" + Md5(good) + "|" + good.Length + "\n");
        Put("cdn/2/Android/Android.zip", good);
        Click();
        Run(() => Scene == "LoginSDK");
        Assert.Equal("4|1|2", Read("persistent/Version").Trim());
        Assert.Equal("a", Read("persistent/a.txt"));
    }

    [Fact]
    public void ResUpdateManagerTwoOfflineShowsReconnectAndItsButtonRetries()
    {
        Put("cdn/Android/Version", "4|1\n");
        Put("cdn/GameParamWX_Android", Service());
        // With reachability off, the version request does not complete and the NetError dialog
        // appears.
        Application.internetReachability = NetworkReachability.NotReachable;
        Screen<ResUpdateManagerTwo>((m, s, t) => { m.loading = s; m.tips = t; });
        Run(() => Dialog() == NetError + "|word_cxlianji");
        // Connectivity is restored before the click, so the retried request succeeds and the flow
        // continues to LoginSDK.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Click();
        Run(() => Scene == "LoginSDK");
        Assert.Equal("4|1", Read("persistent/Version").Trim());
        Assert.Equal(cdn.Url("platform"), LoginObject.platUrl);
    }

    [Fact]
    public void ResUpdateManagerTwoGoesOnWithoutVersionAndSendsANewerAppToNewUrl()
    {
        // No Version file on the CDN, but the login scene must still be reached and the persistent
        // Version read 4|1.
        Put("cdn/GameParamWX_Android", Service());
        Screen<ResUpdateManagerTwo>((m, s, t) => { m.loading = s; m.tips = t; });
        Run(() => Scene == "LoginSDK");
        Assert.Equal("4|1", Read("persistent/Version").Trim());
        Assert.Equal(cdn.Url("new.apk"), LoginObject.newUrl);

        // A first field of 5, where the earlier run saved 4|1, is expected to show the reinstall
        // dialog; its text comes from versionError in the service file.
        Put("cdn/Android/Version", "5|1\n");
        Screen<ResUpdateManagerTwo>((m, s, t) => { m.loading = s; m.tips = t; });
        Run(() => Dialog() == "reinstall|word_quding");
        Click();
        // The dialog button opens newUrl exactly once and leaves the scene unchanged.
        Assert.Equal(new[] { cdn.Url("new.apk") }, Host.OpenedUrls);
        Assert.Equal("LoginSDK", Scene);
    }

    [Fact]
    public void ResUpdateManagerCopiesDiffsDownloadsAndRefusesANameOutsideTheFolder()
    {
        // a.txt comes only from StreamingAssets and differs from the persistent a1, so the copy
        // must replace it.
        Put("streaming/oldfiles.txt", "Android/a.txt|a2|2\n");
        Put("streaming/Android/a.txt", "a2");
        Put("persistent/files.txt", "a.txt|a1|2\nb.txt|b1|2\n");
        Put("persistent/b.txt", "b1");
        // b's md5 matches the local list and c is new; the third name climbs out of the resource
        // folder.
        string files = "b.txt|b1|2\nc.txt|c3|2\n../escape.txt|e|1\n";
        Put("cdn/4/GameParamWX_Android", Service());
        Put("cdn/4/Android/Version", "3|4");
        Put("cdn/4/Android/files.txt", files);
        Put("cdn/4/Android/b.txt", "b3");
        Put("cdn/4/Android/c.txt", "c3");
        // The escape target exists on the server, so its absence later comes from the path check
        // and not from a missing download.
        Put("cdn/4/escape.txt", "e");
        Screen<ResUpdateManager>((m, s, t) => { m.loading = s; m.tips = t; m.downloadPath = cdn.Url(""); });
        Run(() => Scene == "LoginSDK");
        Assert.Equal("a2", Read("persistent/a.txt"));
        Assert.Equal("a.txt|a2|2", Read("persistent/oldfiles.txt").Trim());
        // b.txt stays b1 even though the CDN serves b3, because its listed md5 is unchanged.
        Assert.Equal("b1", Read("persistent/b.txt"));
        Assert.Equal("c3", Read("persistent/c.txt"));
        Assert.False(File.Exists(dir + "/escape.txt"));
        Assert.True(Logged("文件路径无效:../escape.txt"));
        // The server list is saved exactly as downloaded, including the rejected line.
        Assert.Equal(files, Read("persistent/files.txt"));
        Assert.Equal("3|4", Read("persistent/Version"));
        Assert.Equal("3", LoginObject.resVersion);
        Assert.Equal(cdn.Url("new.apk"), LoginObject.newUrl);
    }

    [Fact]
    public void ResUpdateManagerSavesNoFileTheServerFailedAndRetriesIt()
    {
        Put("cdn/4/GameParamWX_Android", Service());
        Put("cdn/4/Android/Version", "3|4");
        Put("cdn/4/Android/files.txt", "c.txt|c3|2\n");
        Screen<ResUpdateManager>((m, s, t) => { m.loading = s; m.tips = t; m.downloadPath = cdn.Url(""); });
        // c.txt is listed but not served, so its download fails and the reconnect dialog appears.
        Run(() => Dialog() == DownloadError + "|word_cxlianji");
        Assert.False(File.Exists(dir + "/persistent/c.txt"));
        // Neither the failed file nor a Version is written until every listed file succeeds.
        Assert.False(File.Exists(dir + "/persistent/Version"));
        Put("cdn/4/Android/c.txt", "c3");
        Click();
        Run(() => Scene == "LoginSDK");
        Assert.Equal("c3", Read("persistent/c.txt"));
        Assert.Equal("3|4", Read("persistent/Version"));
    }

    [Fact]
    public void ResUpdateManagerKeepsTheSavedVersionWithoutOneAndAsksToReinstallAnotherApp()
    {
        // With no Version on the server, this saved 7|4 supplies the resource version "7".
        Put("persistent/Version", "7|4");
        Put("cdn/4/GameParamWX_Android", Service());
        Screen<ResUpdateManager>((m, s, t) => { m.loading = s; m.tips = t; m.downloadPath = cdn.Url(""); });
        Run(() => Scene == "LoginSDK");
        Assert.Equal("7", LoginObject.resVersion);
        Assert.Equal(cdn.Url("new.apk"), LoginObject.newUrl);

        // A server second field of 5 against the saved 4 is expected to ask for a reinstall
        // instead of downloading.
        Put("cdn/4/Android/Version", "8|5");
        Screen<ResUpdateManager>((m, s, t) => { m.loading = s; m.tips = t; m.downloadPath = cdn.Url(""); });
        Run(() => Dialog() == "reinstall|word_quding");
        Click();
        Assert.Equal(new[] { cdn.Url("new.apk") }, Host.OpenedUrls);
        // Declining the update leaves the saved Version unchanged.
        Assert.Equal("7|4", Read("persistent/Version"));
    }

    // The DownLoadManager update scene: a hidden confirm dialog (txt, OkBtn, CancelBtn) and progress bar; returns the dialog.
    GameObject DownLoadScene(out UILabel txt)
    {
        GameObject go = new GameObject("DownLoad");
        go.SetActive(false);
        // The dialog object is looked up as "confrim", matching the manager's field name.
        GameObject confirm = Child(go, "confrim"), bar = Child(go, "ProgressBar");
        // Both start hidden, so confirm.activeSelf becoming true shows that the manager has opened
        // the dialog.
        confirm.SetActive(false);
        bar.SetActive(false);
        txt = Child(confirm, "txt").AddComponent<UILabel>();
        Child(confirm, "OkBtn");
        Child(confirm, "CancelBtn");
        DownLoadManager dm = go.AddComponent<DownLoadManager>();
        dm.ProgressBar = bar.AddComponent<UISlider>();
        dm.confrim = confirm;
        dm.downloadPath = cdn.Url("");
        go.SetActive(true);
        return confirm;
    }

    [Fact]
    public void DownLoadManagerStopsWithoutTheServerVersionAndWritesNoVersionAfterAFailedFile()
    {
        UILabel txt;
        DownLoadScene(out txt);
        // Without a version file on the server the manager never reaches LoginSDK.
        Assert.False(Host.Run(() => Scene == "LoginSDK", 1));
        // Version 1 lists b.txt, which the CDN does not serve, so that version's update fails
        // partway.
        Put("cdn/Android/version", "1#1");
        Put("cdn/Android/1/files.txt", "a.txt|a1|1024\nb.txt|b1|1024\n");
        Put("cdn/Android/1/a.txt", "a1");
        GameObject confirm = DownLoadScene(out txt);
        Run(() => confirm.activeSelf);
        confirm.transform.Find("OkBtn").gameObject.SendMessage("OnClick");
        Assert.False(Host.Run(() => Scene == "LoginSDK", 1));
        // a.txt was served but is not kept, and no version or list is written after the failed
        // b.txt.
        Assert.False(File.Exists(dir + "/persistent/a.txt"));
        Assert.False(File.Exists(dir + "/persistent/version"));
        Assert.False(File.Exists(dir + "/persistent/files.txt"));
    }

    [Fact]
    public void DownLoadManagerConfirmsTheSizeThenReplacesTheFilesOfEachVersion()
    {
        // Two versions after '#', 1 and 2, are applied in order, so version 2's b.txt overwrites
        // version 1's and the local b0.
        Put("cdn/Android/version", "1#1|2");
        Put("cdn/Android/1/files.txt", "a.txt|a1|1024\nb.txt|b1|1024\n");
        string two = "b.txt|b2|2048\n../escape.txt|e|1024\n";
        Put("cdn/Android/2/files.txt", two);
        Put("cdn/Android/1/a.txt", "a1");
        Put("cdn/Android/1/b.txt", "b1");
        Put("cdn/Android/2/b.txt", "b2");
        Put("cdn/Android/escape.txt", "e");
        Put("persistent/b.txt", "b0");
        UILabel txt;
        GameObject confirm = DownLoadScene(out txt), bar = confirm.transform.parent.Find("ProgressBar").gameObject;
        Run(() => confirm.activeSelf);
        // The size prompt appears before any file is downloaded.
        Assert.Equal("本次更新大小:4.00KB,当前使用流量/wifi下载，是否更新？", txt.text);
        confirm.transform.Find("CancelBtn").gameObject.SendMessage("OnClick");
        Assert.Equal("本次更新已取消", txt.text);
        // OK still works after a cancel: it hides the dialog and shows the progress bar.
        confirm.transform.Find("OkBtn").gameObject.SendMessage("OnClick");
        Assert.True(bar.activeSelf);
        Assert.False(confirm.activeSelf);
        Run(() => Scene == "LoginSDK");
        Assert.Equal("a1", Read("persistent/a.txt"));
        Assert.Equal("b2", Read("persistent/b.txt"));
        Assert.False(File.Exists(dir + "/escape.txt"));
        // The version text is saved verbatim, and files.txt ends up as the last version's list.
        Assert.Equal("1#1|2", Read("persistent/version"));
        Assert.Equal(two, Read("persistent/files.txt"));
    }

    // Boots LuaManager and defines the ModuleDownloadMgr callbacks, which append to a log read by Log().
    static void ModuleScene()
    {
        UIRoot();
        // Instantiates the LuaManager prefab from Resources so LuaManager.DoString and the module
        // loader have a running Lua state.
        UnityEngine.Object.Instantiate(Resources.Load("LuaManager"));
        new GameObject("ModuleDownloadManager").AddComponent<ModuleDownloadManager>();
        // DownLoadProcess checks that progress stays in 0..1 and records repeated calls as one
        // "progress" entry, so a download shows up as one entry however many calls it makes.
        LuaManager.DoString(@"log = {}
ModuleDownloadMgr = {
    DownLoadProcess = function(p) assert(p >= 0 and p <= 1) if log[#log] ~= 'progress' then log[#log + 1] = 'progress' end end,
    BtnOpenFail = function(s) log[#log + 1] = 'fail ' .. s end,
    DownLoadSuccess = function(s) log[#log + 1] = 'ok ' .. s end }
function Log() return log end");
    }

    static string Log()
    {
        // Joins the Lua log table with commas, for example "progress,ok 1".
        return string.Join(",", LuaManager.CallFunc_Luatable("Log").ToArray());
    }

    void CheckIsExist(string module)
    {
        // The module name and the base URL cdn/mod go straight into the Lua string literal.
        LuaManager.DoString("ModuleDownloadManager.Instance:CheckIsExist('" + module + "', '" + cdn.Url("mod") + "')");
    }

    // Puts module hzmj on the CDN: its manifest and a script bundle with HzmjPanel.lua; returns its list line.
    string PutModule(string panel)
    {
        // The outer zip holds the manifest bundle hzmj_Android and the script bundle, which
        // contains HzmjPanel.lua.bytes.
        byte[] zip = ZipBytes("hzmj_Android", ZipBytes("AssetBundleManifest", "hzmj_ui.unity3d:\n"),
            "hzmj_luascript.unity3d", ZipBytes("Assets/Lua/Hzmj/HzmjPanel.lua.bytes", panel));
        string list = "hzmj_Android.zip|" + Md5(zip) + "|" + zip.Length;
        Put("cdn/mod/Android/hzmj_Android.txt", list + "\n");
        Put("cdn/mod/Android/hzmj_Android.zip", zip);
        return list;
    }

    [Fact]
    public void ModuleDownloadManagerDownloadsUnzipsAndLoadsTheModuleOnce()
    {
        ModuleScene();
        string list = PutModule("HzmjPanel = {}");
        CheckIsExist("hzmj");
        // A single "progress" entry followed by success code 1.
        Run(() => Log() == "progress,ok 1");
        Assert.Equal(list, Read("persistent/hzmj_Android.txt").Trim());
        Assert.True(File.Exists(dir + "/persistent/hzmj_luascript.unity3d"));
        // The manifest is loaded as the module's main bundle, keyed by hzmj_Android, and lists the
        // UI bundle.
        Assert.Equal(new[] { "hzmj_ui.unity3d" }, ResourceManager.mainABs["hzmj_Android"].LoadAsset<AssetBundleManifest>("AssetBundleManifest").GetAllAssetBundles());
        Assert.NotNull(ResourceManager.GetLuaAssetbundle("hzmjpanel.lua.bytes"));
        CheckIsExist("hzmj");
        // No "progress" entry comes before the second "ok 1", and since the log would record one
        // after "ok 1", the module was not downloaded again.
        Run(() => Log() == "progress,ok 1,ok 1");
    }

    [Fact]
    public void AnUpdatedModuleIsReloadedAndLuaReadsItsNewScript()
    {
        ModuleScene();
        PutModule("HzmjPanel = {v = 1}");
        CheckIsExist("hzmj");
        Run(() => Log() == "progress,ok 1");
        // New content gives a new md5 in the list, so the next check downloads again.
        PutModule("HzmjPanel = {v = 2}");
        CheckIsExist("hzmj");
        Run(() => Log() == "progress,ok 1,progress,ok 1");
        // Loading the script again must see the new bundle's v = 2, not the cached v = 1.
        LuaManager.DoFile("HzmjPanel");
        LuaManager.DoString("assert(HzmjPanel.v == 2, HzmjPanel.v)");
    }

    [Fact]
    public void ModuleDownloadManagerDownloadsOverABadVersionFileAndRecordsNoFailedUnpack()
    {
        ModuleScene();
        // An unparsable local list does not stop the check from downloading.
        Put("persistent/hzmj_Android.txt", "bad\n");
        byte[] zip = ZipBytes("sub/x.txt", "x");
        Put("cdn/mod/Android/hzmj_Android.txt", "hzmj_Android.zip|" + Md5(zip) + "|" + zip.Length + "\n");
        Put("cdn/mod/Android/hzmj_Android.zip", zip);
        CheckIsExist("hzmj");
        // The subfolder entry fails to unpack, so the module dialog with its own button sprite
        // appears after one progress entry.
        Run(() => Dialog() == DownloadError + "|ancxljie");
        Assert.Equal("progress", Log());
        // The failed unpack leaves the old local list in place.
        Assert.Equal("bad", Read("persistent/hzmj_Android.txt").Trim());
        string list = PutModule("HzmjPanel = {}");
        CheckIsExist("hzmj");
        Run(() => Log() == "progress,ok 1");
        Assert.Equal(list, Read("persistent/hzmj_Android.txt").Trim());
    }

    [Fact]
    public void ModuleDownloadManagerFailsWithoutAListAndAfterThreeWrongMd5s()
    {
        ModuleScene();
        // Without a list on the CDN the check reports fail 1 at once, with no dialog.
        CheckIsExist("none");
        Run(() => Log() == "fail 1");
        byte[] zip = ZipBytes("hzmj_luascript.unity3d", "x");
        Put("cdn/mod/Android/hzmj_Android.txt", "hzmj_Android.zip|0123|" + zip.Length + "\n");
        Put("cdn/mod/Android/hzmj_Android.zip", zip);
        CheckIsExist("hzmj");
        // The first two md5 failures each show a retry dialog that is pressed.
        for (int i = 1; i < 3; i++)
        {
            Run(() => Dialog() == DownloadError + "|ancxljie");
            Click();
        }
        // The third failure ends with fail 2, with no dialog and without saving the bundle or the
        // list.
        Run(() => Log().EndsWith("fail 2"));
        Assert.Null(Dialog());
        Assert.False(File.Exists(dir + "/persistent/hzmj_luascript.unity3d"));
        Assert.False(File.Exists(dir + "/persistent/hzmj_Android.txt"));
    }
}
