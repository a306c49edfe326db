/*
 * Entry point for the task panels. It holds the review, today and work bars, and exposes itself
 * through the static Get set in Awake. Opening the today panel first requests the account's daily
 * task from the server. In the callback, it either shows the existing server or local today list,
 * or builds a local list by walking the task chain from TaskList's current task. ReadToday is the
 * shared last step: it fills the plan data, then hands the list to the today bar.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalnoRex
{
    public class TaskBarManager: MonoBehaviour
    {
        public ReviewBar _Review;

        public TodayTaskBar _TodyTask;

        public WorkBar _Work;

        public static TaskBarManager Get;
        private bool _TodayInit =true;
        private void Awake()
        {
            Get = this;
        }

        public void OpenReview()
        {
            _Review.SetData();
        }

        public void OpenTody()
        {
            LoadToday(()=> 
            { 
                // If neither the server nor local storage has today's tasks, a default list is
                // built locally before the bar is shown.
                if (TKData.Instance.HasSeverToday||TKData.Instance.HasLocalToday)
                {
                    ReadToday();
                    _TodyTask.Show();
                }
                else
                {
                    LoadLocalToday();//加载本地默认当天任务
                    _TodyTask.Show();
                }
               
            });
        }

        public void OpenWork(TaskData data)
        {
           _Work.SetData(data);
        }

        private void LoadToday(Action action=null)
        {
            var url = Constants.GetToDayTask;
            var formData = new Dictionary<string, string> { { "account", TKData.Instance.account} };
            // An empty reply skips SetToday and runs the action directly. A non-empty reply is
            // parsed by TKData, which receives the action.
            StartCoroutine(WebTools.SendData(url, formData, (str) => {
                Debug.Log("[读取每日任务数据:]" + str);
                if (!string.IsNullOrEmpty(str))
                {
                    TKData.Instance.SetToday(str, action);
                }
                else
                {
                    action?.Invoke(); 
                }
            }));
        }
        private void ReadToday()
        {
            // Plans are set on the tasks before the bar reads their words and sentences.
            TKData.Instance.SetTasksPlan(TKData.Instance.Today_AllTask);
            _TodyTask.SetData(TKData.Instance.Today_AllTask);
        }

        /// <summary>
        /// 加载本地当天的计划
        /// </summary>
        public void LoadLocalToday()
        {
            // NowTask is set by TaskList's lock pass, so this does nothing until the task list has
            // been loaded.
            var task = TaskList.Get.NowTask;
            if (task!=null)
            {
                var size = TKData.Instance.SelfTaskNumber;
                var list = new List<TaskData>();
                list.Add(task);
                // The current task already counts as one entry. For example, SelfTaskNumber 3 adds
                // at most 2 following tasks, and a value of 1 or less keeps only the current one.
                size--;
                for (int i = 0; i < size; i++)
                {
                    // GetTaskData skips studied items and heads along the NextId chain. A null
                    // result, meaning the chain has ended, stops the list early.
                    task = TaskList.Get.GetTaskData(task.NextId);
                    if (task==null) break;
                    list.Add(task);
                }
                TKData.Instance.SetToday(list);
                ReadToday();
            }
        }

        public void CloseToday()
        {
            _TodyTask.Close();
        }
    }
}
