/*
 * Lets a UI sticker be dragged from its home parent into a house area and back. Init loads the
 * sticker's outside and inside sprites from Resources and sets the home parent. A drag lifts the
 * sticker to the Canvas and makes it follow the pointer; on release it is either registered with
 * MyHouseCtrl under Canvas/House or sent home through ResetParent. A click without a drag removes
 * it from the house when MyHouseCtrl.isInHouse is set, and also sends it home.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 贴纸操作控制
/// </summary>
public class PasterCtrl : MonoBehaviour, IBeginDragHandler,IDragHandler,IEndDragHandler,IPointerDownHandler,IPointerUpHandler
{
    //香闺ID
    public string houseID;
    //贴纸图片
    public Image pasterImage;
    //初始父物体
    public Transform parent;

    /// <summary>
    /// World-space vector from the pointer to the sticker's pivot, taken when a drag starts so the
    /// sticker keeps its grip point instead of jumping to the pointer.
    /// </summary>
    private Vector3 m_offset;   //指针位置与贴纸中心的距离
    private RectTransform m_rt; //贴纸的RectTransform
    //贴纸是否在香闺中
    private bool inHouse;
    //贴纸是否开始拖动
    private bool isDrag;

    private Sprite inSprite;
    private Sprite outSprite;

    private void Start()
    {
        m_rt = GetComponent<RectTransform>();
        pasterImage = GetComponent<Image>();
    }

    private void Update()
    {

    }

    //初始化贴纸
    public void Init(string pasterID,string house,Transform pa,bool isInHouse = false)
    {
        parent = pa;
        m_rt = GetComponent<RectTransform>();
        pasterImage = GetComponent<Image>();
        // Paths are Pasters/<house>/<id>-out and -in. The inside sprite wins when isInHouse is
        // set; with no outside sprite and no house flag, the Image keeps its current sprite.
        outSprite = Resources.Load<Sprite>("Pasters/" + house + "/" + pasterID + "-out");
        inSprite = Resources.Load<Sprite>("Pasters/" + house + "/" + pasterID + "-in");
        if (outSprite != null)
        {
            pasterImage.sprite = outSprite;
        }
        if (isInHouse)
        {
            pasterImage.sprite = inSprite;
        }
        // Resizes the Image to the chosen sprite's pixel size.
        pasterImage.SetNativeSize();
        gameObject.SetActive(true);
        transform.name = pasterID;
        houseID = house;
    }

    //贴纸被按下
    public void OnPointerDown(PointerEventData eventData)
    {
        if (inHouse)
        {
            transform.SetAsLastSibling();
        }
    }

    //开始拖动贴纸
    public void OnBeginDrag(PointerEventData eventData)
    {
        RectTransformUtility.ScreenPointToWorldPointInRectangle(m_rt, eventData.position, eventData.pressEventCamera, out m_offset);
        m_offset = transform.position - m_offset;
        // Reparenting under Canvas lets the sticker move over everything; turning off
        // raycastTarget lets the end-of-drag raycast report what lies under the sticker rather
        // than the sticker itself.
        transform.SetParent(GameObject.Find("Canvas").transform);
        SetDraggedPosition(eventData);
        transform.SetAsLastSibling();
        isDrag = true;
        //在香闺
        inHouse = true;
        transform.GetComponent<Image>().raycastTarget = false;
    }

    //拖动贴纸
    public void OnDrag(PointerEventData eventData)
    {
        SetDraggedPosition(eventData);
    }

    //结束拖动贴纸
    public void OnEndDrag(PointerEventData eventData)
    {
        SetDraggedPosition(eventData);
        // Dropped over nothing: the sticker goes home without touching the house list.
        if (eventData.pointerCurrentRaycast.gameObject == null)
        {
            this.ResetParent();
            return;
        }
        // Dropped back on the object named Pasters: it is removed from the house list, then goes
        // home.
        if (eventData.pointerCurrentRaycast.gameObject.name == "Pasters")
        {
            MyHouseCtrl.Instance.RemovePasterTransform(this.transform);
            this.ResetParent();
        }
        else if (MyHouseCtrl.isInHouse)
        {
            if (inSprite != null)
            {
                pasterImage.sprite = inSprite;
            }
            pasterImage.SetNativeSize();
            MyHouseCtrl.Instance.AddPasterTransformInHouse(this.transform);
            Debug.Log("[parent]-->" + eventData.pointerCurrentRaycast.gameObject.name);
            transform.SetParent(GameObject.Find("Canvas/House").transform);
        }
        else
        {
            this.ResetParent();
        }
        transform.GetComponent<Image>().raycastTarget = true;
        isDrag = false;
    }

    //设置拖动中贴纸的位置
    private void SetDraggedPosition(PointerEventData eventData)
    {
        Vector3 globalMousePos;
        // Position only changes when the pointer maps onto the rectangle's plane; otherwise the
        // sticker stays put for this event.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(m_rt, eventData.position, eventData.pressEventCamera, out globalMousePos))
        {
            m_rt.position = globalMousePos + m_offset;
        }
    }

    //贴纸点击抬起
    public void OnPointerUp(PointerEventData eventData)
    {
        // Only a press and release without a drag reaches this, because isDrag is cleared at the
        // end of each drag.
        if (!isDrag)
        {
            if (MyHouseCtrl.isInHouse)
            {
                MyHouseCtrl.Instance.RemovePasterTransform(this.transform);
            }
            this.ResetParent();
        }
    }

    //回归父物体
    public void ResetParent()
    {
        if (outSprite != null)
        {
            pasterImage.sprite = outSprite;
            pasterImage.SetNativeSize();
        }
        Debug.Log("重置");
        transform.SetParent(parent);
        // A zero local position centres the sticker on its home parent's pivot.
        transform.localPosition = new Vector3(0, 0, 0);
        transform.GetComponent<Image>().raycastTarget = true;
    }
}
