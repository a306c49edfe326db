/*
 * Serializable word list with per-word IPA and extra string fields, plus a table of IPA codes and
 * their descriptions.
 */
using System.Collections.Generic;

[System.Serializable]
public class WordData
{
    public List<WordObj> wordlist;
    public List<IPAStruct> ipalist;

    [System.Serializable]
    public class WordObj
    {
        public string word;
        public string IPA;
        public string c1;
        public string c2;
        public string c3;
        public string s1;
    }

    [System.Serializable]
    public struct IPAStruct
    {
        public string ipacode;
        public string description;
    }
}
