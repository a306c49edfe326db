/*
 * Shows one sentence in a TextMeshPro text whose blanks are link tags. When a dragged word card is
 * released, it checks the link under the pointer against the word held in
 * OBTENORSentenceGameManager's shared drag state. A match replaces the blank's markup with
 * underlined plain text and counts the game down. Any other outcome sends the card back and clears
 * the drag state.
 */
using UnityEngine;

namespace TMPro.Examples
{
    /// <summary>
    /// 补全句子游戏的句子：空格是 link（ID 为答案单词）；词卡拖到空格上松开时判断是否填对
    /// </summary>
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class OBTENORCompleteSentenceGame_TMP_TextSelector : MonoBehaviour
    {
        public static OBTENORCompleteSentenceGame_TMP_TextSelector Instance;

        private TextMeshProUGUI m_TextMeshPro;

        void Awake()
        {
            // The last selector to wake becomes Instance, so a second selector in the scene
            // replaces the first.
            Instance = this;
            m_TextMeshPro = gameObject.GetComponent<TextMeshProUGUI>();
        }

        public void Init(string pText)
        {
            // Covers a call to Init before Awake has run, such as on an inactive object, by
            // fetching the text component here.
            if (m_TextMeshPro == null)
            {
                m_TextMeshPro = gameObject.GetComponent<TextMeshProUGUI>();
            }
            m_TextMeshPro.text = pText;
        }

        /// <summary>
        /// 松开词卡：指针下的空格与拖拽中的单词相同则填入，否则词卡回到原处
        /// </summary>
        public void SelectWord()
        {
            if (OBTENORSentenceGameManager.dragUI == null)
                return;
            // Returns -1 when the pointer is over no link. A null camera fits a Screen Space
            // Overlay canvas.
            int linkIndex = TMP_TextUtilities.FindIntersectingLink(m_TextMeshPro, Input.mousePosition, null);
            if (linkIndex != -1)
            {
                TMP_LinkInfo linkInfo = m_TextMeshPro.textInfo.linkInfo[linkIndex];
                // The link ID holds the answer word, so equality means the dragged word is
                // correct.
                if (linkInfo.GetLinkID() == OBTENORSentenceGameManager.dragStr)
                {
                    //填入单词，去掉空格的 link
                    string blank = "<link=\"" + linkInfo.GetLinkID() + "\">" + "<u>" + linkInfo.GetLinkText() + "</u></link>";
                    // The rebuilt string must match the blank's markup character for character,
                    // e.g. <link="cat"><u>LINKTEXT</u></link>, for Replace to change the text. The
                    // link is removed, so the filled blank can no longer be hit.
                    m_TextMeshPro.text = m_TextMeshPro.text.Replace(blank, "<u>" + OBTENORSentenceGameManager.dragStr + "</u>");
                    OBTENORSentenceGameManager.CompleteGameDEC_Count();
                    return;
                }
            }
            // Reached when there is no link, a different link, or a wrong word. The card returns
            // to its parent and both drag fields are reset.
            OBTENORSentenceGameManager.dragUI.GetComponent<OBTENORCompleteGame_DragUICtrl>().ResetToParent();
            OBTENORSentenceGameManager.dragUI = null;
            OBTENORSentenceGameManager.dragStr = "";
        }
    }
}
