/*
 * Drives one picture card. Init stores the word, loads its sprite and shows the card. The
 * HideWordImage coroutine then plays right-or-wrong feedback and the word's own recording, and on
 * a correct pick it hides the picture and locks the button. Init must run before the coroutine,
 * because Init sets the AudioController and the word that the coroutine uses.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FindImageGame_ImageItemCtrl : MonoBehaviour
{
    public Image wordImage;
    string word;
    AudioController audioController;

    public AudioClip wrongClip;
    public AudioClip correctClip;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Init(string wordId,AudioClip w,AudioClip c)
    {
        word = wordId;
        audioController = GameObject.Find("CoreEngine").GetComponent<AudioController>();

        wrongClip = w;
        correctClip = c;

        Sprite tempS = Tools.LoadWordSprite(wordId);
        wordImage.sprite = tempS;
        transform.name = wordId;
        gameObject.SetActive(true);
        wordImage.gameObject.SetActive(true);
    }

    /// <summary>
    /// b tells whether the pick was correct. Each clip is awaited for its full length, so the
    /// feedback, the word audio and the callback happen one after another. If no word clip is
    /// found, that step is skipped without any delay.
    /// </summary>
    public IEnumerator HideWordImage(bool b, System.Action action = null)
    {
        if (b)
        {
            audioController.PlaySound(correctClip);
            yield return new WaitForSeconds(correctClip.length);
        }
        else
        {
            audioController.PlaySound(wrongClip);
            yield return new WaitForSeconds(wrongClip.length);
        }

        AudioClip tempAC = Tools.LoadAudio(word,"word");
        if (tempAC!=null)
        {
            audioController.PlaySound(tempAC);

            yield return new WaitForSeconds(tempAC.length);
        }

        if (b)
        {
            wordImage.gameObject.SetActive(false);
            GetComponent<Button>().interactable = false;
        }

        action?.Invoke();
    }

    /// <summary>
    /// Immediate variant that hides and locks the card with no sound and no callback.
    /// </summary>
    public void HideWordImage()
    {
        wordImage.gameObject.SetActive(false);
        GetComponent<Button>().interactable = false;
    }
}
