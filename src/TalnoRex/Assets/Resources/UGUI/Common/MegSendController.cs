using UnityEngine;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using Photon.Realtime;
using Photon.Pun;

namespace SuperScrollView
{
    /// <summary>
    /// 消息类型
    /// </summary>
    public enum MsgTypeEnum
    {
        /// <summary>
        /// 字符串类型
        /// </summary>
        Str=0,

        /// <summary>
        /// 图片类型
        /// </summary>
        Picture,

        /// <summary>
        /// 视频类型
        /// </summary>
        Video,

        /// <summary>
        /// 单词成绩
        /// </summary>
        WordScore,

        /// <summary>
        /// 句子成绩
        /// </summary>
        SentenceScore,

        /// <summary>
        /// 计总属性
        /// </summary>
        Count,
    }
}
