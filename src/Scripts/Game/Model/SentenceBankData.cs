/*
 * Per-account sentence practice records: sentence text, score, accuracy, integrity, fluency,
 * said-times count, learned flag and a per-word list.
 */
using System.Collections.Generic;

[System.Serializable]
public class SentenceBankData
{
    [System.Serializable]
    public class SentenceBankObj
    {
        public string id;
        public string sentence;
        public int score;
        public int accuracy;
        public int integrity;
        public int fluency;
        public int saidtimes;
        public bool isLearned;
        /// <summary>
        /// Same CharaObj word type as the paragraph bank uses.
        /// </summary>
        public List<WordBankData.WordBankObj.CharaObj> wordList;
    }
    public string account;
    public List<SentenceBankObj> sentencebank;
}
