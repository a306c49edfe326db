/*
 * Handles clicks on the find-the-wrong-word sentence. Every click starts the game. A click on an
 * unfound wrong word rewrites that link's markup so it shows the correct word in green and is
 * marked found, then reports the find to OBTENORSentenceGameManager. Instance holds the copy that
 * woke last.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace TMPro.Examples
{
    /// <summary>
    /// 找错词游戏的句子：每个单词是 link，ID 为 “序号_是否正确(1/0)_是否已找出(1/0)_正确单词”；
    /// 点中错词时换成正确单词并计数
    /// </summary>
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class TKAFindWrongWord_TextSelector_TMP_TextSelector : MonoBehaviour, IPointerClickHandler
    {
        public static TKAFindWrongWord_TextSelector_TMP_TextSelector Instance;

        private TextMeshProUGUI m_TextMeshPro;

        void Awake()
        {
            Instance = this;
            m_TextMeshPro = gameObject.GetComponent<TextMeshProUGUI>();
        }

        public void Init(string pText)
        {
            if (m_TextMeshPro == null)
            {
                m_TextMeshPro = gameObject.GetComponent<TextMeshProUGUI>();
            }
            m_TextMeshPro.text = pText;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            TKAFindWrongWordGameCtrl.Instance.SetStartGame(true);
            // The mouse position is used with no camera, which fits a screen-space overlay canvas.
            // A result of -1 means no link was hit.
            int linkIndex = TMP_TextUtilities.FindIntersectingLink(m_TextMeshPro, Input.mousePosition, null);
            if (linkIndex == -1)
                return;
            TMP_LinkInfo linkInfo = m_TextMeshPro.textInfo.linkInfo[linkIndex];
            string[] ids = linkInfo.GetLinkID().Split('_');
            //错词且还没找出：换成正确单词
            if (ids.Length >= 4 && ids[1] == "0" && ids[2] == "0")
            {
                // ids[0].Length + 5 skips the index, its underscore and both flag pairs, so
                // underscores inside the word survive. For example, "3_0_0_apple" gives
                // Substring(6) = "apple".
                string word = linkInfo.GetLinkID().Substring(ids[0].Length + 5);
                string oldLink = "<link=\"" + linkInfo.GetLinkID() + "\">" + linkInfo.GetLinkText() + "</link>";
                // The third field becomes 1, so a second click on this word fails the check above.
                string newLink = "<link=\"" + ids[0] + "_0_1_" + word + "\"><color=#00A000>" + word + "</color></link>";
                m_TextMeshPro.text = m_TextMeshPro.text.Replace(oldLink, newLink);
                OBTENORSentenceGameManager.FindWrongWordGameDEC_Count();
            }
        }
    }
}
