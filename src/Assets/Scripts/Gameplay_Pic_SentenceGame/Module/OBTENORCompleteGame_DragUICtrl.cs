/*
 * Makes a word card draggable. Init labels the card and parents it to its slot. A drag lifts the
 * card onto the canvas and publishes it through OBTENORSentenceGameManager, the drop is handed to
 * the text selector, and ResetToParent puts the card back in its slot.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OBTENORCompleteGame_DragUICtrl : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    /// <summary>
    /// 显示组件
    /// </summary>
    private Text text;
    /// <summary>
    /// 父节点
    /// </summary>
    private Transform parent;
    /// <summary>
    /// 初始化词卡数据
    /// </summary>
    /// <param name="str">内容</param>
    /// <param name="p">父节点</param>
    public void Init(string str,Transform p)
    {
        transform.gameObject.SetActive(true);
        text = transform.Find("Text").GetComponent<Text>();
        // Both the GameObject name and the label carry the word.
        name = str;
        text.text = str;
        parent = p;
        transform.SetParent(p);
        transform.gameObject.SetActive(true);
    }
    /// <summary>
    ///  获取内容
    /// </summary>
    /// <returns></returns>
    public string GetContent()
    {
        return text.text;
    }
    /// <summary>
    /// 开始拖拽
    /// </summary>
    /// <param name="eventData"></param>
    public void OnBeginDrag(PointerEventData eventData)
    {
        OBTENORCompleteGameCtrl.Instance.SetStartGame(true);
        // Reparenting to the object named Canvas frees the card from its slot node while it moves.
        transform.SetParent(GameObject.Find("Canvas").transform);
        // Turning off raycasts lets the pointer hit what lies under the card during the drag and
        // the drop.
        GetComponent<Image>().raycastTarget = false;
        OBTENORSentenceGameManager.dragUI = transform;
        OBTENORSentenceGameManager.dragStr = text.text;
    }
    /// <summary>
    /// 拖拽中
    /// </summary>
    /// <param name="eventData"></param>
    public void OnDrag(PointerEventData eventData)
    {
        // The card follows the mouse in screen coordinates.
        transform.position = Input.mousePosition;
    }
    /// <summary>
    /// 拖拽结束
    /// </summary>
    /// <param name="eventData"></param>
    public void OnEndDrag(PointerEventData eventData)
    {
        TMPro.Examples.OBTENORCompleteSentenceGame_TMP_TextSelector.Instance.SelectWord();
    }
    /// <summary>
    ///  重置到父节点位置
    /// </summary>
    public void ResetToParent()
    {
        // Restores the slot parent and the raycasting that OnBeginDrag turned off.
        transform.SetParent(parent);
        GetComponent<Image>().raycastTarget = true;
    }
}
