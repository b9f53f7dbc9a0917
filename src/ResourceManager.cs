/*
 * Loads and caches Unity AssetBundles for the running platform. It tries the download folder from
 * MyUtil.LoadResAssetsPath first and falls back to StreamingAssets. Manifest bundles are held in
 * mainABs, and GetMainfest searches them for the requested bundle. The LoadRes and LoadResAsync
 * overloads use that manifest to load every missing dependency before the requested bundle,
 * storing all of them in allAssetBundles. The list overloads share curFiles and totalFiles so
 * FileCount can report progress. Separate sections fill caller-owned audio caches and register lua
 * bundles under the file name of each asset they contain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResourceManager : MonoBehaviour
{

	public static ResourceManager instance;
	
	/// <summary>
	/// Only sets the static instance; every loading member is static and works without it.
	/// </summary>
	void Awake ()
	{				
		instance = this;
	}
	
	/// <summary>
	/// Holds bundle names without the ".unity3d" suffix, queued by AddCurLoadRes and used when
	/// LoadRes or LoadResAsync receives no list.
	/// </summary>
	public static List<string> curloadRes = new List<string> ();
	/// <summary>
	/// Keys are bundle file names including ".unity3d", the same form the manifest uses for
	/// dependencies, so one key means one bundle whether it was requested directly or pulled in as
	/// a dependency. LoadLuaScript adds extra keys for asset file names.
	/// </summary>
	public static Dictionary<string,AssetBundle> allAssetBundles = new Dictionary<string, AssetBundle> ();
	/// <summary>
	/// Manifest bundles, keyed by PlatformFolder for the main one or by the name passed to
	/// LoadOtherMainAB.
	/// </summary>
	public static Dictionary<string,AssetBundle> mainABs = new Dictionary<string, AssetBundle> ();
			
	#region Assets
	/// <summary>
	/// Loads the AssetBundleManifest asset from each cached manifest and returns the first whose
	/// bundle list contains bundleName, which must include the ".unity3d" suffix. If none matches,
	/// or a load throws, the exception is logged and null is returned.
	/// </summary>
	public static AssetBundleManifest GetMainfest(string bundleName){
		// Ensures the platform manifest is present before the search; other manifests appear only
		// after LoadOtherMainAB.
		LoadMainAB();
		try {
			foreach (AssetBundle ab in mainABs.Values) {
				AssetBundleManifest mani = (AssetBundleManifest)ab.LoadAsset("AssetBundleManifest");
				string[] bundleNames = mani.GetAllAssetBundles();
				for (int i = 0; i < bundleNames.Length; ++i) {
					if (bundleNames[i] == bundleName) {
						return mani;
					}
				}
			}
		} catch (System.Exception e) { Debug.logger.Log (e.ToString()); }
		return null;		
	}
	
	public static string PlatformFolder{
		get{
			return MyUtil.GetPlatformFolder ( Application.platform );
		}
	}
	
	/// <summary>
	/// The persistent data path takes priority; StreamingAssets is the fallback, where the manifest
	/// sits at "&lt;platform&gt;/&lt;platform&gt;", also when the data path's file fails to load.
	/// </summary>
	public static void LoadMainAB(){
		// When the manifest is already cached this returns at once, so the file is read at most
		// once until UnLoadMainAB.
		if (mainABs.ContainsKey (PlatformFolder)) {
			return;
		}
			
		string url = MyUtil.LoadResAssetsPath() + PlatformFolder;
		// checkFileExist guards the load, so a missing download falls through to StreamingAssets
		// instead of handing LoadFromFile a path that does not exist.
		AssetBundle ab = MyUtil.checkFileExist(url) ? AssetBundle.LoadFromFile (url) : null;
		if (ab != null) {
			mainABs.Add (PlatformFolder, ab);
		} else {
			url = MyUtil.LoadResAtStreamAssets() + PlatformFolder + "/" + PlatformFolder;
			AssetBundle asset = AssetBundle.LoadFromFile (url);
			if (asset == null) {
				Debug.LogError ("总关联文件为空");
			} else {
				mainABs.Add (PlatformFolder, asset);
			}	
		}			
	}
	
	/// <summary>
	/// With needUnLoad, the cached manifest is unloaded with Unload(false), which keeps objects
	/// already taken from it, and is then read again. Only the persistent path is tried here, so a
	/// missing file just logs an error and leaves no entry.
	/// </summary>
	public static void LoadOtherMainAB(string mainabName,bool needUnLoad = false){
		if (needUnLoad && mainABs.ContainsKey(mainabName)) {
			mainABs[mainabName].Unload(false);
			mainABs.Remove(mainabName);
		}
		if (mainABs.ContainsKey (mainabName)) {
			return;
		}
		string url = MyUtil.LoadResAssetsPath() + mainabName;
		if (MyUtil.checkFileExist(url)) {
			AssetBundle ab = AssetBundle.LoadFromFile (url);
			mainABs.Add (mainabName, ab);
		} else {
			Debug.LogError ("总关联文件为空:" + mainabName);
		}
	}
	
	public static void UnLoadMainAB(){
		if (mainABs.ContainsKey (PlatformFolder)) {
			// Unload(false) frees the bundle data but keeps objects already obtained from it; the
			// next LoadMainAB reads the file again.
			mainABs[PlatformFolder].Unload(false);
			mainABs.Remove(PlatformFolder);
			MonoBehaviour.print("卸载:"+PlatformFolder);
		}		
	}
	
	/// <summary>
	/// Appends ".unity3d" and, if the bundle is not cached, loads it and its dependencies
	/// synchronously through LoadRes(string) before the lookup.
	/// </summary>
	public static AssetBundle GetAssetBundleFromDic(string assetbundleName)
	{
		string url = assetbundleName + ".unity3d";
		if (allAssetBundles.ContainsKey(url))
		{
			return allAssetBundles[url];
		}
		LoadRes(assetbundleName);
		return allAssetBundles[url];
	}
	/// <summary>
	/// Only removes the cache entry and does not unload the bundle; UnLoadRes unloads first and
	/// then calls this.
	/// </summary>
	public static void RemoveAssetBundleFromDic(string assetbundleName)
	{
		assetbundleName = assetbundleName + ".unity3d";
		if (allAssetBundles.ContainsKey(assetbundleName))
		{
			allAssetBundles.Remove(assetbundleName);			
		}
	}
	
	public static bool AssetBundleIsLoad(string assetbundleName)
	{
		assetbundleName = assetbundleName + ".unity3d";
		if (allAssetBundles.ContainsKey(assetbundleName))
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Duplicate names are ignored, so queuing the same name twice loads it once.
	/// </summary>
	public static void AddCurLoadRes(string assbundleName)
	{
		if (!curloadRes.Contains(assbundleName))
		{
			curloadRes.Add(assbundleName);
		}
	}
	
	/// <summary>
	/// Progress counters shared by the list loaders and LoadAudioClipAsync; whichever ran last owns
	/// them, and FileCount reads them.
	/// </summary>
	public static float curFiles = 0;
	public static float totalFiles = 0;
	
	/// <summary>
	/// Coroutine that first collects the union of missing dependencies for every name, then loads
	/// them one at a time ahead of the requested bundles, yielding on each request. Example: for
	/// ["ui"], where the manifest lists "common.unity3d" as a dependency of "ui.unity3d" and
	/// nothing is cached, dps is ["common.unity3d"], _resList is ["ui.unity3d"] and totalFiles is
	/// 2.
	/// </summary>
	public static IEnumerator LoadResAsync(List<string> resList=null)
	{
		if (resList == null)
		{
			resList = curloadRes;
		}
		FileCoutClear();
		List<string> dps = new List<string>();
		for (int i = 0; i < resList.Count; i++)
		{
			AssetBundleManifest mainfest = GetMainfest(resList[i] + ".unity3d");
			string[] dp = mainfest.GetAllDependencies(resList[i] + ".unity3d");
			for (int j = 0; j < dp.Length; j++)
			{
				if (allAssetBundles.ContainsKey(dp[j]))
				{
					continue;
				}
				if (dps.Contains(dp[j]))
				{
					continue;
				}
				
				dps.Add(dp[j]);
			}
		}
		
		// A requested bundle that is also a dependency of another request is skipped, because the
		// dependency pass already loads it, so it is neither loaded nor counted twice.
		List<string> _resList = new List<string>();
		for (int i = 0; i < resList.Count; i++)
		{
			string s = resList[i] + ".unity3d";
			if (allAssetBundles.ContainsKey(s))
			{
				continue;
			}
			if (dps.Contains(s))
			{
				continue;
			}
			_resList.Add(s);
		}
		curFiles = 0;
		totalFiles = _resList.Count + dps.Count;
		Debug.Log("文件总数：" + totalFiles);
		// Dependencies load first, so the bundles that refer to them find them already in memory.
		for (int i = 0; i < dps.Count; i++)
		{			
			string dUrl = MyUtil.LoadResAssetsPath() + dps[i];			
			if (MyUtil.checkFileExist(dUrl)) {
				AssetBundleCreateRequest dwww = AssetBundle.LoadFromFileAsync (dUrl);
				yield return dwww;
				if (dwww.assetBundle != null) {
					allAssetBundles.Add(dps[i],dwww.assetBundle);
				} else {
					Debug.Log ("资源加载失败：" + dps[i]);
				}
			} else {
				dUrl = MyUtil.LoadResAtStreamAssets() + PlatformFolder + "/" + dps[i];	
				AssetBundleCreateRequest dwww = AssetBundle.LoadFromFileAsync (dUrl);
				yield return dwww;
				if (dwww.assetBundle != null) {
					allAssetBundles.Add(dps[i],dwww.assetBundle);
				} else {
					Debug.Log ("资源加载失败：" + dps[i]);
				}
			}					
			// Counted after the yield, so FileCount rises only once a load has finished, failed
			// loads included.
			curFiles ++;
		}
		for (int i = 0; i < _resList.Count; i++)
		{
			string _path = MyUtil.LoadResAssetsPath() + _resList[i];
			if (MyUtil.checkFileExist(_path)) {
				AssetBundleCreateRequest www = AssetBundle.LoadFromFileAsync (_path);
				yield return www;
				if (www.assetBundle != null) {
					allAssetBundles.Add(_resList[i], www.assetBundle);
				} else {
					Debug.LogError ("资源加载失败：" + _path);
				}
			} else {
				_path = MyUtil.LoadResAtStreamAssets() + PlatformFolder + "/" + _resList[i];
				AssetBundleCreateRequest www = AssetBundle.LoadFromFileAsync (_path);
				yield return www;
				if (www.assetBundle != null) {
					allAssetBundles.Add(_resList[i], www.assetBundle);
				} else {
					Debug.Log ("资源加载失败：" + _resList[i]);
				}
			}			
			curFiles ++;
		}
		// Clears the queue whatever list was passed, so queued names are dropped even when the
		// caller supplied its own list.
		curloadRes.Clear();
	}
	
	/// <summary>
	/// Blocking version of LoadResAsync(List) with the same dependency collection and order. Here
	/// curFiles is raised before each load, but no other code runs until the method returns.
	/// </summary>
	public static void LoadRes(List<string> resList=null)
	{
		if (resList == null)
		{
			resList = curloadRes;
		}
		FileCoutClear();
		List<string> dps = new List<string>();
		for (int i = 0; i < resList.Count; i++)
		{
			AssetBundleManifest mainfest = GetMainfest(resList[i] + ".unity3d");
			string[] dp = mainfest.GetAllDependencies(resList[i] + ".unity3d");
			for (int j = 0; j < dp.Length; j++)
			{
				if (allAssetBundles.ContainsKey(dp[j]))
				{
					continue;
				}
				if (dps.Contains(dp[j]))
				{
					continue;
				}
				
				dps.Add(dp[j]);
			}
		}
		
		List<string> _resList = new List<string>();
		for (int i = 0; i < resList.Count; i++)
		{
			string s = resList[i] + ".unity3d";
			if (allAssetBundles.ContainsKey(s))
			{
				continue;
			}
			if (dps.Contains(s))
			{
				continue;
			}
			_resList.Add(s);
		}
		curFiles = 0;
		totalFiles = _resList.Count + dps.Count;
		for (int i = 0; i < dps.Count; i++)
		{
			curFiles ++;
			string dUrl = MyUtil.LoadResAssetsPath() + dps[i];			
			if (MyUtil.checkFileExist(dUrl)) {
				AssetBundle dwww = AssetBundle.LoadFromFile (dUrl);
				if (dwww != null) {
					allAssetBundles.Add(dps[i],dwww);
				} else {
					Debug.LogError ("资源加载失败：" + dps[i]);
				}
			} else {
				dUrl = MyUtil.LoadResAtStreamAssets() + PlatformFolder + "/" + dps[i];	
				AssetBundle dwww = AssetBundle.LoadFromFile (dUrl);
				if (dwww != null) {
					allAssetBundles.Add(dps[i],dwww);
				} else {
					Debug.LogError ("资源加载失败：" + dps[i]);
				}
			}			
		}
		for (int i = 0; i < _resList.Count; i++)
		{
			curFiles ++;
			string _path = MyUtil.LoadResAssetsPath() + _resList[i];
			if (MyUtil.checkFileExist(_path)) {
				AssetBundle www = AssetBundle.LoadFromFile (_path);
				if (www != null) {
					allAssetBundles.Add(_resList[i], www);
				} else {
					Debug.LogError ("资源加载失败：" + _resList[i]);
				}
			} else {
				_path = MyUtil.LoadResAtStreamAssets() + PlatformFolder + "/" + _resList[i];
				AssetBundle www = AssetBundle.LoadFromFile (_path);
				if (www != null) {
					allAssetBundles.Add(_resList[i], www);
				} else {
					Debug.LogError ("资源加载失败：" + _resList[i]);
				}
			}			
		}
		curloadRes.Clear();
	}
	
	/// <summary>
	/// Single-bundle coroutine: returns at once if the bundle is cached, otherwise loads each
	/// uncached dependency and then the bundle itself. It leaves the progress counters and
	/// curloadRes untouched.
	/// </summary>
	public static IEnumerator LoadResAsync(string s)
	{
		s = s + ".unity3d";
		if (allAssetBundles.ContainsKey(s))
		{
			yield break;
		}
		AssetBundleManifest mainfest = GetMainfest(s);
		string[] dps = mainfest.GetAllDependencies(s);
		for (int i = 0; i < dps.Length; i++)
		{
			if (allAssetBundles.ContainsKey(dps[i]))
			{
				continue;
			}			
			string url = MyUtil.LoadResAssetsPath() + dps[i];			
			if (MyUtil.checkFileExist(url)) {
				AssetBundleCreateRequest www = AssetBundle.LoadFromFileAsync (url);
				yield return www;
				if (www.assetBundle != null) {
					allAssetBundles.Add(dps[i],www.assetBundle);
				} else {
					Debug.LogError ("资源加载失败：" + dps[i]);
				}
			} else {
				url = MyUtil.LoadResAtStreamAssets() + PlatformFolder + "/" + dps[i];	
				AssetBundleCreateRequest www = AssetBundle.LoadFromFileAsync (url);
				yield return www;
				if (www.assetBundle != null) {
					allAssetBundles.Add(dps[i],www.assetBundle);
				} else {
					Debug.LogError ("资源加载失败：" + dps[i]);
				}
			}			
		}
		string path = MyUtil.LoadResAssetsPath() + s;
		if (MyUtil.checkFileExist(path)) {
			AssetBundleCreateRequest abcr = AssetBundle.LoadFromFileAsync (path);
			yield return abcr;
			if (abcr.assetBundle != null) {
				allAssetBundles.Add(s, abcr.assetBundle);
			} else {
				Debug.LogError ("资源加载失败：" + s);
			}
		} else {
			path = MyUtil.LoadResAtStreamAssets() + PlatformFolder + "/" + s;
			AssetBundleCreateRequest abcr = AssetBundle.LoadFromFileAsync (path);
			yield return abcr;
			if (abcr.assetBundle != null) {
				allAssetBundles.Add(s, abcr.assetBundle);
			} else {
				Debug.LogError ("资源不存在：" + s);
			}
		}			
	}
	
	/// <summary>
	/// Blocking form of LoadResAsync(string), used by GetAssetBundleFromDic to fill a missing entry
	/// on demand.
	/// </summary>
	public static void LoadRes(string s)
	{
		s = s + ".unity3d";
		if (allAssetBundles.ContainsKey(s))
		{
			return;
		}
		AssetBundleManifest mainfest = GetMainfest(s);
		string[] dps = mainfest.GetAllDependencies(s);
		for (int i = 0; i < dps.Length; i++)
		{
			if (allAssetBundles.ContainsKey(dps[i]))
			{
				continue;
			}
			string url = MyUtil.LoadResAssetsPath() + dps[i];			
			if (MyUtil.checkFileExist(url)) {
				AssetBundle dwww = AssetBundle.LoadFromFile (url);
				if (dwww != null) {
					allAssetBundles.Add(dps[i], dwww);
				} else {
					Debug.LogError ("资源加载失败：" + dps[i]);
				}
			} else {
				url = MyUtil.LoadResAtStreamAssets() + PlatformFolder + "/" + dps[i];	
				AssetBundle dwww = AssetBundle.LoadFromFile (url);
				if (dwww != null) {
					allAssetBundles.Add(dps[i], dwww);
				} else {
					Debug.LogError ("资源加载失败：" + dps[i]);
				}
			}			
		}
		string path = MyUtil.LoadResAssetsPath() + s;	
		if (MyUtil.checkFileExist(path)) {
			AssetBundle www = AssetBundle.LoadFromFile (path);
			if (www != null) {
				allAssetBundles.Add(s, www);
			} else {
				Debug.LogError ("资源加载失败：" + s);
			}
		} else {
			path = MyUtil.LoadResAtStreamAssets() + PlatformFolder + "/" + s;
			AssetBundle www = AssetBundle.LoadFromFile (path);
			if (www != null) {
				allAssetBundles.Add(s, www);
			} else {
				Debug.LogError ("资源不存在：" + s);
			}
		}	
	}
	
	public static void UnLoadRes(string resName)
	{
		// Fetches through GetAssetBundleFromDic, so a bundle that is not cached is loaded first
		// and then unloaded. Unload(false) keeps objects already created from it.
		AssetBundle ab = GetAssetBundleFromDic(resName);
		ab.Unload(false);
		RemoveAssetBundleFromDic(resName);
	}
	
	public static void UnLoad(List<string> list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			UnLoadRes(list[i]);
		}
	}
	
	/// <summary>
	/// Returns a progress ratio from 0 to 1: it is 1 when nothing is counted or every item is done,
	/// otherwise curFiles/totalFiles. For example, 3 of 8 gives 0.375.
	/// </summary>
	public static float FileCount()
	{
		if (totalFiles <= 0)
		{
			return 1f;
		}
		if (curFiles == totalFiles)
		{
			return 1f;
		}
		return curFiles / totalFiles;
	}
	
	private static void FileCoutClear()
	{
		// Runs at the start of each list load, so a total left over from an earlier batch never
		// reaches FileCount.
		curFiles = 0;
		totalFiles = 0;		
	}
	#endregion
	
	#region LoadAudioClip
	/// <summary>
	/// 加载公共音效资源
	/// </summary>
	public static void LoadPublicAudioClip(Dictionary<string, AudioClip> dic, string bundleName,Dictionary<string,AssetBundle> abs)
	{
		// abs caches bundles by name without the suffix, and a null entry counts as absent and is
		// reloaded. In StreamingAssets, audio bundles are looked up under Audio/<platform> instead
		// of the plain platform folder.
		AssetBundle ab = null;	
		if (abs.ContainsKey(bundleName) && abs[bundleName] != null) {
			ab = abs[bundleName];
		} else {
			string url = MyUtil.LoadResAssetsPath() + bundleName + ".unity3d";			
			if (!MyUtil.checkFileExist(url))
			{
				url = MyUtil.LoadResAtStreamAssets() + "Audio/" + PlatformFolder + "/" + bundleName + ".unity3d";	
			}
			ab = AssetBundle.LoadFromFile(url);	
			if (abs.ContainsKey(bundleName)) {
				abs[bundleName] = ab;
			} else {
				abs.Add(bundleName, ab);
			}
		}			
		// Fills "BG" and "click" only when the key is missing or null, so clips already in dic are
		// kept; "click" comes from the asset named "KeypressStandard".
		if (!dic.ContainsKey("BG"))
		{
			dic.Add("BG", ab.LoadAsset<AudioClip>("BG"));
		}
		else
		{
			if (dic["BG"] == null)
			{
				dic["BG"] = ab.LoadAsset<AudioClip>("BG");
			}
		}
		if (!dic.ContainsKey("click"))
		{
			dic.Add("click", ab.LoadAsset<AudioClip>("KeypressStandard"));
		}
		else
		{
			if (dic["click"] == null)
			{
				dic["click"] = ab.LoadAsset<AudioClip>("KeypressStandard");
			}
		}
	}
	
	/// <summary>
	/// 加载指定音效资源
	/// </summary>
	public static IEnumerator LoadAudioClipAsync(Dictionary<string, AudioClip> dic, List<string> audioNames,Dictionary<string,AssetBundle> abs)
	{
		// Replaces the shared progress counters with the bundle count; each bundle tried counts
		// toward curFiles.
		string url = string.Empty;
		totalFiles = audioNames.Count;
		curFiles = 0;
		for (int i = 0; i < audioNames.Count; i++)
		{
			AssetBundle asset = null;
			// A cached non-null bundle is reused. Otherwise the path is chosen as in
			// LoadPublicAudioClip, and the result is stored in abs even when null, which makes the
			// next call retry.
			if (abs.ContainsKey(audioNames[i])
				&& abs[audioNames[i]] != null) {
				asset = abs[audioNames[i]];
			} else {
				AssetBundleCreateRequest www = null;
				url = MyUtil.LoadResAssetsPath() + audioNames[i] + ".unity3d";		
				if (!MyUtil.checkFileExist(url)) {
					url = MyUtil.LoadResAtStreamAssets() + "Audio/" + PlatformFolder + "/" + audioNames[i] + ".unity3d";	
				}
				www = AssetBundle.LoadFromFileAsync(url);
				if (www != null) {
					yield return www;
					asset = www.assetBundle;
					if (abs.ContainsKey(audioNames[i])) {
						abs[audioNames[i]] = asset;
					} else {
						abs.Add(audioNames[i], asset);
					}
				} else {
					Debug.LogError("资源不存在："+audioNames[i]);
				}
			}									
			if (asset != null) {
				// Each AudioClip in the bundle is added under its asset name. An existing non-null
				// entry is kept, so the first bundle that supplies a name wins.
				AssetBundleRequest abr = asset.LoadAllAssetsAsync<AudioClip>();
				yield return abr;
				Object[] os = abr.allAssets;
				for (int j = 0; j < os.Length; j++)
				{
					if (!dic.ContainsKey(os[j].name))
					{
						dic.Add(os[j].name, os[j] as AudioClip);
					}
					else
					{
						if (dic[os[j].name] == null)
						{
							dic[os[j].name] = os[j] as AudioClip;
						}
					}
			}
			} else {
				Debug.LogError("资源不存在："+audioNames[i]);
			}
			// Counted for failed bundles too, so curFiles reaches totalFiles once every name has
			// been tried.
			curFiles ++;
		}		
	}
	#endregion
	
	#region lua
	public static AssetBundle GetLuaAssetbundle(string s)
	{
		// Lowercases the name to match the keys LoadLuaScript builds from GetAllAssetNames, whose
		// paths Unity reports in lower case. Logs and returns null when the key is absent.
		s = s.ToLower();
		if (allAssetBundles.ContainsKey(s))
		{
			return allAssetBundles[s];
		}
		Debug.LogError("不存在Assetbundle：" + s);
		return null;
	}
	
	public static  void LoadLuaScript(string s, bool unload=false)
	{
		AssetBundle ab = null;
		s = s + ".unity3d";
		// With unload, the bundle is dropped with Unload(false) and read again, which re-registers
		// its asset keys. Without it, a cached bundle returns early and its keys stay as they
		// were.
		if (unload && allAssetBundles.ContainsKey(s)) {
			allAssetBundles[s].Unload(false);
			allAssetBundles.Remove(s);
		}
		
		if (allAssetBundles.ContainsKey(s))
		{
			return;
		}
		string url = MyUtil.LoadResAssetsPath() + s;			
		if (MyUtil.checkFileExist(url)) {
			ab = AssetBundle.LoadFromFile (url);
			if (ab != null) {
				allAssetBundles.Add(s, ab);
			} else {
				Debug.LogError ("资源加载失败：" + s);
				return;
			}
		} else {
			url = MyUtil.LoadResAtStreamAssets() + PlatformFolder + "/" + s;
			ab = AssetBundle.LoadFromFile (url);
			if (ab != null) {
				allAssetBundles.Add(s, ab);
			} else {
				Debug.LogError ("资源不存在：" + s);
				return;
			}
		}	
	
		if (ab != null)
		{
			// Each asset path is cut to the text after its last '/', so
			// "assets/lua/main.lua.bytes" becomes "main.lua.bytes", and that name is mapped to
			// this bundle. An existing key is overwritten, so the most recently loaded bundle
			// wins.
			string[] paths = ab.GetAllAssetNames();
			for (int i = 0; i < paths.Length; i++)
			{
				try
				{
					string assetName = string.Empty;
					int index = paths[i].LastIndexOf('/');
					assetName = paths[i].Substring(index + 1);
					if (!allAssetBundles.ContainsKey(assetName))
					{
						allAssetBundles.Add(assetName, ab);										
					}
					else
					{
						allAssetBundles[assetName] = ab;
					}
				}
				catch (System.Exception e)
				{
					Debug.LogError(e);
				}
			}
		}
	}	
	#endregion
	
	/// <summary>
	/// Unload(true) also destroys every object loaded from these bundles, so references held
	/// elsewhere stop working. The dictionary is cleared after the loop because a Dictionary cannot
	/// be modified while it is being enumerated.
	/// </summary>
	public static void UnLoadAllRes()
	{
		Debug.logger.Log("卸载所有资源");
		foreach (KeyValuePair<string,AssetBundle> kvp in allAssetBundles)
		{
			if (kvp.Value != null)
			{
				kvp.Value.Unload(true);
			}
		}
		allAssetBundles.Clear();
	}
	
	public static void UnLoadAllMainAB()
	{
		// Works the same way for manifests. Afterwards GetMainfest reloads the platform manifest,
		// but other manifests stay gone until LoadOtherMainAB runs again.
		foreach (KeyValuePair<string,AssetBundle> kvp in mainABs)
		{
			if (kvp.Value != null)
			{
				kvp.Value.Unload(true);
			}
		}
		mainABs.Clear();
	}
	
}
