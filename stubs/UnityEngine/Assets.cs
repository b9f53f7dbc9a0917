// Stand-in for Unity's assets: AssetBundle (a zip archive, one entry per asset, DESIGN "Asset bundle
// format"), AssetBundleManifest, Resources (prefab text files under Resources.root), TextAsset,
// Texture2D (blank pixels; EncodeToJPG really encodes), AudioClip/AudioSource (silent), Renderer,
// Material, Camera. Prefab text: one line per object "<path> <Component>...", "." is the root.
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
        public static AssetBundle LoadFromMemory(byte[] binary) { return Open(binary, null, "memory"); }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return new AssetBundleCreateRequest { bundle = LoadFromFile(path) }; }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return new AssetBundleCreateRequest { bundle = LoadFromMemory(binary) }; }

        static AssetBundle Open(byte[] data, string name, string path)
        {
            var b = new AssetBundle { name = name ?? "", key = (name ?? Guid.NewGuid().ToString()).ToLowerInvariant() };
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
        public bool Contains(string name) { return Match(name, null).Any(); }

        IEnumerable<Object> Match(string name, Type type)
        {
            string n = name.ToLowerInvariant();
            foreach (string e in entries.Keys)
            {
                string l = e.ToLowerInvariant(), file = Path.GetFileName(l);
                if (l != n && file != n && Path.GetFileNameWithoutExtension(file) != n) continue;
                Object o = Asset(e);
                if (o != null && (type == null || type.IsInstanceOfType(o))) yield return o;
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
        public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
        public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAssetAsync(name, typeof(T)); }
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest(new[] { LoadAsset(name, type) }.Where(o => o != null).ToArray()); }
        public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }
        public T[] LoadAllAssets<T>() where T : Object { return LoadAllAssets(typeof(T)).Cast<T>().ToArray(); }
        public Object[] LoadAllAssets(Type type) { return entries.Keys.ToList().Select(Asset).Where(o => o != null && type.IsInstanceOfType(o)).ToArray(); }
        public AssetBundleRequest LoadAllAssetsAsync() { return LoadAllAssetsAsync(typeof(Object)); }
        public AssetBundleRequest LoadAllAssetsAsync<T>() { return LoadAllAssetsAsync(typeof(T)); }
        public AssetBundleRequest LoadAllAssetsAsync(Type type) { return new AssetBundleRequest(LoadAllAssets(type)); }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (Object o in assets.Values) DestroyImmediate(o);
            loaded.Remove(key);
            destroyed = true;
        }
        public static void UnloadAllAssetBundles(bool unloadAllObjects) { foreach (AssetBundle b in loaded.Values.ToArray()) b.Unload(unloadAllObjects); }
        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles() { return loaded.Values.ToArray(); }
    }

    public class AssetBundleManifest : Object
    {
        internal readonly Dictionary<string, string[]> deps = new Dictionary<string, string[]>();
        public string[] GetAllAssetBundles() { return deps.Keys.ToArray(); }
        public string[] GetDirectDependencies(string bundle) { string[] d; return deps.TryGetValue(bundle, out d) ? d.ToArray() : new string[0]; }
        public string[] GetAllDependencies(string bundle)
        {
            var all = new List<string>();
            var todo = new Queue<string>(GetDirectDependencies(bundle));
            while (todo.Count > 0)
            {
                string d = todo.Dequeue();
                if (d == bundle || all.Contains(d)) continue;
                all.Add(d);
                foreach (string x in GetDirectDependencies(d)) todo.Enqueue(x);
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
    public class ResourceRequest : AsyncOperation
    {
        internal Object loadedAsset;
        public Object asset { get { return loadedAsset; } }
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
        public static ResourceRequest LoadAsync(string path) { return new ResourceRequest { loadedAsset = Load(path) }; }
        public static AsyncOperation UnloadUnusedAssets() { cache.Clear(); return new AsyncOperation(); }
        public static void UnloadAsset(Object asset) { }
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

        static string Text(byte[] data) { return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); }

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
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public byte[] bytes { get { return data; } }
        public string text { get { return new UTF8Encoding(false).GetString(data); } }
        public override string ToString() { return text; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode;
        public TextureWrapMode wrapMode;
    }

    public class Texture2D : Texture
    {
        Color32[] pixels;
        public TextureFormat format { get; private set; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width; this.height = height; this.format = format;
            pixels = new Color32[width * height];
        }
        // No renderer: the screen is blank (black), so the pixels read are black.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    if (destX + x < width && destY + y < height) pixels[(destY + y) * width + destX + x] = new Color32(0, 0, 0, 255);
        }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public Color GetPixel(int x, int y) { return pixels[y * width + x]; }
        public void SetPixel(int x, int y, Color c) { pixels[y * width + x] = c; }
        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }
        public void SetPixels32(Color32[] colors) { pixels = (Color32[])colors.Clone(); }
        public byte[] EncodeToJPG() { return EncodeToJPG(75); }
        public byte[] EncodeToJPG(int quality) { return Imaging.Encode(this, pixels, quality); }
        public byte[] EncodeToPNG() { return Imaging.Encode(this, pixels, -1); }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
        public int channels { get { return 2; } }
        public int frequency { get { return 44100; } }
        public int samples { get { return (int)(length * frequency); } }
    }

    public class AudioSource : Behaviour
    {
        float start, pausedAt = -1;
        bool playing;
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop, mute, playOnAwake = true, ignoreListenerPause;
        public float time { get { return !playing ? 0 : pausedAt >= 0 ? pausedAt : Time.unscaledTime - start; } set { start = Time.unscaledTime - value; } }
        public bool isPlaying
        {
            get
            {
                if (playing && pausedAt < 0 && !loop && clip != null && clip.length > 0 && time >= clip.length / Math.Max(pitch, 0.01f)) playing = false;
                return playing && pausedAt < 0;
            }
        }
        public void Play() { start = Time.unscaledTime; pausedAt = -1; playing = clip != null; }
        public void Stop() { playing = false; pausedAt = -1; }
        public void Pause() { if (playing && pausedAt < 0) pausedAt = time; }
        public void UnPause() { if (pausedAt >= 0) { start = Time.unscaledTime - pausedAt; pausedAt = -1; } }
        public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1); }
        public void PlayOneShot(AudioClip c, float volumeScale) { Debug.Log("PlayOneShot " + (c == null ? "null" : c.name)); }
        void OnEnable() { if (playOnAwake && clip != null && !playing) Play(); }
        void OnDisable() { Stop(); }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
        public static bool pause;
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Shader shader;
        public int renderQueue = 2000;
        public Color color = Color.white;
        public Texture mainTexture;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { CopyFields(source, this, null); name = source.name; }
    }

    public class Renderer : Behaviour
    {
        Material[] mats = new Material[0];
        bool own;
        public int sortingOrder, sortingLayerID;
        public string sortingLayerName = "Default";
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public Material[] sharedMaterials { get { return (Material[])mats.Clone(); } set { mats = value ?? new Material[0]; own = false; } }
        public Material sharedMaterial { get { return mats.FirstOrDefault(); } set { sharedMaterials = new[] { value }; } }
        // As Unity: the first access makes this renderer's own copies of its shared materials.
        public Material[] materials
        {
            get
            {
                if (!own) mats = mats.Select(m => m == null ? null : new Material(m)).ToArray();
                own = true;
                return (Material[])mats.Clone();
            }
            set { sharedMaterials = value; }
        }
        public Material material
        {
            get { if (mats.Length == 0) { mats = new[] { new Material((Shader)null) }; own = true; } return materials[0]; }
            set { sharedMaterial = value; }
        }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class MeshFilter : Component { }

    public class Camera : Behaviour
    {
        public float orthographicSize = 1, depth, fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000;
        public bool orthographic;
        public int cullingMask = -1;
        public Color backgroundColor;
        public static Camera main { get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? allCameras.FirstOrDefault(); } }
        public static Camera[] allCameras { get { return FindObjectsOfType<Camera>(); } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
    }
}
