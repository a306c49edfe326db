/*
 * Serializable upload record of a finished task: names, score and times copied from TaskData, plus
 * lists of word, sentence, dialogue and essay scores. The constructor fills only the essay list;
 * the others start empty for the caller to fill.
 */
using System.Collections.Generic;

namespace TalnoRex
{
    [System.Serializable]
    public class TaskUpData
    {
        [System.Serializable]
        public class WordItem
        {
            public string word;
            public int score;
        }
        [System.Serializable]
        public class SenItem
        {
            public string sentcence;
            public int score;
        }
        [System.Serializable]
        public class DiaItem
        {
            public string id;
            public string sentcence;
            public int score;
        }
        [System.Serializable]
		public class EssayItem
		{
			public string id;
			public int score;
		}
		public string book;
		public string level;
		public string unit;
		public int score;
		public string start_time;
		public string end_time;
		public string mold;
		public List<WordItem> word;
		public List<SenItem> sentcence;
		public List<DiaItem> dialogue;
		public List<EssayItem> essay;
		public TaskUpData(TaskData data)
		{
			book = data.GetBook();
			level = data.GetLevel();
			unit = data.GetUnit();
			score = data.Score;
			start_time = data.StartTime;
			end_time = data.EndTime;
			word = new List<WordItem>();
			sentcence = new List<SenItem>();
			dialogue = new List<DiaItem>();
			// The single essay entry comes from the paragraph item, with its score cut to an int,
			// e.g. 87.6 becomes 87. data.Study must be set, so head tasks cannot be passed.
			essay = new List<EssayItem>() { new EssayItem() { id=data.Study.Pdata.id,score=(int)data.Study.Pdata.score} };
		}
    }
}
