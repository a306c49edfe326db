/*
 * Runs one word-pronunciation round. OnEnable hooks GlobalRecordMark's record-state, duration and
 * result callbacks, SetData shows the next word and unlocks input, OnRecord records it, and Update
 * drains the fill bar and stops the recording at zero. Each result is shown and sent through
 * RPCTool. BoutOver locks input and reports readiness at once if idle; otherwise it leaves IsOver
 * set so that CallBack reports readiness after the pending result.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalnoRex
{
    public class OLRecordGame : MonoBehaviour
    {
        public static OLRecordGame Get;

        public Image Icon;

        public Text Word;
        string NowWord;

        public Image Record_Plan;
        bool IsRecord;
        /// <summary>
        /// _conTime keeps the full duration and _recordTime the remainder, and the fill is
        /// remainder over full: 5 s total with 2 s left gives 0.4.
        /// </summary>
        float _recordTime;
        float _conTime;

        public Text Score;

        bool IsOver;

        public GameObject NoClick;

        private void Awake()
        {
            Get = this;
        }

        private void OnEnable()
        {
            Word.text = "等待下轮答题";
            NoClick.SetActive(true);
            Score.transform.parent.gameObject.SetActive(false);
            GlobalRecordMark.Get.Init(new System.Action<bool>(SetRecord), new System.Action<float>(SetRecordTime), new System.Action(CallBack));
        }

        public void SetData(string word)
        {
            // A recording still running from the previous word is cancelled, and its bar cleared,
            // before the new word is shown.
            if(IsRecord)
            {
                SetRecord(false);
                GlobalRecordMark.Get.CancelRecord();
            }
            Word.text = word;
            NowWord = word;

            Icon.sprite = Tools.LoadOLWordIcon(word);

            Score.transform.parent.gameObject.SetActive(false);

            NoClick.SetActive(false);

            IsOver = false;
        }

        public void OnRecord()
        {
            GlobalRecordMark.Get.StartRecord(NowWord,FenraRa.AiEngine.RecordType.WORD);
        }

        public void SetRecord(bool active)
        {
            if(active)
            {
                IsRecord = true;
                Record_Plan.fillAmount = 1;
            }
            else
            {
                IsRecord = false;
                Record_Plan.fillAmount = 0;
            }
        }

        public void SetRecordTime(float time)
        {
            _conTime = time;
            _recordTime = time;
        }

        public void CallBack()
        {
            ShowScore();
            if(IsOver)
            {
                Debug.Log("测评好了");
                RPCTool.Get.SendRecordOverReady();
            }
        }


        private void ShowScore()
        {
            Score.text = GlobalRecordMark.Get.OverallGrade.ToString();
            Score.transform.parent.gameObject.SetActive(true);
            RPCTool.Get.SendRecordScore(GlobalRecordMark.Get.OverallGrade);
        }

        private void Update()
        {
            if(IsRecord)
            {
                _recordTime -= Time.deltaTime;
                if (_recordTime <= 0)
                {
                    // IsRecord stays true until SetRecord(false) arrives, so StopRecord is called
                    // again on each frame until then.
                    GlobalRecordMark.Get.StopRecord();
                }
                else
                {
                    Record_Plan.fillAmount = _recordTime / _conTime;
                }
            }
        }

        public void BoutOver()
        {
            NoClick.SetActive(true);
            IsOver = true;
            // With no recording pending, readiness is sent now. IsOver is cleared so that a later
            // CallBack does not send it again.
            if (!IsRecord)
            {
                IsOver = false;
                Debug.Log("测评好了");
                RPCTool.Get.SendRecordOverReady();
            }
        }
    }
}
