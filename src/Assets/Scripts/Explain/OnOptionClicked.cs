/*
 * Plays its clip whenever the pointer enters this object, but only while isClicked is true.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OnOptionClicked : MonoBehaviour, IPointerEnterHandler
{
    public bool isClicked;
    public AudioClip audioClip;

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (isClicked)
        {
            AudioController.Instance.PlaySound(audioClip);
        }
    }
}
