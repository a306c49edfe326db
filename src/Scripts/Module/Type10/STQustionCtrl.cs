/*
 * Controls the question images that get dragged onto answer boxes. OnEnable and Init put every
 * image back in its slot and hide it. Init shows only the first count slots. ShowImage then shows
 * each word's image in turn, plays its audio, and waits for the clip to end before the next one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class STQustionCtrl : MonoBehaviour
{
    public List<Transform> imageList = new List<Transform>();

    public List<Transform> imageParent = new List<Transform>();
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnEnable()
    {
        for (int i = 0; i < imageList.Count; i++)
        {
            // Moves each image back under its slot, undoing drops from the last round. This needs
            // imageParent to be at least as long as imageList.
            imageList[i].SetParent(imageParent[i]);
            imageList[i].gameObject.SetActive(false);
        }
    }

    public void Init(int count)
    {
        foreach (var image in imageParent)
        {
            image.gameObject.SetActive(false);
        }
        for (int i = 0; i < count; i++)
        {
            imageParent[i].gameObject.SetActive(true);
            // Reparenting here also resets images that were moved into answer boxes.
            imageList[i].SetParent(imageParent[i]);
            imageList[i].gameObject.SetActive(false);
        }
    }

    public IEnumerator ShowImage(List<string> words, List<string> images, List<string> audios)
    {
        if(imageList.Count != 0)
        {
            for (int i = 0; i < words.Count; i++)
            {
                imageList[i].gameObject.SetActive(true);
                imageList[i].GetComponent<Image>().raycastTarget = true;
                // The image and its slot's BoxUI take the word, which later drag and box checks
                // compare.
                imageList[i].transform.name = words[i];
                imageList[i].parent.GetComponent<BoxUI>().word = words[i];
                // When images is null, the word itself is the image key.
                imageList[i].GetComponent<DragUI>().Init(images == null ? words[i] : images[i]);
                AudioClip audio = Tools.LoadAudio(audios == null ? words[i] : audios[i], "word");

                // A missing clip means no wait, so the next image appears at once.
                if(audio != null)
                {
                    AudioController.Instance.PlaySound(audio);
                    yield return new WaitForSeconds(audio.length);
                }
            }
        }
    }
}
