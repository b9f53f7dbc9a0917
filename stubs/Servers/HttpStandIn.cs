// Stand-in for the game's HTTP servers, on 127.0.0.1 at a port the host picks: the resource CDN
// (GET serves files from a folder) and the POST endpoints of the platform login, lobby, chat, log,
// start count, add order and the billing callback. It is a sign-in and billing stand-in: any token
// is accepted, and a transaction answers unpaid unless a test's own call sets Paid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using LitJson;

namespace StandIn
{
    public class HttpStandIn : IDisposable
    {
        public const int WrongSignCode = 1001, UnknownGoods = 2001;

        readonly HttpListener listener = new HttpListener();
        readonly string root;
        readonly Dictionary<string, string> signCodes = new Dictionary<string, string>();
        int orderCount;

        public readonly int Port;
        public readonly Dictionary<string, string> Prices = new Dictionary<string, string>();
        public readonly List<string> StartCounts = new List<string>();
        public bool Paid;

        public HttpStandIn(string root)
        {
            this.root = root;
            Port = FreePort();
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Url(string path)
        {
            return "http://127.0.0.1:" + Port + "/" + path;
        }

        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        void Answer(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                byte[] body = context.Request.HttpMethod == "POST" ? Post(context.Request) : Get(context.Request.Url.AbsolutePath);
                if (body == null)
                {
                    response.StatusCode = 404;
                }
                else
                {
                    response.ContentLength64 = body.Length;
                    response.OutputStream.Write(body, 0, body.Length);
                }
            }
            catch (Exception)
            {
                response.StatusCode = 400;
            }
            response.Close();
        }

        byte[] Get(string path)
        {
            string file = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(path).TrimStart('/')));
            return file.StartsWith(Path.GetFullPath(root)) && File.Exists(file) ? File.ReadAllBytes(file) : null;
        }

        byte[] Post(HttpListenerRequest request)
        {
            MemoryStream copy = new MemoryStream();
            request.InputStream.CopyTo(copy);
            BinaryReader reader = new BinaryReader(new MemoryStream(copy.ToArray()));
            switch (request.Url.AbsolutePath.Trim('/'))
            {
                case "platform": return Json(Login(ReadJson(reader)));
                case "lobbyBefore":
                case "chat":
                case "log": return Echo(reader);
                case "lobbyAfter": return LobbyAfter(reader);
                case "startCount": return Json(StartCount(ReadJson(reader)));
                case "addOrder": return Json(AddOrder(ReadJson(reader)));
                case "transactionSuccess": return Json(Transaction(ReadJson(reader)));
            }
            return null;
        }

        JsonData Login(JsonData request)
        {
            string openid = (string)JsonMapper.ToObject((string)request["channelParam"])["openid"];
            string hash = BitConverter.ToString(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(openid))).Replace("-", "");
            JsonData reply = new JsonData();
            reply["isSuccess"] = true;
            reply["userId"] = "u" + hash.Substring(0, 12);
            string playerId = (Convert.ToInt64(hash.Substring(0, 7), 16) % 9000000 + 1000000).ToString();
            reply["playerId"] = playerId;
            lock (signCodes)
            {
                signCodes[playerId] = Guid.NewGuid().ToString("N");
                reply["signCode"] = signCodes[playerId];
            }
            JsonData profile = new JsonData();
            profile["nickname"] = "wx_" + openid;
            profile["sex"] = "1";
            profile["headimgurl"] = string.Empty;
            reply["jsonDbca"] = profile.ToJson();
            return reply;
        }

        static byte[] Echo(BinaryReader reader)
        {
            ReadShort(reader);
            return Frame(reader.ReadBytes(ReadInt(reader)));
        }

        byte[] LobbyAfter(BinaryReader reader)
        {
            string playerId = ReadString(reader), signCode = ReadString(reader);
            ReadShort(reader);
            byte[] body = reader.ReadBytes(ReadInt(reader));
            string issued;
            lock (signCodes)
            {
                signCodes.TryGetValue(playerId, out issued);
            }
            MemoryStream reply = new MemoryStream();
            if (issued == null || issued != signCode)
            {
                reply.WriteByte(0);
                WriteInt(reply, WrongSignCode);
            }
            else
            {
                reply.WriteByte(1);
                byte[] framed = Frame(body);
                reply.Write(framed, 0, framed.Length);
            }
            return reply.ToArray();
        }

        JsonData StartCount(JsonData request)
        {
            lock (StartCounts)
            {
                StartCounts.Add((string)request["muid"]);
            }
            JsonData reply = new JsonData();
            reply["isSuccess"] = true;
            return reply;
        }

        JsonData AddOrder(JsonData request)
        {
            JsonData reply = new JsonData();
            string goods = Str(request["shangPinId"]), price;
            if (string.IsNullOrEmpty(Str(request["playerId"])) || goods == null || !Prices.TryGetValue(goods, out price))
            {
                reply["isSuccess"] = false;
                reply["msg"] = UnknownGoods;
                return reply;
            }
            reply["isSuccess"] = true;
            reply["orderNum"] = request["playerId"] + "-" + Interlocked.Increment(ref orderCount);
            reply["orderRmb"] = price;
            reply["returnStr"] = goods;
            return reply;
        }

        JsonData Transaction(JsonData request)
        {
            JsonData reply = new JsonData();
            reply["isSuccess"] = Paid && !string.IsNullOrEmpty(Str(request["receipt"]));
            return reply;
        }

        // A JSON null (PayManager sends LoginObject.playerId before login as null) reads as null.
        static string Str(JsonData value)
        {
            return value == null ? null : value.ToString();
        }

        static JsonData ReadJson(BinaryReader reader)
        {
            int len = ReadInt(reader);
            return JsonMapper.ToObject(Encoding.UTF8.GetString(reader.ReadBytes(len)));
        }

        static byte[] Json(JsonData data)
        {
            return Frame(Encoding.UTF8.GetBytes(data.ToJson()));
        }

        static byte[] Frame(byte[] body)
        {
            MemoryStream frame = new MemoryStream();
            WriteInt(frame, body.Length);
            frame.Write(body, 0, body.Length);
            return frame.ToArray();
        }

        static int ReadInt(BinaryReader reader)
        {
            byte[] b = reader.ReadBytes(4);
            return (b[0] << 24) | (b[1] << 16) | (b[2] << 8) | b[3];
        }

        static short ReadShort(BinaryReader reader)
        {
            byte[] b = reader.ReadBytes(2);
            return (short)((b[0] << 8) | b[1]);
        }

        static string ReadString(BinaryReader reader)
        {
            return Encoding.UTF8.GetString(reader.ReadBytes(ReadShort(reader)));
        }

        static void WriteInt(Stream stream, int v)
        {
            stream.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4);
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
