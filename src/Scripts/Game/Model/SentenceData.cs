/*
 * Holds sentences by id and resolves one, building it through BookTool.GetSents when TKData
 * reports phonics or review mode.
 */
using System.Collections.Generic;
using System.Linq;
using TalnoRex;

[System.Serializable]
public class SentenceData
{
    [System.Serializable]
    public class SentenceObj
    {
        public string id;
        public string sentence;
    }

    public List<SentenceObj> sentenceslist;
    /// <summary>
    /// In phonics mode the list is skipped and a fresh object is always built. Otherwise the list
    /// wins, and only a miss in Review state builds one, so a miss in any other state returns null.
    /// Duplicate ids throw.
    /// </summary>
    public SentenceObj Sentence(string pId)
    {
        if (TKData.IsPhonics)
        {
            return new SentenceObj
            {
                id = pId,
                sentence = BookTool.GetSents(pId)
            };
        }

        var temp = sentenceslist.Where(obj => obj.id == pId).SingleOrDefault();
        if (temp == null && TKData.State == TalnoRex.TKState.Review)
        {
            return new SentenceObj
            {
                id = pId,
                sentence = BookTool.GetSents(pId)
            };
        }
        return temp;
    }
}
