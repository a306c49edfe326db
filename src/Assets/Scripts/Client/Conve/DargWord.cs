/*
 * Handles dragging a conveyor card: the card is hidden and a DargBody proxy carrying its icon
 * follows the pointer, and on release the object under the pointer decides whether ConveGame
 * counts a correct or wrong answer.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DargWord : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
{
    private GameObject _DargCard;
    private GameObject _Dargbody;
    private Vector3 _pos;
    // Start is called before the first frame update
    void Start()
    {
        // GameObject.Find only finds active objects, so DargBody must be active when the scene
        // starts; it stays hidden until a drag begins.
        _Dargbody = GameObject.Find("DargBody");
        _Dargbody.SetActive(false);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (eventData.pointerCurrentRaycast.gameObject != null)
        {
            // Only objects tagged Player start a drag; the icon is taken from the first child's
            // Image.
            if (eventData.pointerCurrentRaycast.gameObject.tag == "Player")
            {
                _DargCard = eventData.pointerCurrentRaycast.gameObject;
                _Dargbody.SetActive(true);
                _Dargbody.transform.GetChild(0).GetComponent<Image>().sprite = _DargCard.transform.GetChild(0).GetComponent<Image>().sprite;
                _DargCard.SetActive(false);
                ConveGame.instance().DargBegin(_DargCard);
            }
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        RectTransformUtility.ScreenPointToWorldPointInRectangle(_Dargbody.transform.GetComponent<RectTransform>(), eventData.position, eventData.enterEventCamera, out _pos);
        _Dargbody.transform.GetComponent<RectTransform>().position = _pos;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        _Dargbody.SetActive(false);
        if (_DargCard != null)
        {
            if (eventData.pointerCurrentRaycast.gameObject != null)
            {
                // A drop counts when the target's name equals the card's first letter, ignoring
                // case, e.g. card cat on target C. Any other drop, including empty space, re-shows
                // the card.
                if (eventData.pointerCurrentRaycast.gameObject.name.ToLower() == _DargCard.name[0].ToString().ToLower())
                {
                    ConveGame.instance().CorrectAnswer(_DargCard);
                    _DargCard = null;
                    return;
                }
            }
            ConveGame.instance().WrongAnswer();
            _DargCard.SetActive(true);
            _DargCard = null;
        }
    }

}
