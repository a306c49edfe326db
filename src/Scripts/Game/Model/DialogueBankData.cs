/*
 * Per-account dialogue practice records, each holding a dialogue id, four scores, said-times count
 * and a learned flag.
 */
using System.Collections.Generic;

public class DialogueBankData
{
    [System.Serializable]
    public class DialogueBankObj
    {
        public string id;
        public int overall;
        public int accuracy;
        public int fluency;
        public int integrity;
        public int saidTimes;
        public bool isLearned;
    }
    public string account;
    public List<DialogueBankObj> dialoguebank;

}
