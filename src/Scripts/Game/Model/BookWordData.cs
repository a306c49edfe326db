/*
 * Serializable content for one book, held as four string lists: words, sentences, paragraph ids
 * and dialogue ids.
 */
using System.Collections.Generic;

[System.Serializable]
public class BookWordData
{
    public UnitWordStruct book;
    [System.Serializable]
    public struct UnitWordStruct
    {
        public List<string> words;
        public List<string> sentences;
        public List<string> paragraphids;
        public List<string> dialogueids;
    }
}
