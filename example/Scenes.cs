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
        /// <summary>字段名与控制器类名对不上时的对应：字段名 → 类名（空白对象也以它为名）。</summary>
        public Dictionary<string, string> Alias = new Dictionary<string, string>();
    }

    public static class Scenes
    {
        // ---- G1-G9 (issue 8): 游戏场景共有的录音模块（CoreEngine.voiceModule）与星星组 ----
        static readonly string[] Voice = { "Canvas/BG", "CoreEngine/voiceModule=VoiceModule,CP.ProChart.PieChart", "CoreEngine/voiceModule/recordButton=Image,Button", "CoreEngine/voiceModule/stopButton=Image,Button!",
            "CoreEngine/voiceModule/scroll=ScrollRect", "CoreEngine/voiceModule/scroll/viewport/content=ContentSizeFitter", "CoreEngine/voiceModule/iPAPanel!",
            "CoreEngine/voiceModule/iPAPanel/label=Text", "CoreEngine/voiceModule/iPAPanel/bar=CP.ProChart.BarChart", "CoreEngine/voiceModule/_waitCover=WaitCoverCtrl!",
            "CoreEngine/voiceModule/_waitCover/WaitText", "CoreEngine/voiceModule/_waitCover/ConfirmDialog" };
        static readonly string[] VoiceClicks = { "CoreEngine/voiceModule/recordButton=VoiceModule.onRecordButtonClicked", "CoreEngine/voiceModule/stopButton=VoiceModule.onStopButtonClicked" };
        // 打地鼠：五个地鼠洞（Mole 带按钮），题词卡；录音键的点击由游戏在运行时连上
        static SceneDef WhackAMole() => new SceneDef
        {
            Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "TalnoRex.GlobalRecordMark", "WhackAMole" },
            Children = Voice.Concat(Stars("WhackAMole", "starGroupCtrl")).Concat(new[] {
                "WhackAMole/NextPanel/nextButton=Image,Button", "WhackAMole/recordPanelCtrl=RecordPanelCtrl", "WhackAMole/wordCard=WordCard", "WhackAMole/wordCard/ipaText=Text" })
                .Concat(Enumerable.Range(0, 6).Select(i => "WhackAMole/moles" + i + "=Mole,Image,Button")).ToArray(),
            Clicks = new[] { "WhackAMole/NextPanel/nextButton=WhackAMole.onNextButtonClicked", "CoreEngine/voiceModule/stopButton=VoiceModule.onStopButtonClicked" },
        };
        // 转盘：六个格子（图片与 Text），点转盘转到一个单词
        static SceneDef Turntable() => new SceneDef
        {
            Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "TalnoRex.GlobalRecordMark", "TurntableGameCtrl" },
            Children = Voice.Concat(Stars("TurntableGameCtrl", "starGroupCtrl")).Concat(new[] {
                "TurntableGameCtrl/NextPanel/nextButton=Image,Button", "TurntableGameCtrl/recordPanelCtrl=RecordPanelCtrl", "TurntableGameCtrl/turntable=Image,Button",
                "TurntableGameCtrl/recordText=Text" })
                .Concat(Enumerable.Range(0, 6).SelectMany(i => new[] { "TurntableGameCtrl/turntable/itemTransforms" + i + "=Image", "TurntableGameCtrl/turntable/itemTransforms" + i + "/Text=Text" })).ToArray(),
            Clicks = new[] { "TurntableGameCtrl/NextPanel/nextButton=TurntableGameCtrl.onNextButtonClicked", "CoreEngine/voiceModule/stopButton=VoiceModule.onStopButtonClicked" },
        };
        // 少了什么：四张图片落下，一张被盖住（第 2 版由 maskImage 挡住），说出少了的单词
        static SceneDef WhatsMissing(string game, string group) => new SceneDef
        {
            Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "TalnoRex.GlobalRecordMark", game },
            Children = Voice.Concat(Stars(game, "starGroupCtr")).Concat(new[] {
                game + "/NextPanel/nextButton=Image,Button", game + "/recordPanelCtrl=RecordPanelCtrl", game + "/recordPanelCtrl/sentText=Text", game + "/imageGroupCtrl=" + group })
                .Concat(Enumerable.Range(0, 4).SelectMany(i => new[] { game + "/imageGroupCtrl/imageList" + i + "=WhatsMissItemImageCtrl",
                    game + "/imageGroupCtrl/imageList" + i + "/Mask/Image=Image", game + "/imageGroupCtrl/imageList" + i + "/MaskImage=Image" })).ToArray(),
            Clicks = new[] { game + "/NextPanel/nextButton=" + game + ".onNextButtonClicked" }.Concat(VoiceClicks).ToArray(),
        };
        static IEnumerable<string> Stars(string game, string field) =>
            new[] { game + "/" + field + "=StarGroupCtrl" }.Concat(Enumerable.Range(0, 6).Select(i => game + "/" + field + "/starslist" + i + "/Mask"));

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
            // 游戏控制器挂在 CoreEngine 对象上（GameTopBarCtrl.Init 与 CoreEngine 的评分回调在那里找 GameModule）。
            ["WordPicSelect"] = new SceneDef
            {
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "TalnoRex.GlobalRecordMark", "WordPicSelectGameCtrl" },
                Children = Voice.Concat(Stars("WordPicSelectGameCtrl", "starGroupCtr")).Concat(new[] {
                    "WordPicSelectGameCtrl/NextPanel/nextButton=Image,Button", "WordPicSelectGameCtrl/recordPanelCtrl=RecordPanelCtrl" }).ToArray(),
                Clicks = new[] { "WordPicSelectGameCtrl/NextPanel/nextButton=WordPicSelectGameCtrl.onNextButtonClicked" }.Concat(VoiceClicks).ToArray(),
            },

            ["FindImage"] = new SceneDef
            {
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "TalnoRex.GlobalRecordMark", "FindImageGameCtrl" },
                Children = Voice.Concat(Stars("FindImageGameCtrl", "starGroupCtrl")).Concat(new[] {
                    "FindImageGameCtrl/NextPanel/nextButton=Image,Button", "FindImageGameCtrl/imageGroupCtrl=FindImageGame_ImageGroupCtrl",
                    "FindImageGameCtrl/imageGroupCtrl/imageItemPrefab=Image,Button,FindImageGame_ImageItemCtrl" }).ToArray(),
                Clicks = new[] { "FindImageGameCtrl/NextPanel/nextButton=FindImageGameCtrl.onNextButtonClicked",
                    "FindImageGameCtrl/imageGroupCtrl/imageItemPrefab=FindImageGameCtrl.OnImageButtonClicked" }.Concat(VoiceClicks).ToArray(),
            },

            ["WordMemory"] = new SceneDef
            {
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "TalnoRex.GlobalRecordMark", "WordMemoryGameCtrl" },
                Children = Voice.Concat(Stars("WordMemoryGameCtrl", "starGroupCtr")).Concat(new[] {
                    "WordMemoryGameCtrl/NextPanel/nextButton=Image,Button", "WordMemoryGameCtrl/recordPanelCtrl=RecordPanelCtrl", "WordMemoryGameCtrl/itemGroupCtrl=WordMemoryItemGroupCtrl" })
                    .Concat(Enumerable.Range(0, 10).SelectMany(i => new[] { "WordMemoryGameCtrl/itemGroupCtrl/card" + i + "=WordMemoryItemImageCtrl",
                        "WordMemoryGameCtrl/itemGroupCtrl/card" + i + "/Mask/Image=Image", "WordMemoryGameCtrl/itemGroupCtrl/card" + i + "/MaskImage=Image,Button",
                        "WordMemoryGameCtrl/itemGroupCtrl/card" + i + "/wordText=Text", "WordMemoryGameCtrl/itemGroupCtrl/card" + i + "/scoreText=Text" })).ToArray(),
                Clicks = new[] { "WordMemoryGameCtrl/NextPanel/nextButton=WordMemoryGameCtrl.onNextButtonClicked" }.Concat(VoiceClicks).ToArray(),
            },

            ["WhackAMole"] = WhackAMole(),
            ["WhackAMole2"] = WhackAMole(),

            ["Turntable"] = Turntable(),
            ["Turntable2"] = Turntable(),
            ["Turntable3"] = Turntable(),

            ["ladybirdGame"] = new SceneDef
            {
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "TalnoRex.GlobalRecordMark", "LadybirdGameCtrl" },
                Children = Voice.Concat(Stars("LadybirdGameCtrl", "starGroupCtrl")).Concat(new[] {
                    "Canvas/BGImage", "LadybirdGameCtrl/NextPanel/nextButton=Image,Button", "LadybirdGameCtrl/ladybirdCtrl=LadybirdCtrl,Image", "LadybirdGameCtrl/ladybird_LeatAllCtrl=Ladybird_LeatAllCtrl" })
                    .Concat(Enumerable.Range(0, 6).SelectMany(g => new[] { "LadybirdGameCtrl/ladybird_LeatAllCtrl/ladybird_LeafGroupCtrls" + g + "=Ladybird_LeafGroupCtrl",
                        "LadybirdGameCtrl/ladybird_LeatAllCtrl/ladybird_LeafGroupCtrls" + g + "/mask" }
                        .Concat(Enumerable.Range(0, 3).Select(k => "LadybirdGameCtrl/ladybird_LeatAllCtrl/ladybird_LeafGroupCtrls" + g + "/leaf" + k + "=Ladybird_LeafCtrl,Image,Button")))).ToArray(),
                Clicks = new[] { "LadybirdGameCtrl/NextPanel/nextButton=LadybirdGameCtrl.onNextButtonClicked" }.Concat(VoiceClicks)
                    .Concat(Enumerable.Range(0, 18).Select(i => "LadybirdGameCtrl/ladybird_LeatAllCtrl/ladybird_LeafGroupCtrls" + i / 3 + "/leaf" + i % 3 + "=LadybirdGameCtrl.OnLeafButtonClicked")).ToArray(),
                Alias = new Dictionary<string, string> { ["wordText"] = "Text" },
            },

            ["WhatsMissing"] = WhatsMissing("WhatsMissGameCtrl", "WhatsMissImageGroupCtrl"),
            ["WhatsMissing2"] = WhatsMissing("WhatsMissGameCtrl2", "WhatsMissImageGroupCtrl2"),

            ["TKACompleteSentence"] = new SceneDef
            {
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "TalnoRex.GlobalRecordMark", "OBTENORCompleteGameCtrl" },
                Children = Voice.Concat(Stars("OBTENORCompleteGameCtrl", "starGroupCtrl")).Concat(new[] {
                    "OBTENORCompleteGameCtrl/NextPanel/nextButton=Image,Button", "OBTENORCompleteGameCtrl/contentPanel=Image",
                    "OBTENORCompleteGameCtrl/contentPanel/Sentence=TextMeshProUGUI,TMPro.Examples.OBTENORCompleteSentenceGame_TMP_TextSelector",
                    "OBTENORCompleteGameCtrl/wordPrefab=Image,OBTENORCompleteGame_DragUICtrl", "OBTENORCompleteGameCtrl/wordPrefab/Text=Text",
                    "OBTENORCompleteGameCtrl/recordButtonMask=Image", "OBTENORCompleteGameCtrl/playButton=Image,Button" })
                    .Concat(Enumerable.Range(0, 8).Select(i => "OBTENORCompleteGameCtrl/WordNodes/nodes" + i)).ToArray(),
                Clicks = new[] { "OBTENORCompleteGameCtrl/NextPanel/nextButton=OBTENORCompleteGameCtrl.onNextButtonClicked", "CoreEngine/voiceModule/stopButton=VoiceModule.onStopButtonClicked" },
            },

            ["TKAFindWrongWord"] = new SceneDef
            {
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "TalnoRex.GlobalRecordMark", "TKAFindWrongWordGameCtrl" },
                Children = Voice.Concat(Stars("TKAFindWrongWordGameCtrl", "starGroupCtrl")).Concat(new[] {
                    "TKAFindWrongWordGameCtrl/NextPanel/nextButton=Image,Button", "TKAFindWrongWordGameCtrl/contentPanel=Image",
                    "TKAFindWrongWordGameCtrl/contentPanel/Sentence=TextMeshProUGUI,TMPro.Examples.TKAFindWrongWord_TextSelector_TMP_TextSelector",
                    "TKAFindWrongWordGameCtrl/recordMaskObj=Image", "TKAFindWrongWordGameCtrl/playButton=Image,Button", "TKAFindWrongWordGameCtrl/BG=Image" }).ToArray(),
                Clicks = new[] { "TKAFindWrongWordGameCtrl/NextPanel/nextButton=TKAFindWrongWordGameCtrl.onNextButtonClicked", "CoreEngine/voiceModule/stopButton=VoiceModule.onStopButtonClicked" },
            },

            // ---- G10-G17 (issue 8) ----

            // ---- G18-G24 (issue 8) ----

            // ---- C: class mode (issue 9) ----

            // ---- D, F, G30, G31: AI chat, online class, record test (issues 10, 12) ----

            // ---- E: the TK edition (issue 11) ----
        };
    }
}
