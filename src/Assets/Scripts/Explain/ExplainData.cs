using System;
using System.Collections.Generic;

/// <summary>
/// 互动课讲解数据（MsarerExplainList.json）
/// </summary>
[Serializable]
public class ExplainData
{
    /// <summary>
    /// 每个单元一份讲解，id 如 "A1P03"（课本 + P + 单元号）
    /// </summary>
    public List<ExplainDataObj> explainlist;

    /// <summary>
    /// Returns null when no unit matches the id.
    /// </summary>
    public ExplainDataObj FindExplainDataObj(string pId)
    {
        return explainlist.Find(obj => obj.id == pId);
    }
}

/// <summary>
/// 一个单元的讲解页列表
/// </summary>
[Serializable]
public class ExplainDataObj
{
    /// <summary>
    /// Built by ExplainManage as book id + "P" + unit number padded to two digits.
    /// </summary>
    public string id;
    public List<ExplainItem> explainobjlist;

    /// <summary>
    /// Returns null when no page matches, which makes ExplainManage.NextExplain leave the lesson.
    /// </summary>
    public ExplainItem FindExplainItem(string pPage)
    {
        return explainobjlist.Find(obj => obj.page == pPage);
    }
}

/// <summary>
/// 一页讲解
/// </summary>
[Serializable]
public class ExplainItem
{
    /// <summary>
    /// 页号
    /// </summary>
    public string page;
    /// <summary>
    /// 页类型（ExplainType 的名字）
    /// </summary>
    public string type;
    /// <summary>
    /// 内容，以 | 分隔（单词、句子、*.png、*.mp3）
    /// </summary>
    public string content;
    /// <summary>
    /// 视频
    /// </summary>
    public string video;
    /// <summary>
    /// 下一页的页号
    /// </summary>
    public string P;
    /// <summary>
    /// 选择题（MC、MCG 页）
    /// </summary>
    public ExplainChoose choose;
}

/// <summary>
/// 一道选择题：题目与四个选项
/// </summary>
[Serializable]
public class ExplainChoose
{
    /// <summary>
    /// 题目，以 | 分隔（文字或 *.png，*.mp3）
    /// </summary>
    public string content;
    /// <summary>
    /// The page type decides how p is read: MC and MCG use it differently.
    /// </summary>
    public List<ExplainOption> options;
}

/// <summary>
/// 一个选项
/// </summary>
[Serializable]
public class ExplainOption
{
    /// <summary>
    /// 选项内容（文字或 *.png，可带 |音频）
    /// </summary>
    public string option;
    /// <summary>
    /// MC 页：选后去的页号；MCG 页："1" 为答对
    /// </summary>
    public string p;
}
