// Stand-in for Unity's assets: AssetBundle (a zip archive, one entry per asset, README "Asset
// formats"), AssetBundleManifest, Resources (prefab text files under Resources.root), TextAsset,
// Texture2D (blank pixels; EncodeToJPG really encodes), AudioClip/AudioSource (silent), Renderer,
// Material. Prefab text: one line per object "<path> <Component>...", "." is the root; components
// are classes found by name in every loaded assembly. A loaded prefab is a template outside the scene.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        static readonly Dictionary<string, AssetBundle> loaded = new Dictionary<string, AssetBundle>();
        readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();
        readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        string key;

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            return Open(File.ReadAllBytes(path), Path.GetFileName(path), path);
        }
        /// <summary>
        /// Unlike Unity, which loads in the background, the bundle is read inside this call, so the
        /// request already holds it, or null, when it is returned.
        /// </summary>
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return new AssetBundleCreateRequest { bundle = LoadFromFile(path) }; }

        static AssetBundle Open(byte[] data, string name, string path)
        {
            var b = new AssetBundle { name = name, key = name.ToLowerInvariant() };
            if (loaded.ContainsKey(b.key))
            {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            try
            {
                using (var zip = new ZipFile(new MemoryStream(data)))
                    foreach (ZipEntry e in zip)
                        if (e.IsFile)
                            using (Stream s = zip.GetInputStream(e))
                            {
                                var m = new MemoryStream();
                                s.CopyTo(m);
                                b.entries[e.Name] = m.ToArray();
                            }
            }
            catch (Exception e)
            {
                Debug.LogError("Failed to read data for the AssetBundle '" + path + "': " + e.Message);
                return null;
            }
            loaded[b.key] = b;
            return b;
        }

        public string[] GetAllAssetNames() { return entries.Keys.Select(k => k.ToLowerInvariant()).ToArray(); }

        IEnumerable<Object> Match(string name, Type type)
        {
            string n = name.ToLowerInvariant();
            foreach (string e in entries.Keys)
            {
                string l = e.ToLowerInvariant(), file = Path.GetFileName(l);
                if (l != n && file != n && Path.GetFileNameWithoutExtension(file) != n) continue;
                Object o = Asset(e);
                if (o != null && type.IsInstanceOfType(o)) yield return o;
            }
        }
        Object Asset(string entry)
        {
            Object o;
            if (!assets.TryGetValue(entry, out o) || o == null) assets[entry] = o = Assets.Make(entry, entries[entry]);
            return o;
        }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
        public Object LoadAsset(string name, Type type)
        {
            if (destroyed) { Debug.LogError("AssetBundle was unloaded: " + name); return null; }
            return Match(name, type).FirstOrDefault();
        }
        /// <summary>
        /// Unlike Unity's background load, the asset is loaded inside this call; a missing asset
        /// gives a request whose asset is null.
        /// </summary>
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest(new[] { LoadAsset(name, type) }.Where(o => o != null).ToArray()); }
        public Object[] LoadAllAssets() { return entries.Keys.ToList().Select(Asset).Where(o => o != null).ToArray(); }
        public AssetBundleRequest LoadAllAssetsAsync<T>() { return new AssetBundleRequest(LoadAllAssets().Where(o => o is T).ToArray()); }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (Object o in assets.Values) DestroyImmediate(o);
            loaded.Remove(key);
            destroyed = true;
        }
        internal static void UnloadAll() { foreach (AssetBundle b in loaded.Values.ToArray()) b.Unload(true); }
        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles() { return loaded.Values.ToArray(); }
    }

    public class AssetBundleManifest : Object
    {
        internal readonly Dictionary<string, string[]> deps = new Dictionary<string, string[]>();
        public string[] GetAllAssetBundles() { return deps.Keys.ToArray(); }
        string[] Direct(string bundle) { string[] d; return deps.TryGetValue(bundle, out d) ? d.ToArray() : new string[0]; }
        public string[] GetAllDependencies(string bundle)
        {
            var all = new List<string>();
            var todo = new Queue<string>(Direct(bundle));
            while (todo.Count > 0)
            {
                string d = todo.Dequeue();
                if (d == bundle || all.Contains(d)) continue;
                all.Add(d);
                foreach (string x in Direct(d)) todo.Enqueue(x);
            }
            return all.ToArray();
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle bundle;
        public AssetBundle assetBundle { get { return bundle; } }
    }
    public class AssetBundleRequest : AsyncOperation
    {
        readonly Object[] all;
        internal AssetBundleRequest(Object[] all) { this.all = all; }
        public Object asset { get { return all.FirstOrDefault(); } }
        public Object[] allAssets { get { return all; } }
    }

    public static class Resources
    {
        public static string root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            Object o;
            string key = path + "|" + type;
            if (cache.TryGetValue(key, out o) && o != null) return o;
            string file = Path.Combine(root, path), dir = Path.GetDirectoryName(file);
            if (!Directory.Exists(dir)) return null;
            foreach (string f in Directory.GetFiles(dir, Path.GetFileName(file) + ".*").OrderBy(f => f.EndsWith(".prefab") ? 0 : 1))
            {
                o = Assets.Make(f, File.ReadAllBytes(f));
                if (o != null && type.IsInstanceOfType(o)) return cache[key] = o;
            }
            return null;
        }
        /// <summary>
        /// Unlike Unity, which frees unreferenced assets in the background, this only empties the
        /// cache, so a later Load of the same path builds a new object.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { cache.Clear(); return new AsyncOperation(); }
    }

    static class Assets
    {
        static Assets()
        {
            LitJson.JsonMapper.RegisterImporter<double, float>(d => (float)d);
            LitJson.JsonMapper.RegisterImporter<int, float>(i => i);
        }

        // One asset from one bundle entry or file, by its extension.
        internal static Object Make(string entry, byte[] data)
        {
            string file = Path.GetFileName(entry), name = Path.GetFileNameWithoutExtension(entry), ext = Path.GetExtension(entry).ToLowerInvariant();
            Object o;
            if (file == "AssetBundleManifest") o = Manifest(Text(data));
            else if (ext == ".prefab") o = Prefab(name, Text(data));
            else if (ext == ".png" || ext == ".jpg" || ext == ".jpeg") o = Image(data);
            else if (ext == ".wav" || ext == ".ogg" || ext == ".mp3") o = new AudioClip { length = ext == ".wav" ? WavLength(data) : 0 };
            else if (ext == ".asset") o = Scriptable(Text(data));
            else o = new TextAsset(data);
            if (o != null) o.name = o is ScriptableObject && o.name != "" ? o.name : name;
            return o;
        }

        internal static string Text(byte[] data) { return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); }

        static AssetBundleManifest Manifest(string text)
        {
            var m = new AssetBundleManifest();
            foreach (string line in text.Split('\n'))
            {
                int i = line.IndexOf(':');
                if (i > 0) m.deps[line.Substring(0, i).Trim()] = line.Substring(i + 1).Split(new[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            }
            return m;
        }

        internal static GameObject Prefab(string name, string text)
        {
            var root = new GameObject(name, true);
            foreach (string raw in text.Split('\n'))
            {
                string[] parts = raw.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0 || parts[0].StartsWith("#")) continue;
                GameObject g = root;
                if (parts[0] != ".")
                    foreach (string n in parts[0].Split('/'))
                    {
                        Transform t = g.transform.Find(n);
                        if (t == null)
                        {
                            var c = new GameObject(n, true);
                            c.transform.SetParentRaw(g.transform);
                            t = c.transform;
                        }
                        g = t.gameObject;
                    }
                foreach (string comp in parts.Skip(1))
                {
                    Type type = Host.FindType(comp, typeof(Component));
                    if (type == null) Debug.LogError("Prefab " + name + ": no component class " + comp);
                    else g.Add(type, false);
                }
            }
            return root;
        }

        /// <summary>
        /// Unity decodes the image, but here only the size is kept: a PNG takes its IHDR width and
        /// height, big-endian at bytes 16 to 23 (bytes 00 00 01 00 read as 256), and any other
        /// image gives a blank 2x2 texture.
        /// </summary>
        static Texture2D Image(byte[] d)
        {
            bool png = d.Length > 24 && d[0] == 0x89 && d[1] == 'P';
            return png ? new Texture2D(d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19], d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23]) : new Texture2D(2, 2);
        }

        // Seconds of a RIFF/WAVE file: data chunk size / byte rate of the fmt chunk.
        static float WavLength(byte[] d)
        {
            int byteRate = 0;
            for (int p = 12; p + 8 <= d.Length;)
            {
                string id = Encoding.ASCII.GetString(d, p, 4);
                int size = BitConverter.ToInt32(d, p + 4);
                if (size < 0) break;
                if (id == "fmt " && p + 20 <= d.Length) byteRate = BitConverter.ToInt32(d, p + 16);
                if (id == "data") return byteRate > 0 ? (float)size / byteRate : 0;
                p += 8 + size + (size & 1);
            }
            return 0;
        }

        static Object Scriptable(string json)
        {
            LitJson.JsonData d = LitJson.JsonMapper.ToObject(json);
            string cls = d.ContainsKey("m_Script") ? d["m_Script"].ToString() : null;
            Type type = cls == null ? null : Host.FindType(cls, typeof(ScriptableObject));
            if (type == null) { Debug.LogError("ScriptableObject class not found: " + cls); return null; }
            var o = (ScriptableObject)LitJson.JsonMapper.ToObject(json, type);
            if (d.ContainsKey("m_Name")) o.name = d["m_Name"].ToString();
            return o;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public byte[] bytes { get { return data; } }
        public string text { get { return Assets.Text(data); } }
        public override string ToString() { return text; }
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        internal int[] argb;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        /// <summary>
        /// The format and mipmap arguments are ignored, unlike Unity; argb holds one int per pixel,
        /// row y starting at y * width, all zero at first.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width; this.height = height;
            argb = new int[width * height];
        }
        // No renderer: the screen is blank (opaque black), and that is what is read.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            for (int y = destY; y < Math.Min(height, destY + (int)source.height); y++)
                for (int x = destX; x < Math.Min(width, destX + (int)source.width); x++) argb[y * width + x] = unchecked((int)0xFF000000);
        }
        public void Apply() { }
        public byte[] EncodeToJPG(int quality = 75) { return Imaging.Jpeg(this, quality); }
    }

    /// <summary>
    /// Unlike Unity, the length is known only for .wav entries, from WavLength; an .ogg or .mp3
    /// clip reports 0, which AudioSource treats as playing until stopped.
    /// </summary>
    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    // Silent: plays by the clock; a clip of unknown length (0) plays until stopped.
    public class AudioSource : Behaviour
    {
        float start;
        bool playing;
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop;
        /// <summary>
        /// Unlike Unity's playback position, this is the unscaled seconds since Play, not scaled by
        /// pitch and not wrapped when looping, so a looping 2 s clip reads 5 after five seconds.
        /// </summary>
        public float time { get { return !playing ? 0 : Time.unscaledTime - start; } }
        public bool isPlaying
        {
            get
            {
                if (playing && !loop && clip != null && clip.length > 0 && time >= clip.length / Math.Max(pitch, 0.01f)) playing = false;
                return playing;
            }
        }
        public void Play() { start = Time.unscaledTime; playing = clip != null; }
        public void Stop() { playing = false; }
        /// <summary>
        /// Unlike Unity, nothing is played: the clip name is only logged, and isPlaying and time
        /// are left unchanged.
        /// </summary>
        public void PlayOneShot(AudioClip c) { Debug.Log("PlayOneShot " + (c == null ? "null" : c.name)); }
        void OnDisable() { Stop(); }
    }

    public class Material : Object
    {
        public int renderQueue = 2000;
    }

    public class Renderer : Behaviour
    {
        public int sortingOrder;
        public Material[] sharedMaterials = new Material[0];
    }
    public class MeshRenderer : Renderer { }
}
