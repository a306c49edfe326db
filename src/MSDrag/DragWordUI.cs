/*
 * Drag handlers for a word tile. While dragged, the tile follows the mouse under the Canvas with
 * raycasts off. On release it moves under WordBoxUI.Box if that is set.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class DragWordUI : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }

    public void BeginDrag()
    {
        transform.SetParent(GameObject.Find("Canvas").transform);
        // With raycasts off, the pointer reaches whatever lies under the tile while it is being
        // dragged.
        transform.GetComponent<Image>().raycastTarget = false;
    }

    public void Drag()
    {
        transform.position = Input.mousePosition;
    }

    public void EndDrag()
    {
        transform.GetComponent<Image>().raycastTarget = true;
        if (WordBoxUI.Box != null)
        {
            Debug.Log("box不为空");
            this.transform.parent = WordBoxUI.Box;
        }
    }
}
