/*
 * Plays and stops the AudioSource on this object with one toggle. Progress is shown on a fill
 * image inside the first child, which also acts as the stop button and is visible only during
 * playback. Start wires both buttons to the same toggle. Update advances the fill each frame and
 * resets everything once the source stops playing.
 */
using UnityEngine;

public class GameResult_SingCtrl : MonoBehaviour
{
    bool isplay;
    UnityEngine.UI.Image FillAmount;
    float num;
    AudioSource Source;
    GameObject Stopobj;
    // Start is called before the first frame update
    void Start()
    {
        isplay = false;
        Source = transform.GetComponent<AudioSource>();
        Stopobj = transform.GetChild(0).gameObject;
        FillAmount = Stopobj.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>();
        transform.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(audioplay);
        Stopobj.transform.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(audioplay);
        Stopobj.SetActive(false);
    }

    private void audioplay()
    {
        // Stopping here leaves isplay true. The next Update finds the source not playing and
        // resets the timer, the fill and the flag.
        if (isplay)
        {
            Source.Stop();
            Stopobj.SetActive(false);
        }
        else
        {
            isplay = true;
            Source.Play();
            Stopobj.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isplay)
        {
            if (Source.isPlaying)
            {
                num += Time.deltaTime;
                // Progress is the frame time added up since Play divided by the clip length, not
                // the source's own play position. For example, 1.5 s into a 3 s clip gives a fill
                // of 0.5.
                FillAmount.fillAmount = num / Source.clip.length;
            }
            else
            {
                num = 0;
                FillAmount.fillAmount = 0;
                isplay = false;
                Stopobj.SetActive(false);
            }
        }
    }
}
