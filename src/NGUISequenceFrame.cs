using UnityEngine;

// Cycles its UISprite's spriteName through spriteNames, fireRate sprites per second, looping.
// ActivateWait: when true, every activation restarts the sequence at the first sprite, which then
// waits a full frame interval; when false, an activation resumes where the sequence stopped.
public class NGUISequenceFrame : MonoBehaviour
{
    public string[] spriteNames;
    public float fireRate = 10f;
    public bool ActivateWait;
    int mIndex;
    float mElapsed;

    void OnEnable()
    {
        if (!ActivateWait) return;
        mIndex = 0;
        mElapsed = 0f;
        Show();
    }

    void Start()
    {
        Show();
    }

    void Update()
    {
        if (spriteNames == null || spriteNames.Length == 0 || fireRate <= 0f) return;
        mElapsed += Time.deltaTime;
        float interval = 1f / fireRate;
        if (mElapsed < interval) return;
        int steps = (int)(mElapsed / interval);
        mElapsed -= steps * interval;
        mIndex = (mIndex + steps) % spriteNames.Length;
        Show();
    }

    void Show()
    {
        UISprite sprite = GetComponent<UISprite>();
        if (sprite != null && spriteNames != null && spriteNames.Length > 0) sprite.spriteName = spriteNames[mIndex % spriteNames.Length];
    }
}
