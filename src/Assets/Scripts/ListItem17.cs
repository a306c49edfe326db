/*
 * Holds two plain components for the dialogue list. One is an item with its speaker name, sentence
 * Text and speaker index; the other is the list view with a static round counter shared by every
 * instance.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SuperScrollView
{
    /// <summary>
    /// 对话列表的一项：说话人名字、句子、说话人序号
    /// </summary>
    public class ListItem17 : MonoBehaviour
    {
        public Text mName;
        public Text content;
        public int speakerIndex;
    }

    /// <summary>
    /// 对话消息列表
    /// </summary>
    public class DialogueMsgListView : MonoBehaviour
    {
        //对话轮次计数，退出时清零
        public static int timeNum;
    }
}
