/*
 * Shows every unit of one book as a card, one card per TaskData. It reuses a pool of card objects
 * that starts with the Card template itself, then clones it as needed. For each task it fills the
 * card's children by position (button, stars, unit name, word count, sentence count) and wires the
 * button to start study. If the book is not yet downloaded, it opens a download dialog first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace TalnoRex
{
    public class TKUnitBar :MonoBehaviour
    {
        public List<Color> Colors;

        public GameObject Card;

        public Text Name;

        /// <summary>
        /// Card pool. Index 0 is the template Card itself, and later entries are clones under the
        /// same parent. Entries past the current data count stay hidden.
        /// </summary>
        private List<GameObject> ALL_Obj = new List<GameObject>();

        public void SetData(List<TaskData> datas)
        {
            // Expects at least one entry. All cards share the first task's book name as the title.
            Name.text = datas[0].GetBook();
            int size;
            if (ALL_Obj.Count==0)
            {
                ALL_Obj.Add(Card);
            }
            else
            {
                // On later calls, the whole pool is hidden first, so leftover cards from a longer
                // previous list do not stay visible.
                foreach (var obj in ALL_Obj)
                {
                    obj.SetActive(false);
                }
            }

             size = 0;
            foreach (var item in datas)
            {
                // The pool grows only when the data outnumbers the cards already made. For
                // example, with 2 pooled cards and 5 tasks, 3 clones are added.
                if (ALL_Obj.Count <= size)
                {
                    ALL_Obj.Add(Instantiate(Card, Card.transform.parent));
                }

                // Fills in the task's plan data before its words, sentences and stars are read
                // below.
                TKData.Instance.SetTaskPlan(item);
                var tmp = ALL_Obj[size];
                var btn = tmp.transform.GetChild(0).GetComponent<Button>();
                // Pooled buttons keep their old listeners, so they are cleared to stop one click
                // starting several studies.
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(() => { StartStudy(item); });   //开始
                tmp.name = GetName(item);   //卡片名
                tmp.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = GetColor(item.GetLevel());     //头颜色
                SetStar(tmp.transform.GetChild(1).gameObject, item.GetStarNum());  //星级
                tmp.transform.GetChild(2).GetComponent<Text>().text = item.GetUnit();   //单元
                tmp.transform.GetChild(3).GetChild(0).GetComponent<Text>().text = item.Study.Words.Count.ToString();    //单词
                tmp.transform.GetChild(4).GetChild(0).GetComponent<Text>().text = item.Study.Sentences.Count.ToString();  //句子
                tmp.SetActive(true);
                size++;
            }
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Checks the level letters in order from A to F, so a level containing both "A" and "C"
        /// gets Colors[0]. Colors needs at least six entries for these indices. Any other level
        /// gets a random colour, since Random.Range(int, int) excludes the max.
        /// </summary>
        private Color GetColor(string str)
        {
            if (str.Contains("A")) return Colors[0];
            if (str.Contains("B")) return Colors[1];
            if (str.Contains("C")) return Colors[2];
            if (str.Contains("D")) return Colors[3];
            if (str.Contains("E")) return Colors[4];
            if (str.Contains("F")) return Colors[5];
            return Colors[Random.Range(0, Colors.Count)];
        }
        private string GetName(TaskData data)
        {
            return data.GetBook() + "_" + data.GetLevel() + "_" + data.GetUnit();
        }
        private void SetStar(GameObject stars, int num)
        {
            // Each child of the stars object holds its star image as its own first child.
            var allStars = new List<GameObject>();
            for (int i = 0; i < stars.transform.childCount; i++)
            {
                allStars.Add(stars.transform.GetChild(i).GetChild(0).gameObject);
            }

            for (int i = allStars.Count - 1; i >= 0; i--)
            {
                // Stars with index below num are turned on. For example, num 3 over 5 slots shows
                // 0–2 and hides 3–4.
                if (i >= num)
                {
                    allStars[i].SetActive(false);
                }
                else
                {
                    allStars[i].SetActive(true);
                }
            }

        }

        private void StartStudy(TaskData data)
        {
            if (!BookTool.HasBook(data.AbName))
            {
                // The callback calls StartStudy again once the download finishes, so the book
                // check runs a second time before study starts.
                TKFreeBar.Get.OpenDown(data.AbName, () => { StartStudy(data); });
                return;
            }
            TKData.State = TKState.Free;
            MainManager.Get.StudyBegin(data);
        }

        public void OnQuit()
        {
            // Clears the selected unit data along with hiding the panel.
            TKData.Instance.UnitData = null;
            gameObject.SetActive(false);
        }
    }
}
