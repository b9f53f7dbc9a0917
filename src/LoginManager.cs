/*
 * Boots the login screen's Lua module and bridges calls to it. After one frame it picks LoginPanel
 * when isTest is set, else LoginSDKPanel, requires it and calls its InitComponent, OnEnable and
 * Start in that order. It also wires UI clicks to Lua functions and loads scenes, bundles, audio
 * and panels for Lua.
 */
using LuaInterface;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using LitJson;

public class LoginManager : MonoBehaviour {
		public bool isTest;

		private string objName = string.Empty;
  		public static LoginManager instance = null;

		

		IEnumerator Start () {
				yield return 1;
				// Only the first instance registers; OnDisable resets it to null.
				if (LoginManager.instance == null)
		 				 {
				 	 LoginManager.instance = this;
		 					}


		objName = isTest ? "LoginPanel" : "LoginSDKPanel";

	LuaManager.Require(objName);

		LuaManager.CallFunc_Void (objName + ".InitComponent");

		LuaManager.CallFunc_Void (objName + ".OnEnable");

		LuaManager.CallFunc_Void (objName + ".Start");

    }


	void OnEnable(){

	}

	void OnDisable(){
		// The Lua OnDisable call is skipped once the Lua client is gone.
		if (LuaClient.Instance != null) {
						LuaManager.CallFunc_Void (objName + ".OnDisable");
				}
		LoginManager.instance = null;
	}

	

	// The click delegates AddClick made, by object and Lua function, for RemoveClick.
	Dictionary<KeyValuePair<GameObject, LuaFunction>, UIEventListener.VoidDelegate> clicks = new Dictionary<KeyValuePair<GameObject, LuaFunction>, UIEventListener.VoidDelegate>();
	public void AddClick(GameObject go,LuaFunction func)
	{
		if (go == null || func == null)
			return;

		// Assigns rather than adds, so the object keeps one click handler; the wrapper is stored
		// under (go, func) so RemoveClick can find that same delegate.
		UIEventListener.Get (go).onClick = clicks[new KeyValuePair<GameObject, LuaFunction>(go, func)] = (o) => {
			func.Call(o);
		};
	}

	public void RemoveClick(GameObject go,LuaFunction func)
	{
		if (go == null || func == null)
			return;

		UIEventListener.Get (go).onClick -= BasePanel.TakeDelegate (clicks, go, func);
		// The caller's LuaFunction is disposed here after removal.
		func.Dispose ();
		func = null;
	}

	

	public void LoadGameScence(string sceneName)
	{
		SceneManager.LoadScene (sceneName);
	}

	/// <summary>
	/// 开始资源加载
	/// </summary>
	/// <param name="resList">Res list.</param>
	public void StartResourceLoad(LuaTable resList)
	{
		object[] objs=resList.ToArray();

		List<string> list = new List<string> ();

		for (int i = 0; i < objs.Length; i++) {
			list.Add(objs[i].ToString());	
		}

		StartCoroutine (ResourceManager.LoadResAsync (list));
	}

	/// <summary>
	/// 开始音频加载
	/// </summary>
	/// <param name="audioList">Audio list.</param>
	public void StartAudioLoad(LuaTable audioList)
	{
		object[] objs=audioList.ToArray();

		List<string> list = new List<string> ();

		for (int i = 0; i < objs.Length; i++) {
			list.Add(objs[i].ToString());	
		}

		StartCoroutine (ResourceManager.LoadAudioClipAsync (AudioManager.audios, list, AudioManager.audioAssetBundle));

	}

	public GameObject LoadPanel(string bundleName,string panelName)
	{
		GameObject panel=null;
		ResourceManager.LoadRes (bundleName);	
		
		AssetBundle bundle = ResourceManager.GetAssetBundleFromDic (bundleName);
		
		// The bundle is loaded synchronously, then the prefab is put under the scene's UIRoot and
		// reset to the root's origin at unit scale.
		panel=Instantiate (bundle.LoadAsset<GameObject> (panelName));
        panel.transform.parent = FindObjectOfType<UIRoot>().transform;
        panel.transform.localPosition = Vector3.zero;
        panel.transform.localScale = Vector3.one;
        
        return panel;
	}

    public void ShowAppleButton(string str)
    {
        LuaManager.CallFunc_Void(objName + ".ShowAppleButton", str);
    }

		
}
