/*
 * Moves a ladybird image between target transforms in the UI. Each move reparents the bird under
 * the target, plays audioClip and tweens the bird's local position to zero over 2 seconds, which
 * lands it on the target's pivot. Move shows the flying sprite during the flight and Jump arcs the
 * bird instead. Both run an optional callback at the end.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LadybirdCtrl : MonoBehaviour
{
    RectTransform rectTransform;
    Vector3 initPosition;
    public Sprite idleSprite;
    public Sprite flySprite;
    public AudioClip audioClip;
    // Start is called before the first frame update
    void Start()
    {
        Init();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Init()
    {
        // Start calls this, so rectTransform is ready for any Move or Jump made after Start.
        initPosition = transform.position;
        rectTransform = GetComponent<RectTransform>();
        rectTransform.transform.position = initPosition;
    }

    public void Move(Transform tf,System.Action action = null)
    {
        GetComponent<Image>().sprite = flySprite;
        GetComponent<Image>().SetNativeSize();
        transform.SetParent(tf);

        GameObject.Find("CoreEngine").GetComponent<AudioController>().PlaySound(audioClip);

        Sequence sequence = DOTween.Sequence();
        sequence.Append(rectTransform.DOLocalMove(Vector3.zero, 2));
        sequence.AppendCallback(()=> {

            GetComponent<Image>().sprite = idleSprite;
            GetComponent<Image>().SetNativeSize();

            action?.Invoke();
        });
    }

    public void Jump(Transform tf, System.Action action = null)
    {
        GetComponent<Image>().SetNativeSize();
        transform.SetParent(tf);

        // The jump power is the larger of the target's local y and the bird's local y after
        // reparenting, plus 50. For example, a target y of 100 and a bird y of -30 give a power of
        // 150.
        float tempFloat = tf.localPosition.y;

        if (transform.localPosition.y>tf.localPosition.y)
        {
            tempFloat = transform.localPosition.y;
        }

        GameObject.Find("CoreEngine").GetComponent<AudioController>().PlaySound(audioClip);


        Sequence sequence = DOTween.Sequence();
        // One jump that lasts 2 seconds.
        sequence.Append(rectTransform.DOLocalJump(Vector3.zero, tempFloat+50, 1,2));
        sequence.AppendCallback(() => {
            GetComponent<Image>().SetNativeSize();
            action?.Invoke();
        });
    }
}
