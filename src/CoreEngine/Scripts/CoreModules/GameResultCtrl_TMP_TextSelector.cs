/*
 * Puts the result page's sentence, with its link and colour markup, into the attached
 * TextMeshProUGUI.
 */
using UnityEngine;

namespace TMPro.Examples
{
    /// <summary>
    /// 成绩页的句子：显示带 link（每个单词）与颜色标签的 TMP 文本
    /// </summary>
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class GameResultCtrl_TMP_TextSelector : MonoBehaviour
    {
        private TextMeshProUGUI m_TextMeshPro;

        void Awake()
        {
            m_TextMeshPro = gameObject.GetComponent<TextMeshProUGUI>();
        }

        public void Init(string pText)
        {
            if (m_TextMeshPro == null)
            {
                // Init may run before Awake, for example on an inactive object, so the component
                // is fetched here too.
                m_TextMeshPro = gameObject.GetComponent<TextMeshProUGUI>();
            }
            m_TextMeshPro.text = pText;
        }
    }
}
