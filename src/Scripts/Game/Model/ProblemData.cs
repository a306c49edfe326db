/*
 * Question bank with three kinds of entries in separate lists, each with its own finder. FI holds
 * a question and answer, LC a sound, answer and four options, and MC a question, answer and four
 * options.
 */
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class ProblemData 
{
    [System.Serializable]
    public struct MCStruct
    {
        public string id;
        public string question;
        public string answer;
        public string A;
        public string B;
        public string C;
        public string D;
    }
    [System.Serializable]
    public struct FIStruct
    {
        public string id;
        public string question;
        public string answer;
    }
    [System.Serializable]
    public struct LCStruct
    {
        public string id;
        public string sound;
        public string answer;
        public string A;
        public string B;
        public string C;
        public string D;
    }
    
    public List<FIStruct> FI;
    public List<LCStruct> LC;
    public List<MCStruct> MC;

    /// <summary>
    /// These finders return structs, so a missing id gives a default struct whose id is null, not a
    /// null result; check id to detect a miss. Duplicate ids throw InvalidOperationException.
    /// </summary>
    public FIStruct FindFI(string pID)
    {
        return FI.Where(obj => obj.id == pID).SingleOrDefault();
    }
    public LCStruct FindLC(string pID)
    {
        return LC.Where(obj => obj.id == pID).SingleOrDefault();
    }
    public MCStruct FindMC(string pID)
    {
        return MC.Where(obj => obj.id == pID).SingleOrDefault();
    }
}
