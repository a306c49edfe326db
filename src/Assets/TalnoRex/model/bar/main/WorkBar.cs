/*
 * Detail panel for one unit opened from the task list. It shows the book, level-unit, word count
 * and sentence count, and picks buttons by whether the unit was studied. BeginStudy starts study
 * in Task state, downloading the book first if it is missing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalnoRex
{
    public class WorkBar : MonoBehaviour
    {
        public Text HeadName;
        public Text LevelName;
        public Text WordNum;
        public Text SenNum;

        private TaskData _Data;

        public GameObject HosBtn;
        public GameObject BeginBtn;
        public GameObject RestBtn;
        public void SetData(TaskData data)
        {
            _Data = data;

            HeadName.text = data.GetBook();
            LevelName.text = data.GetLevel() + "-" + data.GetUnit();
            WordNum.text = "单词：" + data.Study.Words.Count;
            SenNum.text = "句子：" + data.Study.Sentences.Count;

            // A studied unit shows the history and reset buttons. An unstudied unit shows only the
            // begin button.
            if (data.State)
            {
                HosBtn.SetActive(true);
                RestBtn.SetActive(true);
                BeginBtn.SetActive(false);
            }
            else
            {
                HosBtn.SetActive(false);
                RestBtn.SetActive(false);
                BeginBtn.SetActive(true);
            }
            gameObject.SetActive(true);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        public void OpenHistory()
        {
            Close();
        }

        public void BeginStudy()
        {
            // The panel is closed before the book check, so after a download the retry call closes
            // it again and then starts study.
            Close();
            if (!BookTool.HasBook(_Data.AbName))
            {
                TKFreeBar.Get.OpenDown(_Data.AbName, () => { BeginStudy(); });
                return;
            }
            TKData.State = TKState.Task;
            MainManager.Get.StudyBegin(_Data);
        }
    }
}
