using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏的运行数据
/// </summary>
public class RunData
{
    /// <summary>
    /// Runtime holder with no Serializable attribute. singRecords keeps AudioClip objects in
    /// memory.
    /// </summary>
    public TalnoRex.TaskData NowTask;  //当前课程配置数据
    public float runProgress;           //免费学习进度
    public float totalTime;             //总共学习时间
    public List<string> wordList;       //学习到的单词
    public Dictionary<string, SentenceData.SentenceObj> sentenceDict;   //学习到的句子
    public Dictionary<string, DialogueObj> dialogueDict;   //学习到的对话
    public Dictionary<string, AudioClip> singRecords;   //唱诗的录音库
}
