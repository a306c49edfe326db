/*
 * Wraps one AudioSource with play, pause, stop and loop controls, loading clips from Resources or
 * through Tools.LoadAudio before playing them. Each Awake stores itself in the static Instance, so
 * other code reaches the most recently awakened player through it.
 */
using UnityEngine;

public class AudioController : MonoBehaviour
{
    public AudioSource soundPlayer;
    AudioClip soundClip = null;
    public bool isPlaying
    {
        get
        {
            return soundPlayer.isPlaying;
        }
    }
    void Awake()
    {
        instance = this;

    }
    void Update()
    {
    }

   

    public void Pause()
    {
        soundPlayer.Pause();
    }
    public void Play()
    {
        soundPlayer.Play();
    }
    public void SetLoop(bool b)
    {
        soundPlayer.loop = b;
    }

    public void PlaySound(AudioClip audioClip)
    {
        // A null clip leaves the current clip and playback untouched.
        if (audioClip == null) return;

        soundPlayer.clip = audioClip;
        soundPlayer.Play();
    }
    public void PlaySoundFile(string pFullpath)
    {
        string fileName = pFullpath;

        // The argument is a Resources path. A missing asset, or one that is not audio, gives null,
        // and nothing plays.
        soundClip = Resources.Load(fileName) as AudioClip;

        if (soundClip == null)
        {
            Debug.Log("Sound clip missing:" + fileName);
            return;
        }
        soundPlayer.clip = soundClip;
        soundPlayer.Play();
    }


    public void PlayWordSound(string pSoundName)
    {
        soundClip = Tools.LoadAudio(pSoundName, "word");
        soundPlayer.clip = soundClip;
        Debug.Log("[sound id]-->" + pSoundName);
        soundPlayer.Play();
    }

    public void PlaySentenceAudio(string sentenceID)
    {
        // This path is only logged; the clip itself is loaded by sentence id through
        // Tools.LoadAudio.
        string filename = Constants.pathSentenceAudio + sentenceID;
        Debug.Log("filename:" + filename);
        soundClip = Tools.LoadAudio(sentenceID, "sentence");
        soundPlayer.clip = soundClip;
        soundPlayer.Play();
    }
    public void Stop()
    {
        soundPlayer.Stop();
    }
    /// <summary>
    /// Has a setter, so other code can replace the instance that Awake stored.
    /// </summary>
    public static AudioController Instance
    {
        get { return instance; }
        set { instance=value; }
    }
    private static AudioController instance;
}
