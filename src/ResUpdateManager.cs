using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Collections.Generic;



public class ResUpdateManager : MonoBehaviour {


	struct FileInfo
	{
		public string fileName;
		public string md5;
		public int length;
	}

	private int currentAppVersion = 4;
	private string savePath;
	private List<ResUpdateManager.FileInfo> infos;
	private string serviceFilePath = string.Empty;
	public string downloadPath = "http://203.0.113.10:2002/download/mjLocal2/";
	List<ResUpdateManager.FileInfo> needDownLoadFile =new List<ResUpdateManager.FileInfo>();

	private byte[] Md5FileBytes;
	private byte[] VersionBytes;
	public UISlider loading;
	public UILabel tips;
	private float totalCount;
	private float currentCount;
	private int downLoadIndex;
	private IEnumerator downloadCoroutine;
	private IEnumerator checkTimeoutCoroutine;

	private string netError = "获取版本信息失败，您的设备可能没有连接到网络，请连接网络后再次下载";
	private string versionError = "检测到最新版本，请到官网下载最新的安装包重新安装游戏";
	private string md5Error = "更新文件时出现错误，您的设备可能没有连接到网络，请连接网络后再次下载";
	private string downloadError = "更新文件时出现错误，您的设备可能没有连接到网络，请连接网络后再次下载";
	private static string serviceFileName = "GameParamWX_Android"; 

	#region copy 文件
	private string oldfilesName = "oldfiles.txt";
	private string filesName = "files.txt";
	#endregion
	void Awake(){
		string assetBundleName = "textures_login";
		ResourceManager.LoadRes(assetBundleName);
		AssetBundle assetBundle = ResourceManager.GetAssetBundleFromDic (assetBundleName);
		transform.FindChild ("bg").GetComponent<UITexture> ().mainTexture = assetBundle.LoadAsset<Texture> ("com_dlbjing");
		transform.FindChild ("logo").GetComponent<UITexture> ().mainTexture = assetBundle.LoadAsset<Texture> ("logo");
		transform.FindChild ("loading/bg").GetComponent<UITexture> ().mainTexture = assetBundle.LoadAsset<Texture> ("jdt_dlb");
		transform.FindChild ("loading/Foreground").GetComponent<UITexture> ().mainTexture = assetBundle.LoadAsset<Texture> ("jdt_dla");

		Debug.logger.Log (Application.persistentDataPath);
		downloadPath = downloadPath + currentAppVersion + "/";
		serviceFilePath = downloadPath  + serviceFileName + RandomValue(); 
		downloadPath =  downloadPath + PlatformName();
		savePath = Application.persistentDataPath + "/";
		tips.text = string.Empty;
		loading.value = 0;

	}


	void Start () {


		if (Application.internetReachability == NetworkReachability.NotReachable) {

			Debug.logger.Log ("请连接网络");
			ConfirmPanel.GetInstance ().Show (netError, "word_cxlianji", OnDownLoadVersionError);

			return;
		} 

		StartCoroutine (CopyFolder ());
	}


	void Update () {
	
	}

	IEnumerator compareVersion()
	{
		tips.text = "正在检查资源版本";
		string versionPath = downloadPath + "Version";
		WWW www = new WWW(versionPath);
		yield return www;

		if(www.error != null)
		{

			if (Application.internetReachability == NetworkReachability.NotReachable) {

				Debug.logger.Log ("请连接网络");
				ConfirmPanel.GetInstance ().Show (netError, "word_cxlianji", OnDownLoadVersionError);

				yield break;
				
			} 

			Debug.logger.Log (www.error);
			Debug.logger.Log (versionPath);
			Debug.logger.Log ("资源服没有Version文件");

			string localVersionP = savePath + "Version";
			if (File.Exists (localVersionP)) {
				StreamReader sreader = File.OpenText (localVersionP);  
				string localVersion = sreader.ReadToEnd();
				sreader.Close ();
				string[] localTemp = localVersion.Split ('|'); 
				string localResVersion = localTemp [0];
				Debug.logger.Log (localResVersion);
				LoginObject.appVersion = currentAppVersion.ToString();
				LoginObject.resVersion = localResVersion;
			} else {
				LoginObject.appVersion = currentAppVersion.ToString();
				LoginObject.resVersion = "1";
			}

			//获取路径
			WWW urlFile = new WWW (serviceFilePath);
			yield return urlFile;

			if (urlFile.error != null || urlFile.text == null || urlFile.text == string.Empty

			) {
				Debug.logger.Log ("资源服没有路径文件");
				ConfirmPanel.GetInstance ().Show (netError,"word_tcyxi", ExitApp);
				yield break;
			} else {
				yield return LoadServicePath ();
				SceneManager.LoadScene ("LoginSDK");
			}
			yield break;
		}

		VersionBytes = www.bytes;
		infos = new List<ResUpdateManager.FileInfo> ();
		StringReader reader = new StringReader (www.text);
		string content = reader.ReadToEnd();
		string[] temp = content.Split ('|');

		string resVersion = temp [0];
		string appVersion = temp[1];

		print ("包版本:" + appVersion);
		print ("当前版本：" + currentAppVersion);

		if (int.Parse (appVersion) != currentAppVersion) {
			//重新下载
			Debug.logger.Log ("需要重新下载安装包");
			tips.text = "请更新包版本";
			yield return LoadServicePath ();
			ConfirmPanel.GetInstance ().Show (versionError, "word_quding", OnClickOk);
			yield break;

		} 


		string localVersionPath = savePath + "Version";
		//先检查本地
		if (File.Exists (localVersionPath)) {
			//存在文件
			List<ResUpdateManager.FileInfo> downloadList = new List<ResUpdateManager.FileInfo> ();
				
			StreamReader sreader = File.OpenText (localVersionPath);  
			string localVersion = sreader.ReadToEnd();
			string[] localTemp = localVersion.Split ('|'); 
			string localResVersion = localTemp [0];
			sreader.Dispose ();
			sreader.Close ();


			if (resVersion == localResVersion) {
				LoginObject.resVersion = resVersion;
				LoginObject.appVersion = appVersion;
				yield return LoadServicePath ();
				SceneManager.LoadScene ("LoginSDK");
				yield break;
			}	
			LoginObject.resVersion = resVersion;
			LoginObject.appVersion = appVersion;
			Debug.logger.Log ("发现新版本！");
			StartCoroutine (DownLoadMd5File ());
		} else {
			LoginObject.resVersion = resVersion;
			LoginObject.appVersion = appVersion;
			//加载MD5 文件
			Debug.logger.Log ("发现新版本！");
			StartCoroutine (DownLoadMd5File ());
		}
	}

	IEnumerator DownLoadMd5File(){
		string url = downloadPath  + "files.txt";
		WWW www = new WWW (url);
		yield return www;

		if (www.error != null) {

			if (Application.internetReachability == NetworkReachability.NotReachable) {

				ConfirmPanel.GetInstance ().Show (md5Error, "word_cxlianji", OnDownLoadMD5FileError);
				yield break;

			} 

			Debug.logger.Log ("资源服没有md5文件");	
			yield return LoadServicePath ();
			SceneManager.LoadScene ("LoginSDK");

			yield break;
		}
		Md5FileBytes = www.bytes;
		infos = new List<ResUpdateManager.FileInfo> ();
		StringReader reader = new StringReader (www.text);
		string content = null;
		while((content =  reader.ReadLine())!=null){  
			string[] temp = content.Split ('|');  
			ResUpdateManager.FileInfo fileInfo = new ResUpdateManager.FileInfo ();
			fileInfo.fileName = temp [0];
			fileInfo.md5 = temp [1];
			fileInfo.length = int.Parse (temp [2]);
			infos.Add (fileInfo);
		}	
		reader.Close ();
		reader.Dispose ();

		needDownLoadFile.Clear ();
		needDownLoadFile = compareMd5File ();
		downLoadIndex = 0;
		totalCount = needDownLoadFile.Count;

		if (needDownLoadFile.Count > 0) {
			downloadCoroutine = downloadFiles (needDownLoadFile, downLoadIndex);
			StartCoroutine (downloadCoroutine);

			if (checkTimeoutCoroutine != null) {
				StopCoroutine (checkTimeoutCoroutine);
			}
			checkTimeoutCoroutine = checkTimeout ();
			StartCoroutine (checkTimeoutCoroutine);

		} else {
			Debug.logger.Log ("对比后发现不需要下载！");	
			yield return LoadServicePath ();
			SceneManager.LoadScene ("LoginSDK");
		}


	}


	List<ResUpdateManager.FileInfo> compareMd5File(){
		tips.text = "正在更新资源";
		string localMd5Path = savePath + "files.txt";
		//判断本地是否存在  
		if (File.Exists (localMd5Path)) {
			//存在文件
			List<ResUpdateManager.FileInfo> localMd5Infos = new List<ResUpdateManager.FileInfo> ();

			StreamReader sreader = File.OpenText (localMd5Path);  
			string content = null;
			while ((content = sreader.ReadLine ()) != null) {  
				string[] temp = content.Split ('|');  
				string fileName = temp [0];
				string md5 = temp [1];
				int length = int.Parse (temp [2]);

				ResUpdateManager.FileInfo fileInfo;
				fileInfo.fileName = fileName;
				fileInfo.md5 = md5;
				fileInfo.length = length;
				localMd5Infos.Add (fileInfo);
			}
			sreader.Dispose ();
			sreader.Close ();

			List<ResUpdateManager.FileInfo> needDownLoadFiles = new List<ResUpdateManager.FileInfo> ();
			for (int i = 0; i < infos.Count; i++) {
				ResUpdateManager.FileInfo fileInfo = infos [i];
				bool isUpToDate = compare (fileInfo.fileName, fileInfo.md5, localMd5Infos);
				if (!isUpToDate) {
					needDownLoadFiles.Add (fileInfo);
				}
			}
			return needDownLoadFiles;
		}
		return infos;
	}

	bool compare(string fileName,string md5,List<ResUpdateManager.FileInfo> localInfos){
		if (infos == null || infos.Count == 0) {
			return false;
		}
		for(int i = 0;i < localInfos.Count; i++){
			if (localInfos [i].fileName == fileName) {
				if (localInfos [i].md5 == md5) {
					//相同
					return true;
				}
				return false;
			}

		}
		//没找到文件名
		return false;
	}

	IEnumerator downloadFiles(List<ResUpdateManager.FileInfo> downloadList,int index){
			
		for (int i = index; i < downloadList.Count; i++) {
			string fileName = downloadList [i].fileName;
			Debug.logger.Log (fileName);
			string path = downloadPath  + fileName;
			WWW www = new WWW (path);
			yield return www;
			if (www.error != null) {
				Debug.logger.Log (www.error);	
				// Reachable or not, the file is not saved; the retry starts again at this file.
				ConfirmPanel.GetInstance ().Show (downloadError, "word_cxlianji", OnDownLoadFileError);
				yield break;
			}
			currentCount++;
			loading.value = currentCount / totalCount;
			string filePath = ResolveSavePath (fileName);
			if (filePath == null) {
				Debug.logger.Log ("文件路径无效:" + fileName);
			} else {
				FileStream stream = new FileStream (filePath, FileMode.Create);
				stream.Write (www.bytes,0,www.bytes.Length);
				stream.Flush ();
				stream.Close ();
			}
			downLoadIndex = i + 1;
		}
		FileStream md5File = new FileStream (savePath + "files.txt", FileMode.Create);
		md5File.Write (Md5FileBytes, 0, Md5FileBytes.Length);
		md5File.Flush ();
		md5File.Close ();

		FileStream versionFile = new FileStream (savePath + "Version", FileMode.Create);
		versionFile.Write (VersionBytes, 0, VersionBytes.Length);
		versionFile.Flush ();
		versionFile.Close ();

		Debug.logger.Log ("下载完成！");
		string localVersionPath = savePath + "Version";
		//先检查本地
		if (File.Exists (localVersionPath)) {
			//存在文件

			StreamReader sreader = File.OpenText (localVersionPath);  
			string localVersion = sreader.ReadToEnd();
			sreader.Close ();
			string[] localTemp = localVersion.Split ('|'); 
			string localResVersion = localTemp [0];
			string localAppVersion = localTemp [1];
			LoginObject.appVersion = localAppVersion;
			LoginObject.resVersion = localResVersion;

		}

		yield return LoadServicePath ();
		SceneManager.LoadScene ("LoginSDK");

	}

	private string ResolveSavePath(string fileName){
		if (string.IsNullOrEmpty (fileName)) {
			return null;
		}
		string basePath = Path.GetFullPath (savePath);
		if (!basePath.EndsWith (Path.DirectorySeparatorChar.ToString ()) && !basePath.EndsWith (Path.AltDirectorySeparatorChar.ToString ())) {
			basePath = basePath + Path.DirectorySeparatorChar;
		}
		string fullPath = Path.GetFullPath (Path.Combine (basePath, fileName));
		if (!fullPath.StartsWith (basePath, System.StringComparison.Ordinal)) {
			return null;
		}
		return fullPath;
	}

	IEnumerator checkTimeout(){
		for (int i = 0; i < 120; i++) {
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				if(downloadCoroutine != null){
					StopCoroutine (downloadCoroutine);		
					downloadCoroutine = null;
				}

				ConfirmPanel.GetInstance ().Show (downloadError, "word_cxlianji", OnDownLoadFileError);
				yield break;

			} 

			yield return new WaitForSeconds (5);
		}
	}

	string PlatformName(){ 
		switch (Application.platform) {
		case RuntimePlatform.Android:
			return "Android/";
		case RuntimePlatform.IPhonePlayer:
		case RuntimePlatform.OSXEditor:
			return "IOS/";
		default:
			return "Android/";
		}


	}

	void OnDownLoadMD5FileError(){
		ConfirmPanel.GetInstance ().Hide ();
		StartCoroutine (DownLoadMd5File ());
	}

	void OnDownLoadVersionError(){
		ConfirmPanel.GetInstance ().Hide ();
		StartCoroutine (compareVersion ());
	}
	void OnDownLoadFileError(){
		ConfirmPanel.GetInstance ().Hide ();
		if (downloadCoroutine != null) {
			StopCoroutine (downloadCoroutine);		
			downloadCoroutine = null;
		}
		downloadCoroutine = downloadFiles (needDownLoadFile, downLoadIndex);
		StartCoroutine (downloadCoroutine);

		if (checkTimeoutCoroutine != null) {
			StopCoroutine (checkTimeoutCoroutine);
			checkTimeoutCoroutine = null;
		}
		checkTimeoutCoroutine = checkTimeout ();
		StartCoroutine (checkTimeoutCoroutine);

	}

	void OnDisable(){
		if (checkTimeoutCoroutine != null) {
			StopCoroutine (checkTimeoutCoroutine);		

		}
	}

	void OnClickOk(){
		Application.OpenURL (LoginObject.newUrl);
	}

	IEnumerator LoadServicePath(){
		WWW www = new WWW (serviceFilePath);
		yield return www;
		
		if (www.error != null || www.text == null || www.text == string.Empty

		) {
			Debug.logger.Log (www.error);
			Debug.logger.Log ("获取服务器信息失败");
			yield break;
		}

		StringReader reader = new StringReader (www.text);

		string savePath = this.savePath + serviceFileName;
		string content = string.Empty;
		string line = string.Empty;
		while ((line = reader.ReadLine()) != null) {  
			if (line == string.Empty || line == null)
				continue;
			string[] temp = line.Split ('=');  
			if (temp.Length > 0) {
				
				Debug.logger.Log (temp [0]);
				if (temp[0].Trim() == "lobbyAfterUrl")
				{
					LoginObject.lobbyAfterUrl = temp [1].Trim();		
				}else if(temp[0].Trim() == "lobbyBeforeUrl")
				{
					LoginObject.lobbyBeforeUrl = temp [1].Trim();	
				}else if(temp[0].Trim() == "chatUrl")
				{
					LoginObject.chatUrl = temp [1].Trim();		
				}else if(temp[0].Trim() == "logUrl")
				{
					LoginObject.logUrl = temp [1].Trim();		
				}else if(temp[0].Trim() == "platUrl")
				{
					LoginObject.platUrl = temp [1].Trim();		
				}else if(temp[0].Trim() == "isSDK")
				{
					LoginObject.isSdk = bool.Parse( temp [1].Trim());		
				}else if(temp[0].Trim() == "isShowRoomCard")
				{
					LoginObject.isShowRoomCard = bool.Parse( temp [1].Trim());		
				}else if(temp[0].Trim() == "isApple")
				{
					LoginObject.isApple = bool.Parse( temp [1].Trim());		
				}else if(temp[0].Trim() == "newUrl")
				{
					LoginObject.newUrl = temp [1].Trim();		
				}else if(temp[0].Trim() == "isShowWXFenXiang")
				{
					LoginObject.isShowWXFenXiang = bool.Parse( temp [1].Trim());		
				}else if(temp[0].Trim() == "versionError")
				{
					versionError = temp [1].Trim();		
				}else if(temp[0].Trim() == "transactionSuccessUrl")
				{
					LoginObject.transactionSuccessUrl = temp [1].Trim();		
				}else if(temp[0].Trim() == "addOrderUrl")
				{
					LoginObject.addOrderUrl = temp [1].Trim();		
				}


			}  
			content = content + line + "\n";
		} 
		reader.Close ();


		if (File.Exists (savePath)) {
			File.Delete (savePath);
		}
	}

	void ExitApp(){
		Application.Quit ();
	}

	static string RandomValue(){
		return "?random=" + UnityEngine.Random.Range (1, 10).ToString();
	}


	IEnumerator GetDownloadPath(){
		string url = downloadPath + "/Version";
		WWW www = new WWW (url);
		yield return www;

		if (www.error != null || www.text == null || www.text == string.Empty

		) {
			Debug.logger.Log ("没有审核版本文件");	
		} else
			
		{
			StringReader reader = new StringReader (www.text);
			string savePath = this.savePath + serviceFileName;
			string line = string.Empty;
			while ((line = reader.ReadLine()) != null) {  
				if (line == string.Empty || line == null)
					continue;
				string[] temp = line.Split ('=');  
				if (temp.Length > 0) {
					if (temp [0].Trim () == currentAppVersion.ToString ()) {
						Debug.logger.Log ("发现审核版本文件");	
						downloadPath = temp [1];
						break;
					}

				}  
			} 
			reader.Close ();
		}

		serviceFilePath = downloadPath  + serviceFileName + RandomValue(); 
		downloadPath =  downloadPath + PlatformName();
	
	}


	#region copy文件
	IEnumerator CopyFolder(){
		//加载copy路径需要的txt，不需要监测版本
		tips.text = "正在解压资源";
		Debug.logger.Log ("开始copy资源");	
		List<ResUpdateManager.FileInfo> copyinfos = new List<ResUpdateManager.FileInfo>();
		List<ResUpdateManager.FileInfo> localInfos = new List<ResUpdateManager.FileInfo>();
		List<ResUpdateManager.FileInfo> currentInfos = new List<ResUpdateManager.FileInfo>();
		List<ResUpdateManager.FileInfo> needCopyInfos = new List<ResUpdateManager.FileInfo>();
		string url = getStreamingPath_for_www() + oldfilesName;
		WWW www = new WWW (url);
		yield return www;
		if (!string.IsNullOrEmpty (www.error)) {
			Debug.Log ("读取本地oldfiles错误:" + www.error);
			StartCoroutine (compareVersion ());
		} else {
			StringReader streamingReader = new StringReader (www.text);
			string streamingLine = null;
			while((streamingLine =  streamingReader.ReadLine())!=null){  
				string[] streamingTemp = streamingLine.Split ('|');  
				string streamingFileName = streamingTemp [0];
				string streamingMd5 = streamingTemp [1];
				int streamingLength = int.Parse (streamingTemp [2]);

				ResUpdateManager.FileInfo streamingFileInfo;
				streamingFileInfo.fileName = streamingFileName;
				streamingFileInfo.md5 = streamingMd5;
				streamingFileInfo.length = streamingLength;
				localInfos.Add (streamingFileInfo);
			}	
			streamingReader.Dispose ();
			streamingReader.Close ();
			www.Dispose ();
			//检测保存的copy List
			string decVersionPath = Application.persistentDataPath + "/" + oldfilesName;
			if (File.Exists (decVersionPath)) {
				StreamReader sreader = File.OpenText (decVersionPath);  
				string content = null;
				while ((content = sreader.ReadLine ()) != null) {  
					string[] temp = content.Split ('|');  
					string fileName = temp [0];
					string md5 = temp [1];
					int length = int.Parse (temp [2]);

					ResUpdateManager.FileInfo fileInfo;
					fileInfo.fileName = fileName;
					fileInfo.md5 = md5;
					fileInfo.length = length;
					copyinfos.Add (fileInfo);
				}
				sreader.Dispose ();
				sreader.Close ();

				needCopyInfos = CompareFileInfo (localInfos, copyinfos);
				StartCoroutine (StartCopyFiles (needCopyInfos));


			} else {
				//检查 files.txt
				string  temppath = Application.persistentDataPath + "/" + filesName;
				if (File.Exists (temppath)) {
					StreamReader sreader = File.OpenText (temppath);  
					string content = null;
					while ((content = sreader.ReadLine ()) != null) {  
						string[] temp = content.Split ('|');  
						string fileName = temp [0];
						string md5 = temp [1];
						int length = int.Parse (temp [2]);

						ResUpdateManager.FileInfo fileInfo;
						fileInfo.fileName = fileName;
						fileInfo.md5 = md5;
						fileInfo.length = length;
						currentInfos.Add (fileInfo);
					}
					sreader.Dispose ();
					sreader.Close ();

					needCopyInfos = CompareFileInfo (localInfos,currentInfos);
					StartCoroutine (StartCopyFiles (needCopyInfos));

				} else {
					Debug.logger.Log ("没有资源需要copy");
					StartCoroutine (compareVersion ());

				}


			}
		}
	}

	IEnumerator StartCopyFiles(List<ResUpdateManager.FileInfo> copyInfos){
		//比较后需要copy的文件列表
		if (copyInfos.Count > 0) {
			//需要copy
			foreach (ResUpdateManager.FileInfo item in copyInfos) {
				string oldPath = getStreamingPath_for_www() + item.fileName;
				string  fileName = item.fileName.Substring(item.fileName.LastIndexOf('/')+1);
				string newPath = Application.persistentDataPath + "/" + fileName;
				print ("copy:" + fileName);
				WWW _www = new WWW(oldPath);
				yield return _www;
				if (!string.IsNullOrEmpty(_www.error))
				{
					Debug.Log ("_www.error:" + _www.error);
				}else{
					FileStream stream = new FileStream (newPath, FileMode.Create);
					stream.Write (_www.bytes,0,_www.bytes.Length);
					stream.Flush ();
					stream.Close ();
				}
				_www.Dispose ();
			}
			//更新保存的copy的info信息
			FileStream oldFileStream = File.Open (Application.persistentDataPath + "/" + oldfilesName, FileMode.Create);
			StreamWriter writer = new StreamWriter (oldFileStream);
			int i = 0;
			while (i < copyInfos.Count) {
				string fileName = copyInfos [i].fileName.Substring (copyInfos [i].fileName.LastIndexOf ('/') + 1);
				writer.WriteLine (fileName + "|" + copyInfos [i].md5 + "|" + copyInfos [i].length);
				i++;
			}

			writer.Dispose ();
			oldFileStream.Close ();

			writer.Close ();

			Debug.logger.Log ("文件copy完成：共" + copyInfos.Count + "个文件");	

		} else {
			Debug.logger.Log ("没有资源需要copy");	
		}
		//开始版本检测
		StartCoroutine (compareVersion ());
	}


	IEnumerator copy(string fileName){
		string src = getStreamingPath_for_www() + fileName;
		string des = Application.persistentDataPath + "/" + fileName;
		WWW www = new WWW (src);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log ("www.error:" + www.error);
		}else{

			//开始复制
			if (File.Exists(des))
			{
				File.Delete(des);
			}
			FileStream fsDes = File.Create(des);
			//将参数转换成字节数组，写入文件
			fsDes.Write(www.bytes, 0, www.bytes.Length);
			//刷新清空
			fsDes.Flush();
			fsDes.Close();

		}

		www.Dispose ();
	}

	List<ResUpdateManager.FileInfo> CompareFileInfo(List<ResUpdateManager.FileInfo> localInfos,List<ResUpdateManager.FileInfo> shaheInfos)
	{
		List<ResUpdateManager.FileInfo> needCopyInfos = new List<ResUpdateManager.FileInfo> ();
		for (int i = 0; i < localInfos.Count; i++) {
			ResUpdateManager.FileInfo fileInfo = localInfos [i];
			string fileName = fileInfo.fileName.Substring (fileInfo.fileName.LastIndexOf ('/') + 1);
			bool isNeedCopy = NeedCopy (fileName, fileInfo.md5, shaheInfos);
			if (isNeedCopy) {
				needCopyInfos.Add (fileInfo);
			}
		}
		return needCopyInfos;
	}


	bool NeedCopy(string fileName,string md5,List<ResUpdateManager.FileInfo> shaheInfos)
	{
		for(int i = 0;i < shaheInfos.Count; i++){
			if (shaheInfos [i].fileName == fileName) {
				if (shaheInfos [i].md5 == md5) {
					//相同
					return false;
				}
				return true;
			}

		}
		//没找到文件名
		return false;
	}

	string getStreamingPath_for_www()
	{
		string file = "file://";
		#if UNITY_ANDROID && !UNITY_EDITOR
		file = string.Empty;
		#endif
		return file + Application.streamingAssetsPath + "/";
	}

	string getPersistentPath_for_www()
	{
		string file = "file://";
		file = "file://";
		return file + Application.persistentDataPath + "/";
	}
	#endregion
}
