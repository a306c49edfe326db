/*
 * Slides a curtain made of top, left and right panels between open and closed marker positions
 * while a matching clip plays. Open and Close each play their clip and start three separate tweens
 * lasting that clip's length, so sound and motion end together.
 */
using UnityEngine;
using DG.Tweening;

public class PurdahCtrl : MonoBehaviour
{
    public Transform outTop;
    public Transform intTop;
    public Transform top;

    public Transform outLeft;
    public Transform inLeft;
    public Transform left;

    public Transform outRight;
    public Transform inRight;
    public Transform right;

    public AudioClip openAudio;
    public AudioClip closeAudio;
    public AudioSource audioSource;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Open(System.Action action=null)
    {
        audioSource.clip = openAudio;
        audioSource.Play();
        DOTween.Sequence().Append(top.DOMove(outTop.position, openAudio.length));
        DOTween.Sequence().Append(left.DOMove(outLeft.position, openAudio.length));
        // Only the right panel's sequence carries the callback; the other two run for the same
        // length, so the optional action fires when all three should have arrived.
        DOTween.Sequence().Append(right.DOMove(outRight.position, openAudio.length)).AppendCallback(delegate {
            action?.Invoke();
        });
    }

    public void Close(System.Action action = null)
    {
        Debug.Log("关闭帷幕");
        audioSource.clip = closeAudio;
        audioSource.Play();
        DOTween.Sequence().Append(top.DOMove(intTop.position, closeAudio.length));
        DOTween.Sequence().Append(left.DOMove(inLeft.position, closeAudio.length));
        DOTween.Sequence().Append(right.DOMove(inRight.position, closeAudio.length)).AppendCallback(delegate {
            action?.Invoke();
        });
    }
}
