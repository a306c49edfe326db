/*
 * Lets a slider seek the video: pressing pauses and jumps to the slider position; releasing
 * resumes only if it was playing before the press.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class VideoSlider : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public VideoTimeTest audioTimeTest;
    private bool isPlaying;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (audioTimeTest.isPlaying)
        {
            isPlaying = true;
        }
        else
        {
            isPlaying = false;
        }

        audioTimeTest.Pause();
        audioTimeTest.SliderEvent();



    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (isPlaying)
        {
            // Play() also re-arms the end callback in VideoTimeTest.
            audioTimeTest.Play();
        }
    }
}
