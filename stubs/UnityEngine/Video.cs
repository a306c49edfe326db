// 替身：UnityEngine.Video（VideoPlayer、VideoClip）。不解码视频：播放按剪辑时长推进模拟时间，结束时发 loopPointReached。
using System;

namespace UnityEngine.Video
{
    /// <summary>
    /// Simulates playback without decoding: Play records the start time, time and isPlaying are
    /// derived from Time.time, and a FrameLoop callback scheduled for the remaining length raises
    /// loopPointReached unless looping or paused.
    /// </summary>
    public class VideoClip : Object
    {
        public double length { get; set; } = 1.0;
        public uint width { get; set; } = 1;
        public uint height { get; set; } = 1;
        public ulong frameCount => (ulong)(length * frameRate);
        /// <summary>
        /// Fixed at 25 here, unlike Unity, where it reports the clip's own frame rate.
        /// </summary>
        public double frameRate => 25.0;
        public string originalPath => name;
    }
    public enum VideoSource { VideoClip, Url }
    public enum VideoRenderMode { CameraFarPlane, CameraNearPlane, RenderTexture, MaterialOverride, APIOnly }
    public enum VideoAudioOutputMode { None, AudioSource, Direct, APIOnly }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);
        public event EventHandler loopPointReached;
        public event EventHandler prepareCompleted;
        public event EventHandler started;
        public event ErrorEventHandler errorReceived;
        private float startedAt = -1f;
        private double pausedAt;
        public VideoClip clip { get; set; }
        public string url { get; set; }
        public VideoSource source { get; set; }
        public VideoRenderMode renderMode { get; set; }
        public VideoAudioOutputMode audioOutputMode { get; set; }
        public RenderTexture targetTexture { get; set; }
        public Texture texture => targetTexture;
        public bool isLooping { get; set; }
        public bool playOnAwake { get; set; }
        public bool waitForFirstFrame { get; set; }
        public bool skipOnDrop { get; set; }
        public float playbackSpeed { get; set; } = 1f;
        public bool isPrepared { get; private set; }
        public double length => clip?.length ?? 1.0;
        public ulong frameCount => (ulong)(length * 25);
        public float frameRate => 25f;
        public long frame { get => (long)(time * 25); set => time = value / 25.0; }
        public bool isPlaying => startedAt >= 0f && (isLooping || Time.time - startedAt < length - pausedAt);
        public bool isPaused => startedAt < 0f;
        public double time
        {
            get => startedAt >= 0f ? Math.Min(length, pausedAt + Time.time - startedAt) : pausedAt;
            set { pausedAt = value; if (startedAt >= 0f) startedAt = Time.time; }
        }
        public void Prepare() { isPrepared = true; prepareCompleted?.Invoke(this); }
        public void Play()
        {
            if (!isPrepared) Prepare();
            startedAt = Time.time;
            started?.Invoke(this);
            FrameLoop.Schedule((float)(length - pausedAt), () => { if (startedAt >= 0f && !isLooping && time >= length - 1e-3) { startedAt = -1f; pausedAt = 0; loopPointReached?.Invoke(this); } });
        }
        public void Pause() { pausedAt = time; startedAt = -1f; }
        public void Stop() { pausedAt = 0; startedAt = -1f; }
        public bool IsAudioTrackEnabled(ushort track) => true;
        public void SetDirectAudioVolume(ushort track, float volume) { }
        public void SetDirectAudioMute(ushort track, bool mute) { }
        public void SetTargetAudioSource(ushort track, AudioSource s) { }
        public AudioSource GetTargetAudioSource(ushort track) => null;
    }
}
