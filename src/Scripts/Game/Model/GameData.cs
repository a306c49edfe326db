/*
 * Serializable game state: the word list, string-keyed paragraph and dialogue lookups, attempt
 * count, unit index, and class and section times.
 */
using System.Collections.Generic;

/// <summary>
/// 游戏数据存储
/// </summary>
[System.Serializable]
public class GameData
{
    public List<WordBankData.WordBankObj> wordlist;
    public Dictionary<string, ParagraphData.ParagraphObj> paragraphdict;
    public Dictionary<string, DialogueObj> dialoguedict;
    public int attempts;
    public int unitindex;
    public float classtime;
    public float sectiontime;
    [System.Serializable]
    public class GameBankData
    {
        /// <summary>
        /// A plain list, so the same game name can be recorded more than once.
        /// </summary>
        public List<string> PlayedGameNames;
    }
}
