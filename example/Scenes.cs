// 播放器的场景表：每个场景里有哪些对象、挂着哪些组件（代替 Unity 的场景文件）。
// 类名在 Program 程序集里找不到的组件跳过（它的文件还没有纳入构建）。
using System.Collections.Generic;

namespace Player
{
    public class SceneDef
    {
        /// <summary>Canvas 下的控制器，每个一个对象；名字后加 ":page" 的对象起初不显示。</summary>
        public string[] Canvas = new string[0];
        /// <summary>CoreEngine 对象（Constants.objGameController）上的组件。</summary>
        public string[] Controller = new string[0];
        /// <summary>代码按路径找的子对象："控制器类名/子/路径=组件,组件"，末尾加 "!" 的起初不显示。</summary>
        public string[] Children = new string[0];
        /// <summary>按钮在场景里连到的方法："控制器类名/子/路径=类名.方法"（Unity 里在检视面板上连的 onClick）。</summary>
        public string[] Clicks = new string[0];
        /// <summary>字段名与控制器类名对不上时的对应：字段名 → 类名。</summary>
        public Dictionary<string, string> Alias = new Dictionary<string, string>();
    }

    public static class Scenes
    {
        /// <summary>构建设置里的场景，序号即下标；0 是 "App"。</summary>
        public static readonly List<string> Build = new List<string> { "App" };

        public static readonly Dictionary<string, SceneDef> Table = new Dictionary<string, SceneDef>
        {
            ["App"] = new SceneDef
            {
                Canvas = new[] { "new_Engine.AppMain", "PageManager", "LoginPanel:page", "LoadingPanel:page", "OfflineMessage" },
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "LoginTools", "GlobalDetection", "TalnoRex.GlobalRecordMark" },
                Children = new[] { "OfflineMessage/Panel!", "OfflineMessage/Panel/Title=Text", "OfflineMessage/Panel/Text=Text", "OfflineMessage/Panel/QuitButton=Image,Button",
                    "AppMain/mainGroup/BottonBar=BottonBar" },
                Clicks = new[]
                {
                    "LoginPanel/LoginBtn=LoginPanel.onLogin", "LoginPanel/loginButtonImage=LoginPanel.onLogin", "LoginPanel/GetSmsBtn=LoginPanel.GetSms",
                    "LoginPanel/select_AP=LoginPanel.SelectAP", "LoginPanel/select_P=LoginPanel.SelectP",
                    "BottonBar/classBtnRect=BottonBar.onClassButtonClicked", "BottonBar/bookBtnRect=BottonBar.onExerButtonClicked",
                    "BottonBar/wordBtnRect=BottonBar.onDictionaryButtonClicked", "BottonBar/ipaBtnRect=BottonBar.onIPAButtonClicked",
                    "BottonBar/prizeBtnRect=BottonBar.OnPrizeButtonClicked", "BottonBar/SetButton=BottonBar.onSetButtonClicked",
                },
            },
        };
    }
}
