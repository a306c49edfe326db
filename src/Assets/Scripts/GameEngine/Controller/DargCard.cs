/*
 * Shows a floating copy of a word card while it is dragged and scores the drop. OnBeginDrag only
 * starts a drag on objects tagged "Player". It copies that card's child sprite onto the "DargBody"
 * object, which then follows the pointer. On release, MatchingGame gets AnswerCorrect if the
 * object under the pointer has the dragged card's name, and AnswerWrong otherwise.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 拖动单词卡片
/// OnBeginDrag---开始拖动，显示拖动对象并使用卡片的Sprite
/// OnDrag-----------拖动，跟随鼠标移动
/// OnEndDrag----终止拖动，隐藏拖动对象并判断答案
/// </summary>
public class DargCard : MonoBehaviour, IDragHandler, IEventSystemHandler, IEndDragHandler, IBeginDragHandler
{
    /// <summary>
    /// Stays null unless the drag began on a "Player" object, so OnEndDrag scores nothing for other
    /// drags.
    /// </summary>
    private GameObject _DargCard;   //拖动对象

    private GameObject _Dargbody;   //需要替换Image的物体

    private Vector3 _pos;                   //记录鼠标位置，然后替换新的Card的位置

    void Start()
    {
        _Dargbody = GameObject.Find("DargBody");
        // The preview is looked up by name and hidden until a valid drag begins.
        _Dargbody.SetActive(false);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (eventData.pointerCurrentRaycast.gameObject != null)
        {
            if (eventData.pointerCurrentRaycast.gameObject.tag=="Player")
            {
                //记录拖动对象
                _DargCard = eventData.pointerCurrentRaycast.gameObject;

                MatchingGame.instance().BeginDrag(_DargCard);
                
                //显示拖动对象
                _Dargbody.SetActive(true);
                // The preview's first child takes the sprite of the card's first child, so both
                // need an Image on child 0.
                _Dargbody.transform.GetChild(0).GetComponent<Image>().sprite = _DargCard.transform.GetChild(0).GetComponent<Image>().sprite;
            }
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Converts the screen pointer to a world point on the preview's plane, using the camera of
        // the event.
        RectTransformUtility.ScreenPointToWorldPointInRectangle(_Dargbody.transform.GetComponent<RectTransform>(), eventData.position, eventData.enterEventCamera, out _pos);

        _Dargbody.transform.GetComponent<RectTransform>().position = _pos;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        //隐藏拖动对象
        _Dargbody.SetActive(false);
        if (_DargCard != null)
        {
            //拖动的对象存在对象
            if (eventData.pointerCurrentRaycast.gameObject != null)
            {
                // A match is decided by equal GameObject names, not by reference.
                if (eventData.pointerCurrentRaycast.gameObject.name==_DargCard.name)
                {
                    MatchingGame.instance().AnswerCorrect(eventData.pointerCurrentRaycast.gameObject);
                }
                else
                {
                    MatchingGame.instance().AnswerWrong(_DargCard);
                }
            }
            else
            {
                MatchingGame.instance().AnswerWrong(_DargCard);
            }

            // Cleared so a later drag that did not start on a card cannot be scored against this
            // one.
            _DargCard = null;
        }
    }
}
