/*
 * Builds and animates a horizontal strip of picture items for the find-image game. Init moves the
 * strip to the right-hand start point, destroys the clones from the previous round and creates one
 * FindImageGame_ImageItemCtrl clone per word from a hidden template. GoIn slides the strip to the
 * centre and GoOut slides it off to the left, each with a sound, and both run an optional callback
 * when the slide ends.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class FindImageGame_ImageGroupCtrl : MonoBehaviour
{
    public Transform imageItemPrefab;
    /// <summary>
    /// Clones made by the last Init, kept so the next Init can destroy them before building new
    /// ones.
    /// </summary>
    private List<GameObject> images = new List<GameObject>();

    public Transform inPos;
    public Transform leftPos;
    public Transform rightPos;

    public AudioClip goInClip;
    public AudioClip goOutClip;
    // Start is called before the first frame update
    void Start(){}

    // Update is called once per frame
    void Update(){}

    public void Init(List<string>words, AudioClip wrongClip, AudioClip correctClip)
    {
        transform.position = rightPos.position;

        if (images.Count != 0)
        {
            for (int i = 0; i < images.Count; i++)
            {
                Destroy(images[i]);
            }
            images.Clear();
        }

        // The template stays hidden and is only the source for Instantiate; each clone is placed
        // under the template's own parent.
        imageItemPrefab.gameObject.SetActive(false);

        for (int i = 0; i < words.Count; i++)
        {
            Transform tf=Instantiate(imageItemPrefab, imageItemPrefab.parent);
            tf.GetComponent<FindImageGame_ImageItemCtrl>().Init(words[i],wrongClip,correctClip);
            images.Add(tf.gameObject);
        }
    }

    public void GoIn(System.Action action = null)
    {
        GameObject.Find("CoreEngine").GetComponent<AudioController>().PlaySound(goInClip);

        Sequence sequence = DOTween.Sequence();
        // The slide lasts exactly as long as goInClip, so the movement and the sound finish
        // together; GoOut does the same with goOutClip.
        sequence.Append(GetComponent<RectTransform>().DOLocalMoveX(inPos.localPosition.x, goInClip.length));
        sequence.AppendCallback(()=> {
            action?.Invoke();
        });

    }

    public void GoOut(System.Action action = null)
    {
        GameObject.Find("CoreEngine").GetComponent<AudioController>().PlaySound(goOutClip);

        Sequence sequence = DOTween.Sequence();
        sequence.Append(GetComponent<RectTransform>().DOLocalMoveX(leftPos.localPosition.x, goOutClip.length));
        sequence.AppendCallback(() => {
            action?.Invoke();
        });
    }
}
