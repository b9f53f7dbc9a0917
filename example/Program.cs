// The start: Unity's part for the game, from the update screen to the game table. As the editor's
// build step it zips each assets/<bundle>/ folder into <bundle>.unity3d with the manifest
// (textures_login in StreamingAssets, the rest in resource package 2 on the resource server); it lays
// out StreamingAssets, persistent data and the server folder, starts the stand-in servers on
// 127.0.0.1, plays the phone's Java side, builds each scene's objects when the scene loads and runs
// frames until the game quits. Usage: mono Example.exe [scripts folder used instead of the bundled ones]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using LuaInterface;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Main owns the temporary folder and the two servers, and Run does all the work inside them, so
/// nothing Run leaves behind outlives the process.
/// </summary>
static class Program
{
    /// <summary>
    /// Bundle folder names whose .unity3d goes into the StreamingAssets Android folder; every other
    /// bundle goes into the package folder that becomes resource package 2.
    /// </summary>
    static readonly string[] inApp = { "textures_login" };

    /// <summary>
    /// Returns 0 when Run reports success and 1 otherwise. The folder name carries a fresh GUID, so
    /// runs side by side do not share files.
    /// </summary>
    static int Main(string[] args)
    {
        string root = Path.Combine(Path.GetTempPath(), "mahjong_example_" + Guid.NewGuid().ToString("N"));
        try
        {
            // The HTTP server is handed the cdn folder before Run creates and fills it. The using
            // blocks sit inside the try, so both servers are disposed before the finally deletes
            // the folder they use.
            using (var http = new HttpStandIn(root + "/cdn"))
            using (var game = new GameStandIn())
                return Run(args.Length > 0 ? Path.GetFullPath(args[0]) : null, root, http, game) ? 0 : 1;
        }
        finally
        {
            // The finally removes everything the run wrote, whether Run returned or threw.
            Directory.Delete(root, true);
        }
    }

    /// <summary>
    /// The steps run in a fixed order: write every file, point Application's paths and the update
    /// download path at them, install the phone handlers, load the first scene, then advance frame
    /// by frame through the checks. Returns true only if every step passes and the reply label ends
    /// up non-empty.
    /// </summary>
    static bool Run(string scripts, string root, HttpStandIn http, GameStandIn game)
    {
        Debug.Log("[example] build step: bundles for StreamingAssets and resource package 2; the resource server at " + http.Url(""));
        // Each subfolder of assets, next to the executable, becomes one bundle named after the
        // folder.
        string assets = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "assets"), app = root + "/StreamingAssets/Android/";
        string package = root + "/package/", cdn = root + "/cdn/", zip = cdn + "2/Android/Android.zip";
        // CreateDirectory also creates missing parents, so root/StreamingAssets and cdn/2 come
        // into being here as well.
        foreach (string d in new[] { app, package, cdn + "Android", cdn + "2/Android", root + "/persistent" })
            Directory.CreateDirectory(d);
        string[] bundles = Directory.GetDirectories(assets).Select(Path.GetFileName).ToArray();
        foreach (string b in bundles)
        {
            // Only the folder's top-level files are read, keyed by bare file name, and each
            // becomes one zip entry.
            var entries = Directory.GetFiles(Path.Combine(assets, b)).ToDictionary(Path.GetFileName, File.ReadAllBytes);
            // The Lua script bundle; the game server's port is picked at run time, so its address
            // comes with the resource package as a Lua module.
            if (b == "dabao_luascript")
            {
                // With a scripts folder, the bundle keeps nothing but GameServer.lua, so every
                // other script is looked up in that folder.
                if (scripts != null)
                    entries.Clear();
                entries["GameServer.lua"] = Encoding.UTF8.GetBytes("return {ip = '127.0.0.1', port = " + game.Port + "}");
            }
            // textures_login becomes root/StreamingAssets/Android/textures_login.unity3d. Any
            // other bundle b becomes root/package/b.unity3d.
            Zip((inApp.Contains(b) ? app : package) + b + ".unity3d", entries);
        }
        // The manifest names every bundle, one "name.unity3d:" line each. For bundles a and b it
        // is "a.unity3d:\nb.unity3d:\n".
        byte[] manifest = Encoding.UTF8.GetBytes(string.Concat(bundles.Select(b => b + ".unity3d:\n")));
        // Both folders get the same manifest, written as an extensionless file named Android, so
        // each lists bundles held in the other folder too.
        foreach (string dir in new[] { app, package })
            Zip(dir + "Android", new Dictionary<string, byte[]> { { "AssetBundleManifest", manifest } });
        // Only the package gets effect_Android, and its manifest entry is empty.
        Zip(package + "effect_Android", new Dictionary<string, byte[]> { { "AssetBundleManifest", new byte[0] } });
        File.WriteAllLines(root + "/StreamingAssets/newfiles.txt", Directory.GetFiles(app).Select(f => "Android/" + Path.GetFileName(f) + "|" + MyUtil.Md5File(f) + "|" + new FileInfo(f).Length));
        // Zips the package folder's top level only (no recursion, no filter). It has to come after
        // effect_Android is written so that file is included.
        new FastZip().CreateZip(zip, package, false, null);
        // The third field sums the sizes of the unpacked package files, not the zip's size.
        // Package files of 100 and 250 bytes give "Android.zip|<md5>|350".
        File.WriteAllText(cdn + "2/Android/files.txt", "Android.zip|" + MyUtil.Md5File(zip) + "|" + Directory.GetFiles(package).Sum(f => new FileInfo(f).Length) + "\n");
        File.WriteAllText(cdn + "Android/Version", "4|2\n");
        File.WriteAllText(cdn + "GameWay", "0");
        // With port 8080 this is ":8080/", so the keys below read like "chatUrl=:8080/chat": a
        // port and a path with no host. newUrl gets the server's full base URL.
        string port = ":" + http.Port + "/";
        File.WriteAllLines(cdn + "GameParamWX_Android", new[] { "lobbyBefore", "lobbyAfter", "chat", "log", "startCount", "addOrder", "transactionSuccess" }
            .Select(k => k + "Url=" + port + k).Concat(new[] { "platUrl=" + port + "platform", "newUrl=" + http.Url(""),
                "localUrl={\"cz\":\"127.0.0.1\",\"ls\":\"127.0.0.1\",\"pt\":\"127.0.0.1\"}" }));

        // Set before the first scene loads, so any code that runs from a scene sees the temporary
        // layout.
        Application.dataPath = root;
        Application.streamingAssetsPath = root + "/StreamingAssets";
        Application.persistentDataPath = root + "/persistent";
        ResUpdateManagerTwo.downloadPath = http.Url("");
        if (scripts != null)
            LuaFileUtils.AddSearchPath(scripts);
        // Each handler is keyed by the Java method name, receives the call's arguments and returns
        // the Java result.
        var phone = AndroidJavaObject.Handlers;
        // SDKManager exists only after the LoginSDK scene is built, so the login call works only
        // from that scene on. The token fields arrive as one comma-separated string.
        phone["Login"] = a => Phone("WeChat login -> SDKManager", () => GameObject.Find("SDKManager").SendMessage("ReveiceMessage", "wx_token,wx_openid,wx_refresh"));
        phone["ShowTips"] = a => Phone("tips: " + a[0], null);
        phone["GetIMEI"] = a => "860000000000001";
        phone["AppExit"] = a => Phone("exit", Application.Quit);
        // Installed before LoadScene so that even the Update scene gets its objects.
        SceneManager.onLoad = Build;
        SceneManager.LoadScene("Update");

        // The || chains short-circuit, so the first failing step ends the run and later steps
        // never start.
        if (!Step("update screen: resource package 2 downloaded and unpacked, then the login scene", () => SceneManager.GetActiveScene().name == "LoginSDK")
            || !Step("login panel shown", () => GameObject.Find("wxLogin") != null))
            return false;
        Debug.Log("[example] the player taps WeChat login");
        // A tap is simulated by sending OnClick straight to the login button's object.
        GameObject.Find("wxLogin").SendMessage("OnClick");
        if (!Step("WeChat login, platform login and lobby, then the game scene", () => SceneManager.GetActiveScene().name == "Game")
            || !Step("game table: game server connected, message echoed, game quits", () => Host.QuitRequested))
            return false;
        Host.Echo = false; // the game has quit; its socket thread's last logs are not shown
        // The reply object and its text come from the game table's scripts; an empty text counts
        // as failure.
        string reply = GameObject.Find("reply").GetComponent<UILabel>().text;
        Console.WriteLine(reply != "" ? "[example] done: the game table's label shows '" + reply + "'" : "[example] FAILED: the game table's label is empty");
        return reply != "";
    }

    // Frames until done() or a failure (timeout, an error or exception logged).
    static bool Step(string what, Func<bool> done)
    {
        Debug.Log("[example] step: " + what);
        // Frames run until done() is true or Host.Run gives up.
        Host.Run(done, 60);
        string error;
        // The log list is locked because the game's socket thread writes to it while this thread
        // reads.
        lock (Host.Logs)
            error = Host.Logs.FirstOrDefault(l => l.StartsWith("Error") || l.StartsWith("Exception"));
        // done() is asked again after the frames, so the step passes only if its condition holds
        // now and nothing was logged as an error.
        if (done() && error == null)
            return true;
        // The reason is chosen in order: a logged error first, then a quit, then a timeout. In the
        // last step a quit is the goal, so it succeeds there.
        Debug.Log("[example] FAILED: " + what + ": " + (error ?? (Host.QuitRequested ? "the game quit" : "timed out")));
        return false;
    }

    /// <summary>
    /// Logs the call, runs the answer if one is given, and returns null as the Java method's
    /// result.
    /// </summary>
    static object Phone(string what, Action answer)
    {
        Debug.Log("[phone] " + what);
        answer?.Invoke();
        return null;
    }

    /// <summary>
    /// Each dictionary key becomes one entry name, so names are unique. Disposing the stream
    /// finishes the archive and closes the file.
    /// </summary>
    static void Zip(string file, Dictionary<string, byte[]> entries)
    {
        using (var zip = new ZipOutputStream(File.Create(file)))
            foreach (var e in entries)
            {
                zip.PutNextEntry(new ZipEntry(e.Key));
                zip.Write(e.Value, 0, e.Value.Length);
            }
    }

    // A scene's objects, as the scene file would hold them: public fields set before activation.
    static void Build(string scene)
    {
        Debug.Log("[example] scene " + scene + " loaded: building its objects");
        // Every scene, including an unknown one, gets its own fresh UIRoot.
        GameObject uiRoot = new GameObject("UIRoot");
        uiRoot.AddComponent<UIRoot>();
        if (scene == "Update")
        {
            Manager<ResUpdateManagerTwo>("UpdateScreen", u =>
            {
                // The update screen is parented under UIRoot, so its children sit in the UI
                // hierarchy.
                u.transform.parent = uiRoot.transform;
                foreach (string p in new[] { "bg", "logo", "loading/bg", "loading/Foreground" })
                    Child<UITexture>(u.gameObject, p);
                // "loading" already exists from the path loop above, so Child reuses that object
                // and only adds the slider to it.
                u.loading = Child<UISlider>(u.gameObject, "loading");
                u.tips = Child<UILabel>(u.gameObject, "tips");
            });
        }
        else if (scene == "LoginSDK")
        {
            // Each manager is activated before the next one is created, so they come up in this
            // order.
            Manager<GameManager>("GameManager");
            Manager<AudioManager>("AudioManager", a => a.BgMusic = Child<AudioSource>(a.gameObject, "BgMusic"));
            Manager<SDKManager>("SDKManager");
            Manager<ShareManager>("ShareManager");
            Manager<HttpManager>("HttpManager");
            Manager<SocketCenter>("SocketCenter"); // its Update dispatches MessageCenter's events
            // isTest is set while the object is still inactive, before the manager starts.
            Manager<LoginManager>("LoginManager", l => l.isTest = false);
        }
        else if (scene == "Game")
        {
            // Passing the Type puts that exact component on each object. T = Component only makes
            // the call compile, and no fields are set.
            foreach (Type t in new[] { typeof(GameManager), typeof(UIManager), typeof(SocketCenter), typeof(EffectManager), typeof(TweenMoveManager), typeof(PayManager), typeof(ChatVoiceManager), typeof(BuglyObject) })
                Manager<Component>(t.Name, null, t);
        }
        else
            Debug.LogError("[example] there is no scene " + scene);
    }

    /// <summary>
    /// The object stays inactive while the component is added and set is applied, so the
    /// component's activation code already sees those fields. When type is given, the cast to T
    /// always holds because T is Component here.
    /// </summary>
    static void Manager<T>(string name, Action<T> set = null, Type type = null) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        Component c = go.AddComponent(type ?? typeof(T));
        set?.Invoke((T)c);
        go.SetActive(true);
    }

    /// <summary>
    /// Walks the slash-separated path, creating any missing level under the current one, so
    /// "loading/bg" finds or creates "loading", then "bg" beneath it.
    /// </summary>
    static T Child<T>(GameObject parent, string path) where T : Component
    {
        Transform t = parent.transform;
        foreach (string n in path.Split('/'))
        {
            Transform c = t.Find(n);
            if (c == null)
            {
                c = new GameObject(n).transform;
                c.parent = t;
            }
            t = c;
        }
        // An existing T on the last object is reused; otherwise one is added.
        return t.GetComponent<T>() ?? t.gameObject.AddComponent<T>();
    }
}
