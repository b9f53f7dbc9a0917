/*
 * Downloads one module's Android zip from a server folder, checks it against the MD5 in the
 * server's version text file, unpacks it into the persistent data folder and then loads the
 * module's asset bundle and Lua scripts. CheckIsExist sets the paths and starts IECheckIsExist,
 * which compares the server's version record with the local copy. A matching MD5 loads the files
 * already on disk; otherwise DownLoadZip runs, then UnPackage, then RefreshVersion, which writes
 * the local record and loads the module. Progress and final results go to Lua. The retry counter,
 * both version records and the coroutine handles are shared across these steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// 模块管理器
/// 模块管理器作用
/// 1.管理模块的下载
/// </summary>
public class ModuleDownloadManager : MonoBehaviour 
{
    //总资源数量
    private float currentCount;
    //总下载个数
    private float totalCount = 1;

    //协同
    //资源协同
    IEnumerator downloadCoroutine;

    //解压缩协同
    IEnumerator UnZipCoroutine;

    //资源文件信息
    struct FileInfo
    {
        /// <summary>
        /// Each version file line has the form "name|md5|length"; when a file holds several lines,
        /// only the last one stays in the struct.
        /// </summary>
        public string fileName;
        public string md5;
        public int length;
    }
    /// <summary>
    /// resfiles holds the server's record and shfiles the local one; only their md5 values are
    /// compared, and resfiles is what RefreshVersion writes back.
    /// </summary>
    FileInfo resfiles = new FileInfo();
    FileInfo shfiles = new FileInfo();

    string downloadPath = string.Empty;
    string moduleName = string.Empty;
    string packageName = string.Empty;

    /// <summary>
    /// Every download or unpack failure shows this text in ConfirmPanel, whose button calls
    /// OnDownLoadPack to start again.
    /// </summary>
    string downloadError = "更新文件时出现错误，您的设备可能没有连接到网络，请连接网络后再次下载";
    //重试次数
    int maxCount = 3;

    //模块管理器单例
    private static ModuleDownloadManager instance;

    /// <summary>
    /// Set in Awake, so it refers to the last component that has run Awake.
    /// </summary>
    public static ModuleDownloadManager Instance
    {
        get{ return instance; }
        set{ instance = value; }
    }

    void Awake()
    {
        Instance = this;
    }

    void Updata()
    {

    }

    #region   以下为服务器更新
    /// <summary>
    /// 检查本地入口文件
    /// </summary>
    public void CheckIsExist(string _packageName,string _path)
    {
        // Example: CheckIsExist("Fish", "res") gives downloadPath "res/Android/" and moduleName
        // "Fish_Android", so the files read are "res/Android/Fish_Android.txt" and
        // "res/Android/Fish_Android.zip".
        packageName = _packageName;
        downloadPath = _path+"/Android/";
        moduleName = _packageName+ "_Android"; 
        // Each new check gets a fresh budget of failed MD5 checks.
        maxCount = 3;
        StartCoroutine(IECheckIsExist());
    }

    private void OnDownLoadPack()
    {
        // Hides the retry prompt and stops any download still running, so only one coroutine
        // writes the zip at a time.
        ConfirmPanel.GetInstance().Hide();
        if (downloadCoroutine != null)
        {
            StopCoroutine(downloadCoroutine);
            downloadCoroutine = null;
        }
        downloadCoroutine = DownLoadZip();
        StartCoroutine(downloadCoroutine);
    }

    //获取本地预加载的资源文件状态
    IEnumerator IECheckIsExist()
    {
        bool IsNeedUpdate = false;
        //打开本地记录的文件获取信息
        WWW resourceWWW = new WWW(downloadPath + moduleName + ".txt");
        yield return resourceWWW;

        // Without a server version file, Lua is told "1" and nothing is downloaded.
        if (resourceWWW.error != null)
        {
            Debug.logger.Log("资源服不存在版本文件:");
            LuaManager.CallFunc_Void("ModuleDownloadMgr.BtnOpenFail", "1");
        }
        else
        {
            try
            {
                StringReader r = new StringReader(resourceWWW.text);//再次读取文件查看信息
                string line;
                while ((line = r.ReadLine()) != null)
                {
                    // A line with fewer than three fields or a non-numeric length throws; the
                    // catch logs it, and resfiles keeps the last line that parsed.
                    string[] fileInfo = line.Split('|');
                    string fileName = fileInfo[0];
                    string md5 = fileInfo[1];
                    int length = int.Parse(fileInfo[2]);
                    resfiles.fileName = fileName;
                    resfiles.md5 = md5;
                    resfiles.length = length;
                    this.resfiles = resfiles;//返回服务器记录文件信息
                }
                r.Dispose();
                r.Close();

            }
            catch (System.Exception e)
            {
                Debug.LogError(e.Message);
            }

            // This local record only exists after a completed unpack, because RefreshVersion is
            // the only code that writes it.
            string filepath = Application.persistentDataPath+"/" + moduleName+".txt";

            if (File.Exists(filepath))//判断本地是否有储存文件
            {
                StreamReader reader = null;
                try
                {
                    reader = File.OpenText(filepath);
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string[] fileInfo = line.Split('|');
                        string fileName = fileInfo[0];
                        string md5 = fileInfo[1];
                        int length = int.Parse(fileInfo[2]);
                        shfiles.fileName = fileName;
                        shfiles.md5 = md5;
                        shfiles.length = length;
                        this.shfiles = shfiles;//返回本地存储文件信息
                    }
                    reader.Dispose();
                    reader.Close();
                    // Only the MD5 decides freshness; a match loads the files already on disk with
                    // unLoad false.
                    if (resfiles.md5 == shfiles.md5)//判断是否为最新包
                    {
                        Debug.logger.Log("已经是最新包");
                        AddMainAndLoadLua(false);
                        yield break;
                    }
                    IsNeedUpdate = true;
                }
                catch (System.Exception e)
                {
                    Debug.LogError(e.Message);
                    // A file that can't be read is replaced by downloading the module again.
                    if (reader != null)
                        reader.Close();
                    IsNeedUpdate = true;
                }
            }
            else
            {
                IsNeedUpdate = true;
            }

            if (IsNeedUpdate == true)
            {
                // Stops an earlier download so a second check can't run two downloads side by
                // side.
                if (downloadCoroutine != null)
                {
                    StopCoroutine(downloadCoroutine);
                    downloadCoroutine = null;
                }
                downloadCoroutine = DownLoadZip();
                StartCoroutine(downloadCoroutine);
            }
        }
    }

   /// <summary>
   /// 下载zip包并解包
   /// </summary>
    IEnumerator DownLoadZip()
    {
        string resUrl = downloadPath + moduleName + ".zip";
        string newPath = Application.persistentDataPath + "/" + moduleName + ".zip";
        WWW _www = new WWW(resUrl);
        // While the request runs, its progress from 0 to 1 is sent to Lua once per frame.
        while (!_www.isDone)
        {
            SendPercent(_www.progress);
            yield return 1;
        }
        yield return _www;
        if (!string.IsNullOrEmpty(_www.error))
        {
            // Both branches show the same prompt and differ only in what they log.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Debug.Log("资源下载时断网");
                ConfirmPanel.GetInstance().Show(downloadError, "ancxljie", OnDownLoadPack);
                yield break;

            }
            Debug.Log("资源不存在或下载报错：" + _www.error);
            ConfirmPanel.GetInstance().Show(downloadError, "ancxljie", OnDownLoadPack);
            yield break;

        }
        // FileMode.Create overwrites a zip left by an earlier attempt.
        FileStream stream = new FileStream(newPath, FileMode.Create);
        stream.Write(_www.bytes, 0, _www.bytes.Length);
        stream.Flush();
        stream.Close();

        _www.Dispose();
        // Md5File returns lowercase hex, and the string comparison is case-sensitive, so the
        // server record must use lowercase hex to match.
        string lmd5 = Md5File(newPath);
        if (lmd5 != resfiles.md5)
        {
            // With the budget at 3, the first two mismatches (3→2, 2→1) show the retry prompt, and
            // the third (1→0) tells Lua "2" and stops.
            maxCount -= 1;
            if (maxCount > 0)
            {
                Debug.Log("资源有问题,提示再次下载");
                ConfirmPanel.GetInstance().Show(downloadError, "ancxljie", OnDownLoadPack);
                yield break;
            }
            else
            {
                Debug.Log("5次下载资源均有问题,提示退出游戏");
                LuaManager.CallFunc_Void("ModuleDownloadMgr.BtnOpenFail", "2");
                yield break;
            }
        }
        else
        {
            maxCount = 3;
            if (UnZipCoroutine != null)
            {
                StopCoroutine(UnZipCoroutine);
                UnZipCoroutine = null;
            }
            UnZipCoroutine = UnPackage(newPath);
            // Yielding the nested iterator runs UnPackage to its end inside this coroutine.
            yield return UnZipCoroutine;
        }
    }

    /// <summary>
    /// 解压zip包
    /// </summary>
    IEnumerator UnPackage(string newPath)
    {
        Debug.Log("开始解包：" + moduleName);
        string _outputPath = Application.persistentDataPath;
        // An empty path ends the unpack without writing a version file.
        if (newPath == null || string.IsNullOrEmpty(newPath))
        {
            Debug.Log("解压文件不存在");
            yield break;
        }

        Stream _inputStream = File.OpenRead(newPath);

        if (_inputStream == null)
        {
            Debug.Log("解压文件输入流有误");
        }
        int allcount = 0;
        bool failed = false;
        ZipEntry entry = null;
        using (ZipInputStream zipInputStream = new ZipInputStream(_inputStream))
        {
            while ((entry = zipInputStream.GetNextEntry()) != null)
            {

                if (string.IsNullOrEmpty(entry.Name))
                {
                    continue;
                }

                // Only the text after the last backslash is kept, so "lua\\main.bytes" becomes
                // "main.bytes" directly under persistentDataPath; names that use forward slashes
                // are kept whole.
                string filePathName = Path.Combine(_outputPath, entry.Name.Substring(entry.Name.LastIndexOf('\\') + 1));
                try
                {
                    using (FileStream fileStream = File.Create(filePathName))
                    {

                        // Copies the current entry in 1 KB chunks; Read returns 0 at the end of
                        // that entry.
                        byte[] bytes = new byte[1024];
                        float bytesCount = 0;
                        while (true)
                        {
                            int count = zipInputStream.Read(bytes, 0, bytes.Length);
                            if (count > 0)
                            {
                                fileStream.Write(bytes, 0, count);
                                bytesCount += count;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                    // Counts only the entries written without an exception.
                    allcount++;
                }
                catch (System.Exception e)
                {
                    Debug.LogError("[ZipUtility.UnzipFile]: " + e.ToString());
                    failed = true;
                }
                // Writes one entry per frame, so a large package doesn't stall a single frame.
                yield return 1;//分多帧执行
            }
        }
        Debug.Log("共解压：" + allcount + "个文件");
        if (failed)
        {
            // No version file is written, so the module is downloaded again.
            ConfirmPanel.GetInstance().Show(downloadError, "ancxljie", OnDownLoadPack);
            yield break;
        }
        Debug.Log("解包完成：" + moduleName);
        RefreshVersion();
    }

    /// <summary>
    /// 刷新本地模块中的模块版本文件
    /// </summary>
    void RefreshVersion()
    {
        // Writes the server record in the same "name|md5|length" form, so the next IECheckIsExist
        // finds a matching MD5 and skips the download.
        string fileinfo = resfiles.fileName + "|" + resfiles.md5 + "|" + resfiles.length;
        string versionFilePath = Application.persistentDataPath + "/" + moduleName + ".txt";
        FileStream bm = new FileStream(versionFilePath, FileMode.Create);
        StreamWriter bminfo = new StreamWriter(bm);
        bminfo.WriteLine(fileinfo);
        bminfo.Dispose();
        bminfo.Close();
        bm.Close();
        Debug.Log("下载并解压完成");
        //使用模块
        AddMainAndLoadLua(true);
    }

    /// <summary>
    /// Loads the module's main bundle and then its Lua manifest, named from the lowercased package
    /// name ("Fish" gives "fish_luascript"), then tells Lua "1"; unLoad is true after a fresh
    /// download and false when the files were already current.
    /// </summary>
    public void AddMainAndLoadLua(bool unLoad = false)
    {
        ResourceManager.LoadOtherMainAB(moduleName, unLoad);
        //获取模块中lua文件的mainfest清单
        string luaScriptMainfest = packageName.ToLower()+"_luascript";
        ResourceManager.LoadLuaScript(luaScriptMainfest, unLoad);
        Debug.Log("主要文件加载完成");
        LuaManager.CallFunc_Void("ModuleDownloadMgr.DownLoadSuccess", "1");
    }

    /// <summary>
    /// 把文件生成字符md5串
    /// </summary>
    /// <param name="file">文件名称</param>
    /// <returns>生成后的md5字符串</returns>
    string Md5File(string file)
    {
        try
        {
            // Hashes the whole file and writes each of the 16 hash bytes as two lowercase hex
            // digits, giving 32 characters; any failure is rethrown with its message.
            FileStream fs = new FileStream(file, FileMode.Open);
            System.Security.Cryptography.MD5 md5 = new MD5CryptoServiceProvider();
            byte[] retVal = md5.ComputeHash(fs);
            fs.Close();

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < retVal.Length; i++)
            {
                sb.Append(retVal[i].ToString("x2"));
            }
            return sb.ToString();
        }
        catch (System.Exception ex)
        {
            throw new System.Exception("md5file() fail, error:" + ex.Message);
        }
    }


    static void SendPercent(float per)
    {
        // Forwards the download fraction to the Lua progress handler.
        LuaManager.CallFunc_Void("ModuleDownloadMgr.DownLoadProcess", per);
    }
    #endregion
}
