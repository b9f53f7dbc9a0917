// Stand-in for UnityEngine.WWW: HTTP GET/POST on a background thread (HttpWebRequest, no proxy),
// file:// URLs and plain local paths read from disk; error set on a failure or a non-2xx status.
// Yieldable: a coroutine waits until isDone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        volatile bool done;
        volatile float prog;
        byte[] data = new byte[0];
        string err;
        HttpWebRequest request;
        public string url { get; private set; }
        public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            new Thread(() => Fetch(postData, headers)) { IsBackground = true }.Start();
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }

        void Fetch(byte[] post, Dictionary<string, string> headers)
        {
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) || !url.Contains("://"))
                {
                    string path = url.Contains("://") ? url.Substring(7) : url;
                    if (File.Exists(path)) data = File.ReadAllBytes(path);
                    else err = "Couldn't open file " + path;
                    return;
                }
                request = (HttpWebRequest)WebRequest.Create(url);
                request.Proxy = null;
                if (headers != null) foreach (var h in headers) request.Headers[h.Key] = h.Value;
                if (post != null)
                {
                    request.Method = "POST";
                    if (headers == null || !headers.ContainsKey("Content-Type")) request.ContentType = "application/x-www-form-urlencoded";
                    request.ContentLength = post.Length;
                    using (Stream s = request.GetRequestStream()) s.Write(post, 0, post.Length);
                }
                HttpWebResponse resp;
                try { resp = (HttpWebResponse)request.GetResponse(); }
                catch (WebException e) when (e.Response != null) { resp = (HttpWebResponse)e.Response; }
                using (resp)
                {
                    foreach (string k in resp.Headers.AllKeys) responseHeaders[k.ToUpperInvariant()] = resp.Headers[k];
                    var ms = new MemoryStream();
                    var buf = new byte[65536];
                    using (Stream s = resp.GetResponseStream())
                        for (int n; (n = s.Read(buf, 0, buf.Length)) > 0;)
                        {
                            ms.Write(buf, 0, n);
                            if (resp.ContentLength > 0) prog = Math.Min(0.99f, (float)ms.Length / resp.ContentLength);
                        }
                    data = ms.ToArray();
                    int code = (int)resp.StatusCode;
                    if (code < 200 || code > 299) err = code + " " + resp.StatusDescription;
                }
            }
            catch (Exception e) { err = e.Message; }
            finally { prog = 1; done = true; }
        }

        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1 : prog; } }
        public float uploadProgress { get { return done ? 1 : 0; } }
        public int bytesDownloaded { get { return done ? data.Length : 0; } }
        public string error { get { return done ? err : null; } }
        public byte[] bytes { get { return done ? data : new byte[0]; } }
        public string text { get { return done ? new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF') : ""; } }
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                byte[] d = bytes;
                if (d.Length > 24 && d[0] == 0x89 && d[1] == 'P') { t.width = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19]; t.height = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23]; }
                return t;
            }
        }
        public AssetBundle assetBundle { get { return done && err == null ? AssetBundle.LoadFromMemory(data) : null; } }
        public void Dispose() { if (!done && request != null) request.Abort(); }
    }

    public class WWWForm
    {
        readonly StringBuilder sb = new StringBuilder();
        public Dictionary<string, string> headers { get; } = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
        public void AddField(string fieldName, string value) { sb.Append(sb.Length > 0 ? "&" : "").Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public byte[] data { get { return Encoding.UTF8.GetBytes(sb.ToString()); } }
    }
}
