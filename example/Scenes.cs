// 播放器的场景表：每个场景里有哪些对象、挂着哪些组件（代替 Unity 的场景文件）。
// 类名在 Program 程序集里找不到的组件跳过（它的文件还没有纳入构建）。
using System.Collections.Generic;
using System.Linq;

namespace Player
{
    public class SceneDef
    {
        /// <summary>Canvas 下的控制器，每个一个对象；名字后加 ":page" 的对象起初不显示。</summary>
        public string[] Canvas = new string[0];
        /// <summary>自成一个根对象（带 Canvas）的控制器，如跨场景保留的 GlobalDetection。</summary>
        public string[] Roots = new string[0];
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
                Canvas = new[] { "new_Engine.AppMain", "PageManager", "LoginPanel:page", "LoadingPanel:page", "OfflineMessage", "UpdateVer:page" },
                Roots = new[] { "GlobalDetection" },
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "LoginTools", "TalnoRex.GlobalRecordMark" },
                Children = new[] { "OfflineMessage/Panel!", "OfflineMessage/Panel/Title=Text", "OfflineMessage/Panel/Text=Text", "OfflineMessage/Panel/QuitButton=Image,Button",
                    "AppMain/mainGroup/BottonBar=BottonBar", "LoadingPanel/LoadIcon=LoadIconRotate",
                    "BottonBar/classBtnRect/Image=Image", "BottonBar/classBtnRect/Button=Image,Button", "BottonBar/bookBtnRect/Image=Image", "BottonBar/bookBtnRect/Button=Image,Button",
                    "BottonBar/wordBtnRect/Image=Image", "BottonBar/wordBtnRect/Button=Image,Button", "BottonBar/ipaBtnRect/Image=Image", "BottonBar/ipaBtnRect/Button=Image,Button",
                    "BottonBar/prizeBtnRect/Image=Image", "BottonBar/prizeBtnRect/Button=Image,Button", "BottonBar/currentBtnRect/Image=Image", "BottonBar/currentBtnRect/Button=Image,Button",
                    "GlobalDetection/OverBar!", "GlobalDetection/OverBar/Head=TextMeshProUGUI", "GlobalDetection/OverBar/Hint=TextMeshProUGUI", "GlobalDetection/OverBar/ConBtn=Image,Button",
                    "GlobalDetection/OverBar/CancelBtn=Image,Button", "GlobalDetection/OverBar/CancelBtn/Text=Text", "GlobalDetection/OverBar/RetryBtn=Image,Button", "GlobalDetection/OverBar/RetryBtn/Text=Text",
                    "LoginPanel/HintBar/info_hint=Text", "LoginPanel/errorPopup/_infoText=Text", "LoginPanel/ErroHint/erroTex=Text",
                    "LoginPanel/TKLogin/select_AP", "LoginPanel/TKLogin/select_P", "LoginPanel/TKLogin/show_AP", "LoginPanel/TKLogin/show_P",
                    "LoginPanel/TKLogin/IG_AP/input_account=Image,InputField", "LoginPanel/TKLogin/IG_AP/input_password=Image,InputField",
                    "LoginPanel/TKLogin/IG_P/input_phone=Image,InputField", "LoginPanel/TKLogin/IG_P/input_sms=Image,InputField",
                    "LoginPanel/TKLogin/IG_P/GetSmsBtn=Image,Button", "LoginPanel/TKLogin/IG_P/GetSmsBtn/GetSmsTex=TextMeshProUGUI", "LoginPanel/TKLogin/LoginBtn=Image,Button",
                    "LoginPanel/TKYUNLogin/_accountInputText=Text", "LoginPanel/TKYUNLogin/_passwordInputText=Image,InputField", "LoginPanel/TKYUNLogin/loginButtonImage=Image,Button",
                    "UpdateVer/text=Text", "UpdateVer/ignoreButtonObj=Image,Button", "UpdateVer/updateButtonObj=Image,Button" },
                Clicks = new[]
                {
                    "LoginPanel/TKLogin/LoginBtn=LoginPanel.onLogin", "LoginPanel/TKYUNLogin/loginButtonImage=LoginPanel.onLogin", "LoginPanel/TKLogin/IG_P/GetSmsBtn=LoginPanel.GetSms",
                    "LoginPanel/TKLogin/select_AP=LoginPanel.SelectAP", "LoginPanel/TKLogin/select_P=LoginPanel.SelectP",
                    "BottonBar/classBtnRect/Button=BottonBar.onClassButtonClicked", "BottonBar/bookBtnRect/Button=BottonBar.onExerButtonClicked",
                    "BottonBar/wordBtnRect/Button=BottonBar.onDictionaryButtonClicked", "BottonBar/ipaBtnRect/Button=BottonBar.onIPAButtonClicked",
                    "BottonBar/prizeBtnRect/Button=BottonBar.OnPrizeButtonClicked", "BottonBar/SetButton=BottonBar.onSetButtonClicked",
                    "UpdateVer/updateButtonObj=UpdateVer.UpdateButton", "UpdateVer/ignoreButtonObj=UpdateVer.IgnorButton", "GlobalDetection/OverBar/ConBtn=GlobalDetection.Continue",
                },
            },

            // ---- A: the school app's scenes (issue 6) ----

            // ---- B: the study run's scenes (issue 7) ----

            // ---- G1-G9 (issue 8) ----

            // ---- G10-G17 (issue 8) ----
            ["WhatsMissing3"] = new SceneDef
            {
                Canvas = new[] { "FenraRa.VoiceModule", "WhatsMissImageGroupCtrl3", "StarGroupCtrl", "RecordPanelCtrl", "PurdahCtrl" },
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "WhatsMissGameCtrl3" },
                Children = GameShell("WhatsMissGameCtrl3", Items("WhatsMissImageGroupCtrl3/imageList", 4, "=WhatsMissItemImageCtrl", "/Mask", "/Mask/Image=Image", "/MaskImage")),
                Clicks = new[] { "WhatsMissGameCtrl3/nextButton=WhatsMissGameCtrl3.onNextButtonClicked", "VoiceModule/recordButton=VoiceModule.onRecordButtonClicked" },
            },
            ["SmallTrain"] = SmallTrain(),
            ["SmallTrain2"] = SmallTrain(),
            ["SmallTrain3"] = SmallTrain(),
            // 记忆游戏：Director 的游戏表里没有它，场景名取自它的类
            ["MemoryGame"] = new SceneDef
            {
                Canvas = new[] { "FenraRa.VoiceModule", "MemoryImageGroupCtrl", "StarGroupCtrl" },
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "MemoryGameCtrl" },
                Children = GameShell("MemoryGameCtrl", "MemoryGameCtrl/record/recordButton=Image,Button", "MemoryGameCtrl/stop/stopButton=Image,Button!",
                    Items("MemoryImageGroupCtrl/image", 4, "=Image,MemoryItemImageCtrl", "/Image=Image", "/Image/Mask!")),
                Clicks = new[] { "MemoryGameCtrl/nextButton=MemoryGameCtrl.onNextButtonClicked", "MemoryGameCtrl/record/recordButton=MemoryGameCtrl.OnRecordButtonClicked" }
                    .Concat(Enumerable.Range(0, 4).Select(i => "MemoryImageGroupCtrl/image" + i + "=MemoryItemImageCtrl.PointDown")).ToArray(),
            },
            // 气球：Director 的游戏表里没有它，场景名取自它的类
            ["Balloon"] = new SceneDef
            {
                Canvas = new[] { "FenraRa.VoiceModule", "WordCard" },
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "Balloon" },
                Children = GameShell("Balloon", "WordCard/cardImage=Image", "WordCard/Text=Text", Items("Balloon/balloons", 4, "=Image,Button,BalloonMove!", "/wordText=Text")),
                Clicks = new[] { "Balloon/nextButton=Balloon.onNextButtonClicked" },
            },
            // 棋盘：转盘（ChecterboardGameCtrl）与掷骰子（ChecterboardGameCtrl1）两个控制器；代码没说哪个场景用哪个
            ["Checterboard"] = Checterboard("ChecterboardGameCtrl"),
            ["Checterboard2"] = Checterboard("ChecterboardGameCtrl1"),
            ["Checterboard3"] = Checterboard("ChecterboardGameCtrl"),
            ["MakeSentence1"] = MonsterSpell(),
            ["MakeSentence2"] = MonsterSpell(),
            ["MakeSentence3"] = MonsterSpell(),
            // 拖词成句：Director 的游戏表里没有它，场景名取自它的文件夹；拖拽在 Unity 里由 EventTrigger 连到 DragWordUI/WordBoxUI，播放器只能点击
            ["MSDrag"] = new SceneDef
            {
                Canvas = new[] { "MSQuestionCtrl", "MSAnswerCtrl" },
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "MSGameCtrl" },
                Children = new[] { "Canvas/BG", "MSGameCtrl/nextButton=Image,Button!", "MSGameCtrl/okButton=Image,Button", "MSQuestionCtrl/box=Image,WordBoxUI", "MSQuestionCtrl/box/Words",
                    "MSQuestionCtrl/wordPrefab=Image", "MSQuestionCtrl/wordPrefab/Text=Text", "MSAnswerCtrl/wordButtonPrefab=Image,DragWordUI", "MSAnswerCtrl/wordButtonPrefab/Text=Text" },
                Clicks = new[] { "MSGameCtrl/nextButton=MSGameCtrl.onNextButtonClicked", "MSGameCtrl/okButton=MSGameCtrl.onOkButtonClicked", "MSGameCtrl/play=MSGameCtrl.OnClickPlayAudio" },
            },
            ["Fishing"] = new SceneDef
            {
                Canvas = new[] { "FenraRa.VoiceModule", "WordCard", "FishesCtrl", "FishHookCtrl", "StarGroupCtrl", "RecordPanelCtrl", "PurdahCtrl" },
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "FishingGameCtrl" },
                Children = GameShell("FishingGameCtrl", "WordCard/cardImage=Image", "WordCard/Text=Text", Items("FishesCtrl/fishCtrls", 6, "=Image,Button,Floater,FishCtrl")),
                Clicks = new[] { "FishingGameCtrl/nextButton=FishingGameCtrl.onNextButtonClicked" },
            },

            // ---- G18-G24 (issue 8) ----

            // ---- C: class mode (issue 9) ----

            // ---- D, F, G30, G31: AI chat, online class, record test (issues 10, 12) ----

            // ---- E: the TK edition (issue 11) ----
        };

        // ---- G10-G17 (issue 8): what every game scene of a study run holds ----
        /// <summary>游戏场景共有的：录音模块（录音、停止按钮，音标条，评测等待框）、星星组、录音面板、BG、下一步按钮（在游戏控制器的对象下）。</summary>
        private static string[] GameShell(string game, params object[] more) => new[] {
                "VoiceModule/recordButton=Image,Button", "VoiceModule/stopButton=Image,Button!", "VoiceModule/Scroll=ScrollRect", "VoiceModule/Scroll/Viewport/content=ContentSizeFitter",
                "VoiceModule/iPAPanel!", "VoiceModule/iPAPanel/Text=Text", "VoiceModule/iPAPanel/Bar=BarChart",
                "VoiceModule/_waitCover=WaitCoverCtrl!", "VoiceModule/_waitCover/WaitText", "VoiceModule/_waitCover/ConfirmDialog",
                "RecordPanelCtrl/sentText=Text", "RecordPanelCtrl/tryAgainObj!", "Canvas/BG", game + "/nextButton=Image,Button!" }
            .Concat(Items("StarGroupCtrl/starslist", 5, "", "/Mask!"))
            .Concat(more.SelectMany(m => m as string[] ?? new[] { (string)m })).ToArray();

        /// <summary>小火车：车上 4 张图（点图再点配对的车厢），车厢的按钮，每个词一个录音按钮。</summary>
        private static SceneDef SmallTrain() => new SceneDef
        {
            Canvas = new[] { "FenraRa.VoiceModule", "STQustionCtrl", "STAnswerCtrl", "StarGroupCtrl", "RecordPanelCtrl", "PurdahCtrl" },
            Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "STGameCtrl" },
            Children = GameShell("STGameCtrl", "Canvas/BGImage", Items("STQustionCtrl/imageParent", 4, "=BoxUI"),
                Enumerable.Range(0, 4).Select(i => "STQustionCtrl/imageParent" + i + "/imageList" + i + "=Image,DragUI").ToArray(),
                Items("STAnswerCtrl/boxList", 4, "=Image,BoxUI"), Enumerable.Range(0, 4).Select(i => "STAnswerCtrl/boxList" + i + "/buttonList" + i + "=Image,Button").ToArray(),
                Items("STGameCtrl/recordButtons", 4, "=Image,Button")),
            Clicks = new[] { "STGameCtrl/nextButton=STGameCtrl.onNextButtonClicked" }
                .Concat(Enumerable.Range(0, 4).Select(i => "STQustionCtrl/imageParent" + i + "/imageList" + i + "=DragUI.PointDown")).ToArray(),
        };

        /// <summary>棋盘：32 格的路（nodeList），转盘或骰子按钮，句子，录音面板。</summary>
        private static SceneDef Checterboard(string game) => new SceneDef
        {
            Canvas = new[] { "FenraRa.VoiceModule", "RoleMoveCtrl", "RollDice", "StarGroupCtrl", "RecordPanelCtrl", "PurdahCtrl" },
            Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", game },
            Children = GameShell(game, game + "/turntable=Image,Button", game + "/sentText=Text", Items("RoleMoveCtrl/nodeList", 32, ""),
                "RollDice/rollingDice=Image,Button", Items("RollDice/Dice", 6, "=Image!")),
            Clicks = new[] { game + "/nextButton=" + game + ".onNextButtonClicked" },
        };

        /// <summary>怪兽拼句：句子的词（wordPrefab 的复制，字母是 letterPrefab 的复制）被怪兽冲散，按顺序点回句子，再读句子。</summary>
        private static SceneDef MonsterSpell() => new SceneDef
        {
            Canvas = new[] { "FenraRa.VoiceModule", "MSGameSentenceCtrl", "MonsterCtrl", "StarGroupCtrl", "PurdahCtrl" },
            Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "MSGameCtrl1" },
            Children = GameShell("MSGameCtrl1", "MSGameSentenceCtrl/wordPrefab=Image,BoxCollider2D,WordMoveCtrl", "MSGameSentenceCtrl/wordPrefab/letterPrefab=Image",
                "MonsterCtrl=Image,AudioSource", "MSGameCtrl1/play/playButton=Image,Button", "MSGameCtrl1/tryAgainObj!", Items("MSGameCtrl1/nodes", 6, "")),
            Clicks = new[] { "MSGameCtrl1/nextButton=MSGameCtrl1.onNextButtonClicked" },
            Alias = new Dictionary<string, string> { ["sentenceTransform"] = "MSGameSentenceCtrl" },
        };

        /// <summary>一组 n 个同样的子对象：路径0、路径1…，每个带上给出的各行后缀。</summary>
        private static string[] Items(string path, int n, params string[] lines) =>
            Enumerable.Range(0, n).SelectMany(i => lines.Select(l => path + i + l)).ToArray();
    }
}
