/*
 * Passes a click on one letter of the explain page's word to the parent FindWordAlphabet_Explain,
 * along with the link's ID, its text and the mouse position.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace TMPro.Examples
{
    /// <summary>
    /// 讲解页“找字母”的单词：每个字母是一个 link（ID 为字母的序号）；点中的字母交给 FindWordAlphabet_Explain.onTextClicked
    /// </summary>
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class FindWordAlphabet_Explain_TMP_TextSelector : MonoBehaviour, IPointerClickHandler
    {
        private TextMeshProUGUI m_TextMeshPro;

        void Awake()
        {
            m_TextMeshPro = gameObject.GetComponent<TextMeshProUGUI>();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // No camera is passed, which fits a screen-space overlay canvas. A click on no letter
            // gives -1 and is ignored.
            int linkIndex = TMP_TextUtilities.FindIntersectingLink(m_TextMeshPro, Input.mousePosition, null);
            if (linkIndex == -1)
                return;
            TMP_LinkInfo linkInfo = m_TextMeshPro.textInfo.linkInfo[linkIndex];
            // The parent is looked up again on each click rather than cached.
            GetComponentInParent<FindWordAlphabet_Explain>().onTextClicked(linkInfo.GetLinkID(), linkInfo.GetLinkText(), Input.mousePosition);
        }
    }
}
