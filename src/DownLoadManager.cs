/*
 * Checks the server for newer resource versions, downloads changed files into persistent storage,
 * then loads the LoginSDK scene. Start launches DownLoadVersionFile. It reads the local version
 * file and fetches the server one, then picks the segments that differ. For each such segment it
 * fetches the file list, merges it into shared dictionaries, and compares it with the local list
 * through ContrastFile. UserConfirm totals the queued sizes and shows a dialog, and its OK button
 * runs UpdateVersion, which fetches each queued file from its recorded segment. The shared www
 * field lets Update drive the progress bar.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class DownLoadManager : MonoBehaviour {
    public delegate void HandleFinishDownload(WWW www);
    /// <summary>
    /// Compared with the app part of the server version file; when they differ and a local version
    /// file exists, no resources are updated and only a log line results.
    /// </summary>
    public const string localGameVersion = "1";//本地版本
    /// <summary>
    /// 服务器文件MD5集合
    /// </summary>
    private Dictionary<string, string> serviceFile = new Dictionary<string, string>();
    /// <summary>
    /// 文件大小
    /// </summary>
    private Dictionary<string, long> fileSizes = new Dictionary<string, long>();
    /// <summary>
    /// 本地文件MD5集合
    /// </summary>
    private Dictionary<string, string> localFile = null;

    /// <summary>
    /// 进度条
    /// </summary>
    public UISlider ProgressBar;


    /// <summary>
    /// 本地预加载资源目录路径
    /// </summary>
    private string localFilePath;
    /// <summary>
    /// 服务器预加载资源目录路径
    /// </summary>
    private string serviceFilePath;

    /// <summary>
    /// 本地文件汇总
    /// </summary>
    private string localFileName;
    /// <summary>
    /// 服务器文件汇总
    /// </summary>
    private string serviceFileName;

    /// <summary>
    /// 模板文件字符串（存储的新的文件摘要。）
    /// </summary>
    private string templateFile = null;

    /// <summary>
    /// 需要下载总容量
    /// </summary>
    private long fileSize = 0;

    /// <summary>
    /// 下载是否完成
    /// </summary>
    private bool isDownLoadFinsh = false;

    /// <summary>
    /// 当前下载资源文件名称
    /// </summary>
    private string currentDownLoad = null;

    /// <summary>
    /// 需要下载文件列表
    /// </summary>
    private List<string> needDownFiles = new List<string>();

    /// <summary>
    /// 需要下载的MD5集合
    /// </summary>
    private Dictionary<string, string> needDownFileMD5 = new Dictionary<string, string>();

    /// <summary>
    /// 是否有MD5文件
    /// </summary>
    private bool isHasMD5File = false;

    /// <summary>
    /// File name of the version file on the server and locally; its text has the form
    /// app#seg1|seg2|..., where the part before '#' is the app version and the rest lists one
    /// version per segment.
    /// </summary>
    private string service_ver;
    private string local_ver;
    /// <summary>
    /// Parsed from the local file (curr) and the server file (next); currVersion stays null when no
    /// local version file exists, which makes every server segment count as needed.
    /// </summary>
    private string currAppVersion;
    private string nextAppVersion;
    private List<string> currVersion;
    private List<string> nextVersion;
    /// <summary>
    /// Raw server version text, written to the local version file only after every queued file
    /// downloads.
    /// </summary>
    private string templateVersion;

    /// <summary>
    /// The request in flight, set by DownLoad; Update reads its progress and UpdateVersion reads
    /// its error after each file.
    /// </summary>
    WWW www = null;
    /// <summary>
    /// Kept so ServiceVerFileDown can stop the version check when the server version file fails.
    /// </summary>
    Coroutine versionCoroutine;

    public string downloadPath = "http://203.0.113.22:30019/download/GameRes/";

    public GameObject confrim;

    void Start()
    {

        // Turns off Unity logging, so the Log calls in this class print nothing unless it is
        // switched back on.
        Debug.logger.logEnabled = false;
        localFilePath = Application.persistentDataPath + "/";
        serviceFilePath = downloadPath;
        localFileName = "files.txt";
        serviceFileName = "files.txt";

        //-------------------------------

        service_ver = "version";
        local_ver = "version";

        versionCoroutine = StartCoroutine(DownLoadVersionFile());
    }


    IEnumerator DownLoadVersionFile()
    {
        // Android and the Windows editor share the Android folder; any other platform keeps the
        // bare download path.
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                serviceFilePath += "Android/";
                break;
            case RuntimePlatform.IPhonePlayer:
                serviceFilePath += "IOS/";
                break;
            case RuntimePlatform.WindowsEditor:
                serviceFilePath += "Android/";
                break;
        }
        Debug.logger.Log(localFilePath);

        // Without a network the check ends here and no scene is loaded.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            StopCoroutine(DownLoadVersionFile());
            Debug.logger.Log("当前网络不可用");
            yield break;
        }

        if (File.Exists(localFilePath + local_ver))
        {
            StreamReader readVersion = new StreamReader(localFilePath + local_ver, System.Text.Encoding.UTF8);
            currVersion = new List<string>();
            string[] strs = readVersion.ReadToEnd().Split('#');
            string[] temp = strs[1].Split('|');
            currAppVersion = strs[0];
            currVersion.AddRange(temp);
            readVersion.Close();
        }
        else
        {
            currAppVersion = string.Empty;
            currVersion = null;
        }
        nextVersion = new List<string>();
        // Waits for the server version file; ServiceVerFileDown fills nextAppVersion and
        // nextVersion before the comparison below runs.
        yield return StartCoroutine(DownLoad(serviceFilePath + service_ver, ServiceVerFileDown));

        //对比版本
        if (localGameVersion == nextAppVersion || currVersion == null)
        {
            // Segments are matched by index: a segment is needed when it differs or the local list
            // is shorter. Example: local [a,b] and server [a,c,d] give needDown [c,d].
            List<string> needDown = new List<string>();
            for (int i = 0; i < nextVersion.Count; i++)
            {
                if (currVersion != null && currVersion.Count > i)
                {
                    if (currVersion[i] != nextVersion[i])
                    {
                        needDown.Add(nextVersion[i]);
                    }
                }
                else
                {
                    needDown.Add(nextVersion[i]);
                }
            }
            // Nothing changed, so the game goes straight to login without showing the dialog.
            if (needDown.Count == 0)
            {
                StopCoroutine(DownLoadVersionFile());
                UnityEngine.SceneManagement.SceneManager.LoadScene("LoginSDK");
                yield break;
            }
            Debug.logger.Log("正在获取更新列表...");
            StreamReader reader = null;
            // Each local line is read as name|md5 and keyed by name; further fields are ignored.
            if (File.Exists(localFilePath + localFileName))
            {
                isHasMD5File = true;
                localFile = new Dictionary<string, string>();
                reader = File.OpenText(localFilePath + localFileName);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] words = line.Split('|');
                    localFile.Add(words[0], words[1]);
                }
                reader.Close();
            }
            // Segments run in server order and serviceFile keeps accumulating, so ContrastFile
            // after each segment sees the newest md5 so far for every listed file.
            for (int i = 0; i < needDown.Count; i++)
            {
                yield return StartCoroutine(DownLoad(serviceFilePath + "/" + needDown[i] + "/" + serviceFileName, ServiceFileDownFinish));
                ContrastFile(needDown[i]);
            }
            ProgressBar.value = 0;
            // Clearing www stops Update from overwriting the reset progress bar while the dialog
            // is shown.
            www = null;
            UserConfirm();
        }
        else
        {
            Debug.logger.Log("需要下载最新的游戏apk");
        }
    }

    /// <summary>
    /// The bar follows the fraction done of whichever request DownLoad started last.
    /// </summary>
    void Update()
    {
        if (www != null)
        {
            ProgressBar.value = www.progress;
        }
    }


    /// <summary>
    /// 从服务器下载相应的资源到本地
    /// </summary>
    IEnumerator UpdateVersion()
    {
        // Each entry holds md5|segment, so the file is fetched from the folder of the segment that
        // last changed it. Example: md5|3 for a.unity3d gives serviceFilePath + 3/a.unity3d.
        foreach (string fileName in needDownFiles)
        {
            Debug.logger.Log("DownLoad....");
            string version = needDownFileMD5[fileName].Split('|')[1];
            string downPath = serviceFilePath + version + "/" + fileName;
            // The callback only receives the request, so the target name reaches ReplaceLocalRes
            // through this field.
            currentDownLoad = fileName;
            yield return StartCoroutine(DownLoad(downPath, FileDownFinish));
            // A failed file wiped the local files: no version or list is written, so the next start updates again.
            if (www.error != null)
                yield break;
        }

        ReplaceFile(localFilePath + local_ver, templateVersion);
        ReplaceFile(localFilePath + localFileName, templateFile);

        //结束下载
        isDownLoadFinsh = true;
        UnityEngine.SceneManagement.SceneManager.LoadScene("LoginSDK");
    }

    /// <summary>
    /// 下载版本文件
    /// </summary>
    void ServiceVerFileDown(WWW www)
    {
        // On failure the version coroutine is stopped, so neither the comparison nor a scene load
        // happens.
        if (www.error != null)
        {
            StopCoroutine(versionCoroutine);
            Debug.logger.Log("服务器版本文件下载出错：" + www.error);
        }
        else
        {
            // Same app#seg1|seg2 format as the local file; segments are appended to nextVersion,
            // which DownLoadVersionFile resets before the request.
            templateVersion = www.text;
            StringReader reader = new StringReader(www.text);
            string txt = reader.ReadToEnd();
            string[] strs = txt.Split('#');
            string[] temp = strs[1].Split('|');
            nextAppVersion = strs[0];
            nextVersion.AddRange(temp);
            Debug.logger.Log("nextAppVersion:" + nextAppVersion);
            reader.Close();
        }
    }
    /// <summary>
    /// 文件下载完成
    /// </summary>
    void FileDownFinish(WWW www)
    {
        if (www.error != null)
        {
            Debug.logger.Log("文件下载出错：" + www.error);
            // Deletes every file at the top level of persistent storage, the version file and file
            // list included; subfolders are left as they are.
            string[] names = Directory.GetFiles(Application.persistentDataPath, "*");
            for (int i = 0; i < names.Length; i++)
            {
                File.Delete(names[i]);
            }
        }
        else
        {
            //文件下载后替换
            ReplaceLocalRes(currentDownLoad, www.bytes);
        }
    }

    /// <summary>
    /// 替换本地资源
    /// </summary>
    void ReplaceLocalRes(string fileName, byte[] data)
    {
        string path = localFilePath + fileName;
        Debug.logger.Log(path);
        // Names that resolve outside the local folder are logged and skipped, so no file is
        // written for them.
        if (!IsInsideLocalFolder(path))
        {
            Debug.logger.Log("文件路径无效：" + fileName);
            return;
        }
        if (File.Exists(path))
        {
            File.Delete(path);
        }
        FileStream fs = new FileStream(path, FileMode.CreateNew);
        fs.Write(data, 0, data.Length);
        fs.Flush();
        fs.Close();
    }

    private bool IsInsideLocalFolder(string path)
    {
        // Both paths are resolved first so '..' parts count; the trailing separator keeps a
        // sibling folder sharing the prefix from matching. Example: base /data/ accepts
        // /data/a.txt but rejects /data/../x and /database/x.
        string basePath = Path.GetFullPath(localFilePath);
        if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
        {
            basePath += Path.DirectorySeparatorChar;
        }
        string fullPath = Path.GetFullPath(path);
        return fullPath.StartsWith(basePath, System.StringComparison.Ordinal);
    }

    /// <summary>
    /// 下载新的文件摘要集合（文件名|md5|大小）
    /// </summary>
    void ServiceFileDownFinish(WWW www)
    {
        // An error only logs, so that segment adds no entries and ContrastFile works with what
        // earlier lists loaded.
        if (www.error != null)
        {
            Debug.logger.Log("MD5文件下载出错：" + www.error);
        }
        else
        {
            if (serviceFile == null)
            {
                serviceFile = new Dictionary<string, string>();
            }
            LoadTxt(www.text);

            // Overwritten by every successful list, so the file list saved at the end holds the
            // text of the last one only.
            templateFile = www.text;
            Debug.logger.Log("MD5文件下载完成！");
        }
    }

    /// <summary>
    /// Each line is name|md5|size; a name already present takes the newer md5 and size, so later
    /// segments override earlier ones.
    /// </summary>
    void LoadTxt(string text)
    {
        StringReader reader = null;
        try
        {
            reader = new StringReader(text);
        }
        catch (System.Exception e)
        {
            Debug.logger.Log(e.StackTrace);
        }

        string s;
        while ((s = reader.ReadLine()) != null)
        {
            string[] strs = s.Split('|');
            if (serviceFile.ContainsKey(strs[0]))
            {
                serviceFile[strs[0]] = strs[1];
                // long.Parse throws when the third field is missing or not a number.
                fileSizes[strs[0]] = long.Parse(strs[2]);
            }
            else
            {
                serviceFile.Add(strs[0], strs[1]);
                fileSizes.Add(strs[0], long.Parse(strs[2]));
            }
        }
        reader.Close();
    }

    void UserConfirm()
    {
        foreach (string key in needDownFiles)
        {
            fileSize += fileSizes[key];
        }
        switch (Application.internetReachability)
        {
            case NetworkReachability.NotReachable:
                Debug.logger.Log("当前网络不可用...");
                break;
            case NetworkReachability.ReachableViaCarrierDataNetwork:
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                // Above 1 MB the size shows in MB with two decimals; otherwise integer division
                // gives whole KB. Example: 3145728 bytes shows 3.00MB, 5000 bytes shows 4.00KB.
                string sizeText = fileSize > 1024 * 1024 ? (fileSize * 1f / (1024f * 1024f)).ToString(".00") + "MB" : (fileSize / 1024).ToString(".00") + "KB";
                Debug.logger.Log("当前使用流量/wifi下载，是否更新？本次更新大小:" + sizeText + "...");
                // Without a dialog only the log line above appears.
                if (confrim != null)
                {
                    confrim.transform.FindChild("txt").GetComponent<UILabel>().text = "本次更新大小:" + sizeText + ",当前使用流量/wifi下载，是否更新？";
                    confrim.SetActive(true);
                }
                break;
        }
    }

    void OnEnable()
    {
        // confrim must be assigned, with children named OkBtn and CancelBtn, before the component
        // is enabled.
        UIEventListener.Get(confrim.transform.FindChild("OkBtn").gameObject).onClick = OnBtn1Click;
        UIEventListener.Get(confrim.transform.FindChild("CancelBtn").gameObject).onClick = OnBtn2Click;
    }

    // 开始下载
    public void OnBtn1Click(GameObject obj)
    {
        // The bar is shown before the download coroutine starts so Update has a visible target.
        ProgressBar.gameObject.SetActive(true);
        StartCoroutine(UpdateVersion());
        confrim.SetActive(false);
    }

    // 取消下载
    public void OnBtn2Click(GameObject obj)
    {
        // Only the label changes; the dialog stays open and no download starts.
        Debug.logger.Log("更新已取消");
        confrim.transform.FindChild("txt").GetComponent<UILabel>().text = "本次更新已取消";
    }

    /// <summary>
    /// Queues each listed file whose md5 is missing from or differs from the local list, storing
    /// md5|segment; a queued file is re-pointed when its md5 changes again in a later segment.
    /// Example: after segment 2 a.png is queued as m1|2; segment 3 lists m2, so the entry becomes
    /// m2|3.
    /// </summary>
    void ContrastFile(string version)
    {
        //对比MD5
        foreach (string key in serviceFile.Keys)
        {
            string service_md5 = serviceFile[key];
            string local_md5 = null;
            if (localFile != null)
            {
                localFile.TryGetValue(key, out local_md5);
            }

            //如果不存在相应的依赖项：记录下
            if (localFile == null || !localFile.ContainsKey(key))
            {
                // A file missing locally but already queued falls through; with local_md5 null,
                // the last check can still move it to a newer segment.
                if (!needDownFiles.Contains(key) && !needDownFileMD5.ContainsKey(key))
                {
                    needDownFiles.Add(key);
                    needDownFileMD5.Add(key, service_md5 + '|' + version);
                    continue;
                }
            }

            if (service_md5 != local_md5 && !needDownFiles.Contains(key) && !needDownFileMD5.ContainsKey(key))
            {
                needDownFiles.Add(key);
                needDownFileMD5.Add(key, service_md5 + '|' + version);
                continue;
            }

            if (service_md5 != local_md5 && needDownFiles.Contains(key) && needDownFileMD5.ContainsKey(key))
            {
                string tmp = needDownFileMD5[key].Split('|')[0];
                if (service_md5 != tmp)
                {
                    needDownFileMD5[key] = service_md5 + '|' + version;
                }
            }
        }
    }

    IEnumerator DownLoad(string url, HandleFinishDownload finishFun)
    {
        Debug.logger.Log(url);
        WWW www = new WWW(url);
        this.www = www;
        yield return www;

        //下载后返回到指定的处理函数
        if (finishFun != null)
        {
            finishFun(www);
        }
    }



    /// <summary>
    /// Deletes first so the new text fully replaces the old file; written as UTF-8, matching how
    /// the version file is read back.
    /// </summary>
    void ReplaceFile(string path, string data)
    {
        if (File.Exists(path))
        {
            File.Delete(path);
        }
        //字符串输出文件
        FileStream fs = File.Create(path);
        StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.UTF8);
        sw.Write(data);
        sw.Flush();
        sw.Close();
    }
}
