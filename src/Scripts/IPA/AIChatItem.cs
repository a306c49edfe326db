/*
 * Fills one chat bubble of the AI conversation from an AIChatMsg. Init must run first to cache the
 * children found by path, including Ipa under Score. SetItemData then takes the head and name from
 * AIChatDataMgr, shows only the child that matches the message type, and fills it.
 */
using SuperScrollView;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace FenraRa
{
    /// <summary>
    /// AI 对话的一条气泡：头像、名字，以及文字、图片、视频或成绩卡
    /// </summary>
    public class AIChatItem : MonoBehaviour
    {
        Image mHead;
        Text mName;
        Text mMessage;
        Image mPicture;
        VideoPlayer mVideo;
        Text mScore;
        Text mIpa;

        public void Init()
        {
            mHead = transform.Find("Head").GetComponent<Image>();
            mName = transform.Find("Name").GetComponent<Text>();
            mMessage = transform.Find("Message").GetComponent<Text>();
            mPicture = transform.Find("Picture").GetComponent<Image>();
            mVideo = transform.Find("Video").GetComponent<VideoPlayer>();
            mScore = transform.Find("Score").GetComponent<Text>();
            mIpa = transform.Find("Score/Ipa").GetComponent<Text>();
        }

        public void SetItemData(AIChatMsg itemData, int itemIndex)
        {
            // When no person is found, the head and name keep whatever they showed before.
            PersonInfo person = AIChatDataMgr.GetPersonInfo(itemData.mPersonId);
            if (person != null)
            {
                mHead.sprite = person.mHeadIcon;
                mName.text = person.mName;
            }

            mMessage.gameObject.SetActive(itemData.mMsgType == MsgTypeEnum.Str);
            mPicture.gameObject.SetActive(itemData.mMsgType == MsgTypeEnum.Picture);
            mVideo.gameObject.SetActive(itemData.mMsgType == MsgTypeEnum.Video);
            // Both score types share the Score text, and Ipa, as its child, is hidden along with
            // it.
            mScore.gameObject.SetActive(itemData.mMsgType == MsgTypeEnum.WordScore || itemData.mMsgType == MsgTypeEnum.SentenceScore);

            switch (itemData.mMsgType)
            {
                case MsgTypeEnum.Str:
                    mMessage.text = itemData.mSrtMsg;
                    break;
                case MsgTypeEnum.Picture:
                    mPicture.sprite = Resources.Load<Sprite>(itemData.mPicMsgSpriteName);
                    break;
                case MsgTypeEnum.Video:
                    // Videos are also loaded from Resources by mPicMsgSpriteName, and they start
                    // playing at once.
                    mVideo.clip = Resources.Load<VideoClip>(itemData.mPicMsgSpriteName);
                    mVideo.Play();
                    break;
                case MsgTypeEnum.WordScore:
                    // The cast to int drops the fraction, so a score of 87.6 shows as 87.
                    mScore.text = itemData.mWordObj.word + " " + (int)itemData.mWordObj.score;
                    mIpa.text = IpaText(itemData.mWordObj.ipaList);
                    break;
                case MsgTypeEnum.SentenceScore:
                    // Shows the overall score followed by accuracy/integrity/fluency, for example
                    // "80 (85/90/70)".
                    mScore.text = itemData.mSentObj.score + " (" + itemData.mSentObj.accuracy + "/" + itemData.mSentObj.integrity + "/" + itemData.mSentObj.fluency + ")";
                    mIpa.text = IpaText(itemData.mSentObj.wordList);
                    break;
            }
        }

        //每个音标（句子里是每个词）按分数着色
        private string IpaText(System.Collections.Generic.List<WordBankData.WordBankObj.CharaObj> list)
        {
            // Each entry becomes "chara score", coloured from its score by Tools.SetTextColor and
            // followed by a space. Trim drops the last space, and an empty list gives an empty
            // string.
            string text = "";
            foreach (WordBankData.WordBankObj.CharaObj chara in list)
            {
                text += Tools.SetTextColor(chara.chara + " " + chara.score, chara.score) + " ";
            }
            return text.Trim();
        }
    }
}
