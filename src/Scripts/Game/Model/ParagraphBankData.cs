/*
 * Per-account paragraph practice records, each with four scores, said-times count, learned flag
 * and a per-word list.
 */
using System.Collections.Generic;

[System.Serializable]
public class ParagraphBankData
{
    [System.Serializable]
    public class ParagraphBankObj
    {
        public string id;
        public int overall;
        public int accuracy;
        public int fluency;
        public int integrity;
        public int saidtimes;
        public bool isLearned;
        /// <summary>
        /// Reuses the word-level CharaObj type from WordBankData, so word entries share that shape.
        /// </summary>
        public List<WordBankData.WordBankObj.CharaObj> wordList;
    }
    public string account;
    public List<ParagraphBankObj> paragraphebank;
}
