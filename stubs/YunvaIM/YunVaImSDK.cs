// Stand-in for the Yunva voice SDK (YunvaIM): no microphone and no voice server. A recording is a
// file written at the asked path with its real elapsed time; uploads and downloads copy files
// through a local store folder (YunVaImSDK.storePath, set by the host).
using System;
using System.Collections.Generic;
using System.IO;

namespace YunvaIM
{
    public enum ProtocolEnum
    {
        IM_RECORD_VOLUME_NOTIFY = 0x19002,
    }

    public class ImThirdLoginResp { public int result; public string msg; }
    public class ImRecordStopResp { public int result; public uint time; public string strfilepath; }
    public class ImRecordFinishPlayResp { public int result; public string describe; }
    public class ImUploadFileResp { public int result; public string fileurl; public string fileid; }
    public class ImDownLoadFileResp { public int result; public string filename; public string fileid; }
    public class ImRecordVolumeNotify { public string ext; public int v_volume; }

    public static class EventListenerManager
    {
        static readonly Dictionary<ProtocolEnum, Action<object>> listeners = new Dictionary<ProtocolEnum, Action<object>>();

        public static void AddListener(ProtocolEnum protocol, Action<object> listener)
        {
            Action<object> current;
            listeners.TryGetValue(protocol, out current);
            listeners[protocol] = current + listener;
        }

        public static void RemoveListener(ProtocolEnum protocol, Action<object> listener)
        {
            Action<object> current;
            listeners.TryGetValue(protocol, out current);
            listeners[protocol] = current - listener;
        }

        public static void Invoke(ProtocolEnum protocol, object data)
        {
            Action<object> listener;
            if (listeners.TryGetValue(protocol, out listener) && listener != null)
            {
                listener(data);
            }
        }
    }

    public class YunVaImSDK
    {
        public const int ErrNotInit = -1, ErrNotLogin = -2, ErrNoRecord = -3, ErrNoFile = -4;

        public static readonly YunVaImSDK instance = new YunVaImSDK();
        public static string storePath = Path.Combine(Path.GetTempPath(), "yunva_store");

        public int logLevel;
        public bool playing;
        bool inited, loggedIn, volumeInfo;
        string recordPath;
        DateTime recordStart;

        public void YvLog_setLogLevel(int level)
        {
            logLevel = level;
        }

        public int YunVa_Init(int context, uint appId, string path, bool isTest, bool oversea)
        {
            // No folder can be made where a file is: the SDK cannot start.
            if (string.IsNullOrEmpty(path) || File.Exists(path))
            {
                return ErrNotInit;
            }
            Directory.CreateDirectory(path);
            inited = true;
            return 0;
        }

        public void YunVaOnLogin(string tt, string gameServerId, string[] wildCard, int readStatus, Action<ImThirdLoginResp> callback)
        {
            loggedIn = inited && LitJson.JsonMapper.ToObject(tt).ContainsKey("uid");
            callback(new ImThirdLoginResp { result = loggedIn ? 0 : ErrNotInit, msg = tt });
        }

        public void YunVaLogOut()
        {
            loggedIn = false;
        }

        public void RecordStartRequest(string filePath, int speech, string ext)
        {
            recordPath = inited ? filePath : null;
            recordStart = DateTime.Now;
        }

        public void RecordSetInfoReq(bool isOpenVolume)
        {
            volumeInfo = isOpenVolume;
            if (volumeInfo && recordPath != null)
            {
                // Silence: there is no microphone.
                EventListenerManager.Invoke(ProtocolEnum.IM_RECORD_VOLUME_NOTIFY, new ImRecordVolumeNotify { v_volume = 0 });
            }
        }

        public void RecordStopRequest(Action<ImRecordStopResp> callback, string ext1, string ext2)
        {
            if (recordPath == null)
            {
                callback(new ImRecordStopResp { result = ErrNoRecord });
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(recordPath));
            File.WriteAllBytes(recordPath, System.Text.Encoding.ASCII.GetBytes("#!AMR\n"));
            ImRecordStopResp resp = new ImRecordStopResp { time = (uint)(DateTime.Now - recordStart).TotalMilliseconds, strfilepath = recordPath };
            recordPath = null;
            callback(resp);
        }

        public void RecordStartPlayRequest(string filePath, string url, string ext, Action<ImRecordFinishPlayResp> callback)
        {
            bool found = File.Exists(filePath) || (!string.IsNullOrEmpty(url) && File.Exists(StoreFile(url)));
            playing = found;
            callback(new ImRecordFinishPlayResp { result = found ? 0 : ErrNoFile, describe = found ? filePath : url });
        }

        public void RecordStopPlayRequest()
        {
            playing = false;
        }

        public void UploadFileRequest(string filePath, string fileId, Action<ImUploadFileResp> callback)
        {
            if (!loggedIn || !File.Exists(filePath))
            {
                callback(new ImUploadFileResp { result = loggedIn ? ErrNoFile : ErrNotLogin });
                return;
            }
            Directory.CreateDirectory(storePath);
            File.Copy(filePath, Path.Combine(storePath, fileId), true);
            callback(new ImUploadFileResp { fileurl = new Uri(Path.Combine(storePath, fileId)).AbsoluteUri, fileid = fileId });
        }

        public void DownLoadFileRequest(string url, string filePath, string fileId, Action<ImDownLoadFileResp> callback)
        {
            string source = StoreFile(url);
            if (!File.Exists(source))
            {
                callback(new ImDownLoadFileResp { result = ErrNoFile, fileid = fileId });
                return;
            }
            File.Copy(source, filePath, true);
            callback(new ImDownLoadFileResp { filename = filePath, fileid = fileId });
        }

        static string StoreFile(string url)
        {
            return Path.Combine(storePath, Path.GetFileName(new Uri(url).LocalPath));
        }
    }
}
