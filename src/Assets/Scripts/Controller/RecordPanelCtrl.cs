/*
 * A UI panel that shows one sentence, plays its audio clip, and after the clip ends moves a given
 * record transform and stars transform into its own areas. It also offers tween helpers that move
 * or scale the panel with DOTween and run an optional callback when the tween ends. Each helper
 * replaces the shared `sequence` field with a new sequence, so the field only refers to the latest
 * one; older sequences are not killed here. The try-again object and the finger hint start hidden
 * and are switched together by ShowTryAgainObj.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RecordPanelCtrl : MonoBehaviour
{
    /// <summary>
    /// Refers to the most recently created tween sequence; every move or scale helper overwrites
    /// it.
    /// </summary>
    public Sequence sequence;
    RectTransform rectTransform;
    public Transform starsArea;
    public Transform recordArea;
    public Text sentText;
    public AudioClip audioClip;
    public GameObject tryAgainObj;
    public RectTransform finger;
    public Transform Target_Up;
    public Transform Target_Down;

    void Start()
    {
        // Cached here because LocalMoveY, LocalMoveX, LocalMove and LocalScale tween this
        // component, so Start must have run before they are called.
        rectTransform = GetComponent<RectTransform>();
        // Both try-again hints start hidden and stay that way until ShowTryAgainObj(true).
        tryAgainObj?.SetActive(false);
        if (finger != null)
        {
            finger.gameObject.SetActive(false);
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// Tweens the world position to Target_Up over t seconds, then invokes action; MoveDown does
    /// the same toward Target_Down.
    /// </summary>
    public void MoveUp(float t, Action action = null)
    {
        sequence = DOTween.Sequence();
        sequence.Append(transform.DOMove(Target_Up.position, t));
        // The callback is appended after the move, so it fires only once the tween has finished.
        sequence.AppendCallback(delegate {
            action?.Invoke();
        });
    }

    public void MoveDown(float t , Action action = null)
    {
        sequence = DOTween.Sequence();
        sequence.Append(transform.DOMove(Target_Down.position, t));
        sequence.AppendCallback(delegate
        {
            action?.Invoke();
        });
    }

    /// <summary>
    /// Changes only local Y: LocalMoveY(0, 0.5f) slides the panel to local y 0 in half a second and
    /// keeps X and Z.
    /// </summary>
    public void LocalMoveY(float posY, float t, Action action = null)
    {
        sequence = DOTween.Sequence();
        sequence.Append(rectTransform.DOLocalMoveY(posY , t));
        sequence.AppendCallback(delegate {
            action?.Invoke();
        });
    }

    public void LocalMoveX(float posX, float t, Action action = null)
    {
        sequence = DOTween.Sequence();
        sequence.Append(rectTransform.DOLocalMoveX(posX, t));
        sequence.AppendCallback(delegate {
            action?.Invoke();
        });
    }

    /// <summary>
    /// Tweens the whole local position to vector3 over t seconds.
    /// </summary>
    public void LocalMove(Vector3 vector3,float posX, float t, Action action = null)
    {
        sequence = DOTween.Sequence();
        sequence.Append(rectTransform.DOLocalMove(vector3, t));
        sequence.AppendCallback(delegate {
            action?.Invoke();
        });
    }

    /// <summary>
    /// Tweens the RectTransform's scale toward sVector3 over t seconds.
    /// </summary>
    public void LocalScale(Vector3 sVector3, float t , Action action = null)
    {
        sequence = DOTween.Sequence();
        sequence.Append(rectTransform.DOScale(sVector3, t));
        sequence.AppendCallback(delegate {
            action?.Invoke();
        });
    }

    /// <summary>
    /// The panel is activated first because Unity cannot start a coroutine on an inactive object.
    /// The clip is then loaded by sentence id and handed to the coroutine.
    /// </summary>
    public void ShowInit(Transform record, Transform stars, SentenceData.SentenceObj sentenceObj)
    {
        gameObject.SetActive(true);
        sentText.text = sentenceObj.sentence;
        audioClip = Tools.LoadAudio(sentenceObj.id, "sentence");
        StartCoroutine(PlaySentenceAudio(record, stars));
    }

    /// <summary>
    /// Starts playback and waits exactly the clip's length. It then parents record under recordArea
    /// and stars under starsArea, with stars hidden. If no clip was loaded, neither transform is
    /// moved.
    /// </summary>
    IEnumerator PlaySentenceAudio(Transform record, Transform stars)
    {
        if (audioClip != null)
        {
            // Looks up the audio controller by scene object name on every call, instead of through
            // AudioController.Instance.
            GameObject.Find("CoreEngine").GetComponent<AudioController>().PlaySound(audioClip);
            yield return new WaitForSeconds(audioClip.length);

            record.SetParent(recordArea);
            stars.SetParent(starsArea);
            stars.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// With b true, plays the try-again clip from Resources and shows both hints; with false, hides
    /// them without sound.
    /// </summary>
    public void ShowTryAgainObj(bool b)
    {
        if(b)
        {
            var audio = Resources.Load<AudioClip>("Audio/please try again");

            AudioController.Instance?.PlaySound(audio);
        }

        tryAgainObj?.SetActive(b);
        if (finger != null)
        {
            finger.gameObject.SetActive(b);
        }
    }

    /// <summary>
    /// 获得tryAgain状态
    /// </summary>
    public bool GetStateTryAgainObj()
    {
        // Uses activeSelf, so this is true whenever the object itself is enabled, even under an
        // inactive parent.
        return tryAgainObj.activeSelf;
    }
}
