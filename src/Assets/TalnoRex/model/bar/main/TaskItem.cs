/*
 * Displays one slot on the task list card, either as a level header or as a unit. Child positions
 * are fixed: the button is child 0, and it holds the header, the unit label, the lock overlay and
 * a five-star row. SetData resets the slot each time and then shows the header, the stars for a
 * studied unit, or the lock for an unstudied one. _NoClick gates the button, and clicks on a
 * usable unit open the work bar through TaskBarManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TalnoRex
{
    public class TaskItem:MonoBehaviour
    {
        private Button _Btn;

        private GameObject _HeadObj;
        private GameObject _UnitObj;

        private GameObject _Lock;
        private GameObject _Stars;
        private List<GameObject> _star;

        //卡片数据
     


        private bool IsHead;
        public TaskData _Data;
        private bool _NoClick;
        /// <summary>
        /// Child lookups and the listener are redone on every SetData. The button listeners are
        /// cleared first so a reused slot does not stack handlers. All parts start hidden so that
        /// only the branch chosen in SetData is shown.
        /// </summary>
        private void ItemInit()
        {
            _Btn = transform.GetChild(0).GetComponent<Button>();

            _HeadObj = transform.GetChild(0).GetChild(0).gameObject;
            _UnitObj = transform.GetChild(0).GetChild(1).gameObject;

            _Lock = transform.GetChild(0).GetChild(2).gameObject;
            _Stars = transform.GetChild(0).GetChild(3).gameObject;

            _star = new List<GameObject>();
            // Assumes exactly five star slots, each with its star image as its own first child.
            for (int i = 0; i < 5; i++)
            {
                _star.Add(_Stars.transform.GetChild(i).GetChild(0).gameObject);
            }

            _Btn.onClick.RemoveAllListeners();
            _Btn.onClick.AddListener(OnBtnClick);   //开始按钮
            _Lock.SetActive(false);
            _Stars.SetActive(false);

           
            _HeadObj.SetActive(false);
            _UnitObj.SetActive(false);
         
        }

        //初始化一个数据卡片
        public void SetData(TaskData data)
        {
            _Data = data;
            ItemInit();

            IsHead = data.isHead;
            if (IsHead)
            {
                _NoClick = true;    //头卡不可点击
                _HeadObj.SetActive(true);
                _HeadObj.GetComponentInChildren<Text>(true).text = data.GetUnit();   //题头
            }
            else
            {
                 _UnitObj.SetActive(true);
                _UnitObj.GetComponentInChildren<Text>(true).text = data.GetUnit();   //单元名称

                _NoClick = false;   //单元卡，根据是否学习检测可点击

                // A true State marks the unit as studied, so it shows stars and stays clickable.
                // Otherwise the unit is locked and cannot be clicked until UnLock is called.
                if (data.State)
                {
                    _Stars.SetActive(true);
                    ShowStar(data.GetStarNum());
                }
                else
                {
                    _NoClick = true;
                    _Lock.SetActive(true);
                }
            }
            this.gameObject.SetActive(true);

        }

        private void ShowStar(int num)
        {
            for (int i = 0; i < _star.Count; i++)
            {
                // Stars with index below num are shown. For example, num 2 turns on stars 0 and 1.
                if (i>=num)
                {
                    _star[i].SetActive(false);
                }
                else
                {
                    _star[i].SetActive(true);
                }
            }
        }
        public bool IsStudy()
        {
            // Headers always count as studied, so the unlock search and the next-task lookup pass
            // over them.
            if (IsHead) return true;
            return _Data.State;
        }

        //准备解锁
        public bool UnLock()
        {
            // Headers are left untouched and return true. A unit is made clickable and returns
            // false.
            if (IsHead) return true;

            _Lock.SetActive(false);
            _NoClick = false;
            return false;
        }

        public bool IsLock
        {
            get { return _Lock.activeSelf; }
        }

        public int NextId
        {
            get { return _Data.NextId; }
        }

        private void OnBtnClick()
        {
            if (_NoClick) return;
            TaskBarManager.Get.OpenWork(_Data);
        }
    }
}
