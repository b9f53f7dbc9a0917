/*
 * Keeps one persistent audio object that owns the background music source and creates child
 * objects that play sound effects. Awake reads saved volume and voice settings from a key=value
 * file in persistent storage, sets the static instance, loads the shared clip bundle into the
 * static audios map, and then starts the clip keyed "BG". The string overloads look a name up in
 * audios, skip unknown names without error, and hand the clip to the AudioClip overloads. Effects
 * started through PlayClipDontDestroy are tracked by clip name in audioObjs until DestoryClipObj
 * or Clear removes them. FixedUpdate keeps the music volume in step with bgVolume.
 */
using UnityEngine;
using System.Linq;
using System.IO;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
 


    [HideInInspector]
    public int soundType;
    [HideInInspector]
    public int soundSex;

	public static AudioManager instance;
	public AudioSource BgMusic;//游戏背景音乐
	[Range(0.0f, 1.0f)]
	public float bgVolume = 0.25f;							//背景音量
	[Range(0.0f, 1.0f)]
	public float clipVolume = 1.0f;							//音效音量

    /// <summary>
    /// Static, so it is shared by every AudioManager; Awake passes it and audioAssetBundle to
    /// ResourceManager.LoadPublicAudioClip to be filled.
    /// </summary>
    public static Dictionary<string, AudioClip> audios = new Dictionary<string, AudioClip>();
    public static Dictionary<string, AssetBundle> audioAssetBundle = new Dictionary<string, AssetBundle>();
    
    /// <summary>
    /// Holds at most one object per name, because PlayClipDontDestroy(string, bool) skips names
    /// that are already present.
    /// </summary>
    public Dictionary<string, GameObject> audioObjs = new Dictionary<string, GameObject>();

    /// <summary>
    /// Unload(true) also destroys the assets loaded from each bundle, so clips in audios are
    /// unusable afterwards; the dictionary itself keeps its entries.
    /// </summary>
    public void unloadAudioAB()
    {
        string[] keyArr = audioAssetBundle.Keys.ToArray();
        for (int j = 0; j < keyArr.Length; j++)
        {
            if (audioAssetBundle[keyArr[j]] != null)
            {
                audioAssetBundle[keyArr[j]].Unload(true);
            }
        }
    }

    /// <summary>
    /// Steps run in this order: drop the clip references, unload the bundles, destroy the tracked
    /// objects, and empty the map, so the same names can be added again later.
    /// </summary>
    public void Clear()
    {

        audios.Clear();
        unloadAudioAB();

        if (audioObjs != null)
        {
            string[] keyArr = audioObjs.Keys.ToArray();
            for (int j = 0; j < keyArr.Length; j++)
            {
                if (audioObjs[keyArr[j]] != null)
                {
                    // DestroyImmediate removes each object at once rather than at the end of the
                    // frame.
                    DestroyImmediate(audioObjs[keyArr[j]]);
                }
                
            }
        }
        audioObjs.Clear();


    }


	void Awake()
	{
        // Defaults to 0 before the config file may overwrite it; soundType keeps its field default
        // unless the file sets it.
        soundSex = 0;
        // Runs before the music starts, so PlayBg already uses the saved bgVolume.
        LoadRoundFile();
       
		DontDestroyOnLoad(gameObject);
		instance = this;
		// Requires a child named BgMusic that has an AudioSource; without that child, FindChild
		// returns null and the GetComponent call throws.
		BgMusic = transform.FindChild("BgMusic").GetComponent<AudioSource>();
		
		ResourceManager.LoadPublicAudioClip(audios, "audio_publicaudio", audioAssetBundle);
		// The Dictionary indexer throws KeyNotFoundException if the public bundle supplied no clip
		// under "BG".
		PlayBg(audios["BG"]);
	}

	// Use this for initialization
	void Start () {

	}

    /// <summary>
    /// Each line is split on '=': "volume=0.5" gives kv[0] "volume", and bgVolume becomes 0.5.
    /// Lines with unrecognised keys are ignored, and the file is optional.
    /// </summary>
    void LoadRoundFile()
    {
        string sPath = Application.persistentDataPath + "/" + "config.dat";
        if (File.Exists(sPath))
        {
            StreamReader sr = new StreamReader(sPath);
            while (!sr.EndOfStream)
            {
                string data = sr.ReadLine();
                string[] kv = data.Split('=');
                if (kv[0] == "volume")
                {
                    bgVolume = float.Parse(kv[1]);
                }
                if (kv[0] == "sound")
                {
                    clipVolume = float.Parse(kv[1]);
                }
                if (kv[0] == "sound_type")
                {
                    soundType = int.Parse(kv[1]);
                }
                if (kv[0] == "sound_sex")
                {
                    soundSex = int.Parse(kv[1]);
                }
            }
            sr.Close();
        }
     
    }
	/// <summary>
	/// 播放背景音乐
	/// </summary>
	public void PlayBg()
	{
		if(BgMusic != null)
		{
			BgMusic.Play();
		}
	}

	/// <summary>
	/// 播放背景音乐
	/// </summary>
	public void PlayBg(AudioClip clip)
	{
		if(BgMusic != null)
		{
            // Compares by name, so asking for the clip that is already set does not restart it,
            // for example when a new scene requests the same music.
            if (BgMusic.clip != null && BgMusic.clip.name == clip.name)
            {
                return;
            }
			BgMusic.clip = clip;
			// Volume, loop and pitch are set again on every switch; later changes to bgVolume
			// reach the source through FixedUpdate.
			BgMusic.volume = bgVolume;
			BgMusic.loop = true;
			BgMusic.pitch = 1f;
			BgMusic.Play();
		}
	}

    /// <summary>
    /// 播放背景音乐
    /// </summary>
    public void PlayBg(string clip)
    {

        if (audios.ContainsKey(clip))
        {
            PlayBg(audios[clip]);
        }
    }
 
	/// <summary>
	/// 播放音效
	/// </summary>
	/// <param name="clip">Clip.</param>
    public void PlayClip(string clip)
    {
        if (audios.ContainsKey(clip))
        {
            PlayClip(audios[clip]);
        }
    }
    /// <summary>
    /// 播放音效
    /// </summary>
    /// <param name="clip">Clip.</param>
    public void PlayClipAtParent(string clip, GameObject parent)
    {
        if (audios.ContainsKey(clip))
        {
            PlayClipAtParent2(audios[clip],parent);
        }
    }

    /// <summary>
    /// Parents the temporary source under the caller's object, so destroying that parent also ends
    /// the sound early.
    /// </summary>
    public void PlayClipAtParent2(AudioClip clip, GameObject parent)
    {

        GameObject thisClip = new GameObject(clip.name);
        thisClip.transform.parent = parent.transform;

        AudioSource audioSource = thisClip.AddComponent<AudioSource>();
        audioSource.clip = clip;
        audioSource.volume = clipVolume;
        audioSource.loop = false;
        audioSource.pitch = 1f;
        audioSource.Play();
        
        // Lifetime is scaled by timeScale, so it lasts the clip's length in real time; at timeScale
        // 0 it goes the clip's length after time runs again, so the sound is not cut off.
        Destroy(thisClip, clip.length * (Time.timeScale > 0 ? Time.timeScale : 1));
    }
    
    public void PlayClip(AudioClip clip)
    {
	
		GameObject thisClip = new GameObject(clip.name);
		// Children of this persistent object survive scene loads until their timed Destroy runs.
		thisClip.transform.parent = transform;

		AudioSource audioSource = thisClip.AddComponent<AudioSource>();
		audioSource.clip = clip;
		audioSource.volume = clipVolume;
		audioSource.loop = false;
		audioSource.pitch = 1f;
		audioSource.Play();
		Destroy(thisClip, clip.length * (Time.timeScale > 0 ? Time.timeScale : 1));
	}

    public void PlayClipDontDestroy(string clipName,bool isLoop)
    {
        // The second check skips a name that is already tracked, which also keeps the Add in the
        // other overload from throwing on a duplicate key.
        if (audios.ContainsKey(clipName)&& !audioObjs.ContainsKey(clipName))
        {
            PlayClipDontDestroy(audios[clipName], isLoop);
        }
        

       
    }

    public void PlayClipDontDestroy(AudioClip clip, bool isLoop)
    {
        GameObject thisClip = new GameObject(clip.name);
        thisClip.transform.parent = transform;

        AudioSource audioSource = thisClip.AddComponent<AudioSource>();
        audioSource.clip = clip;
        audioSource.volume = clipVolume;
        audioSource.loop = isLoop;
        audioSource.pitch = 1f;
        audioSource.Play();

        // Keyed by clip.name; calling this overload directly with a clip name that is already
        // tracked makes Dictionary.Add throw ArgumentException.
        audioObjs.Add(clip.name, thisClip);

    }

    /// <summary>
    /// Removes the entry before calling Destroy, so the name can be reused at once even though the
    /// object goes away only at the end of the frame.
    /// </summary>
    public void DestoryClipObj(string clipName)
    {
   
            if (audioObjs.ContainsKey(clipName))
            {
                GameObject thisClip = audioObjs[clipName];
                audioObjs.Remove(clipName);
                Destroy(thisClip);
            }
        
        
    }

    /// <summary>
    /// Builds a configured source under p but neither plays it nor schedules its destruction; the
    /// caller owns the returned source and its object.
    /// </summary>
    public AudioSource InitClip(AudioClip clip,Transform p)
    {

        GameObject thisClip = new GameObject(clip.name);
        thisClip.transform.parent = p;

        AudioSource audioSource = thisClip.AddComponent<AudioSource>();
        audioSource.clip = clip;
        audioSource.volume = clipVolume;
        audioSource.loop = false;
        audioSource.pitch = 1f;
        return audioSource;

        
    }
	
	/// <summary>
	/// Checks on every physics step, so any change to bgVolume reaches the music source; the
	/// inequality test skips redundant writes.
	/// </summary>
	void FixedUpdate () {
		
		if(BgMusic !=null && BgMusic.volume != bgVolume)
		{
			BgMusic.volume = bgVolume;          
		}
	
	}
}
