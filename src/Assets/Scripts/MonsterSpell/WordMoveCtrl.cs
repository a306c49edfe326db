/*
 * Controls one word built from letter sprites. Init builds it and Move flies it to a slot, after
 * which it can be dragged or clicked toward the sentence. A drop over the sentence box or a click
 * calls MSGameSentenceCtrl.JudgeWord. An accepted word is parented to the sentence, and the shared
 * next x advances by its width. A rejected drop sends the word back to its slot through
 * ReturnTarget.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using System;

public class WordMoveCtrl : MonoBehaviour, IDragHandler, IBeginDragHandler, IPointerUpHandler, IEndDragHandler, IPointerClickHandler, IPointerDownHandler
{
    private RectTransform rectTransform;
    public string word;
    public int index;
    public Transform target;
    private Vector3 targetPos;
    public Transform Node;
    public float moveTime;
    public float targetAngle;
    public Transform letterPrefab;
    public Transform sentenceTransform;
    private AudioController audioController;
    private bool isChange;
    private bool isReturnTarget;
    /// <summary>
    /// The world position at Init time; a click placement uses its y and z.
    /// </summary>
    private Vector3 inPos;

    void Start()
    {
        rectTransform = GetComponent<RectTransform>();

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Init(string w, int i, bool isChangeSize = false, float add = 0.1f)
    {
        isChange = isChangeSize;
        word = w;
        index = i;
        // Creates one letter image per character, loading the sprite named by the character's
        // numeric code, for example "97" for 'a'. An extra letter with its image disabled is then
        // added as a trailing space.
        char[] chars = w.Trim().ToCharArray();
        letterPrefab.gameObject.SetActive(false);
        foreach(char c in chars)
        {
            Transform letter = Instantiate(letterPrefab, transform);
            letter.gameObject.SetActive(true);
            letter.name = c.ToString();
            letter.GetComponent<Image>().sprite = GetLetterSprite(c);
            letter.GetComponent<Image>().SetNativeSize();
            // For long sentences each letter's native size is divided by add; for example, with
            // add 1.7 a letter 34 wide becomes 20 wide.
            if (isChangeSize)
            {
                float width = letter.GetComponent<RectTransform>().rect.width;
                float height = letter.GetComponent<RectTransform>().rect.height;
                letter.GetComponent<RectTransform>().sizeDelta = new Vector2(width / add, height / add);
            }
            
        }
        // The word's own image ignores raycasts until MonsterCtrl enables it when the word is
        // handed a slot.
        GetComponent<Image>().raycastTarget = false;
        Transform space = Instantiate(letterPrefab, transform);
        space.gameObject.SetActive(true);
        space.GetComponent<Image>().enabled = false;
        if (isChangeSize)
        {
            float width = space.GetComponent<RectTransform>().rect.width;
            float height = space.GetComponent<RectTransform>().rect.height;

            space.GetComponent<RectTransform>().sizeDelta = new Vector2(width / add, height / add);
        }
        audioController = GameObject.Find("CoreEngine").GetComponent<AudioController>();
        inPos = transform.position;
    }

    public void Move(Transform targetP, float time, Action posAction = null, Action rotAction = null)
    {
        moveTime = time;
        transform.SetParent(Node);
        target = targetP;
        // The target is a world position whose x is shifted left by half the word's rect width.
        // rectTransform comes from Start, so Move relies on Start having already run.
        targetPos = new Vector3(targetP.position.x - rectTransform.rect.width / 2, targetP.position.y, 0);
        MovePosition(time, posAction);
        MoveRotation(time, rotAction);
    }

    public void MovePosition(float time, Action action = null)
    {
        Sequence s = DOTween.Sequence();
        s.Append(rectTransform.DOMove(targetPos, time));
        s.AppendCallback(delegate
        {
            action?.Invoke();
        });
    }

    public void MoveRotation(float time, Action action = null)
    {
        // Integer Range gives a resting tilt of 0 to 9 degrees, which is kept for ReturnTarget.
        targetAngle = UnityEngine.Random.Range(0, 10);
        Sequence s = DOTween.Sequence();
        s.Append(rectTransform.DOLocalRotate(new Vector3(0, 0, targetAngle), time, RotateMode.Fast));
        s.AppendCallback(delegate 
        {
            action?.Invoke();
        });
    }

    /// <summary>
    /// Tweens back to the slot's local position and tilt using the last move time, and
    /// isReturnTarget stays true while the tween runs. target must already have been set by Move.
    /// </summary>
    public void ReturnTarget()
    {
        isReturnTarget = true;
        transform.SetParent(Node);
        Sequence s1 = DOTween.Sequence();
        s1.Append(rectTransform.DOLocalMove(target.localPosition, moveTime));
        s1.AppendCallback(delegate
        {
            isReturnTarget = false;
        });
        
        Sequence s2 = DOTween.Sequence();
        s2.Append(rectTransform.DOLocalRotate(new Vector3(0, 0, targetAngle), moveTime, RotateMode.Fast));
    }

    public Sprite GetLetterSprite(char le)
    {
        return Tools.LoadLetterSprite(Convert.ToInt32(le).ToString());
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // The word is reparented to the Canvas while dragging, and its raycasts are turned off.
        // With raycasts off, the pointer reaches the sentence box underneath, which keeps isIn up
        // to date.
        transform.SetParent(GameObject.Find("Canvas").transform);
        GetComponent<Image>().raycastTarget = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Places the word at the mouse's screen position on each drag event.
        transform.position = Input.mousePosition;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        GetComponent<Image>().raycastTarget = true;
        // A word dropped outside the sentence box, or rejected by JudgeWord, goes back to its
        // slot.
        if (MSGameSentenceBoxCtrl.isIn)
        {
            if (sentenceTransform.GetComponent<MSGameSentenceCtrl>().JudgeWord(word, index))
            {
                GetComponent<Image>().raycastTarget = false;
                transform.SetParent(sentenceTransform);
                Sequence s = DOTween.Sequence();
                s.Append(rectTransform.DOLocalRotate(new Vector3(0, 0, 0), 0.5f));
                // Advances the shared next x by the word's on-screen width. On a drop, the word
                // stays where it was released and is not moved to that x.
                MSGameSentenceCtrl.newWordPosx += GetComponent<RectTransform>().rect.width * GetComponent<RectTransform>().lossyScale.x;
                Debug.Log("进入");
            }
            else
            {
                ReturnTarget();
            }
        }
        else
        {
            ReturnTarget();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A click skips dragging. An accepted word flies to newWordPosx at its Init height, is
        // levelled, and is then parented to the sentence. A rejected click leaves the word where
        // it is.
        if (sentenceTransform.GetComponent<MSGameSentenceCtrl>().JudgeWord(word, index))
        {
            GetComponent<Image>().raycastTarget = false;

            // posX is read before the shared x advances, so two quick clicks get separate
            // positions.
            float posX = MSGameSentenceCtrl.newWordPosx;
            Sequence s1 = DOTween.Sequence();
            s1.Append(rectTransform.DOMove(new Vector3(posX, inPos.y, inPos.z), 0.5f));
            s1.Append(rectTransform.DOLocalRotate(new Vector3(0, 0, 0), 0.2f));
            s1.AppendCallback(delegate 
            {
                transform.SetParent(sentenceTransform);
            });
            MSGameSentenceCtrl.newWordPosx += GetComponent<RectTransform>().rect.width * GetComponent<RectTransform>().lossyScale.x;

            Debug.Log("进入");
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }
}
