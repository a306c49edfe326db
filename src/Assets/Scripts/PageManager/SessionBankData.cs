using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 备份接收回来的XML
/// 试题库章节数据类
/// </summary>
public class SessionBankData
{
    /// <summary>
    /// 状态
    /// </summary>
    public int code;
    /// <summary>
    /// 提示
    /// </summary>
    public string info;
    /// <summary>
    /// 数据集
    /// </summary>
    public Data data;
    /// <summary>
    /// 数据集类型
    /// </summary>
    [Serializable]
    public class Data
    {
        public string account;
        public List<SessionData.ItemData> ipas;
        public List<SessionData.UnitData> units;
    }

    /// <summary>
    /// 分数集类型
    /// </summary>
    [Serializable]
    public class ScoreData
    {
        /// <summary>
        /// Same unit list shape as Data.units, without account or ipas, for score-only payloads.
        /// </summary>
        public List<SessionData.UnitData> units;
    }
}
