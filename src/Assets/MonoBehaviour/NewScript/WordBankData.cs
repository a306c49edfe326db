/*
 * Serializable word bank for one account: each word has a score, a say count, a learned flag and
 * per-character IPA scores.
 */
using System.Collections.Generic;

[System.Serializable]
public class WordBankData
{
    public string account;
    public List<WordBankObj> wordbank;

    [System.Serializable]
    public class WordBankObj
    {
        public string word;
        public float score;
        public int saidtimes;
        public bool isLearned;
        public List<CharaObj> ipaList;

        [System.Serializable]
        public class CharaObj
        {
            public string chara;
            public int score;

            /// <summary>
            /// Declaring the two-argument constructor removes C#'s implicit parameterless one, so
            /// it is written out for code that creates instances without arguments.
            /// </summary>
            public CharaObj()
            {
            }

            public CharaObj(string chara, int score)
            {
                this.chara = chara;
                this.score = score;
            }
        }
    }
}
