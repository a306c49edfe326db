/*
 * Plays its assigned clip when the text is clicked, but only while isClicked is set, as
 * TopicPanel_Explain does.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TopicText : MonoBehaviour, IPointerClickHandler
{

    public bool isClicked;

    public AudioClip audioClip;

    public void OnPointerClick(PointerEventData eventData)
    {
        //点击文本  
        if (isClicked)
        {

            AudioController.Instance.PlaySound(audioClip);
        }
    }


}
