/*
 * Serializable schedule of tasks, where each task carries an id, score, said-times count, end-time
 * string, tags and its own word, paragraph and dialogue bank records.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class CalendarData
{
    [Serializable]
    public class Task
    {
        public string id;
        public float score;
        public int saidtimes;
        public string endime;
        public List<string> tags;
        public List<WordBankData.WordBankObj> wordbank;
        public List<ParagraphBankData.ParagraphBankObj> paragraphbank;
        public List<DialogueBankData.DialogueBankObj> dialogbank;
    }
    public List<Task> tasks;
}
