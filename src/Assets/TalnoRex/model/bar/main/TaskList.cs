/*
 * Builds the task list for the current book. For each level it makes a header TaskData followed by
 * one TaskData per unit, and gives them consecutive IDs chained by NextId. It pours them into
 * TaskCardManager cards, cloning the template card whenever one fills up. It then finds the first
 * unstudied unit across the cards, stores it as NowTask, and rebuilds the layout. GetTaskData
 * follows the NextId chain from a given ID, skipping studied items.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TalnoRex
{
    public class TaskList:MonoBehaviour
    {
        public static TaskList Get;
        public GameObject TaskCard;

        private List<TaskCardManager> Cards =new List<TaskCardManager>();
        private int Nowindex=0;


        public TaskData NowTask;

        private void Awake()
        {
            Get = this;
        }

        public void LoadData(Action action = null)
        {
            Debug.Log("加载任务列表数据！");
            // On reload, all clones are destroyed and only the template card at index 0 is kept
            // and reused.
            if (Cards.Count!=0)
            {
                foreach (var card in Cards)
                {
                    card.gameObject.SetActive(false);
                }
                for (int i = 1; i < Cards.Count; i++)
                {
                    Destroy(Cards[i].gameObject);
                }
                Cards.RemoveRange(1, Cards.Count - 1);
            }


            if (Cards.Count<=0)
            {
                Cards.Add(TaskCard.GetComponent<TaskCardManager>());
            }
            Nowindex = 0;
            Cards[Nowindex].InitData();

            var Levels = TKData.Instance.GetNowLevels();
    
            var ID = 0;
            var datalist = new List<TaskData>();
            foreach (var Level in Levels)
            {
                TaskData task;
                // For these book kinds the header is fetched under a "book"-prefixed level name.
                // Unit lookups still use the plain level name.
                if (BookTool.IsTKA(TKData.Instance.NowBook) || BookTool.IsTKP(TKData.Instance.NowBook)) 
                {
                    task = TKData.Instance.GetTask("book" + Level.name, "book"+ Level.name, true);
                }
                else
                {
                    task = TKData.Instance.GetTask(Level.name, Level.name, true);
                }
                // IDs run through headers and units in one sequence. For example, level A with 2
                // units gives header 0 and units 1 and 2, then level B's header is 3. Each NextId
                // is ID + 1, so the last unit of a level points at the next level's header.
                task.ID = ID; task.NextId = ID+1; ID++;     //ID绑定
                datalist.Add(task);
                for (int j = 0; j < Level.Units.Count; j++)
                {
                    TaskData taskItem = TKData.Instance.GetTask(Level.name, Level.Units[j].name, false);
                    taskItem.ID = ID; taskItem.NextId = ID + 1; ID++; 
                    datalist.Add(taskItem);
                }
            }
            TKData.Instance.SetTasksPlan(datalist);
            foreach (var data in datalist)
            {
                FeedTask(data);
            }
            SetLock();
            UpdateLayout();

            action?.Invoke();
        }

        private void FeedTask(TaskData task)
        {
            // SetData returns false when the current card is full. The task then goes into a new
            // clone, which Nowindex now points at.
            if(! Cards[Nowindex].SetData(task))         //如果为真，表示还未满载
            {
                var card = Instantiate(TaskCard, TaskCard.transform.parent);   //创建卡片
                Cards.Add(card.GetComponent<TaskCardManager>());
                Nowindex++;
                Cards[Nowindex].InitData();
                Cards[Nowindex].SetData(task);
            }
        }
        private void UpdateLayout()
        {
            foreach (var Card in Cards)
            {
                var spacer = Card.transform.GetChild(1).GetComponent<RectTransform>();
                // Layouts are rebuilt from the inside out (slot container, card, then the list),
                // so each parent sizes itself after its children have been resized.
                LayoutRebuilder.ForceRebuildLayoutImmediate(spacer);
                LayoutRebuilder.ForceRebuildLayoutImmediate(Card.GetComponent<RectTransform>());
            }
            LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
        }

        private void SetLock()
        {
            NowTask = null;
            foreach (var card in Cards)
            {
                // Cards are checked in order, and the first one that finds an unstudied unit sets
                // NowTask.
                if (card.SetunLock())
                {
                    NowTask =card.NewTask._Data;
                    break;
                }
            }
        }

        public TaskData GetTaskData(int id)
        {
            foreach (var card in Cards)
            {
                Debug.Log("获取任务ID:"+id);
                var itemCard = card.GetTaskItem(id);
                if (itemCard!=null)
                {
                    if (itemCard.IsStudy())
                    {
                        Debug.Log("该任务已学习");
                        // Studied items and headers are skipped by recursing to NextId. The
                        // recursion ends when a unit is unstudied or when no card holds the ID,
                        // which returns null.
                        return GetTaskData(itemCard.NextId);
                    }
                    return  itemCard._Data;
                }
            }
            return null;
        }

    }
}
