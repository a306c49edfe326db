/*
 * Shows a picture and loops a sound for an expansion step: Init loads the sprite from the content
 * part before '|', dropping a ".png" or ".jpg" ending, and the clip from the part after it without
 * ".mp3". OnEnable starts the looping clip and OnDisable stops it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 人物拓展界面
/// </summary>
public class TLPanel_Explain : ExplainPanel
{
    public Image image;
    private Explain explain;
    private AudioSource audioSource;
    private AudioClip audioClip;
    private void Start()
    {
        explain = CoreEngine.Get.gameObject.GetComponent<Explain>();
    }
    private void OnEnable()
    {
        audioSource.loop = true;
        if (audioClip != null)
        {
            audioSource.clip = audioClip;
            audioSource.Play();
        }
    }
    private void OnDisable()
    {
        
        audioSource.Stop();
    }
    /// <summary>
    /// Init must run before the panel is first enabled, since audioSource is fetched here; the
    /// content needs at least one '|'.
    /// </summary>
    public void Init(ExplainItem explainItem)
    {
       
        if (!audioSource)
        {
            audioSource = GetComponent<AudioSource>();
        }
        string[] strs = explainItem.content.Split('|');
        if (strs[0].Contains(".png"))
        {
            image.sprite = Tools.LoadWordSprite(strs[0].Trim().Replace(".png",""));
        }
        else if (strs[0].Contains(".jpg"))
        {
            image.sprite = Tools.LoadWordSprite(strs[0].Trim().Replace(".jpg", ""));
        }
        else {
            image.sprite = Tools.LoadWordSprite(strs[0].Trim());
        }

        
        audioClip = Tools.LoadAudio(strs[1].Trim().Replace(".mp3", ""), "word");
    }

    public void NextButtonClicked()
    {
        ExplainManage.NextExplain(ExplainManage.explainItem.P, false);
    }    
}
