/*
 * Displays a VideoPlayer's output on this object's RawImage and shows an optional mask and play
 * button whenever the video is not playing. Update copies the player's texture each frame, once
 * there is one, and sets the overlays from the playing state. The control methods change the
 * player state, and some of them set the overlays at once.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;

public class UnitVideo : MonoBehaviour {

    public VideoClip videoToPlay;
    public VideoPlayer player;
    public GameObject maskImage;
    public GameObject playButton;
    
    private RawImage rawImage;

    void Start() {
        rawImage = GetComponent<RawImage>();
    }

    /// <summary>
    /// Waits until the player has produced a texture before touching the RawImage or the overlays.
    /// </summary>
    void Update() {
        if (player.texture == null) return;
        rawImage.texture = player.texture;
        if (player.isPlaying) {
            if (maskImage != null) maskImage.SetActive(false);
            if (playButton != null) playButton.SetActive(false);
        } else {
            if (maskImage != null) maskImage?.SetActive(true);
            if (playButton != null) playButton?.SetActive(true);
        }
    }

    /// <summary>
    /// Play followed by Pause leaves the player paused rather than stopped, so it can produce a
    /// frame to show.
    /// </summary>
    public void Step() {
        player.Play();
        player.Pause();
    }
    
    /// <summary>
    /// Loads the clip from Resources by path; when no VideoClip exists there, the player's clip
    /// becomes null.
    /// </summary>
    public void LoadClip(string pClipname) {
        if (player.isPlaying) {
            player.Stop();
        }
        string name = pClipname;
        player.clip = Resources.Load(name) as VideoClip;

        player.Play();
        player.Pause();
    }

    /// <summary>
    /// Width and height of the current clip in pixels; a clip must already be assigned.
    /// </summary>
    public Vector2 GetClipSize() {
        return new Vector2(player.clip.width, player.clip.height);
    }

    public void PlayVideo() {
        player.Play();

        if (maskImage != null) maskImage.SetActive(false);
        if (playButton != null) playButton.SetActive(false);
    }

    public void PlayPauseVideo() {
        if (player.isPlaying) {
            player.Pause();
            if (maskImage != null) maskImage.SetActive(true);
            if (playButton != null) playButton.SetActive(true);
        } else {
            player.Play();
            if (maskImage != null) maskImage.SetActive(false);
            if (playButton != null) playButton.SetActive(false); 
        }
    }

    public void StopVideo() {
        player.Stop();
    }
}
