/*
 * Shows round progress as a fill bar with star icons. Init shows the panel, empties the bar and
 * sets every star to the unlit sprite. SetSchedule takes a fraction, sets the fill to it and
 * lights stars by thirds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FindImageGame_ScheduleCtrl : MonoBehaviour
{
    public Sprite hightSprite;
    public Sprite noHightSprite;
    public List<Image> starImages = new List<Image>();
    public Image scheduleImage;

    public AudioClip audioClip;
    // Start is called before the first frame update
    void Start(){}

    // Update is called once per frame
    void Update() {}

    public void Init()
    {
        gameObject.SetActive(true);
        scheduleImage.fillAmount = 0;
        for (int i = 0; i < starImages.Count; i++)
        {
            starImages[i].sprite = noHightSprite;
        }
    }

    public void SetSchedule(float f)
    {
        gameObject.SetActive(true);

        Debug.Log("[schedule]-->"+f);

        scheduleImage.fillAmount = f;

        if (f>=1)
        {
            for (int i = 0; i < starImages.Count; i++)
            {
                starImages[i].sprite = hightSprite;
            }
        }
        else
        {
            // The thresholds are 2/3 and 1/3. For example, f = 0.7 lights the first two stars and
            // f = 0.4 lights only the first. These branches do not turn off stars that are already
            // lit.
            if (f>= 1.0f/3.0f*2.0f)
            {
                for (int i = 0; i < 2; i++)
                {
                    starImages[i].sprite = hightSprite;
                }
            }
            else if (f >= 1.0f / 3.0f * 1.0f)
            {
                for (int i = 0; i < 1; i++)
                {
                    starImages[i].sprite = hightSprite;
                }
            }
            else
            {
                // This branch indexes three entries directly, so starImages must hold at least
                // three images.
                for (int i = 0; i < 3; i++)
                {
                    starImages[i].sprite = noHightSprite;
                }
            }
        }
    }

    /// <summary>
    /// Plays audioClip every time this component is disabled, which includes when its GameObject is
    /// deactivated.
    /// </summary>
    private void OnDisable()
    {
        GameObject.Find("CoreEngine").GetComponent<AudioController>().PlaySound(audioClip);
    }
}
