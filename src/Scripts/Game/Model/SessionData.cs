/*
 * Serializable session report for an account: begin and end times, scored items for words,
 * paragraphs, dialogues and IPA, game durations, per-unit game records and an IPA module score.
 * Each item list is wrapped in a class whose single field names it, so it nests one level deep
 * under that name.
 */
using System.Collections.Generic;

/// <summary>
/// 学生专注数据结构方法
/// </summary>
[System.Serializable]
public class SessionData
{
    [System.Serializable]
    public class WordsData
    {
        public List<ItemData> words; // words:[{id,score,times}]
    }
    [System.Serializable]
    public class ParagraphsData
    {
        public List<ItemData> paragraphs; // paragraphs:[{id,score,times}]
    }
    [System.Serializable]
    public class DialoguesData
    {
        public List<ItemData> dialogues; // dialogues:[{id,score,times}]
    }
    [System.Serializable]
    public class IpasData
    {
        public List<ItemData> ipas; // ipas:[{id,score,times}]
    }
    [System.Serializable]
    public class ItemData
    {
        public string id; // id:string
        public float score; // score:float 分数范围0~5分
        public int times; // times:int
    }
    [System.Serializable]
    public class GamesData
    {
        public List<GameData> games;
    }
    /// <summary>
    /// This nested GameData is distinct from the top-level GameData class; inside SessionData the
    /// short name resolves to this one.
    /// </summary>
    [System.Serializable]
    public class GameData
    {
        public string begintime; // 课程开始时间
        public string gamename; // 游戏名称
        public float time; // 游戏时长
    }
    [System.Serializable]
    public class UnitsData {
    	public List<UnitData> units;
    }
    [System.Serializable]
    public class UnitData {
    	public string unitid;
    	public List<RecordGame> recordGame;
    	[System.Serializable]
    	public class RecordGame {
    		public string gameid;
    		/// <summary>
    		/// Stored apart from recordScoreList and not recomputed from it: scores 3, 4.5 and 2
    		/// give a high of 4.5 only if the writer sets it.
    		/// </summary>
    		public float highscore;
    		public List<float> recordScoreList;
    	}
    }

    /// <summary>
    /// Values follow declaration order: WORD 0, DIALOGUE 1, PARAGRAPH 2, GAME 3.
    /// </summary>
    public enum GameType
    {
        WORD,DIALOGUE,PARAGRAPH,GAME
    }
    
    public string account; // String
    public string begintime; // long
    public string endtime; // long
    public WordsData words;
    public DialoguesData dialogues;
    public ParagraphsData paragraphs;
    public IpasData ipas;
    public GamesData games;
    public UnitsData units;
    public float ipaScore;  //ipa模块分数
}
