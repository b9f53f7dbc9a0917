/*
 * Drives a two-stage loading bar. Awake starts loading the UI bundles; Update watches the slider
 * and, when it first reaches exactly 1, starts the audio stage, and when it reaches 1 again posts
 * LoadingFinshedEvent through MessageCenter. The slider shows ResourceManager.FileCount each
 * frame.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

public class LoadingManager : MonoBehaviour
{
    private UISlider slider;

    private bool isFinished = false;

    //加载状态，这个很关键，在继续加载时根据加载状态分开判断
    private int loadNum = 0;

    //main相关资源
    public List<string> resList = new List<string>();
    //音效资源
    public List<string> audioList = new List<string>();

    private UILabel tips;

    void Awake()
    {
        
        

        slider = this.GetComponent<UISlider>();

        slider.value = 0;

        tips = transform.FindChild("tips").GetComponent<UILabel>();

        initResList();

        initAudioList();       

        StartCoroutine(ResourceManager.LoadResAsync(resList));

        tips.text = "正在加载UI资源";
    }

    void initResList()
    {
        resList.Add("font");
	        resList.Add("prefab_gamepanel");
    }

    void initAudioList()
    {
        audioList.Add("audio_otheraudio");
		audioList.Add ("audio_femalemandarin");
		audioList.Add ("audio_malemandarin");
    }
	

    void Update()
    {
        if (!isFinished)
        {
            // The loadNum == 1 test must come first: a full bar at stage 1 finishes, while a full
            // bar at stage 0 moves to stage 1 and starts the audio load.
            if (slider.value == 1 && loadNum == 1)
            {
                isFinished = true;

                continueLoad();
            }
            else if (slider.value == 1)
            {
                loadNum++;

                continueLoad();
            }

            // Runs even right after continueLoad reset the slider to 0, so FileCount replaces that
            // 0 in the same frame.
            setSliderValue();

        }
    }

    /// <summary>
    /// 设置进度条数值
    /// </summary>
    public void setSliderValue()
    {
        if (loadNum < 2)
        {
            slider.value = ResourceManager.FileCount();
        }

    }

    public void continueLoad()
    {
        if (isFinished)
        {
            Debug.Log("加载完成");

            MessageCenter.GetInstance().PostEvent("LoadingFinshedEvent");
        }
        else
        {
            slider.value = 0;
            switch (loadNum)
            {
                case 1:
                    

                    tips.text = "正在加载音效资源";
                    StartCoroutine(ResourceManager.LoadAudioClipAsync(AudioManager.audios, audioList, AudioManager.audioAssetBundle));
                        break;
                case 2:
                     
                    break;

            }

        }

    }

    

}
