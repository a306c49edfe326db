// 替身：TextMesh Pro（TMPro）的文本组件与下拉框，只含 src/ 调用的成员（text、TMP_Dropdown 的选项、value、onValueChanged）。
// 不排版、不画：text 原样保存（含 <color>、<link> 等富文本标记），播放器读它来显示。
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
