// Stand-in for UnityEngine.WWW: HTTP GET/POST on a background thread (HttpWebRequest, no proxy),
// file:// URLs and plain local paths read from disk; error set on a failure or a non-2xx status.
// Yieldable: a coroutine waits until isDone, which, as the engine updates it between frames, turns
// true no earlier than the frame after the request was made.
using System;
using System.IO;
using System.Net;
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
        readonly int frame = Time.frameCount;
        public string url { get; private set; }

        public WWW(string url) : this(url, null) { }
        public WWW(string url, byte[] postData)
        {
            this.url = url;
            new Thread(() => Fetch(postData)) { IsBackground = true }.Start();
        }

        void Fetch(byte[] post)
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
                request.KeepAlive = false;
                if (post != null)
                {
                    request.Method = "POST";
                    request.ContentType = "application/x-www-form-urlencoded";
                    request.ContentLength = post.Length;
                    using (Stream s = request.GetRequestStream()) s.Write(post, 0, post.Length);
                }
                HttpWebResponse resp;
                try { resp = (HttpWebResponse)request.GetResponse(); }
                catch (WebException e) when (e.Response != null) { resp = (HttpWebResponse)e.Response; }
                using (resp)
                using (Stream s = resp.GetResponseStream())
                {
                    var ms = new MemoryStream();
                    var buf = new byte[65536];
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
            finally { done = true; }
        }

        public bool isDone { get { return done && Time.frameCount > frame; } }
        public float progress { get { return isDone ? 1 : prog; } }
        public string error { get { return isDone ? err : null; } }
        public byte[] bytes { get { return isDone ? data : new byte[0]; } }
        public string text { get { return isDone ? Assets.Text(data) : ""; } }
        public void Dispose() { if (!done && request != null) request.Abort(); }
    }
}
