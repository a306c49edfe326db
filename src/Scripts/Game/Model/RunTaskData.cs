/*
 * Per-run container for a task's version, start and end times, score and element records, held as
 * one general list and three per-type lists. ElementData picks a list by element type and finds a
 * record by id.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 每次运行游戏时载入课程和学习记录的统一数据对象
/// </summary>
[System.Serializable]
public class RunTaskData
{
    public string version;                  //gameid的版本号
    public long startTime;                  //任务开始时间
    public long endTime;                    //任务结束时间

    public float runScore;                   //免费学习得分
    /// <summary>
    /// Nothing here keeps this list in step with the three typed lists below.
    /// </summary>
    public List<ElementData> elementList;   //所有的记录列表
    public List<ElementData> wordElementList;   //所有单词记录的列表
    public List<ElementData> sentenceElementList;   //所有句子记录的列表
    public List<ElementData> dialogueElementList;   //所有对话记录的列表

    /// <summary>
    /// Word, Sentence and Dialogue search only their own lists, and any other type falls back to
    /// elementList; a record present only in elementList is not found when asked for as Word.
    /// Returns null when absent and throws if the chosen list holds the id twice.
    /// </summary>
    public ElementData ElementData(string id, ElementType elementType)
    {
        ElementData element = null;
        switch (elementType)
        {
            case ElementType.Word:
                element = wordElementList.Where(obj => obj.id == id).SingleOrDefault();
                break;
            case ElementType.Sentence:
                element = sentenceElementList.Where(obj => obj.id == id).SingleOrDefault();
                break;
            case ElementType.Dialogue:
                element = dialogueElementList.Where(obj => obj.id == id).SingleOrDefault();
                break;
            default:
                element = elementList.Where(obj => obj.id == id).SingleOrDefault();
                break;
        }
        return element;
    }
}
