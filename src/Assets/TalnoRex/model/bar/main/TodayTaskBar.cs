/*
 * Lists today's tasks as TodayItem rows, cloned from the Card template and pooled in Cards. A
 * placeholder is shown when there are none. Show marks the first opening with a PlayerPrefs key so
 * the hint appears only once. Close returns the app from Today to Task state.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalnoRex
{
    public class TodayTaskBar : MonoBehaviour
    {
        public GameObject Card;
        public GameObject nullObj;
        public bool IsInit=true;
        public GameObject Hint;
        /// <summary>
        /// Holds clones only; the template Card itself is never filled.
        /// </summary>
        private List<GameObject> Cards =new List<GameObject>();
        public void SetData(List<TaskData> datas)
        {
            IsInit = false;
            var size = 0;
            // All pooled rows are hidden first, so rows beyond the new count stay hidden.
            foreach (var card in Cards)
            {
                card.SetActive(false);
            }

            nullObj.SetActive(datas == null || datas.Count <= 0);
            foreach (var item in datas)
            {
                if (Cards.Count <= size)
                {
                    Cards.Add(Instantiate(Card, Card.transform.parent));
                }

                var tmp = Cards[size];
                tmp.GetComponent<TodayItem>().SetData(item);
                tmp.SetActive(true);
                size++;
            }
        }

        public void Show()
        {
            gameObject.SetActive(true);
            // The hint shows only when the "FirstOpen" key is absent. Setting the key here keeps
            // the hint from showing on later opens.
            if (!PlayerPrefs.HasKey("FirstOpen"))
            {
                Hint.SetActive(true);
                PlayerPrefs.SetString("FirstOpen","true");
            }
        }

        public void SetTingClick()
        {   
            TKGameData.Get.Show();
        }

        public void Close()
        {
            // The state changes and is reloaded only if it is still Today.
            if (TKData.State == TKState.Today)
            {
                TKData.State = TKState.Task;
                MainManager.Get.LoadState();
            }
            gameObject.SetActive(false);
        }
    }
}
