/*
 * Wraps a speech-scoring engine as a scene singleton. GlobalControl.GameStart calls StartGame,
 * which fetches the engine and this object's AudioSource; until then `_engine` and `_Record` stay
 * null. Screens register their UI callbacks through Init. StartRecord and StopRecord toggle a
 * timed recording. The engine's JSON result arrives in CallBack, which stores the grade and then
 * fires the registered callback. Update pumps the engine every frame once StartGame has run.
 */
using FenraRa;
using ChivoxAIEngine;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace TalnoRex
{
    public class GlobalRecordMark : MonoBehaviour
    {
        private static GlobalRecordMark _instance;
        /// <summary>
        /// Returns whatever the most recent Awake stored, so it is null before any Awake and a
        /// newer instance replaces an older one.
        /// </summary>
        public static GlobalRecordMark Get
        {
            get
            {
                return _instance;
            }
        }
        int _Frequency = 16000;
        AudioSource _Record;
        AudioClip _RecordClip;
        Aiengine1 _engine;
        void Awake()
        {
            _instance = this;
        }
        private void Start()
        {
        }
        private bool IsStart;
        /// <summary>
        /// The IsStart guard makes later calls do nothing, so the engine is fetched only once.
        /// </summary>
        public void StartGame()
        {
            if (!IsStart)
            {
                IsStart = true;
                _Record = GetComponent<AudioSource>();
                _engine = AiEngineManager.Instance.GetAiEngine();
            }
        }
        Action<bool> _SetState;
        Action<float> _SetTime;
        Action _CallBack;
        public void Init(Action<bool> SetState, Action<float> SetTime, Action CallBack)
        {
            _SetState = SetState;
            _SetTime = SetTime;
            _CallBack = CallBack;
        }
        private float _recordTime;
        bool IsRecord;
        /// <summary>
        /// A call made while already recording stops the recording instead of starting one. The
        /// duration is 2 seconds for WORD; other types ask Tools.GetRecordTime, with the paragraph
        /// flag true only for PARAGRAPH. It is passed to Run in milliseconds, so 2f becomes 2000.
        /// </summary>
        public void StartRecord(string word, AiEngine.RecordType recordType)
        {
            if (IsRecord)
            {
                StopRecord();
                return;
            }
            if (Microphone.devices.Length == 0)
            {
                ADHint.Get.SetHint("缺少录音设备", true, null, "取消", null, "确定");
                return;
            }
            
            Debug.Log("设备名称：" + Microphone.devices[0]);
            _recordTime = 2f;
            if (recordType != AiEngine.RecordType.WORD)
            {
                _recordTime = Tools.GetRecordTime(word, recordType == AiEngine.RecordType.PARAGRAPH);
            }
            IsRecord = true;
            _SetTime?.Invoke(_recordTime);
            _SetState?.Invoke(IsRecord);
            _engine.Run(word, recordType, (int)(_recordTime * 1000f));
        }
        public void StopRecord()
        {
            if (!IsRecord)return;
            IsRecord = false;
            _SetState?.Invoke(IsRecord);
            _engine.Stop();
            // Loads the engine's captured audio into the AudioSource, which PlayBack-style replay
            // can then use.
            _Record.clip = _engine.GetAudio();
        }
        public void CancelRecord()
        {
            // Cancel reaches the engine even when idle, but listeners hear a state change only if
            // a recording was active.
            _engine.Cancel();
            if (!IsRecord) return;
            IsRecord = false;
            _SetState?.Invoke(IsRecord);
        }
        public void CallBack(string result)
        {
            // While a CoreEngine exists, the result goes only there, so the fields below and
            // `_CallBack` are left untouched.
            if (CoreEngine.Get != null)
            {
                CoreEngine.Get.startEngineCallback(result);
                return;
            }
            HasResult = true;
            Result = result;
            JsonData json = JsonMapper.ToObject(Result);
            // An error payload resets the grade to 0 and shows a hint; `_CallBack` still runs
            // afterwards.
            if (((IDictionary)json).Contains("errId")){
                OverallGrade = 0;
                GlobalDetection.Get.ErroHint("评测发生了错误："+json["errId"]+" "+json["error"], "确定", "", () => { }, null);
            }
            else
            {
                // Words are graded by `pron`, while sentences and `pred` use `overall`; `pred`
                // also fills ParData. Any other coreType keeps the previous OverallGrade.
                switch (json["params"]["request"]["coreType"].ToString())
                {
                    case "en.word.score":
                        OverallGrade = int.Parse(json["result"]["pron"].ToString());
                        break;
                    case "en.sent.score":
                        OverallGrade = int.Parse(json["result"]["overall"].ToString());
                        break;

                    case "en.pred.score":
                        OverallGrade = int.Parse(json["result"]["overall"].ToString());
                        ParData=JsonMapper.ToObject<PRecordData>(json["result"].ToJson());
                        break;
                }
            }
            _CallBack?.Invoke();
        }
        bool HasResult;
        string Result;
        public int OverallGrade;
        public PRecordData ParData;
        private void Update()
        {
            if (IsStart)
            {
                Engine.StaticUnityUpdate();
                if (_engine != null) _engine.MEngine?.UnityUpdate();
            }
        }
        public void PlayBack(AudioSource _source)
        {
            _engine.PlayBack(_source);
        }
        private void OnDestroy()
        {
        }
    }
    /// <summary>
    /// Field names match the keys of the `pred` result object, since CallBack maps that object onto
    /// this type by name.
    /// </summary>
    [Serializable]
    public class PRecordData
    {
        public int overall;
        public int integrity;
        public int accuracy;
        public FluItem fluency;
        public List<PWordList> details;
        [Serializable]
        public class FluItem
        {
            public int overall;
        }
    }
    [Serializable]
    public class PWordList
    {
        public List<PWordItem> words;
        public string text;
    }
    [Serializable]
    public class PWordItem
    {
        public string text;
        public int score;
    }
}
