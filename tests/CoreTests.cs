/*
 * Tests cover the message queue, socket framing, local save files and small helpers. MessageCenter
 * holds queued socket messages and posted events until UpdateMessage delivers them in order.
 * SocketManager sends to a loopback TcpListener, and the raw bytes it writes are fed back through
 * DataBuffer and BuffToMsg to check framing. LocalSaveUtil paths are pointed at the per-test
 * folder first.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;

public class CoreTests : HostTest
{
    [Fact]
    public void MessageCenterDispatchesByIdAndTypeOnlyInUpdateMessage()
    {
        MessageCenter mc = MessageCenter.GetInstance();
        List<string> got = new List<string>();
        DeelMessage game = m => got.Add("game " + m.msgId);
        DeelMessage engine = m => got.Add("engine " + m.msgId);
        EventCallbeck named = d => got.Add("event " + d);
        mc.addGameObsever(7001, game);
        mc.addEngineObsever(7001, engine);
        mc.AddEventListener("TestEvent", named);
        // The queue is filled directly; type 2 is delivered to game observers and type 1 to engine
        // observers, and 7002 has no observer.
        lock (mc.MsgList)
        {
            mc.MsgList.Add(new SocketMessage(2, 7001, new byte[] { 1 }));
            mc.MsgList.Add(new SocketMessage(1, 7001, null));
            mc.MsgList.Add(new SocketMessage(2, 7002, null));
        }
        mc.PostEvent("TestEvent", "x");
        mc.PostEvent("NobodyListens", 1);
        // Neither queued messages nor posted events run any callback before UpdateMessage.
        Assert.Empty(got);

        mc.UpdateMessage();
        // Socket messages are delivered in queue order, and posted events follow them.
        Assert.Equal(new[] { "game 7001", "engine 7001", "event x" }, got);

        got.Clear();
        mc.removeGameObserver(7001, game);
        mc.RemoveEventListener("TestEvent", named);
        mc.MsgList.Add(new SocketMessage(2, 7001, null));
        mc.MsgList.Add(new SocketMessage(1, 7001, null));
        mc.PostEvent("TestEvent", "y");
        mc.UpdateMessage();
        // After removal only the engine observer remains; the event listener and game observer no
        // longer fire.
        Assert.Equal(new[] { "engine 7001" }, got);
        mc.removeEngineObsever(7001, engine);
    }

    [Fact]
    public void SentFramesAreReadBackThroughDataBufferWhetherSplitOrJoined()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        SocketManager sm = Connect(((IPEndPoint)listener.LocalEndpoint).Port);
        using (TcpClient peer = listener.AcceptTcpClient())
        {
            Assert.True(Host.Run(() => sm.isSocketConnect(), 5));
            // The string body is written as a 2-byte big-endian length followed by its bytes,
            // 00-02-61-62, and the int 7 is written big-endian.
            sm.SendMessage(5, 2, "ab", (short)-1);
            sm.SendMessage(6, 1, 7, (short)-1);
            // Two frames of 18 bytes each; the read loop repeats until all 36 bytes have arrived.
            byte[] wire = new byte[36];
            for (int read = 0; read < wire.Length;)
            {
                read += peer.GetStream().Read(wire, read, wire.Length - read);
            }
            sm.Closed();

            DataBuffer buffer = new DataBuffer();
            buffer.addBuffer(wire, 10);
            // Ten bytes are less than one frame, so nothing is returned yet.
            Assert.Null(buffer.getData());
            byte[] rest = new byte[26];
            Array.Copy(wire, 10, rest, 0, 26);
            buffer.addBuffer(rest, 26);
            // Once the rest is appended, each getData call returns one whole frame, then null when
            // the buffer is empty.
            SocketMessage first = sm.BuffToMsg(buffer.getData());
            SocketMessage second = sm.BuffToMsg(buffer.getData());
            Assert.Null(buffer.getData());
            Assert.Equal(new object[] { 2, 5, "00-02-61-62" }, new object[] { first.type, first.msgId, BitConverter.ToString(first.data) });
            Assert.Equal(new object[] { 1, 6, "00-00-00-07" }, new object[] { second.type, second.msgId, BitConverter.ToString(second.data) });

            // A header with a negative body length drops what is buffered; the next frame reads.
            byte[] bad = (byte[])wire.Clone();
            // 0xFF in byte 10 makes the first frame's body length negative.
            bad[10] = 0xFF;
            buffer.addBuffer(bad, 18);
            Assert.Null(buffer.getData());
            buffer.addBuffer(wire, 18);
            // After the bad data is dropped, a clean frame reads normally.
            Assert.Equal(5, sm.BuffToMsg(buffer.getData()).msgId);
        }
        listener.Stop();
    }

    [Fact]
    public void SocketCenterLogsTheBigEndianDisconnectReason()
    {
        GameObject go = new GameObject("SocketCenter");
        go.AddComponent<SocketCenter>();
        Host.Frame();
        byte[] reason = Encoding.UTF8.GetBytes("kick!");
        byte[] data = new byte[reason.Length + 2];
        // The reason is prefixed with a 2-byte big-endian length, here 0 and 5.
        data[1] = (byte)reason.Length;
        reason.CopyTo(data, 2);
        lock (MessageCenter.GetInstance().MsgList)
        {
            MessageCenter.GetInstance().MsgList.Add(new SocketMessage(1, (int)MessageDefine.BROADCAST_DISCONNECT, data));
        }
        Host.Frame();
        // The queued disconnect message is handled during the frame before this, and its reason is
        // written to the log.
        Host.SendToAll("OnApplicationQuit");
        Assert.True(Logged("断线：kick!"));
    }

    [Fact]
    public void LocalSaveUtilWritesAndReadsEachFile()
    {
        // All four save paths are redirected into the per-test folder.
        LocalSaveUtil.filePath = dir + "/config.dat";
        LocalSaveUtil.accountSavePath = dir + "/account";
        LocalSaveUtil.wxInfoSavePath = dir + "/wxinfo";
        LocalSaveUtil.wallConfigPath = dir + "/wallConfig";
        // With no files, ReadConfig gives null while the other readers give the empty string.
        Assert.Null(LocalSaveUtil.ReadConfig());
        Assert.Equal(string.Empty, LocalSaveUtil.ReadAccount());
        Assert.Equal(string.Empty, LocalSaveUtil.WxInfoExit());

        LocalSaveUtil.WriteConfig("volume=1\nsound=0");
        LocalSaveUtil.WriteConfig("volume=0.5\nsound=1");
        // The second write replaces the first, and reading returns each line followed by '!'.
        Assert.Equal("volume=0.5!sound=1!", LocalSaveUtil.ReadConfig());
        LocalSaveUtil.SaveAccount("longer-account");
        LocalSaveUtil.SaveAccount("short");
        // A shorter account fully replaces a longer one, leaving no trailing characters.
        Assert.Equal("short", LocalSaveUtil.ReadAccount());
        LocalSaveUtil.SaveWxInfo("tok,open,refresh");
        LocalSaveUtil.SaveWxInfo("0,0,0");
        Assert.Equal("0,0,0", LocalSaveUtil.WxInfoExit());
        LocalSaveUtil.WriteWallConfig("1,2");
        Assert.Equal("1,2!", LocalSaveUtil.ReadWallConfig());
    }

    [Fact]
    public void HelpersRoundTripAndFormat()
    {
        string token = "access_token-令牌";
        Assert.NotEqual(token, EncryptUtil.Encrypt(token));
        Assert.Equal(token, EncryptUtil.Decrypt(EncryptUtil.Encrypt(token)));
        Assert.Equal("{\"a\":1}", EncryptUtil.DecryptUrlJson(EncryptUtil.EncryptUrlJson("{\"a\":1}")));
        Assert.Equal("rsa text", EncryptUtil.RSADecrypt(EncryptUtil.RSAEncrypt("rsa text")));
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MD5Util.HashString("abc"));

        // The segment is split into 4 equal steps that exclude the start point and end at the end
        // point: x = 2, 4, 6, 8.
        Vector2[] points = MathUtil.avgLine(new Vector2(0, 0), new Vector2(8, 4), 4);
        Assert.Equal(new[] { 2f, 4f, 6f, 8f }, Array.ConvertAll(points, p => p.x));
        Assert.Equal(4f, points[3].y);

        // 125.4 s is 2 minutes and 5 seconds with the fraction dropped; GetMinute takes
        // milliseconds, so 180000 gives 3.
        Assert.Equal("2分5秒", TimeUtil.FormatTime(125.4f));
        Assert.Equal(3, TimeUtil.GetMinute(180000));
        // 123456 is shown in units of ten thousand, truncated to 12, while 9999.7 stays below that
        // unit and is truncated to 9999.
        Assert.Equal("12万", StringUtil.FitNumber(123456));
        Assert.Equal("9999", StringUtil.FitNumber(9999.7f));
        Assert.Equal("a1b2c\n", StringUtil.replaceString("as%bs%c\\n", 1, 2));
        Assert.Equal("x9y", StringUtil.replaceString("xs%y", new List<string> { "9" }));
    }
}
