/*
 * Serializable exam content: a list of problem units, each with an id, name, unittype code,
 * titles, sound, pictures, choice problems and essay sentences.
 */
using System.Collections.Generic;

[System.Serializable]
public class ExamConstanData
{
    public List<ProblemType> units;
}

[System.Serializable]
public class ProblemType
{
    public string id;
    public string unitname;
    //0为试卷子类型，1为词汇，2为单词匹配句子，3为句子，4为问答
    //5为问答,6为看图选择正确的图片,7为阅读理解(多选),8为阅读理解(一篇短文配套多题)
    public int unittype;  
    public string titles;   
    public string sound;
    public List<string> pictures;
    public List<ChoiseProblem> problems;
    public List<Sentence> essay;
}

[System.Serializable]
public class ChoiseProblem
{
    public string id;
    /// <summary>
    /// Question, model and options A to F start as empty strings in a new instance, so an unfilled
    /// option reads as "" rather than null; id, answer and sound get no default.
    /// </summary>
    public string question = "";
    public string model = "";
    public string A = "";
    public string B = "";
    public string C = "";
    public string D = "";
    public string E = "";
    public string F = "";
    public string answer;
    public string sound;
    /// <summary>
    /// selfAnswer also starts empty; nothing in this class compares it with answer.
    /// </summary>
    public string selfAnswer = "";
}
[System.Serializable]
public class Sentence
{
    public string title;
    public string id;
    /// <summary>
    /// sentences, choices and pictures are single strings here, unlike the list fields of
    /// ProblemType.
    /// </summary>
    public string sentences; 
    public string choices;
    public string pictures; 
    public string undefined;
}
