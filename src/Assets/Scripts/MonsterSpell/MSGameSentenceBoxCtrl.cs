/*
 * Keeps a static flag that is true while the pointer is over this box. WordMoveCtrl.OnEndDrag
 * reads the flag to decide whether a dropped word gets judged.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MSGameSentenceBoxCtrl : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Transform sentenceContent;
    public static bool isIn;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnPointerEnter(PointerEventData eventData)  //当指针进入的时候
    {
        isIn = true;
        Debug.Log("[Pointer Enter]");
    }


    public void OnPointerExit(PointerEventData eventData)
    {
        isIn = false;
        Debug.Log("[Pointer Out]");
    }
}
