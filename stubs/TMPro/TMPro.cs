// 替身：TextMesh Pro（TMPro）的文本组件与下拉框，只含 src/ 调用的成员（text、TMP_Dropdown 的选项、value、onValueChanged）。
// 不排版、不画：text 原样保存（含 <color>、<link> 等富文本标记），播放器读它来显示。
// 链接（<link="ID">…</link>）：textInfo.linkInfo 从 text 里解析；按最朴素的排版找指针下的链接：
// 去掉标记后的第 i 个可见字符占物体本地坐标 x ∈ [i, i+1)（一行，每字符一个单位宽）。
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        private string _text = "";
        public virtual string text { get => _text; set => _text = value ?? ""; }
        /// <summary>
        /// Each read re-parses text and returns a new object in this stub, unlike TextMesh Pro,
        /// which keeps one TMP_TextInfo that it fills when it generates the text's mesh.
        /// </summary>
        public TMP_TextInfo textInfo => TMP_TextInfo.Parse(this);
    }

    public struct TMP_LinkInfo
    {
        public TMP_Text textComponent;
        public int linkIdFirstCharacterIndex;
        public int linkIdLength;
        public int linkTextfirstCharacterIndex;
        public int linkTextLength;
        internal string id;
        internal string linkText;
        public string GetLinkID() => id;
        public string GetLinkText() => linkText;
    }

    public class TMP_TextInfo
    {
        public TMP_Text textComponent;
        public int linkCount;
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
        public int characterCount;

        // 逐字符读富文本：<...> 是标记，<link="ID"> 开一个链接，</link> 关它；其余字符可见
        internal static TMP_TextInfo Parse(TMP_Text t)
        {
            var info = new TMP_TextInfo { textComponent = t };
            var links = new List<TMP_LinkInfo>();
            string s = t.text;
            int visible = 0;
            int open = -1;
            var linkText = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '<')
                {
                    int end = s.IndexOf('>', i);
                    if (end > i)
                    {
                        string tag = s.Substring(i + 1, end - i - 1);
                        if (tag.StartsWith("link=") || tag.StartsWith("link "))
                        {
                            string id = tag.Substring(5).Trim().Trim('"', '\'');
                            links.Add(new TMP_LinkInfo { textComponent = t, id = id, linkIdFirstCharacterIndex = i + 6, linkIdLength = id.Length, linkTextfirstCharacterIndex = visible });
                            open = links.Count - 1;
                            linkText.Clear();
                        }
                        else if (tag == "/link" && open >= 0)
                        {
                            var l = links[open];
                            l.linkTextLength = visible - l.linkTextfirstCharacterIndex;
                            l.linkText = linkText.ToString();
                            links[open] = l;
                            open = -1;
                        }
                        i = end;
                        continue;
                    }
                }
                if (open >= 0) linkText.Append(s[i]);
                visible++;
            }
            info.linkInfo = links.ToArray();
            info.linkCount = links.Count;
            info.characterCount = visible;
            return info;
        }
    }

    public static class TMP_TextUtilities
    {
        /// <summary>指针下的链接的序号，没有时 -1（排版见文件头）。</summary>
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            // The camera argument is ignored here, and the only geometry is one unit per visible
            // character, unlike TextMesh Pro, which uses the camera to map the screen position
            // onto the rendered character boxes.
            float x = text.transform.InverseTransformPoint(position).x;
            var info = text.textInfo;
            for (int i = 0; i < info.linkCount; i++)
            {
                var l = info.linkInfo[i];
                if (x >= l.linkTextfirstCharacterIndex && x < l.linkTextfirstCharacterIndex + l.linkTextLength) return i;
            }
            return -1;
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_Dropdown : Selectable
    {
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        public class OptionData
        {
            public string text { get; set; }
            public OptionData(string text) { this.text = text; }
        }

        private int _value;
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        // 与 Unity 相同：值相同或没有选项时不变也不通知；否则夹到选项范围内再通知。
        public int value
        {
            get => _value;
            set
            {
                if (value == _value || options.Count == 0) return;
                _value = Mathf.Clamp(value, 0, options.Count - 1);
                onValueChanged.Invoke(_value);
            }
        }

        public void ClearOptions() { options.Clear(); _value = 0; }
        public void AddOptions(List<string> names) { foreach (var n in names) options.Add(new OptionData(n)); }
    }
}
