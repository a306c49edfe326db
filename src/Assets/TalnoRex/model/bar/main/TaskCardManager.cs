/*
 * Manages one card made of fixed task slots, the TaskItem children under its second child.
 * InitData collects and hides the slots. SetData fills them in order and records each by task ID,
 * and returns false once full so the caller can open a new card. SetunLock finds the first
 * not-yet-studied unit on the card and unlocks it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalnoRex
{
    public class TaskCardManager : MonoBehaviour
    {
        public Dictionary<int,TaskItem> _AllUnit;
        public List<TaskItem> _AllItem;
        /// <summary>
        /// Number of free slots left. The next slot index is _AllItem.Count - _Surple; for example,
        /// with 6 slots and _Surple 4, slot 2 is filled next.
        /// </summary>
        public int _Surple;
        public TaskItem NewTask; 

        public void InitData()
        {
            _AllUnit = new Dictionary<int, TaskItem>();


            _AllItem = new List<TaskItem>();
            for (int i = 0; i < transform.GetChild(1).childCount; i++)
            {
                _AllItem.Add(transform.GetChild(1).GetChild(i).GetComponent<TaskItem>());
                transform.GetChild(1).GetChild(i).gameObject.SetActive(false);
            }
            _Surple = _AllItem.Count;
            this.gameObject.SetActive(true);
        }
        public bool SetData(TaskData data)
        {
            if (_Surple <= 0) return false;
            _AllItem[_AllItem.Count - _Surple].SetData(data);
            // If an ID repeats, the slot is still filled and used, but lookups by that ID keep
            // returning the first item.
            if (!_AllUnit.ContainsKey(data.ID))
            {
                _AllUnit.Add(data.ID, _AllItem[_AllItem.Count - _Surple]);
            }
            else
            {
                Debug.Log("重复的ID：" + data.ID);
            }
            _Surple--;
            return true; 
        }

        public TaskItem GetTaskItem(int id)
        {
            if (_AllUnit.ContainsKey(id))
            {
                return _AllUnit[id];
            }
            else
            {
              
                // On a missed ID, all known keys are logged before returning null.
                foreach (var item in _AllUnit)  //看一下现有的ID
                {
                    Debug.Log("key:"+ item.Key+";value:"+item.Value);
                }
                Debug.Log("不存在的ID" + id);
                return null;
            }
        }

        //跟card卡无关的解锁
        public bool SetunLock()
        {
            bool res = false;
            foreach (var task in _AllUnit)
            {
                // Heads count as studied, so the first item found here is always a locked or open
                // unit.
                if (!task.Value.IsStudy())
                {
                    // For a unit, UnLock hides the lock and returns false, so the else branch
                    // makes that item NewTask. The true branch instead unlocks the item at NextId,
                    // and leaves res false if that ID is not on this card.
                    if (task.Value.UnLock())
                    {
                        NewTask = GetTaskItem(task.Value.NextId);
                        if (NewTask==null)  break;
                        NewTask.UnLock();
                        res = true;
                    }
                    else
                    {
                        NewTask = task.Value;
                        res = true;
                    }
                    // Only the first unstudied item on the card is handled.
                    break;
                }
            }
            return res;
        }
    }
}
