/*
 * Wraps a VideoPlayer for explain panels: it routes audio to the attached AudioSource, copies
 * frames to a RawImage while playing, and calls the panel's VedioCallback when playback reaches
 * endTime or the clip's loop point. The isPlay flag, set by the parameterless Play and cleared on
 * firing, allows one callback per play.
 */
using UnityEngine;
using UnityEngine.Video; 
using UnityEngine.UI;
using TMPro; 

public class VideoTimeTest : MonoBehaviour
{
    public VideoClip videoClip;
    public TextMeshProUGUI videoTimeText;
    public Slider videoTimeSlider;
    public GameObject videoPlayButton;
    public GameObject videoPauseButton;
    public ExplainPanel explain;
    public VideoPlayer videoSource;
    public RawImage rawImage;


    private int currentHour;
    private int currentMinute;
    private int currentSecond;
    private int clipHour;
    private int clipMinute;
    private int clipSecond;

    public float endTime;

    private bool isPlay;

    public bool isPlaying {
        get { 
            return videoSource.isPlaying;
        }
    }


    void Start()
    { 
    }
    private void Awake()
    {
        // Set up in Awake so the player is configured before other components' Start methods use
        // it.
        Init();
    }

    public void Init()
    {
        videoSource = GetComponent<VideoPlayer>();
        //设置播放道
        videoSource.audioOutputMode = VideoAudioOutputMode.AudioSource;
        videoSource.playOnAwake = false;
        //设置近景播放源为 AudioSource
        videoSource.SetTargetAudioSource(0, GetComponent<AudioSource>());
        videoSource.IsAudioTrackEnabled(0);
        videoSource.loopPointReached += test;
        Debug.Log("初始化");
    }

    void test(VideoPlayer video)
    {
        Debug.Log("播放完毕");
        if (isPlay)
        {
            isPlay = false;

            explain.VedioCallback();
        }
    }


    public void SliderEvent()
    {
        // Treats the slider value as a fraction of the clip length; 0.25 on an 80-second clip
        // seeks to 20 s. Needs a clip assigned.
        videoSource.time = videoTimeSlider.value * videoSource.clip.length;
    }


    // Update is called once per frame
    void Update()
    {
        // Frames are copied and the end time checked only while playing, so a paused video never
        // fires the callback from here.
        if (videoSource.isPlaying && videoSource.clip != null)
        {
            rawImage.texture = videoSource.texture;
            AudioEnd();
        }
    }

    /// <summary>
    /// 显示时间
    /// </summary>
    public void ShowAudioTime()
    {

        // Splits the time, e.g. 3725 s gives 1 h 2 min 5 s; only minutes and seconds are printed,
        // so it shows as 02:05.
        currentHour = (int)videoSource.time / 3600;
        currentMinute = (int)(videoSource.time - (currentHour * 3600)) / 60;
        currentSecond = (int)(videoSource.time - currentHour * 3600 - currentMinute * 60);


        videoTimeText.text = string.Format("{0:D2}:{1:D2}/{2:D2}:{3:D2}", currentMinute, currentSecond, clipMinute, clipSecond);
    }
    /// <summary>
    ///  检查是否到达结束时间
    /// </summary>
    private void AudioEnd()
    {
        //到达结束时间  
        if (videoSource.time >= endTime)
        {
            Debug.Log("视频结束");   
         
            Pause();

            if (isPlay)
            {
                isPlay = false;

                explain.VedioCallback();
            }
        }
    }



    public void Stop()
    {
        videoSource.Stop();
        
    }
    public void Pause()
    {
        videoSource.Pause(); 
    }
    /// <summary>
    /// 播放按钮
    /// </summary>
    public void Play(float startTime)
    { 
        // This overload seeks after starting and does not set isPlay, so reaching the end will not
        // call back.
        videoSource.Play();
        videoSource.time = startTime;

    }
    public void Play()
    {
        videoSource.Play();
     
        isPlay = true;
    }



    /// <summary>
    /// 设置开始时间
    /// </summary>
    /// <param name="startTime">Start time.</param>
    public void SetStartTime(float startTime)
    {
        //设置开始时间  
        videoSource.time = startTime;

    }

    /// <summary>
    /// 设置结束时间
    /// </summary>
    /// <param name="pEndTime">End time.</param>
    public void SetEndTime(float pEndTime)
    {
        // SetEndTime(0) reads the clip length, so the clip must be set first; a 10-second clip
        // then ends at 9.98 s.
        endTime = pEndTime;
        //设为0表示结束时间为整个视频片段结束  
        if (endTime == 0)
        {
            //clip.length - 0.02f 是为了减除 末尾无声阶段
            endTime = (float)videoSource.clip.length - 0.02f;
        }
    }

    public void SetClip(VideoClip pAudioClip)
    {
        videoSource.clip = pAudioClip;
    }
}
