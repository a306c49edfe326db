/*
 * Records from the first microphone and hands the take to an SDK Engine as 16-bit little-endian
 * mono PCM. Run starts the SDK session with the JSON from MakeParam, then starts the microphone. A
 * hidden Updater object calls Tick every frame; Tick stops recording when the time is up or the
 * microphone halts, and lets the SDK run its callback on the main thread. Stop trims and converts
 * the samples, feeds them to the SDK and sets IsWaiting until OnEngineResult clears it and passes
 * the JSON on. Cancel and Delete end recording and evaluation with no result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ChivoxAIEngine;
using LitJson;
using UnityEngine;

namespace FenraRa
{
    /// <summary>
    /// 评测引擎的封装：用麦克风录音，录满时长或被叫停后把录音交给评测 SDK，SDK 的结果 JSON 交给回调
    /// </summary>
    public class Aiengine1
    {
        /// <summary>
        /// The same rate is used for Microphone.Start, the trimmed clip and the sampleRate sent to
        /// the SDK, so all three agree.
        /// </summary>
        private const int Frequency = 16000;
        private readonly Action<string> _onResult;
        private string _device;
        private AudioClip _micClip;      //录音中的麦克风剪辑
        private AudioClip _recordClip;   //录完的音频
        private float _startTime;
        private float _duration;
        private bool _isRecording;
        private bool _isWaiting;         //录音已交给 SDK，等评测结果
        private Updater _updater;

        /// <summary>SDK 的引擎（删除后为 null）</summary>
        public Engine MEngine { get; private set; }
        public bool IsRecording { get { return _isRecording; } }
        public bool IsWaiting { get { return _isWaiting; } }

        public Aiengine1(Engine engine, Action<string> onResult)
        {
            MEngine = engine;
            _onResult = onResult;
        }

        /// <summary>
        /// 开始录音评测：录 milliseconds 毫秒（可提前 Stop），录完交给 SDK 按 type 评测 text
        /// </summary>
        public bool Run(string text, AiEngine.RecordType type, int milliseconds)
        {
            if (MEngine == null) return false;
            // Any earlier run is cancelled first, so a new run never shares the microphone or SDK
            // session with an old one.
            Cancel();
            string[] devices = Microphone.devices;
            if (devices.Length == 0)
            {
                Debug.LogError("没有录音设备");
                return false;
            }
            // The SDK session starts before the microphone; if the microphone then fails, the
            // session is cancelled below.
            int ret = MEngine.Start(MakeParam(text, type), OnEngineResult);
            if (ret != 0)
            {
                Debug.LogError("评测启动失败：" + ret);
                return false;
            }
            _device = devices[0];
            // The duration is never under 0.1 s, so 0 ms still records briefly; 2500 ms gives 2.5
            // s.
            _duration = Mathf.Max(0.1f, milliseconds / 1000f);
            //剪辑比录音时长多留一秒，录满前由 Tick 停下
            _micClip = Microphone.Start(_device, false, Mathf.CeilToInt(_duration) + 1, Frequency);
            // The clip length is rounded-up seconds plus one; 2.5 s gives a 4 s clip.
            if (_micClip == null)
            {
                MEngine.Cancel();
                return false;
            }
            _recordClip = null;
            // Real time is used, so the recording length does not depend on Time.timeScale.
            _startTime = Time.realtimeSinceStartup;
            _isRecording = true;
            // The updater object is created once and reused by later runs.
            EnsureUpdater();
            return true;
        }

        /// <summary>
        /// 停止录音，把录音交给 SDK 评测（结果稍后到回调）
        /// </summary>
        public void Stop()
        {
            // A second Stop, or a Stop after Cancel, does nothing, so the SDK is fed at most once
            // per run.
            if (!_isRecording) return;
            _isRecording = false;
            // While the microphone is running, its write position is the count of samples
            // captured. If it has already stopped (the clip is full), the whole clip length is
            // used.
            int length = Microphone.IsRecording(_device) ? Microphone.GetPosition(_device) : _micClip.samples;
            Microphone.End(_device);
            // Caps the take at the requested time, since the clip is longer: 2.5 s at 16000 Hz
            // keeps at most 40000 samples.
            length = Mathf.Min(length, Mathf.CeilToInt(_duration * Frequency));
            float[] samples = new float[length];
            if (length > 0) _micClip.GetData(samples, 0);
            // AudioClip.Create needs at least one sample, so an empty take becomes a one-sample
            // clip.
            _recordClip = AudioClip.Create("Record", Mathf.Max(1, length), 1, Frequency, false);
            _recordClip.SetData(samples, 0);

            // Each sample is clamped, scaled to a short and written low byte first, matching
            // sampleBytes 2. For example, 0.5 becomes 16383, written as 0xFF then 0x3F.
            byte[] pcm = new byte[length * 2];
            for (int i = 0; i < length; i++)
            {
                short s = (short)(Mathf.Clamp(samples[i], -1f, 1f) * short.MaxValue);
                pcm[i * 2] = (byte)s;
                pcm[i * 2 + 1] = (byte)(s >> 8);
            }
            MEngine.Feed(pcm, pcm.Length);
            // If the SDK's Stop fails, IsWaiting stays false and no result is expected.
            _isWaiting = MEngine.Stop() == 0;
        }

        /// <summary>
        /// 取消录音和评测，不会有结果
        /// </summary>
        public void Cancel()
        {
            // The microphone is ended only while recording. The SDK is cancelled only when a
            // session is recording or waiting for a result.
            if (_isRecording) Microphone.End(_device);
            if (_isRecording || _isWaiting) MEngine?.Cancel();
            _isRecording = false;
            _isWaiting = false;
        }

        /// <summary>
        /// 录到的音频（录音中为麦克风剪辑）
        /// </summary>
        public AudioClip GetAudio()
        {
            // During recording this is the longer live microphone clip; after Stop it is the
            // trimmed copy.
            return _isRecording ? _micClip : _recordClip;
        }

        public void PlayBack(AudioSource source)
        {
            AudioClip clip = GetAudio();
            if (source == null || clip == null) return;
            source.clip = clip;
            source.Play();
        }

        /// <summary>
        /// 释放引擎
        /// </summary>
        public void Delete()
        {
            Cancel();
            // With MEngine null, later Run calls return false, so this wrapper cannot be used
            // again.
            MEngine?.Delete();
            MEngine = null;
            // The updater object survives scene loads, so it is destroyed here explicitly.
            if (_updater != null) UnityEngine.Object.Destroy(_updater.gameObject);
            _updater = null;
        }

        //每帧：录满时长就停下；让 SDK 在主线程发回调
        private void Tick()
        {
            // The second test stops the run when the microphone ends by itself, for example when
            // its clip fills.
            if (_isRecording && (Time.realtimeSinceStartup - _startTime >= _duration || !Microphone.IsRecording(_device)))
            {
                Stop();
            }
            // The SDK is pumped every frame, even when not recording, so a pending result is
            // delivered after recording ends.
            MEngine?.UnityUpdate();
        }

        private void OnEngineResult(string result)
        {
            // Cleared before the callback, so the receiver already sees IsWaiting as false.
            _isWaiting = false;
            _onResult?.Invoke(result);
        }

        private string MakeParam(string text, AiEngine.RecordType type)
        {
            var request = new Dictionary<string, object>();
            request["refText"] = text;
            request["rank"] = 100;
            switch (type)
            {
                case AiEngine.RecordType.SENTENCE:
                    request["coreType"] = "en.sent.score";
                    break;
                case AiEngine.RecordType.PARAGRAPH:
                    request["coreType"] = "en.pred.score";
                    break;
                case AiEngine.RecordType.LIMITED:
                    //驰声用限定句识别，先声用限定句评测
                    request["coreType"] = MEngine is SSoundEngine ? "en.pcha.score" : "en.sent.rec";
                    request["lm"] = text.Split('|').Select(s => new Dictionary<string, object> { { "text", s.Trim() } }).ToList();
                    break;
                // WORD and IPA both fall through to word scoring.
                default:
                    request["coreType"] = "en.word.score";
                    break;
            }
            var param = new Dictionary<string, object>();
            param["coreProvideType"] = "cloud";
            param["app"] = new Dictionary<string, object> { { "userId", "guest" } };
            param["audio"] = new Dictionary<string, object> { { "audioType", "pcm" }, { "sampleRate", Frequency }, { "channel", 1 }, { "sampleBytes", 2 } };
            param["request"] = request;
            return JsonMapper.ToJson(param);
        }

        private void EnsureUpdater()
        {
            if (_updater != null) return;
            GameObject go = new GameObject("AiEngineUpdater");
            // Hidden and kept across scene loads, so Tick keeps running while scenes change.
            go.hideFlags = HideFlags.HideAndDontSave;
            UnityEngine.Object.DontDestroyOnLoad(go);
            _updater = go.AddComponent<Updater>();
            _updater.owner = this;
        }

        private class Updater : MonoBehaviour
        {
            public Aiengine1 owner;

            private void Update()
            {
                if (owner != null) owner.Tick();
            }
        }
    }
}
