/*
 * Describes one study task for a book, level and unit. It holds a Tag joining the names with
 * underscores, the name of the asset bundle holding its resources, and a score. Except for head
 * tasks, it also holds a StudyData built from the book tables. The Get accessors read names from
 * Study when it exists and otherwise split Tag, so head tasks still report their book, level and
 * unit.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

namespace TalnoRex
{
    public class TaskData
    {
        public int ID;
        public int NextId;
        public string Tag;
        public bool isHead;
        public bool State;
        public int Score;
        public string AbName;
        public StudyData Study;
        public string StartTime;
        public string EndTime;

        
        public TaskData(string bookName,string levelName,string unitName, bool ishead=false)
        {
            // Bundle names follow the book, e.g. "TK English Advance", "2", "3" gives
            // "tka_book2_3". An unknown book logs an error and leaves an empty name.
            Tag = bookName + "_" + levelName + "_" + unitName;
            switch (bookName)
            {
                case "TK English":
                    AbName = "tk_" + levelName;
                    break;
                case "TK English Advance":
                    AbName = "tka_book" + levelName + "_" + unitName;
                    break;
                case "TK Dictionary":
                    AbName = "dict_" + levelName;
                    break;
                case "TK Phonics":
                    AbName = "tkp_book" + levelName;
                    break;
                default:
                    Debug.LogError("书名错误！");
                    AbName = "";
                    break;
            }
            
            // Head tasks stop here with Study null, so GetWords, GetSens and GetDias return null
            // for them. GetID, GetPar and GetPSenId need a non-head task.
            if (ishead)
            {
                isHead = true;
                return;
            }
            isHead = false;
            Study = new StudyData(bookName,levelName, unitName);
        }

        /// <summary>
        /// Awards one star each at 20, 40, 60, 80 and 90 points, 0 to 5 in total; a Score of 85
        /// gives 4.
        /// </summary>
        public int GetStarNum()
        {
            int tmpNum = 0;
            if (Score >= 20)
            {
                tmpNum += 1;
                if (Score >= 40)
                {
                    tmpNum += 1;
                    if (Score >= 60)
                    {
                        tmpNum += 1;
                        if (Score >= 80)
                        {
                            tmpNum += 1;
                            if (Score >= 90)
                            {
                                tmpNum += 1;
                            }
                        }
                    }
                }
            }
            return tmpNum;
        }

        public string GetBook()
        {
            if (Study == null)
            {
                // Tag parts are taken by position, so this needs names that contain no underscores
                // of their own.
                return Tag.Split('_')[0].ToString();
            }
            return Study.Book;
        }

        public string GetLevel()
        {
            if (Study == null)
            {
                return Tag.Split('_')[1].ToString();
            }
            return Study.Level;
        }
        public string GetUnit()
        {
            if (Study == null)
            {
                return Tag.Split('_')[2].ToString();
            }
            return Study.Unit;
        }

        public List<StudyItem> GetWords()
        {
            if (Study == null)
            {
                Debug.LogError("不存在的学习数据");
                return null;
            }
            return Study.Words;
        }
        public List<StudyItem> GetSens()
        {
            if (Study == null)
            {
                Debug.LogError("不存在的学习数据");
                return null;
            }
            return Study.Sentences;
        }
        public List<diaData> GetDias()
        {
            if (Study == null)
            {
                Debug.LogError("不存在的学习数据");
                return null;
            }
            return Study.Dialogues;
        }

        public string GetID(string word)
        {
            string id = "";
            // Finds the phonics entry whose text equals word and returns its id, or "" if none
            // matches.
            if (Study.Pwords!=null)
                id = Study.Pwords.Where(obj => obj.data == word).FirstOrDefault()?.id ?? "";
            return id;
        }

        public string GetPar()
        {
            return Study.Pstr;
        }

        public string GetPSenId(string id)
        {
            return Study.GetPSenId(id);
        }


        
    }
}
