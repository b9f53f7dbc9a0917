using System.Linq;
using LuaInterface;
using UnityEngine;

/// <summary>
/// Finds the scripts that require and DoFile ask for ("a/b.lua"): first in the lua script bundles
/// that ResourceManager.LoadLuaScript mapped by asset file name (as "b.lua.bytes" or "b.lua"),
/// else in the folders added with LuaFileUtils.AddSearchPath. LuaManager installs it.
/// </summary>
public class LuaLoader : LuaFileUtils
{
	public override byte[] ReadFile(string fileName)
	{
		string path = fileName.Replace('\\', '/').ToLower();
		foreach (string name in new[] { path + ".bytes", path })
		{
			string key = name.Substring(name.LastIndexOf('/') + 1);
			if (!ResourceManager.allAssetBundles.ContainsKey(key)) continue;
			AssetBundle ab = ResourceManager.GetLuaAssetbundle(key);
			if (ab == null) continue;
			// The asset whose path ends with the asked path wins; else any asset with that file name.
			string asset = ab.GetAllAssetNames().FirstOrDefault(a => a == name || a.EndsWith("/" + name)) ?? key;
			TextAsset text = ab.LoadAsset<TextAsset>(asset);
			if (text != null) return text.bytes;
		}
		return base.ReadFile(fileName);
	}
}
