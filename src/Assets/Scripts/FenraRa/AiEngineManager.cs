/*
 * Keeps one engine wrapper, built on first use with either Engine or SSoundEngine depending on
 * Constants.isAiEngine. Start and stop requests pass through to that wrapper. Both Stop and each
 * arriving result refresh ReplayClip, so StartPlayback plays the newest take on AudioRecorder.
 * Results go to GlobalRecordMark if it exists, else to CoreEngine, else to the log. After
 * DeleteEngin, the next GetAiEngine builds a fresh wrapper.
 */
using System;
using ChivoxAIEngine;
using TalnoRex;
using UnityEngine;

namespace FenraRa
{
    /// <summary>
    /// 语音评测管理：持有评测引擎（Constants.isAiEngine 为 true 用驰声，否则用先声），
    /// 录音、停止、回放；评测结果交给 GlobalRecordMark（它再转给 CoreEngine），没有它时直接交给 CoreEngine
    /// </summary>
    public class AiEngineManager : Singleton<AiEngineManager>
    {
        private Aiengine1 _engine;

        /// <summary>播放录音的声源</summary>
        public AudioSource AudioRecorder { get; set; }
        /// <summary>最近一次的录音</summary>
        public AudioClip ReplayClip { get; set; }

        public void Init()
        {
            // Repeated Init calls keep the existing wrapper, so the SDK engine and its result
            // callback are not replaced.
            if (_engine != null) return;
            Engine engine = Constants.isAiEngine ? new Engine() : new SSoundEngine();
            _engine = new Aiengine1(engine, OnResult);
        }

        public Aiengine1 GetAiEngine()
        {
            Init();
            return _engine;
        }

        /// <summary>设备标识符（评测 SDK 给的）</summary>
        public string GetDevice_id()
        {
            // Static call on Engine; it does not need Init to have run.
            return Engine.GetDeviceId();
        }

        /// <summary>
        /// 开始录音评测，录音开始后调用 action
        /// </summary>
        public void StartRecordInWin(string text, AiEngine.RecordType type, float recordTime, Action action)
        {
            // Cleared first so that, if the start fails, StartPlayback has nothing from the
            // previous take to play.
            ReplayClip = null;
            // Seconds become milliseconds, e.g. 2.5 gives 2500. action runs only when Run reports
            // a real start: a microphone exists, the SDK start returned 0 and the clip was
            // created.
            if (GetAiEngine().Run(text, type, (int)(recordTime * 1000f)))
            {
                action?.Invoke();
            }
        }

        /// <summary>
        /// 停止录音；返回是否还在等评测结果
        /// </summary>
        public bool StopRecordInWin()
        {
            if (_engine == null) return false;
            _engine.Stop();
            ReplayClip = _engine.GetAudio();
            // True means the SDK accepted the audio and OnResult will be called later.
            return _engine.IsWaiting;
        }

        /// <summary>播放最近一次的录音</summary>
        public void StartPlayback()
        {
            if (AudioRecorder == null || ReplayClip == null) return;
            AudioRecorder.clip = ReplayClip;
            AudioRecorder.Play();
        }

        public void DeleteEngin()
        {
            if (_engine == null) return;
            _engine.Delete();
            _engine = null;
        }

        private void OnResult(string result)
        {
            // A result can follow a stop made by the wrapper's own timer rather than
            // StopRecordInWin, so the replay clip is refreshed here too.
            if (_engine != null) ReplayClip = _engine.GetAudio();
            if (GlobalRecordMark.Get != null)
            {
                GlobalRecordMark.Get.CallBack(result);
            }
            else if (CoreEngine.Get != null)
            {
                CoreEngine.Get.startEngineCallback(result);
            }
            else
            {
                Debug.Log("评测结果没有接收者：" + result);
            }
        }
    }
}
