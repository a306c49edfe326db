/*
 * Locally stored student progress: per-course book scores for words and sentences, IPA score
 * milestones, a star count and a letter-grouped word dictionary, each with a finder. Lookups match
 * exactly, except Dictionary, which ignores case.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 学生数据，主要存储在本地
/// </summary>
[System.Serializable]
public class StudentData
{
    [System.Serializable]
    public class ScoreObj
    {
        public string id;
        public float score;
        public int saidtime;
    }
    [System.Serializable]
    public class BookObj
    {
        public string courseid;
        public string chosenbook;
        public List<ScoreObj> words;
        public List<ScoreObj> sentences;
        /// <summary>
        /// WordScore and SentenceScore each search only their own list; null when absent, throws on
        /// duplicate ids.
        /// </summary>
        public ScoreObj WordScore(string id)
        {
            return words.Where(obj => obj.id == id).SingleOrDefault();
        }
        public ScoreObj SentenceScore(string id)
        {
            return sentences.Where(obj => obj.id == id).SingleOrDefault();
        }
    }

    [System.Serializable]
    public class TutorialShownObj
    {
        public string name;
        public int tutorialShown;
    }
    [System.Serializable]
    public class IpaScoreObj
    {
        public string code;
        public float score;
    }
    [System.Serializable]
    public class DictionaryObj
    {
        public string letter;
        public List<ScoreObj> words;
        public ScoreObj WordScore(string id)
        {
            return words.Where(obj => obj.id == id).SingleOrDefault();
        }
    }
    
    public string account;
    public int starCount;
    public List<BookObj> book;
    public List<IpaScoreObj> ipaScores; //ipa分数里程碑的列表
    /// <summary>
    /// Wraps starCount with a debug log on each get and set; the field stays public, so direct
    /// writes skip the log.
    /// </summary>
    public int _starCount
    {
        get
        {
            UnityEngine.Debug.Log("-----------------------------获取星星数量：" + starCount);
            return starCount;
        }
        set
        {
            UnityEngine.Debug.Log("-----------------------------设置星星数量：" + starCount);
            starCount = value;
        }
    }

    public List<DictionaryObj> dictionary;

    /// <summary>
    /// Null when no milestone has that code.
    /// </summary>
    public IpaScoreObj IpaScore(string pCode)
    {
        return ipaScores.Where(obj => obj.code == pCode).SingleOrDefault();
    }
    public BookObj Book(string id)
    {
        // Matches on chosenbook, not courseid, so the argument must be the chosen book value.
        return book.Where(obj => obj.chosenbook == id).SingleOrDefault();
    }
    public DictionaryObj Dictionary(string id)
    {
        // Compares upper-cased forms, so "a" finds letter "A"; a null letter or null id throws
        // NullReferenceException, and letters "a" and "A" both present make it throw.
        return dictionary.Where(obj => obj.letter.ToUpper() == id.ToUpper()).SingleOrDefault();
    }
}
