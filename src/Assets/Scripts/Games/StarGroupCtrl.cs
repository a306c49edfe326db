/*
 * Shows a star rating from 0 to 5 for a grade. StarsCtrl first clears every star mask through
 * Init, maps the score to a count and starts ShowStar. ShowStar then reveals the stars one by one,
 * waiting audioClip.length between them and playing audioSource each time when isPlay is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 星星数量控制脚本
/// </summary>
public class StarGroupCtrl : MonoBehaviour
{
    /// <summary>
    /// Assigned in the Inspector, in reveal order; each star needs a child named Mask.
    /// </summary>
    public List<Transform> starslist = new List<Transform>();
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Init()
    {
        if (starslist.Count != 0)
        {
            foreach (var item in starslist)
            {
                item.Find("Mask").gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// 星星数量控制
    /// </summary>
    /// <param name="score"></param>
    public int StarsCtrl(float score, bool isPlay = true)
    {
        // Scores map to stars as follows: 90 and up give 5, 80 to under 90 give 4, 60 to under 80
        // give 3, 40 to under 60 give 2, and 20 to under 40 give 1. A score under 20 keeps 0, and
        // 85, for example, gives 4.
        int n = 0;
        Init();
        if (score >= 90)
        {
            n = 5;
        }
        if (score >= 80 && score < 90f)
        {
            n = 4;
        }
        if (score >= 60 && score < 80f)
        {
            n = 3;
        }
        if (score >= 40 && score < 60f)
        {
            n = 2;
        }
        if (score >= 20 && score < 40f)
        {
            n = 1;
        }

        StarsShow(n, isPlay);

        return n;
    }

    /// <summary>
    /// 星星依次展示
    /// </summary>
    /// <param name="count"></param>
    /// <param name="isPlay"></param>
    public void StarsShow(int count, bool isPlay = true)
    {
        StartCoroutine(ShowStar(count, isPlay));
    }


    IEnumerator ShowStar(int count, bool isPlay = true)
    {
        // A count outside 0 to the number of stars shows nothing.
        if (count >= 0 && count <= starslist.Count)
        {
            for (int i = 0; i < count; i++)
            {
                if (isPlay && audioSource)
                {
                    audioSource.Play();
                }
                starslist[i].Find("Mask").gameObject.SetActive(true);
                // The pause reads audioClip.length even when no sound is played.
                yield return new WaitForSeconds(audioClip.length);
            }
        }
    }

    public AudioClip audioClip;
    public AudioSource audioSource;
}
