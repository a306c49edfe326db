/*
 * Serializable interactive classes: each ties course, book and unit ids to begin and end times,
 * star limits and progress, and the web form wraps a class list with its account.
 */
using System.Collections.Generic;

[System.Serializable]
public class InteractiveClassData
{
    [System.Serializable]
    public class InteractiveClass
    {
        public string classID;                  //课程ID
        public string bookID;                   //教材ID
        public string unitID;                   //Unit ID
        public string beginTime;                //开始时间
        public string endTime;                  //结束时间
        public int starMax;                     //最多星星数
        public int starCount;                   //已领取的星星数
        public bool isEnd;                      //是否已结课
        public string schedule;                 //课程完成进度，例如（1/9）
        /// <summary>
        /// Stored separately from schedule; nothing here derives one from the other, so a schedule
        /// of 1/9 matches about 0.11 only if the writer sets both.
        /// </summary>
        public float schedulePer;               //课程完成进度百分比（0.00-1.00）
    }
    [System.Serializable]
    public class InteractiveClassWebData
    {
        public string account;
        public List<InteractiveClass> classes;
    }
    public List<InteractiveClass> interactiveClasses;
}
