/*
 * Runs the startup resource update for a Unity client. It first copies bundled StreamingAssets
 * files into the persistent data folder when their listed MD5 values differ from the listing saved
 * there. It then compares the resource package numbers in a remote Version file with those
 * recorded in a local Version file, and downloads, MD5-checks and extracts each missing package
 * zip. Control passes through chained coroutines: Start, CopyFolder, StartCopyFiles,
 * LoadLocalVersion, DownLoadPackage and UnPackage, then LoadServicePath, LoadWanGuanPath and
 * ToLoadScene. The package lists and the currentCount/totalCount progress pair are shared between
 * these coroutines, and Update turns the pair into the slider value each frame.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using LitJson;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine.SceneManagement;
using System;

public class ResUpdateManagerTwo : MonoBehaviour
{
    /// <summary>
    /// Static initializers run in textual order, so downloadPath below is built from this initial
    /// value. Changing this field at runtime does not change downloadPath. It is also compared with
    /// the first field of the remote Version line.
    /// </summary>
    public static int currentAppVersion = 4;
    /// <summary>
    /// Base name of the remote key=value settings file, which LoadServicePath reads. A file with
    /// this name in the persistent folder is deleted there.
    /// </summary>
    static string serviceFileName = "GameParamWX_Android";
    public static string downloadPath = "http://cdn.game.example/res/game/" + currentAppVersion + "/";

    /// <summary>
    /// Both URLs are built once in Awake, so every request in a session uses the same random query
    /// suffix.
    /// </summary>
    string serviceFilePath = string.Empty;
    string versionPath = string.Empty;

    /// <summary>
    /// Held so OnDownLoadPack can stop a running download before starting another, and so UnPackage
    /// can stop it when extraction fails.
    /// </summary>
    private IEnumerator downloadCoroutine;
    private IEnumerator UnZipCoroutine;

    public UISlider loading;
    public UILabel tips;

    /// <summary>
    /// Update shows currentCount / totalCount, but the units change by phase: a 0..1 fraction while
    /// a zip downloads, bytes against the files.txt length while unzipping, and file counts while
    /// copying.
    /// </summary>
    float currentCount = 0f;
    float totalCount = 1f;

    string savePath = string.Empty;

    /// <summary>
    /// One line of a newfiles.txt listing, in the form name|md5|length. Inside this class the name
    /// hides System.IO.FileInfo.
    /// </summary>
    struct FileInfo
    {
        public string fileName;
        public string md5;
        public int length;
    }
    List<FileInfo> infos;

    /// <summary>
    /// Retry budget for MD5 mismatches. Each mismatch decrements it and a good package resets it to
    /// 5. After four failures in a row the dialog still offers a retry; the fifth drops it to 0 and
    /// only exit is offered.
    /// </summary>
    int maxCount = 5;

    string netError = "获取版本信息失败，您的设备可能没有连接到网络，请连接网络后再次下载";
    string versionError = "检测到最新版本，请到官网下载最新的安装包重新安装游戏";
    string md5Error = "更新文件时出现错误，您的设备可能没有连接到网络，请连接网络后再次下载";
    string downloadError = "更新文件时出现错误，您的设备可能没有连接到网络，请连接网络后再次下载";

    /// <summary>
    /// localRes holds package numbers from the persistent Version file, and urlRes holds those from
    /// the server Version file. needRes is urlRes minus localRes, and saveRes is what
    /// RefreshVersion writes back.
    /// </summary>
    List<int> localRes = new List<int>();
    List<int> urlRes = new List<int>();
    List<int> needRes = new List<int>();
    List<int> saveRes = new List<int>();

    /// <summary>
    /// The same name is used for the listing inside StreamingAssets and for its copy in the
    /// persistent folder.
    /// </summary>
    string newfilesName = "newfiles.txt";

    /// <summary>
    /// Loads the login texture bundle through ResourceManager and assigns four textures to child
    /// UITextures, so the children bg, logo, loading/bg and loading/Foreground must exist. It then
    /// builds the request URLs and the save path used by every later step.
    /// </summary>
    void Awake()
    {
        string Atlas0 = "textures_login";
        ResourceManager.LoadRes(Atlas0);
        AssetBundle temp = ResourceManager.GetAssetBundleFromDic(Atlas0);

        // 背景山
        transform.FindChild("bg").GetComponent<UITexture>().mainTexture = temp.LoadAsset("com_dlbjing") as Texture;
        transform.FindChild("logo").GetComponent<UITexture>().mainTexture = temp.LoadAsset("logo") as Texture;
        transform.FindChild("loading/bg").GetComponent<UITexture>().mainTexture = temp.LoadAsset("jdt_dlb") as Texture;
        transform.FindChild("loading/Foreground").GetComponent<UITexture>().mainTexture = temp.LoadAsset("jdt_dla") as Texture;

        serviceFilePath = downloadPath + serviceFileName + RandomValue();
        versionPath = downloadPath + PlatformName();
        savePath = Application.persistentDataPath + "/";

        tips.text = string.Empty;
        loading.value = 0f;
    }

    /// <summary>
    /// Checks reachability before any file work. When offline, the dialog callback
    /// OnDownLoadVersionError restarts the whole chain from CopyFolder.
    /// </summary>
    void Start()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("请连接网络");
            ConfirmPanel.GetInstance().Show(netError, "word_cxlianji", OnDownLoadVersionError);
            return;
        }
        StartCoroutine(CopyFolder());
    }

    /// <summary>
    /// Re-finds the slider if its reference was lost, then maps the shared counters onto it every
    /// frame, so coroutines only need to update the counters.
    /// </summary>
    void Update()
    {
        //解决Loading条失效问题
        if(null == this.loading && null != this.transform.FindChild("loading"))
            this.loading = this.transform.FindChild("loading").GetComponent<UISlider>();
        if(null != this.loading)
            this.loading.value = currentCount / totalCount;

    }

    /// <summary>
    /// Retry callback: hides the dialog and restarts the chain from the bundled-file check.
    /// </summary>
    void OnDownLoadVersionError()
    {
        ConfirmPanel.GetInstance().Hide();
        StartCoroutine(CopyFolder());
    }


    /// <summary>
    /// Stops any running DownLoadPackage so only one instance advances at a time. maxCount is not
    /// reset here, so retries share one mismatch budget.
    /// </summary>
    void OnDownLoadPack()
    {
        ConfirmPanel.GetInstance().Hide();
        if (downloadCoroutine != null)
        {
            StopCoroutine(downloadCoroutine);
            downloadCoroutine = null;
        }
        downloadCoroutine = DownLoadPackage();
        StartCoroutine(downloadCoroutine);
    }

    //加载本地version
    IEnumerator LoadLocalVersion()
    {
        string save = savePath + "Version";//持久的version路径
        string cur = versionPath + "/" + "Version";
        WWW www = new WWW(cur);
       
        yield return www;

        // A failed fetch while online is treated as "no remote Version". A persistent Version of
        // currentAppVersion|1 is written, and the game is entered only if the settings file can be
        // fetched.
        if (www.error != null)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Debug.Log("请连接网络");
                ConfirmPanel.GetInstance().Show(netError, "word_cxlianji", OnDownLoadVersionError);
                yield break;
            }

            // Default resource version recorded when no version information is available.
            int newversion = 1;
            FileStream fs = new FileStream(save, FileMode.Create);
            StreamWriter sw = new StreamWriter(fs);
            string appandresversion = currentAppVersion + "|" + newversion;
            sw.WriteLine(appandresversion);
            sw.Dispose();
            sw.Close();
            fs.Close();

            LoginObject.appVersion = currentAppVersion.ToString();
            LoginObject.resVersion = newversion.ToString();

            WWW wwwserviceFileName = new WWW(serviceFilePath);
            yield return wwwserviceFileName;

            if (wwwserviceFileName.error != null || wwwserviceFileName.text == null || wwwserviceFileName.text == string.Empty)
            {
                Debug.Log("资源服没有路径文件");
                ConfirmPanel.GetInstance().Show(netError, "word_tcyxi", ExitApp);
            }
            else
            {
                Debug.Log("资源服没有version文件");
                yield return StartCoroutine(LoadServicePath());
                ToLoadScene();
            }
        }
        else
        {
            //检查version
            StringReader sr = new StringReader(www.text);
            string s;
            // Every line with at least two fields is parsed, and int.Parse throws on any
            // non-numeric field.
            while ((s = sr.ReadLine()) != null)
            {
                string[] temp = s.Split('|');
                if (temp.Length > 1)
                {
                    if (int.Parse(temp[0]) > currentAppVersion)
                    {
                        Debug.Log("需要重新下载安装包");
                        tips.text = "请更新包版本";
                        // Settings are loaded before the prompt because a versionError key in the
                        // settings file replaces the message shown next. The OK callback opens
                        // LoginObject.newUrl.
                        yield return StartCoroutine(LoadServicePath());
                        ConfirmPanel.GetInstance().Show(versionError, "word_quding", OnClickOk);
                        yield break;
                    }
                    else
                    {
                        for (int i = 1; i < temp.Length; i++)
                        {
                            urlRes.Add(int.Parse(temp[i]));
                        }
                    }
                }
            }
            sr.Close();
            sr.Dispose();
            // Passes control to DownLoadPackage through OnDownLoadPack, which also hides the
            // dialog.
            OnDownLoadPack();
        }
    }

    //下载资源包
    IEnumerator DownLoadPackage()
    {
        localRes.Clear();
        needRes.Clear();

        string path = savePath + "Version";

        if (!File.Exists(path))
        {
            Debug.Log("沙盒无version,写入默认值");
            int newversion = 1;
            FileStream fs = new FileStream(path, FileMode.Create);
            StreamWriter sw = new StreamWriter(fs);
            string appandresversion = currentAppVersion + "|" + newversion;
            sw.WriteLine(appandresversion);
            sw.Dispose();
            sw.Close();
            fs.Close();
            LoginObject.appVersion = currentAppVersion.ToString();
            LoginObject.resVersion = newversion.ToString();//从服务器
            localRes.Add(newversion);
        }
        else
        {
            StreamReader sr = File.OpenText(path);
            string s;
            while ((s = sr.ReadLine()) != null)
            {
                string[] temp = s.Split('|');
                if (temp.Length > 1)
                {
                    for (int i = 1; i < temp.Length; i++)
                    {
                        localRes.Add(int.Parse(temp[i]));
                    }
                }
            }
            sr.Dispose();
            sr.Close();
        }
        // Sorted so the last element is the highest recorded package, which is used as resVersion
        // when nothing is needed.
        localRes.Sort();

        for (int i = 0; i < urlRes.Count; i++)
        {
            if (!localRes.Contains(urlRes[i]))
            {
                needRes.Add(urlRes[i]);
            }
        }

        if (needRes.Count <= 0)
        {
            Debug.Log("资源号一样无需更新,跳转游戏");
            LoginObject.appVersion = currentAppVersion.ToString();
            LoginObject.resVersion = localRes[localRes.Count - 1].ToString();
            yield return StartCoroutine(LoadServicePath());
            ToLoadScene();
            yield break;
        }
        needRes.Sort();

        // Per package: read files.txt, download the zip, compare its MD5 and extract it. Each step
        // yields, and any hard failure ends this coroutine with a retry dialog.
        for(int i = 0; i < needRes.Count; i++)
        {
            tips.text = "正在下载";
            string md5 = string.Empty;
            float length = 0f;

            string filesUrl = downloadPath + needRes[i] + "/" + PlatformName() + "/files.txt";
            WWW www = new WWW(filesUrl);
            yield return www;

            // Offline means retry later. A missing files.txt while online instead records the
            // package as installed through RefreshVersion and skips it, so it is not requested
            // again.
            if (!string.IsNullOrEmpty(www.error))
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    ConfirmPanel.GetInstance().Show(downloadError, "word_cxlianji", OnDownLoadPack);
                    yield break;
                }
                else
                {
                    Debug.Log("资源服无对应包的files：" + needRes[i].ToString());
                    RefreshVersion(needRes[i]);
                    continue;
                }
            }

            StringReader reader = new StringReader(www.text);
            string line;
            // Only the first line is read: its second field is the expected MD5 and its third the
            // length later used as the unzip progress total.
            while ((line = reader.ReadLine()) != null)
            {
                string[] temp = line.Split('|');
                md5 = temp[1];
                length = float.Parse(temp[2]);
                break;
            }
            www.Dispose();

            //下载启动包
            currentCount = 0f;
            totalCount = 1f;
            string url = downloadPath + needRes[i].ToString() + "/" + PlatformName() + "/" + PackageName();
            string path1 = savePath + PackageName();
            WWW www1 = new WWW(url);
            // Yielding 1 waits one frame, so the bar follows www1.progress in the 0..1 range
            // against totalCount 1.
            while (!www1.isDone)
            {
                currentCount = www1.progress;
                yield return 1;
            }
            yield return www1;

            currentCount = 1f;
            if (!string.IsNullOrEmpty(www1.error))
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    Debug.Log("资源下载时断网");
                    ConfirmPanel.GetInstance().Show(downloadError, "word_cxlianji", OnDownLoadPack);
                    yield break;
                }
                else
                {
                    Debug.Log("资源不存在或下载报错：" + www1.error);
                    ConfirmPanel.GetInstance().Show(downloadError, "word_cxlianji", OnDownLoadPack);
                    yield break;
                }
            }
            // Every package is written to the same persistentDataPath file named by PackageName,
            // replacing the previous one.
            FileStream stream = new FileStream(path1, FileMode.Create);
            stream.Write(www1.bytes, 0, www1.bytes.Length);
            stream.Flush();
            stream.Close();
            www1.Dispose();

            string newmd5 = Md5File(path1);

            // Md5File returns lowercase hex, so the files.txt value must use the same form to
            // match.
            if (newmd5 != md5)
            {
                maxCount--;
                if (maxCount > 0)
                {
                    Debug.Log("资源有问题,提示再次下载");
                    ConfirmPanel.GetInstance().Show(downloadError, "word_cxlianji", OnDownLoadPack);
                }
                else
                {
                    Debug.Log("5次下载资源均有问题,提示退出游戏");
                    ConfirmPanel.GetInstance().Show(downloadError, "word_tcyxi", ExitApp);
                }
                yield break;
            }
            else
            {
                maxCount = 5;
                if (UnZipCoroutine != null)
                {
                    StopCoroutine(UnZipCoroutine);
                    UnZipCoroutine = null;
                }
                // yield return on the enumerator runs UnPackage nested inside this coroutine, so
                // the next package starts only after extraction finishes.
                UnZipCoroutine = UnPackage(needRes[i].ToString(), path1, length);
                yield return UnZipCoroutine;
            }
        }

        currentCount = 1f;
        totalCount = 1f;

        Debug.Log("全部更新完成");
        tips.text = "资源更新完毕";

        // The settings file is checked for availability before loading. If it cannot be fetched,
        // the dialog offers only exit.
        WWW wwwserviceFileName1 = new WWW(serviceFilePath);
        yield return wwwserviceFileName1;

        if (wwwserviceFileName1.error != null || wwwserviceFileName1.text == null || wwwserviceFileName1.text == string.Empty)
        {
            Debug.Log("资源服没有路径文件");
            ConfirmPanel.GetInstance().Show(netError, "word_tcyxi", ExitApp);
        }
        else
        {
            yield return StartCoroutine(LoadServicePath());
            ToLoadScene();
        }
    }

    //解包
    IEnumerator UnPackage(string package, string newPath, float urlLen)
    {
        tips.text = "正在解压";
        Debug.Log("开始解包：" + package);
        string unPath = Application.persistentDataPath;
        if (newPath == null || string.IsNullOrEmpty(newPath))
        {
            Debug.Log("解压文件不存在");
            yield break;
        }

        Stream stream = File.OpenRead(newPath);
        if (stream == null)
        {
            Debug.Log("解压文件输入流有误");
        }

        int allcount = 0;
        bool failed = false;

        using (ZipInputStream zipStream = new ZipInputStream(stream))
        {
            currentCount = 0f;
            totalCount = urlLen;
            ZipEntry entry;
            while ((entry = zipStream.GetNextEntry()) != null)
            {
                // Entries with empty names are skipped.
                if (string.IsNullOrEmpty(entry.Name)) continue;
                string filePathName = Path.Combine(unPath,
                entry.Name.Substring(entry.Name.LastIndexOf('\\') + 1));

                try
                {
                    using (FileStream fileStream = File.Create(filePathName))
                    {
                        byte[] bytes = new byte[1024];
                        float bytesCount = 0f;
                        while (true)
                        {
                            int count = zipStream.Read(bytes, 0, bytes.Length);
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
                        // Added once per entry after it is fully written, so the bar moves in
                        // entry-sized steps.
                        currentCount += bytesCount;
                    }
                    allcount = allcount + 1;
                }
                catch (Exception _e)
                {
                    Debug.LogError("[ZipUtility.UnzipFile]: " + _e.ToString());
                    failed = true;
                }
                // Yields one frame per entry to keep the frame loop responsive on large packages.
                yield return 1;
            }
        }

        Debug.Log("共解压：" + allcount + "个文件");
        if (failed)
        {
            // The package is not recorded in Version, so the retry downloads it again.
            ConfirmPanel.GetInstance().Show(downloadError, "word_cxlianji", OnDownLoadPack);
            StopCoroutine(downloadCoroutine);
            yield break;
        }
        Debug.Log("解包完成：" + package);
        // The package name is the package number as text, so int.Parse reverses the ToString call
        // made by DownLoadPackage.
        RefreshVersion(int.Parse(package));
    }

    //读取服务器存储信息
    IEnumerator LoadServicePath()
    {
        WWW www = new WWW(serviceFilePath);
        yield return www;
        if (www.error != null || www.text == null || www.text == string.Empty)
        {
            Debug.Log(www.error);
            Debug.Log("获取服务器信息失败");
            yield break;
        }
        StringReader reader = new StringReader(www.text);

        // This local hides the savePath field and names a file with the settings base name in the
        // persistent folder, which is deleted below.
        string savePath = this.savePath + serviceFileName;
        string content = string.Empty;
        string line = string.Empty;
        while ((line = reader.ReadLine()) != null)
        {
            if (line == string.Empty || line == null) continue;
            string[] temp = line.Split('=');

            if (temp.Length > 0)
            {
                if (temp[0].Trim() == "lobbyAfterUrl")
                {
                    LoginObject.lobbyAfterUrl = temp[1].Trim();
                }
                else if (temp[0].Trim() == "lobbyBeforeUrl")
                {
                    LoginObject.lobbyBeforeUrl = temp[1].Trim();
                }
                else if (temp[0].Trim() == "chatUrl")
                {
                    LoginObject.chatUrl = temp[1].Trim();
                }
                else if (temp[0].Trim() == "logUrl")
                {
                    LoginObject.logUrl = temp[1].Trim();
                }
                else if (temp[0].Trim() == "platUrl")
                {
                    LoginObject.platUrl = temp[1].Trim();
                }
                else if (temp[0].Trim() == "isSDK")
                {
                    LoginObject.isSdk = bool.Parse(temp[1].Trim());
                }
                else if (temp[0].Trim() == "isShowRoomCard")
                {
                    LoginObject.isShowRoomCard = bool.Parse(temp[1].Trim());
                }
                else if (temp[0].Trim() == "isApple")
                {
                    LoginObject.isApple = bool.Parse(temp[1].Trim());
                }
                else if (temp[0].Trim() == "newUrl")
                {
                    LoginObject.newUrl = temp[1].Trim();
                }
                else if (temp[0].Trim() == "isShowWXFenXiang")
                {
                    LoginObject.isShowWXFenXiang = bool.Parse(temp[1].Trim());
                }
                else if (temp[0].Trim() == "versionError")
                {
                    versionError = temp[1].Trim();
                }
                else if (temp[0].Trim() == "transactionSuccessUrl")
                {
                    LoginObject.transactionSuccessUrl = temp[1].Trim();
                }
                else if (temp[0].Trim() == "addOrderUrl")
                {
                    LoginObject.addOrderUrl = temp[1].Trim();
                }
                else if (temp[0].Trim() == "wanguangUrl")
                {
                    LoginObject.wanguangUrl = temp[1].Trim();
                }
                else if (temp[0].Trim() == "localUrl")
                {
                    LoginObject.localUrl = temp[1].Trim();
                }
                else if (temp[0].Trim() == "startCountUrl")
                {
                    LoginObject.startCountUrl = temp[1].Trim();
                }
                else if (temp[0].Trim() == "isWxChongZhi")
                {
                    LoginObject.isWxChongZhi = bool.Parse(temp[1].Trim());
                }
            }

            content += line + "\n";
        }
        reader.Close();
        if (File.Exists(savePath))
        {
            File.Delete(savePath);
        }
        // Runs after the fields above are set because LoadWanGuanPath reads wanguangUrl and
        // localUrl and prefixes the URL fields assigned here. StartCount.SendStartCount runs last.
        yield return StartCoroutine(LoadWanGuanPath());
        yield return StartCoroutine(StartCount.SendStartCount());
    }

    //读取网关
    IEnumerator LoadWanGuanPath()
    {
        bool needRead = true;
        string jsonStr = string.Empty;

        WWW www1 = new WWW(downloadPath + "GameWay");
        yield return www1;

        if (www1.error != null || www1.text == null || www1.text == string.Empty)
        {
            needRead = true;
        }
        else if (www1.text == "0")
        {
            needRead = false;
        }
        if (needRead)
        {
            WWW www = new WWW(LoginObject.wanguangUrl);
            
            yield return www;

            if (www.error != null || www.text == null || www.text == string.Empty)
            {
                Debug.Log(www.error);
                Debug.Log("获得网关信息失败(要由资源更新场景登入)");
                // On failure the URL fields keep their unprefixed settings values.
                yield break;
            }
            else
            {
                jsonStr = www.text;
            }
        }
        else
        {
            jsonStr = LoginObject.localUrl;
        }


        JsonData data = JsonMapper.ToObject(jsonStr);

        string cz = data["cz"].ToString();
        string ls = data["ls"].ToString();
        string pt = data["pt"].ToString();
        // Prefixes the field in place, which relies on LoadServicePath having just reassigned it;
        // a second pass without that reload would prefix it twice.
        LoginObject.lobbyAfterUrl = "http://" + pt + LoginObject.lobbyAfterUrl;
        LoginObject.lobbyBeforeUrl = "http://" + pt + LoginObject.lobbyBeforeUrl;
        LoginObject.chatUrl = "http://" + ls + LoginObject.chatUrl;
        LoginObject.logUrl = "http://" + ls + LoginObject.logUrl;
        LoginObject.startCountUrl = "http://" + ls + LoginObject.startCountUrl;
        LoginObject.platUrl = "http://" + pt + LoginObject.platUrl;
        LoginObject.addOrderUrl = "http://" + cz + LoginObject.addOrderUrl;
        LoginObject.transactionSuccessUrl = "http://" + cz + LoginObject.transactionSuccessUrl;
    }

    //list to string
    string ResListToString(List<int> res)
    {
        string result = string.Empty;
        for (int i = 0; i < res.Count; i++)
        {
            if (i == res.Count - 1)
            {
                result = result + res[i];
            }
            else
            {
                result = result + res[i] + "|";
            }
        }
        return result;
    }

    //刷新版本资源信息
    void RefreshVersion(int v)
    {
        saveRes.Clear();
        localRes.Add(v);
        for (int i = 0; i < localRes.Count; i++)
        {
            if (urlRes.Contains(localRes[i]))
            {
                saveRes.Add(localRes[i]);
            }
        }
        saveRes.Sort();
        string container = currentAppVersion + "|" + ResListToString(saveRes);
        FileStream fs = new FileStream(savePath + "Version", FileMode.Create);
        StreamWriter sw = new StreamWriter(fs);
        sw.WriteLine(container);
        sw.Dispose();
        sw.Close();
        fs.Close();
        LoginObject.appVersion = currentAppVersion.ToString();
        LoginObject.resVersion = saveRes[saveRes.Count - 1].ToString();
    }

    /// <summary>
    /// iOS players and the macOS editor map to IOS; every other platform maps to Android.
    /// PackageName below follows the same mapping.
    /// </summary>
    string PlatformName()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                return "Android";
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.OSXEditor:
                return "IOS";
            default:
                return "Android";
        }
    }

    string PackageName()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                return "Android.zip";
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.OSXEditor:
                return "IOS.zip";
            default:
                return "Android.zip";
        }
    }

    //md5校验
    string Md5File(string file)
    {
        try
        {
            FileStream fs = new FileStream(file, FileMode.Open);
            System.Security.Cryptography.MD5 md5 = new MD5CryptoServiceProvider();
            byte[] retVal = md5.ComputeHash(fs);
            fs.Close();

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < retVal.Length; i++)
            {
                sb.Append(retVal[i].ToString("x2"));
            }
            return sb.ToString();
        }
        catch (Exception ex)
        {
            throw new Exception("md5file() fail, error:" + ex.Message);
        }
    }

    // 每次请求缓存都失效
    static string RandomValue()
    {
        string randomNum = UnityEngine.Random.Range(1, 10).ToString();
        return "?random=" + randomNum;
    }


    void ExitApp()
    {
        Application.Quit();
    }

    /// <summary>
    /// Opens LoginObject.newUrl, which LoadServicePath set before the version prompt appeared.
    /// </summary>
    void OnClickOk()
    {
        UnityEngine.Application.OpenURL(LoginObject.newUrl);
    }

    /// <summary>
    /// Reads the bundled newfiles.txt through WWW, which can read StreamingAssets on Android where
    /// they sit inside the package. It decides whether bundled files must overwrite persistent
    /// copies, then continues to StartCopyFiles or straight to LoadLocalVersion.
    /// </summary>
    IEnumerator CopyFolder()
    {
        UnityEngine.Debug.Log("开始copy资源");
        infos = new List<FileInfo>();
        List<FileInfo> shaheInfos = new List<FileInfo>();
        List<FileInfo> localOldfiles = new List<FileInfo>();
        string url = getStreamingPath_for_www() + newfilesName;

        WWW _www = new WWW(url);
        yield return _www;

        // Without a bundled listing the copy step is skipped entirely.
        if (!string.IsNullOrEmpty(_www.error))
        {
            Debug.Log("读取本地oldfiles错误:" + _www.error);
            StartCoroutine(LoadLocalVersion());
            yield break;
        }

        StringReader sr = new StringReader(_www.text);
        string s;
        // A malformed line ends parsing and is only logged, so infos keeps the lines parsed before
        // it.
        try
        {
            while ((s = sr.ReadLine()) != null)
            {
                string[] temp = s.Split('|');
                string filename = temp[0];
                string md5 = temp[1];
                int length = int.Parse(temp[2]);
                FileInfo info = new FileInfo();
                info.fileName = filename;
                info.md5 = md5;
                info.length = length;
                this.infos.Add(info);
            }
            sr.Dispose();
            sr.Close();
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError(e.Message);
        }
        _www.Dispose();

        bool needcopy = false;

        if (File.Exists(Application.persistentDataPath + "/" + newfilesName))
        {
            try
            {
                StreamReader oldFileSr = File.OpenText(Application.persistentDataPath + "/" + newfilesName);

                while ((s = oldFileSr.ReadLine()) != null)
                {
                    string[] temp = s.Split('|');
                    string filename = temp[0];
                    string md5 = temp[1];
                    int length = int.Parse(temp[2]);
                    FileInfo info = new FileInfo();
                    info.fileName = filename;
                    info.md5 = md5;
                    info.length = length;
                    localOldfiles.Add(info);
                }

                oldFileSr.Dispose();
                oldFileSr.Close();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError(e.Message);
            }

            // Copy is needed only when a file listed in both places has a different MD5. Files
            // missing from the persistent listing do not trigger a copy.
            needcopy = CompareFileInfo(infos, localOldfiles);
        }
        else
        {
            // No persistent listing is treated as a first run.
            needcopy = true;
        }

        if (needcopy)
        {
            tips.text = "正在为您解压资源包（过程不消耗流量）";
            StartCoroutine(StartCopyFiles(infos));
        }
        else
        {
            print("不需要copy");
            tips.text = "正在检查资源版本";
            StartCoroutine(LoadLocalVersion());
        }
    }

    /// <summary>
    /// Overwrites only files that already exist in the persistent folder with their bundled
    /// versions; absent files are not created. totalCount starts at 1 and adds one per existing
    /// file, so the bar ends full when currentCount is set to totalCount.
    /// </summary>
    IEnumerator StartCopyFiles(List<FileInfo> copyInfos)
    {
        currentCount = 0f;
        totalCount = 1f;

        if (copyInfos.Count > 0)
        {
            //计算总量
            for (int i = 0; i < copyInfos.Count; i++)
            {
                string fileName = copyInfos[i].fileName.Substring(copyInfos[i].fileName.LastIndexOf('/') + 1);
                string newPath = Application.persistentDataPath + "/" + fileName;
                if (File.Exists(newPath))
                {
                    totalCount++;
                }
            }

            foreach (FileInfo item in copyInfos)
            {
                string oldPath = getStreamingPath_for_www() + item.fileName;
                string fileName = item.fileName.Substring(item.fileName.LastIndexOf('/') + 1);
                string newPath = Application.persistentDataPath + "/" + fileName;

                //copy oldfile
                if (File.Exists(newPath))
                {
                    currentCount++;

                    WWW _www = new WWW(oldPath);
                    yield return _www;

                    if (!string.IsNullOrEmpty(_www.error))
                    {
                        Debug.Log("_www.error:" + _www.error);
                    }
                    else
                    {
                        FileStream stream = new FileStream(newPath, FileMode.Create);
                        stream.Write(_www.bytes, 0, _www.bytes.Length);
                        stream.Flush();
                        stream.Close();
                    }

                    _www.Dispose();
                }
            }

            //清空并重建新的newfiles文件 解压copy后生成-下一次使用 
            FileStream oldFileStream = File.Open(Application.persistentDataPath + "/" + newfilesName, FileMode.Create);
            StreamWriter writer = new StreamWriter(oldFileStream);

            for (int i = 0; i < copyInfos.Count; i++)
            {
                string fileName = copyInfos[i].fileName.Substring(copyInfos[i].fileName.LastIndexOf('/') + 1);
                writer.WriteLine(fileName + "|" + copyInfos[i].md5 + "|" + copyInfos[i].length);
            }

            writer.Dispose();
            oldFileStream.Close();
            writer.Close();

            //清空files与version文件
            string filepath = Application.persistentDataPath + "/" + "files.txt";
            if (File.Exists(filepath))
                File.Delete(filepath);
            string mversionpath = Application.persistentDataPath + "/" + "Version";
            if (File.Exists(mversionpath))
                File.Delete(mversionpath);

            currentCount = totalCount;

            Debug.Log("文件copy完成：共" + currentCount + "个文件");
        }
        else
        {
            Debug.Log("没有资源需要copy");
        }

        tips.text = "正在检查资源版本";
        //检查版本资源是否要更新
        StartCoroutine(LoadLocalVersion());
    }

    //比较引导包内外文件的文件信息是否需要下载
    bool CompareFileInfo(List<FileInfo> localInfos, List<FileInfo> shaheInfos)
    {
        List<FileInfo> container = new List<FileInfo>();
        for (int i = 0; i < localInfos.Count; i++)
        {
            FileInfo temp = localInfos[i];
            string fileName = temp.fileName.Substring(temp.fileName.LastIndexOf('/') + 1);
            bool needCopy = NeedCopy(fileName, temp.md5, shaheInfos);
            if (needCopy)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The first entry with a matching name decides the result, and a name that is not found
    /// returns false.
    /// </summary>
    bool NeedCopy(string fileName, string md5, List<FileInfo> shaheInfos)
    {
        for (int i = 0; i < shaheInfos.Count; i++)
        {
            if (shaheInfos[i].fileName == fileName)
            {
                if (shaheInfos[i].md5 == md5)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        return false;
    }

    // 取得可以通过WWW访问的路径
    string getStreamingPath_for_www()
    {
        string filePath = "file://";
        if (Application.platform == RuntimePlatform.Android)
            filePath = string.Empty;

        return filePath + Application.streamingAssetsPath + "/";
    }
    //取得持久化目录文件
    string getPersistentPath_for_www()
    {
        string filePath = "file://";
        filePath = "file://";
        return filePath + Application.persistentDataPath + "/";
    }

    //跳转游戏场景
    public void ToLoadScene()
    {
        ResourceManager.LoadLuaScript("dabao_luascript",true);

        SceneManager.LoadScene ("LoginSDK");
    }

}
