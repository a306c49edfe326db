using UnityEngine;

public class AudioControl : MonoBehaviour
{
    /// <summary>
    /// Static and set in Start. It is null until then, and the last instance to start wins.
    /// </summary>
    public static AudioSource audioSource;
    // Start is called before the first frame update
    void Start()
    {

        audioSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
