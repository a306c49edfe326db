/*
 * Mastery store holding totals, gold and time, badge lists grouped by level for powers, books and
 * exams, and element records. FindBadge picks one of the three level lists by badge type and
 * searches its badges by id.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 掌握度数据库
/// </summary>
[System.Serializable]
public class MasteryData
{
    [System.Serializable]
    public class LevelData
	{
        public string level;
        /// <summary>
        /// Starts as an empty list in a new instance, so badges can be added without a null check.
        /// </summary>
        public List<BadgeData> list = new List<BadgeData>();
    }
    public int masterscore;
    public int gold;
    public float totaltime;
    public int badgetotal;
    public int wordtotal;
    public int paragraphtotal;
    public int examtotal;
    /// <summary>
    /// All four lists start empty in a new instance, so FindBadge on a fresh object hits an empty
    /// list at index 0.
    /// </summary>
    public List<LevelData> powers = new List<LevelData>();
    public List<LevelData> books = new List<LevelData>();
    public List<LevelData> exams = new List<LevelData>();
    public List<ElementData> elementlist = new List<ElementData>();

    /// <summary>
    /// Only the first LevelData of the chosen list is searched, since num stays 0; an empty list
    /// throws ArgumentOutOfRangeException, a missing id returns null, a duplicate id throws, and a
    /// type outside the three cases returns null.
    /// </summary>
    public BadgeData FindBadge(BadgeType pType, string pID, int pLevel = 1)
    {
        BadgeData temp = null;
        int num = 0;
        switch (pType)
        {
            case BadgeType.Power:
                temp = powers[num].list.Where(obj => obj.id == pID).SingleOrDefault();
                break;
            case BadgeType.Book:
                Debug.Log(books.Count + "[book]");
                temp = books[num].list.Where(obj => obj.id == pID).SingleOrDefault();
                break;
            case BadgeType.Exam:
                temp = exams[num].list.Where(obj => obj.id == pID).SingleOrDefault();
                break;
        }
        return temp;
    }
}
[System.Serializable]
public class BadgeData
{
    public string id;
    public int score;
    public int attempts;
    /// <summary>
    /// Starts empty in a new instance.
    /// </summary>
    public List<string> previds = new List<string>();
}
