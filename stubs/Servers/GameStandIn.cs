// Stand-in for the game server: a TCP server on 127.0.0.1 at a port the host picks, reading the
// 14-byte header frames SocketManager sends and answering each with a frame of the same type, tag
// and body.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace StandIn
{
    public class GameStandIn : IDisposable
    {
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        public GameStandIn()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                new Thread(() => Echo(client)) { IsBackground = true }.Start();
            }
        }

        static void Echo(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                byte[] head = new byte[14];
                try
                {
                    while (ReadFull(stream, head))
                    {
                        int len = (head[10] << 24) | (head[11] << 16) | (head[12] << 8) | head[13];
                        byte[] body = new byte[len];
                        if (!ReadFull(stream, body))
                        {
                            return;
                        }
                        stream.Write(head, 0, head.Length);
                        stream.Write(body, 0, body.Length);
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        static bool ReadFull(Stream stream, byte[] buffer)
        {
            for (int read = 0, n; read < buffer.Length; read += n)
            {
                n = stream.Read(buffer, read, buffer.Length - read);
                if (n <= 0)
                {
                    return false;
                }
            }
            return true;
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
