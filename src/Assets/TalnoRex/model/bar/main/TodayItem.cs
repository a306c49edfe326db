/*
 * Renders one row of the today list: book, level and unit in the title, word and sentence counts
 * in the hint, a done marker when today's record has is_study equal to 1, and a star count.
 * Clicking the row starts study in the Today state, downloading the book first if needed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TalnoRex
{
    public class TodayItem : MonoBehaviour
    {
        public Text Head;
        public Text Hint;
        public GameObject OverBtn;
        public GameObject Stars;

        private List<GameObject> showStar;
        private TaskData _Data;

        private void InitData()
        {
            // Every star starts hidden, so ShowStar only has to turn on the first num stars.
            OverBtn.SetActive(false);
            showStar = new List<GameObject>();
            for (int i = 0; i < Stars.transform.childCount; i++)
            {
                var tmp = Stars.transform.GetChild(i).GetChild(0).gameObject;
                tmp.SetActive(false);
                showStar.Add(tmp);
            }
        }
        /// <summary>
        /// 初始化单个数据
        /// </summary>
        /// <param name="data"></param>
        public void SetData(TaskData data)
        {
            InitData();
            _Data = data;
            // For example, this gives a title such as "Book L1 Unit3", formed from book, level and
            // unit joined with spaces and the literal " Unit".
            Head.text = data.GetBook() + " " + data.GetLevel() + " Unit" + data.GetUnit();
            Hint.text = "单词:" + data.Study.Words.Count + "　　句子:" + data.Study.Sentences.Count;
            if (TKData.Instance.GetToday(data).is_study==1)  //当天是否学习完成
            {
                OverBtn.SetActive(true);
            }
            else
            {
                OverBtn.SetActive(false);
            }

            ShowStar(data.GetStarNum());
        }

        private void ShowStar(int num)
        {
            for (int i = 0; i < num; i++)
            {
                showStar[i].SetActive(true);
            }
        }

        public void OnClick()
        {
            
            if (!BookTool.HasBook(_Data.AbName))
            {
                // After the download, OnClick runs again, so the book check is repeated before
                // study starts.
                TKFreeBar.Get.OpenDown(_Data.AbName, () => { OnClick(); });
                return;
            }
            TKData.State = TKState.Today;
            MainManager.Get.StudyBegin(_Data);
        }
    }
}
