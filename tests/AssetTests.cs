/*
 * Tests drive the game's asset loaders over zip files written at run time into the per-test
 * persistent and StreamingAssets folders. Each test writes a manifest first, with one line per
 * bundle in the form "bundle: dependencies", then writes the bundles, then creates the managers
 * and calls the loaders. Loaders run either directly or as coroutines advanced by Host.Run and
 * Host.Frame. The static caches, such as ResourceManager.allAssetBundles, mainABs and
 * AudioManager.audios, carry state from one call to the next within a test, so the order of calls
 * matters. HostTest.Dispose empties those caches between tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Spine.Unity;
using UnityEngine;
using Xunit;

// ResourceManager/ResouceHelper, LoadingManager, AudioManager, EffectManager,
// ConfigDataHelper/StringUtil on bundles the tests zip at run time.
public class AssetTests : HostTest
{
    // A mono 8-bit WAV at 1000 bytes a second.
    static byte[] Wav(float seconds)
    {
        // One byte per sample at 1000 samples a second, so 0.5 seconds gives n = 500 sample bytes
        // and a clip whose length is 0.5.
        int n = (int)(seconds * 1000);
        MemoryStream m = new MemoryStream();
        BinaryWriter w = new BinaryWriter(m);
        // The RIFF size counts everything after itself: 36 header bytes ("WAVE", the 24-byte fmt
        // chunk, then the "data" tag and its size) plus n. For n = 500 that is 536.
        w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + n); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
        // The fmt chunk is 16 bytes: PCM format 1, one channel, 1000 Hz, a byte rate of 1000 (1000
        // × 1 × 8 / 8), a block align of 1 and 8 bits per sample.
        w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(1000); w.Write(1000); w.Write((short)1); w.Write((short)8);
        // The sample bytes are all zero; the tests only look at clip lengths, which follow from n.
        w.Write(Encoding.ASCII.GetBytes("data")); w.Write(n); w.Write(new byte[n]);
        return m.ToArray();
    }

    /// <summary>
    /// The component returned here also hosts the coroutines that some tests start.
    /// </summary>
    static ResourceManager Managers()
    {
        return new GameObject("Managers").AddComponent<ResourceManager>();
    }

    [Fact]
    public void LoadResLoadsDependenciesFirstEachOncePersistentDataBeforeStreamingAssets()
    {
        // Both ui_a and ui_b list shared as a dependency, and shared is also requested below, so
        // it must be counted and loaded only once.
        Zip(S("Android/Android"), "AssetBundleManifest", "ui_a.unity3d: shared.unity3d\nui_b.unity3d: shared.unity3d\nshared.unity3d:\ntextures_gp_icon.unity3d:\n");
        // The shared bundle exists in both folders with different text; the assertion on font
        // reads "persistent", so the persistent copy wins.
        Zip(P("shared.unity3d"), "font.txt", "persistent");
        Zip(S("Android/shared.unity3d"), "font.txt", "streaming");
        // Each prefab line gives a child path ('.' for the root) followed by its components, so
        // the root and an "icon" child each get a UISprite.
        Zip(S("Android/ui_a.unity3d"), "Assets/UI/panel_a.prefab", ". UISprite\nicon UISprite");
        Zip(S("Android/ui_b.unity3d"), "panel_b.prefab", ".");
        // The texture bytes are not a real image; the test only checks that loadDefaultIcon still
        // returns a texture 2 pixels wide.
        Zip(S("Android/textures_gp_icon.unity3d"), "head.png", "not a png");
        Managers();

        // shared is a dependency of both requests and requested itself: loaded once, in the dependency pass.
        ResourceManager.LoadRes(new List<string> { "ui_a", "ui_b", "shared" });
        // totalFiles is 3 for shared, ui_a and ui_b, even though shared is named three times.
        // FileCount reaches 1 once all three have loaded.
        Assert.Equal(3f, ResourceManager.totalFiles);
        Assert.Equal(1f, ResourceManager.FileCount());
        Assert.False(Logged("Error"));
        Assert.Equal("persistent", ResourceManager.GetAssetBundleFromDic("shared").LoadAsset<TextAsset>("font").text);
        // GetMainfest takes the bundle's file name with its extension; a bundle absent from every
        // manifest gives null.
        Assert.NotNull(ResourceManager.GetMainfest("ui_b.unity3d"));
        Assert.Null(ResourceManager.GetMainfest("other.unity3d"));

        // Asset lookup ignores the folder and the extension, so "panel_a" finds
        // "Assets/UI/panel_a.prefab".
        GameObject prefab = ResourceManager.GetAssetBundleFromDic("ui_a").LoadAsset<GameObject>("panel_a");
        GameObject parent = new GameObject("UIRoot");
        // Layer 5 is set on the parent so the assertion below can show that AddChild copies the
        // parent's layer onto the clone.
        parent.layer = 5;
        GameObject panel = ResouceHelper.AddChild(parent, prefab);
        // AddChild instantiates the prefab under the parent, active, with the parent's layer and
        // with the prefab's children and components kept.
        Assert.Equal(new object[] { "panel_a(Clone)", parent.transform, 5, true, true }, new object[] { panel.name, panel.transform.parent, panel.layer, panel.activeInHierarchy, panel.transform.Find("icon").GetComponent<UISprite>() != null });
        GameObject moved = new GameObject("moved");
        moved.transform.localPosition = new Vector3(3, 4, 5);
        // AddInstance reparents the given object itself rather than a copy. It zeroes the object's
        // local position and gives it the parent's layer.
        Assert.Same(moved, ResouceHelper.AddInstance(panel, moved));
        Assert.Equal(new object[] { panel.transform, Vector3.zero, 5 }, new object[] { moved.transform.parent, moved.transform.localPosition, moved.layer });
        Assert.Equal(2, ResouceHelper.loadDefaultIcon("head").width);

        // Unloading: UnLoadRes drops a bundle, which loads again on demand; UnLoadAllRes destroys loaded assets.
        ResourceManager.UnLoad(new List<string> { "ui_b" });
        // After UnLoad the bundle counts as not loaded, yet GetAssetBundleFromDic loads it again
        // on request.
        Assert.False(ResourceManager.AssetBundleIsLoad("ui_b"));
        Assert.NotNull(ResourceManager.GetAssetBundleFromDic("ui_b"));
        ResourceManager.UnLoadAllRes();
        Assert.Empty(ResourceManager.allAssetBundles);
        // Unity's overloaded == reports the destroyed prefab asset as null, while the instantiated
        // panel survives the unload.
        Assert.True(prefab == null && panel != null);
        // UnLoadMainAB empties mainABs, which holds the manifest bundles.
        ResourceManager.UnLoadMainAB();
        Assert.Empty(ResourceManager.mainABs);
        Assert.False(Logged("Error"));
    }

    [Fact]
    public void LoadResAsyncCountsEachFileAfterItLoads()
    {
        // Only ui_a and ui_b are queued first; ui_c, with its extra dependency, is kept for the
        // single-bundle form.
        Zip(S("Android/Android"), "AssetBundleManifest", "ui_a.unity3d: shared.unity3d\nui_b.unity3d: shared.unity3d\nui_c.unity3d: extra.unity3d shared.unity3d\n");
        foreach (string b in new[] { "shared", "ui_a", "ui_b", "ui_c", "extra" })
        {
            Zip(S("Android/" + b + ".unity3d"), b + ".txt", b);
        }
        ResourceManager rm = Managers();
        // With nothing counted yet, FileCount already reports 1.
        Assert.Equal(1f, ResourceManager.FileCount());
        ResourceManager.AddCurLoadRes("ui_a");
        ResourceManager.AddCurLoadRes("ui_b");
        // Adding ui_a a second time leaves curloadRes unchanged, so the queue keeps first-seen
        // order without repeats.
        ResourceManager.AddCurLoadRes("ui_a");
        Assert.Equal(new[] { "ui_a", "ui_b" }, ResourceManager.curloadRes);

        List<float> progress = new List<float>();
        rm.StartCoroutine(ResourceManager.LoadResAsync());
        // Progress is sampled at each poll until ui_b loads. Three files give 0, 1/3, 2/3 and then
        // 1, and Distinct removes repeats from polls where nothing changed. The leading 0 shows
        // that the counters restart at the beginning of the load and that each file is counted
        // only after it loads.
        Assert.True(Host.Run(() => { progress.Add(ResourceManager.FileCount()); return ResourceManager.AssetBundleIsLoad("ui_b"); }, 5));
        progress.Add(ResourceManager.FileCount());
        Assert.Equal(new[] { 0f, 1f / 3, 2f / 3, 1f }, progress.Distinct());
        // The queue is emptied once the asynchronous load completes.
        Assert.Empty(ResourceManager.curloadRes);

        // The single-bundle form loads the missing dependency only and leaves the counters alone.
        rm.StartCoroutine(ResourceManager.LoadResAsync("ui_c"));
        // shared is already loaded, so only extra has to be loaded before ui_c.
        Assert.True(Host.Run(() => ResourceManager.AssetBundleIsLoad("ui_c"), 5));
        Assert.True(ResourceManager.AssetBundleIsLoad("extra"));
        // totalFiles keeps the 3 from the first pass.
        Assert.Equal(3f, ResourceManager.totalFiles);
        Assert.False(Logged("Error"));
    }

    [Fact]
    public void MissingBundlesAndManifestsAreLoggedAndNotLoaded()
    {
        // With no manifest file, LoadMainAB only logs, so GetMainfest has nothing to search.
        ResourceManager.LoadMainAB();
        Assert.True(Logged("总关联文件为空"));
        Assert.Null(ResourceManager.GetMainfest("ui_a.unity3d"));
        // LoadOtherMainAB logs the same text with the module name after a colon.
        ResourceManager.LoadOtherMainAB("module_a");
        Assert.True(Logged("总关联文件为空:module_a"));

        Zip(S("Android/Android"), "AssetBundleManifest", "ghost.unity3d:\n");
        // The manifest lists ghost, but no bundle file exists. LoadRes logs the file name with its
        // extension and marks nothing as loaded, and a later lookup throws KeyNotFoundException
        // instead of loading on demand.
        ResourceManager.LoadRes("ghost");
        Assert.True(Logged("资源不存在：ghost.unity3d"));
        Assert.False(ResourceManager.AssetBundleIsLoad("ghost"));
        Assert.Throws<KeyNotFoundException>(() => ResourceManager.GetAssetBundleFromDic("ghost"));

        // With a null parent, AddChild logs and still returns an object.
        GameObject none = ResouceHelper.AddChild(null, new GameObject("p"));
        Assert.True(none != null && Logged("添加子对象不能创空值"));
        // An unknown script name gives null and logs the name that was looked up.
        Assert.Null(ResourceManager.GetLuaAssetbundle("nothing.lua"));
        Assert.True(Logged("不存在Assetbundle：nothing.lua"));
    }

    [Fact]
    public void ModuleManifestsReloadOnRequestAndLuaScriptsMapToTheirBundle()
    {
        // The main manifest "Android" and the module manifest "module_a" both sit in persistent
        // data.
        Zip(P("Android"), "AssetBundleManifest", "ui_a.unity3d:\n");
        Zip(P("module_a"), "AssetBundleManifest", "module_a_ui.unity3d:\n");
        ResourceManager.LoadOtherMainAB("module_a");
        AssetBundle first = ResourceManager.mainABs["module_a"];
        // A second call without the reload flag keeps the cached manifest bundle.
        ResourceManager.LoadOtherMainAB("module_a");
        Assert.Same(first, ResourceManager.mainABs["module_a"]);
        // GetMainfest also searches module manifests: module_a_ui resolves to module_a's manifest
        // asset, while ui_a still resolves through the main one.
        Assert.Same(first.LoadAsset("AssetBundleManifest"), ResourceManager.GetMainfest("module_a_ui.unity3d"));
        Assert.NotNull(ResourceManager.GetMainfest("ui_a.unity3d"));
        // Passing true forces a reload, so a new AssetBundle replaces the cached one.
        ResourceManager.LoadOtherMainAB("module_a", true);
        Assert.NotSame(first, ResourceManager.mainABs["module_a"]);

        Zip(P("module_a_lua.unity3d"), "Assets/Lua/ModA/ModAPanel.lua.bytes", "return 1", "Assets/Lua/ModA/ModAData.lua.bytes", "return 2");
        // The Lua bundle is stored under its name plus ".unity3d", and its scripts are indexed by
        // file name without their folder.
        ResourceManager.LoadLuaScript("module_a_lua");
        AssetBundle lua = ResourceManager.allAssetBundles["module_a_lua.unity3d"];
        Assert.Same(lua, ResourceManager.GetLuaAssetbundle("ModAPanel.lua.bytes"));
        // The lower-cased name still finds ModAData.lua.bytes, so the script lookup ignores case.
        Assert.Same(lua, ResourceManager.GetLuaAssetbundle("modadata.lua.bytes"));
        // UnLoadAllMainAB empties mainABs, including the module manifest.
        ResourceManager.UnLoadAllMainAB();
        Assert.Empty(ResourceManager.mainABs);
        Assert.False(Logged("Error"));
    }

    // Runs the loading screen over the game panel's UI bundles and the audio bundles the test zipped
    // until LoadingFinshedEvent is posted (once); returns the slider values seen.
    List<float> RunLoadingScreen()
    {
        // The panel bundle depends on font, so the UI phase has two files, font first.
        Zip(S("Android/Android"), "AssetBundleManifest", "font.unity3d:\nprefab_gamepanel.unity3d: font.unity3d\n");
        Zip(S("Android/font.unity3d"), "font.txt", "f");
        Zip(S("Android/prefab_gamepanel.unity3d"), "GamePanel.prefab", ".");
        GameObject go = new GameObject("Loading");
        // The object stays inactive while the slider, tips label and LoadingManager are added, so
        // LoadingManager's start-up waits until activation with all of them in place.
        go.SetActive(false);
        UISlider slider = go.AddComponent<UISlider>();
        GameObject tipsGo = new GameObject("tips");
        tipsGo.transform.parent = go.transform;
        UILabel tips = tipsGo.AddComponent<UILabel>();
        go.AddComponent<LoadingManager>();
        int finished = 0;
        // Counts each delivery of LoadingFinshedEvent; exactly one is expected.
        EventCallbeck onFinished = d => finished++;
        MessageCenter mc = MessageCenter.GetInstance();
        mc.AddEventListener("LoadingFinshedEvent", onFinished);
        try
        {
            go.SetActive(true);
            // The tips label is set as soon as the object activates, before any frame runs.
            Assert.Equal("正在加载UI资源", tips.text);
            List<float> seen = new List<float>();
            // Records the slider value on every change, which gives the caller the exact progress
            // sequence.
            slider.onChange.Add(new EventDelegate(() => seen.Add(slider.value)));
            // Posted events reach listeners only inside UpdateMessage, so each poll pumps it.
            Assert.True(Host.Run(() => { mc.UpdateMessage(); return finished > 0; }, 5));
            // Five more pumped frames show that the finished event is not posted again.
            for (int i = 0; i < 5; i++)
            {
                Host.Frame();
                mc.UpdateMessage();
            }
            Assert.Equal(1, finished);
            Assert.Equal("正在加载音效资源", tips.text);
            return seen;
        }
        finally
        {
            // Removing the listener in finally keeps it from outliving this run, even when an
            // assertion fails.
            mc.RemoveEventListener("LoadingFinshedEvent", onFinished);
        }
    }

    [Fact]
    public void LoadingManagerFollowsUiThenAudioBundlesAndPostsFinishedOnce()
    {
        // The two mandarin bundles both contain hu, with lengths 1 and 2, so the test can tell
        // which copy is kept.
        Zip(S("Audio/Android/audio_otheraudio.unity3d"), "dice.wav", Wav(0.5f));
        Zip(S("Audio/Android/audio_femalemandarin.unity3d"), "hu.wav", Wav(1), "gang.wav", Wav(0.2f));
        Zip(S("Audio/Android/audio_malemandarin.unity3d"), "hu.wav", Wav(2), "peng.wav", Wav(0.3f));
        // UI: font (a dependency) then the panel; audio: one of three bundles after another.
        Assert.Equal(new[] { 0.5f, 1f, 0f, 1f / 3, 2f / 3, 1f }, RunLoadingScreen());
        // The slider moves 1/2 and then 1 over the two UI bundles, resets to 0, and moves in
        // thirds over the three audio bundles.
        Assert.True(ResourceManager.AssetBundleIsLoad("prefab_gamepanel") && ResourceManager.AssetBundleIsLoad("font"));
        // Clip names clash across bundles: the first bundle's clip is kept.
        Assert.Equal(new[] { "dice", "gang", "hu", "peng" }, AudioManager.audios.Keys.OrderBy(k => k));
        // hu has length 1, the female bundle's copy, so that bundle is loaded before the male one
        // and a later clip with the same name does not replace it.
        Assert.Equal(1f, AudioManager.audios["hu"].length);
        // All three audio bundles are kept in audioAssetBundle.
        Assert.Equal(3, AudioManager.audioAssetBundle.Count);
    }

    [Fact]
    public void LoadingFinishesWithAMissingAudioBundleLogged()
    {
        Zip(S("Audio/Android/audio_otheraudio.unity3d"), "dice.wav", Wav(0.5f));
        Zip(S("Audio/Android/audio_malemandarin.unity3d"), "hu.wav", Wav(2));
        // The missing female bundle still takes its third of the slider, and loading still
        // finishes.
        Assert.Equal(new[] { 0.5f, 1f, 0f, 1f / 3, 2f / 3, 1f }, RunLoadingScreen());
        // The log names the missing bundle without its extension.
        Assert.True(Logged("资源不存在：audio_femalemandarin"));
        // Without the female bundle, hu comes from the male bundle.
        Assert.Equal(new[] { "dice", "hu" }, AudioManager.audios.Keys.OrderBy(k => k));
    }

    [Fact]
    public void AudioManagerPlaysPublicClipsWithSavedSettings()
    {
        // config.dat holds key=value lines, read back as bgVolume 0.5, clipVolume 0.8, soundType 2
        // and soundSex 1.
        File.WriteAllText(P("config.dat"), "volume=0.5\nsound=0.8\nsound_type=2\nsound_sex=1\n");
        Zip(S("Audio/Android/audio_publicaudio.unity3d"), "BG.wav", Wav(3), "KeypressStandard.wav", Wav(0.25f));
        // audio_game is in persistent data and is loaded later by LoadAudioClipAsync.
        Zip(P("audio_game.unity3d"), "win.wav", Wav(1));
        GameObject go = new GameObject("AudioManager");
        // The BgMusic child and its AudioSource exist before AudioManager starts on activation.
        go.SetActive(false);
        new GameObject("BgMusic").transform.parent = go.transform;
        go.transform.Find("BgMusic").gameObject.AddComponent<AudioSource>();
        AudioManager am = go.AddComponent<AudioManager>();
        go.SetActive(true);
        Assert.Same(am, AudioManager.instance);
        Assert.Equal(new object[] { 0.5f, 0.8f, 2, 1 }, new object[] { am.bgVolume, am.clipVolume, am.soundType, am.soundSex });
        // Background music starts at once: BG, looping, at bgVolume.
        Assert.Equal(new object[] { "BG", 0.5f, true, true }, new object[] { am.BgMusic.clip.name, am.BgMusic.volume, am.BgMusic.loop, am.BgMusic.isPlaying });
        // The key "click" maps to the KeypressStandard clip.
        Assert.Equal("KeypressStandard", AudioManager.audios["click"].name);

        // The same track is not restarted; FixedUpdate follows a volume change.
        Host.Frame();
        // One second of play time passes, so a restarted track would show a time below 1.
        Host.Skip(1);
        Host.Frame();
        am.PlayBg("BG");
        Assert.True(am.BgMusic.time >= 1);
        // The source's volume follows the bgVolume field only after time advances and a frame
        // runs.
        am.bgVolume = 0.1f;
        Host.Skip(0.1);
        Host.Frame();
        Assert.Equal(0.1f, am.BgMusic.volume);

        // The coroutine adds clips to the shared audios dictionary and bundles to
        // audioAssetBundle.
        am.StartCoroutine(ResourceManager.LoadAudioClipAsync(AudioManager.audios, new List<string> { "audio_game" }, AudioManager.audioAssetBundle));
        Assert.True(Host.Run(() => AudioManager.audios.ContainsKey("win"), 5));
        GameObject seat = new GameObject("Seat");
        // PlayClip puts a child named after the clip under the AudioManager object;
        // PlayClipAtParent puts it under the given parent.
        am.PlayClip("click");
        am.PlayClipAtParent("win", seat);
        // Calling this twice with the same clip leaves one entry in audioObjs keyed by clip name;
        // true makes the source loop.
        am.PlayClipDontDestroy("win", true);
        am.PlayClipDontDestroy("win", true);
        AudioSource click = go.transform.Find("KeypressStandard").GetComponent<AudioSource>();
        AudioSource atSeat = seat.transform.Find("win").GetComponent<AudioSource>();
        Assert.Equal(new object[] { 0.8f, true, false }, new object[] { click.volume, click.isPlaying, click.loop });
        Assert.True(atSeat.isPlaying);
        Assert.Single(am.audioObjs);
        Assert.True(am.audioObjs["win"].GetComponent<AudioSource>().loop);
        // InitClip creates a source under the parent but does not play it.
        AudioSource ready = am.InitClip(AudioManager.audios["win"], seat.transform);
        Assert.False(ready.isPlaying);

        // One-shot sources go after their clip's length; the named one stays until destroyed.
        Host.Skip(0.3);
        // At 0.3 s the 0.25 s click source is gone, while the 1 s win source remains until the
        // next skip reaches 1.3 s.
        Host.Frame();
        Assert.True(click == null && atSeat != null);
        Host.Skip(1);
        Host.Frame();
        Assert.True(atSeat == null && am.audioObjs["win"] != null);
        // Paused, one-shot sources play on and go after their clip's length once time runs again.
        Time.timeScale = 0;
        am.PlayClip("click");
        am.PlayClipAtParent("win", seat);
        Host.Frame();
        // The seat's last child is the new one-shot, not the source InitClip left.
        Transform paused = go.transform.Find("KeypressStandard"), pausedAtSeat = seat.transform.GetChild(seat.transform.childCount - 1);
        Assert.True(paused != null && pausedAtSeat != ready.transform);
        Time.timeScale = 1;
        Host.Skip(1.1);
        Host.Frame();
        // Once time runs again, 1.1 s exceeds both clips' lengths, so both one-shots are
        // destroyed.
        Assert.True(paused == null && pausedAtSeat == null);
        GameObject named = am.audioObjs["win"];
        // DestoryClipObj destroys the named object and removes its entry from audioObjs.
        am.DestoryClipObj("win");
        Host.Frame();
        Assert.True(named == null && am.audioObjs.Count == 0);

        am.PlayClipDontDestroy("win", false);
        named = am.audioObjs["win"];
        AudioClip win = AudioManager.audios["win"];
        // Clear destroys the named objects and the loaded clips, and empties both dictionaries.
        am.Clear();
        Assert.True(named == null && win == null);
        Assert.Empty(AudioManager.audios);
        Assert.Empty(am.audioObjs);
    }

    [Fact]
    public void EffectManagerAddsEffectsAndDestroysThemAfterTheirAnimation()
    {
        // Effect manifests use their own folder and name, and both effects depend on
        // effect_common.
        Zip(S("Effect/Android/effect_Android"), "AssetBundleManifest", "effect_fx_hu.unity3d: effect_common.unity3d\neffect_fx_star.unity3d: effect_common.unity3d\neffect_common.unity3d:\n");
        Zip(S("Effect/Android/effect_common.unity3d"), "glow.png", "x");
        // The Spine data has a single animation whose keys run from 0 to 1.5, so its Duration is
        // 1.5.
        Zip(S("Effect/Android/effect_fx_hu.unity3d"), "fx_hu.prefab", ". SkeletonAnimation MeshRenderer\nbones",
            "fx_hu.json", "{\"animations\":{\"animation\":{\"bones\":{\"b\":{\"rotate\":[{\"time\":0},{\"time\":1.5}]}}}}}");
        // fx_star has three renderers, at the root, at a and at a/b, so each gets the sorting
        // offset.
        Zip(S("Effect/Android/effect_fx_star.unity3d"), "fx_star.prefab", ". MeshRenderer\na MeshRenderer\na/b MeshRenderer");
        GameObject go = new GameObject("EffectManager");
        EffectManager em = go.AddComponent<EffectManager>();
        GameObject parent = new GameObject("Table");
        Vector3 pos = new Vector3(1, 2, 0);

        // The third argument is the loop flag, since fx_hu passes true and its track loops. Here
        // each renderer's order 0 becomes 0 + 5.
        GameObject star = em.AddEffect("fx_star", 5, false, parent, pos);
        Assert.Equal(new object[] { parent.transform, pos }, new object[] { star.transform.parent, star.transform.localPosition });
        Assert.Equal(new[] { 5, 5, 5 }, star.GetComponentsInChildren<Renderer>().Select(r => r.sortingOrder));
        // The loaded template is cached in effectList, and its children are put on the NGUI layer.
        Assert.Equal(LayerMask.NameToLayer("NGUI"), em.effectList["fx_star"].transform.Find("a").gameObject.layer);
        // Sorting is added to each renderer's own order.
        foreach (Renderer r in em.effectList["fx_star"].GetComponentsInChildren<Renderer>(true))
        {
            r.sortingOrder = 2;
        }
        // Renderer orders set to 2 on the template plus the sorting value 5 give 7.
        Assert.Equal(7, em.AddEffect("fx_star", 5, false, parent, pos).GetComponent<Renderer>().sortingOrder);

        GameObject hu = em.AddEffect("fx_hu", 3, true, parent, pos);
        Assert.Equal(3, hu.GetComponent<Renderer>().sortingOrder);
        Spine.TrackEntry track = hu.GetComponent<SkeletonAnimation>().state.GetCurrent(0);
        Assert.Equal(new object[] { "animation", true, 1.5f }, new object[] { track.Animation.Name, track.Loop, track.Animation.Duration });
        // allBundle is keyed without extensions, and the dependency effect_common is loaded too.
        Assert.Equal(new[] { "effect_common", "effect_fx_hu", "effect_fx_star" }, EffectManager.allBundle.Keys.OrderBy(k => k));

        GameObject[] before = parent.transform.Cast<Transform>().Select(t => t.gameObject).ToArray();
        // The four calls add, in order: star with a 0.5 s life, hu for its 1.5 s animation, a
        // facing hu, and a looping facing hu with a 1 s life.
        em.AutoDestroyEffect("fx_star", 0, 0.5f, parent, pos);
        Assert.Equal(1.5f, em.AutoDestoryEffect2("fx_hu", 0, parent, pos));
        em.AutoFaceEffect("fx_hu", 0, parent, pos);
        em.AutoFaceEffect2("fx_hu", 0, 1f, parent, pos);
        GameObject[] added = parent.transform.Cast<Transform>().Select(t => t.gameObject).Except(before).ToArray();
        Assert.True(added[3].GetComponent<SkeletonAnimation>().state.GetCurrent(0).Loop);
        Host.Frame();
        Host.Skip(0.6);
        Host.Frame();
        // At 0.6 s only the star, with its 0.5 s life, is gone.
        Assert.Equal(new[] { false, true, true, true }, added.Select(g => g != null));
        Host.Skip(0.5);
        Host.Frame();
        // At 1.1 s the 1 s AutoFaceEffect2 instance is gone as well.
        Assert.Equal(new[] { false, true, true, false }, added.Select(g => g != null));
        Host.Skip(0.5);
        Host.Frame();
        // At 1.6 s the 1.5 s animation has ended, and no instance is left.
        Assert.True(added.All(g => g == null));

        // The latest instance of each effect is kept for RemoveDestroyEffect.
        GameObject last = em.AddEffect("fx_star", 0, false, parent, pos);
        // Only the newest fx_star is destroyed; the first star and hu stay.
        em.RemoveDestroyEffect("fx_star");
        Host.Frame();
        Assert.True(last == null && star != null && hu != null);
        GameObject template = em.effectList["fx_hu"];
        // ClearCache destroys the cached templates and empties effectList and allBundle, while
        // placed instances survive.
        em.ClearCache();
        Assert.True(template == null && hu != null && em.effectList.Count == 0 && EffectManager.allBundle.Count == 0);
        Assert.False(Logged("Error"));
    }

    [Fact]
    public void ConfigTablesAndLanguageStringsLoadFromTheConfigBundle()
    {
        // In the language tables, s% marks where arguments go in order. The room table has rows 1
        // and 2 of type a, with 4 and 3 seats, and row 3 of type b with no seats key.
        string json = @"{'m_Script':'ConfigData','tableList':[
{'filename':'language_zh_client','rowList':[{'id':'101','valueList':[{'key':'字符串内容','value':'你好s%，欢迎s%\\n来到'}]}]},
{'filename':'language_zh_server','rowList':[{'id':'5','valueList':[{'key':'字符串内容','value':'房间s%已满'}]}]},
{'filename':'room','rowList':[
 {'id':'1','valueList':[{'key':'type','value':'a'},{'key':'seats','value':'4'}]},
 {'id':'2','valueList':[{'key':'type','value':'a'},{'key':'seats','value':'3'}]},
 {'id':'3','valueList':[{'key':'type','value':'b'}]}]}]}".Replace('\'', '"');
        // The config bundle sits at the StreamingAssets root under a platform-named file.
        Zip(S("configdata_android.unity3d"), "ConfigData.asset", json);
        ConfigDataHelper helper = ConfigDataHelper.GetInstance();
        // Clearing configData makes the poll below wait for this load rather than for earlier
        // data.
        helper.configData = null;
        Managers().StartCoroutine(helper.LoadConfigData());
        Assert.True(Host.Run(() => helper.configData != null, 5));
        // No bundle remains loaded after LoadConfigData, so the config bundle is unloaded once
        // read.
        Assert.Empty(AssetBundle.GetAllLoadedAssetBundles());

        // Arguments fill each s% in order, and the escaped \n in the table text becomes a real
        // newline.
        Assert.Equal("你好张三，欢迎3\n来到", StringUtil.readClientLanguage(101, "张三", 3));
        Assert.Equal("房间88已满", StringUtil.readSeverLanguage(5, 88));
        // An unknown id gives the empty string and a log line naming the id.
        Assert.Equal("", StringUtil.readClientLanguage(999));
        Assert.True(Logged("找不到客户端的语言包：999"));

        Assert.Equal("3", helper.GetValue("room", "2", "seats"));
        TableData room = helper.GetTable("room");
        Assert.Equal("4", helper.GetValue(room, "1", "seats"));
        // Matching rows come back in table order, whether the table is given by name or as a
        // TableData.
        Assert.Equal(new[] { "1", "2" }, helper.getRowDataByKeyValue("room", "type", "a").Select(r => r.id));
        Assert.Equal(new[] { "1", "2" }, helper.getRowDataByKeyValue(room, "type", "a").Select(r => r.id));
        // Row 3 has no seats key and a missing key reads as the empty string, so it is the first
        // match for "".
        Assert.Equal("3", helper.getRowDataByKeyValueFirst("room", "seats", "").id);
        // Both pairs must match: type a with seats 3 selects only row 2.
        Assert.Equal("2", helper.getRowDataBykeyValueList("room", "type", "a", "seats", "3").id);
        Assert.Equal(new[] { "1", "2" }, helper.getRowDataBykeyValueRows("room", "type", "a").Select(r => r.id));
        keyToValue[] bySeats = { new keyToValue { key = "seats", value = "4" } };
        Assert.Equal("1", helper.getRowDataBykeyValueList("room", bySeats).Single().id);
        Assert.Equal("1", helper.getRowDataBykeyValueListFirst("room", bySeats).id);

        // A missing table, row or key: null or the empty string, and a log line.
        Assert.Null(helper.GetTable("shop"));
        Assert.True(Logged("cound not found file:shop"));
        Assert.Null(helper.GetRow("room", "9"));
        Assert.True(Logged("cound not found id:9  in file:room"));
        Assert.Equal("", helper.GetValue(helper.GetRow(room, "3"), "seats"));
        Assert.True(Logged("cound not found key:seats in id:3"));
        Assert.Equal("", helper.GetValue("shop", "1", "seats"));
        // When nothing matches, the result is null rather than an empty list.
        Assert.Null(helper.getRowDataByKeyValue("room", "type", "c"));
    }
}
