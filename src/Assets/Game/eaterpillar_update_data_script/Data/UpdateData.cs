/*
 * Serializable upload payloads, each tagged with an account: a book word or sentence result
 * (course, chosen book, item id, type, score, times said), a dictionary word result keyed by
 * letter, practice time spent in a book or in the dictionary with a timestamp, and a batch of IPA
 * code scores with a star count. The outer class is not serializable itself and only groups these
 * types.
 */
using System.Collections.Generic;

public class UpdateData
{
    [System.Serializable]
    public class UpBookWordOrSentenceData
    {
        public string account;
        /// <summary>
        /// Each payload wraps a single record; the dictionary and practice-time payloads have the
        /// same one-record shape.
        /// </summary>
        public Book book;

        [System.Serializable]
        public class Book
        {
            public string courseid;
            public string chosenbook;
            public string id;
            public int type;
            public float score;
            public int saidtime;
        }
    }

    [System.Serializable]
    public class UpDicWordData
    {
        public string account;
        public Dictionary dictionary;

        [System.Serializable]
        public class Dictionary
        {
            public string letter;
            public string id;
            public float score;
            public int saidtime;
        }
    }

    [System.Serializable]
    public class UpBookPracticeTime
    {
        public string account;
        public PracticeTime book;

        [System.Serializable]
        public class PracticeTime
        {
            public string timestamp;
            public string courseid;
            public string chosenbook;
            public float usetime;
        }
    }

    [System.Serializable]
    public class UpDicPracticeTime
    {
        public string account;
        public PracticeTime dictionary;

        [System.Serializable]
        public class PracticeTime
        {
            public string letter;
            public float usetime;
            public string timestamp;
        }
    }

    [System.Serializable]
    public class UpIpaScore
    {
        public string account;
        public int starCount;
        public List<IpaScore> ipaScores;

        [System.Serializable]
        public class IpaScore
        {
            public string code;
            public float score;
        }
    }
}
