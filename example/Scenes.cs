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
        /// <summary>在检视面板上设的字段："控制器类名/子/路径.字段=值"，值以 "@" 开头时是该场景里另一个对象的路径（同 Children 的写法）。</summary>
        public string[] Fields = new string[0];
        /// <summary>字段名与控制器类名对不上时的对应：字段名 → 类名。</summary>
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

            // ---- G10-G17 (issue 8) ----
            ["WhatsMissing3"] = new SceneDef
            {
                Canvas = new[] { "FenraRa.VoiceModule", "WhatsMissImageGroupCtrl3", "StarGroupCtrl", "RecordPanelCtrl", "PurdahCtrl" },
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "WhatsMissGameCtrl3" },
                Children = GameShell("WhatsMissGameCtrl3", Items("WhatsMissImageGroupCtrl3/imageList", 4, "=WhatsMissItemImageCtrl", "/Mask", "/Mask/Image=Image", "/MaskImage")),
                Clicks = new[] { "WhatsMissGameCtrl3/nextButton=WhatsMissGameCtrl3.onNextButtonClicked", "VoiceModule/recordButton=VoiceModule.onRecordButtonClicked" },
            },
            ["Fishing"] = new SceneDef
            {
                Canvas = new[] { "FenraRa.VoiceModule", "WordCard", "FishesCtrl", "FishHookCtrl", "StarGroupCtrl", "RecordPanelCtrl", "PurdahCtrl" },
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "FishingGameCtrl" },
                Children = GameShell("FishingGameCtrl", "WordCard/cardImage=Image", "WordCard/Text=Text", Items("FishesCtrl/fishCtrls", 6, "=Image,Button,Floater,FishCtrl")),
                Clicks = new[] { "FishingGameCtrl/nextButton=FishingGameCtrl.onNextButtonClicked" },
            },

            // ---- G18-G24 (issue 8) ----
            // G19：读单词（TKA 单词游戏）：放单词音频后自动录音，评分给星星，下一个单词
            ["BasicWord"] = new SceneDef
            {
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "TalnoRex.GlobalRecordMark", "BasicWord" },
                Children = new[] { "Canvas/BG", "BasicWord/wordCard=WordCard", "WordCard/Text=Text", "WordCard/ipaText=Text", "WordCard/cardImage=Image",
                    "BasicWord/VoiceModule=VoiceModule", "VoiceModule/recordButton=Image,Button", "VoiceModule/stopButton=Image,Button!",
                    "VoiceModule/modelButton=Image,Button", "VoiceModule/replayButton=Image,Button",
                    "VoiceModule/ipaScroll=ScrollRect", "VoiceModule/ipaScroll/Viewport/content=ContentSizeFitter", "VoiceModule/iPAPanel!", "VoiceModule/iPAPanel/Text=Text", "VoiceModule/iPAPanel/Bar=BarChart",
                    "VoiceModule/_waitCover=WaitCoverCtrl!", "WaitCoverCtrl/WaitText", "WaitCoverCtrl/ConfirmDialog",
                    "BasicWord/starGroupCtr=StarGroupCtrl", "StarGroupCtrl/starslist0/Mask!", "StarGroupCtrl/starslist1/Mask!", "StarGroupCtrl/starslist2/Mask!",
                    "StarGroupCtrl/starslist3/Mask!", "StarGroupCtrl/starslist4/Mask!", "StarGroupCtrl/starslist5/Mask!",
                    "BasicWord/startObj", "BasicWord/nextWordButton=Image,Button!", "BasicWord/nextButton=Image,Button!" },
                Clicks = new[] { "BasicWord/wordCard=BasicWord.onClicked", "BasicWord/nextWordButton=BasicWord.onNextWordButtonClicked",
                    "BasicWord/nextButton=BasicWord.onNextButtonClicked", "VoiceModule/stopButton=VoiceModule.onStopButtonClicked",
                    "VoiceModule/replayButton=VoiceModule.onReplayButtonClicked" },
            },

            // G20：读句子（TKA 句子游戏 "TKASent"）：放句子音频后录音，低分先练最差的词，再整句重读；85 分以上可下一句
            ["TKASent"] = new SceneDef
            {
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "TalnoRex.GlobalRecordMark", "BasicSent" },
                Children = new[] { "Canvas/BG", "BasicSent/sentText=TextMeshProUGUI", "BasicSent/wordBars!", "BasicSent/wordBars/Accuracy=ScoreItm", "BasicSent/wordBars/Fluency=ScoreItm",
                    "BasicSent/recordButton=Image,Button", "BasicSent/stopButton=Image,Button!", "BasicSent/modelButton=Image,Button", "BasicSent/replayButton=Image,Button",
                    "BasicSent/starGroupCtrl=StarGroupCtrl", "StarGroupCtrl/starslist0/Mask!", "StarGroupCtrl/starslist1/Mask!", "StarGroupCtrl/starslist2/Mask!",
                    "StarGroupCtrl/starslist3/Mask!", "StarGroupCtrl/starslist4/Mask!", "StarGroupCtrl/starslist5/Mask!",
                    "BasicSent/startObj", "BasicSent/greadImage!", "BasicSent/nextSentenceButton=Image,Button!", "BasicSent/nextButton=Image,Button!",
                    "BasicSent/VoiceModule=VoiceModule", "VoiceModule/_waitCover=WaitCoverCtrl!", "WaitCoverCtrl/WaitText", "WaitCoverCtrl/ConfirmDialog" },
                Clicks = new[] { "BasicSent/recordButton=BasicSent.OnButtonClicked", "BasicSent/stopButton=BasicSent.onStopButtonClicked",
                    "BasicSent/modelButton=BasicSent.onModelButtonClicked", "BasicSent/replayButton=BasicSent.onReplayButtonClicked",
                    "BasicSent/nextSentenceButton=BasicSent.onNextSentenceButtonClicked", "BasicSent/nextButton=BasicSent.onNextButtonClicked" },
            },

            // ---- C: class mode (issue 9) ----
            // 讲解场景：ExplainManage.NextExplain 载入，Explain 显示各类讲解页
            ["Explain"] = new SceneDef
            {
                Canvas = new[] { "VideoPanel_Explain:page", "TopicPanel_Explain:page", "SingAlongPanel_Explain:page", "SentenceSpeakPanel_Explain:page",
                    "WordSpeakPanel_Explain:page", "TLPanel_Explain:page", "FindWordAlphabet_Explain:page", "FenraRa.VoiceModule" },
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "Explain" },
                Children = new[] { "Canvas/BG", "Canvas/Video=UnityEngine.Video.VideoPlayer,UnityEngine.AudioSource,VideoTimeTest", "Explain/nextButton=Image,Button",
                    "VoiceModule/ScorePanel=ScrollRect", "VoiceModule/ScorePanel/Viewport/content=ContentSizeFitter", "VoiceModule/iPAPanel!", "VoiceModule/_waitCover/WaitText", "VoiceModule/_waitCover/ConfirmDialog!", "VoiceModule/_waitCover=WaitCoverCtrl!", "VoiceModule/iPAPanel/Label=Text", "VoiceModule/iPAPanel/Bar=BarChart",
                    "VoiceModule/RecordPie=PieChart", "VoiceModule/RecordPie/recordButton=Image,Button",
                    "VoiceModule/StopPie=PieChart", "VoiceModule/StopPie/stopButton=Image,Button!",
                    "TopicPanel_Explain/topicOne/Image=Image,Button", "TopicPanel_Explain/topicOne/Text=Text,TopicText",
                    "TopicPanel_Explain/optionsTwo/OptionA/A=Text", "TopicPanel_Explain/optionsTwo/OptionB/B=Text", "TopicPanel_Explain/optionsTwo/OptionC/C=Text", "TopicPanel_Explain/optionsTwo/OptionD/D=Text",
                    "TopicPanel_Explain/optionsThree/OptionA/aImage=Image", "TopicPanel_Explain/optionsThree/OptionB/bImage=Image", "TopicPanel_Explain/optionsThree/OptionC/cImage=Image", "TopicPanel_Explain/optionsThree/OptionD/dImage=Image",
                    "WordSpeakPanel_Explain/RecordBox/recordArea", "WordSpeakPanel_Explain/nextbutton=Image,Button!", "WordSpeakPanel_Explain/contentText=Text",
                    "WordSpeakPanel_Explain/starGroupCtrl/starslist0/Mask", "WordSpeakPanel_Explain/starGroupCtrl/starslist1/Mask", "WordSpeakPanel_Explain/starGroupCtrl/starslist2/Mask",
                    "WordSpeakPanel_Explain/starGroupCtrl/starslist3/Mask", "WordSpeakPanel_Explain/starGroupCtrl/starslist4/Mask", "WordSpeakPanel_Explain/starGroupCtrl/starslist5/Mask",
                    "SentenceSpeakPanel_Explain/RecordBox/recordArea", "SentenceSpeakPanel_Explain/nextbutton=Image,Button!", "SentenceSpeakPanel_Explain/contentText=Text",
                    "SentenceSpeakPanel_Explain/starGroupCtrl/starslist0/Mask", "SentenceSpeakPanel_Explain/starGroupCtrl/starslist1/Mask", "SentenceSpeakPanel_Explain/starGroupCtrl/starslist2/Mask",
                    "SentenceSpeakPanel_Explain/starGroupCtrl/starslist3/Mask", "SentenceSpeakPanel_Explain/starGroupCtrl/starslist4/Mask", "SentenceSpeakPanel_Explain/starGroupCtrl/starslist5/Mask",
                    "TLPanel_Explain=UnityEngine.AudioSource", "TLPanel_Explain/image=Image", "TLPanel_Explain/NextButton=Image,Button",
                    "FindWordAlphabet_Explain/text=TextMeshProUGUI,FindWordAlphabet_Explain_TMP_TextSelector", "FindWordAlphabet_Explain/nextButton=Image,Button!", "FindWordAlphabet_Explain/scoreImage=Image!",
                    "SingAlongPanel_Explain/MainBar/StartButton=Image,Button", "SingAlongPanel_Explain/TeachBar/Teach=SingVedioCtrl", "SingAlongPanel_Explain/TeachBar/Teach/_videoT=UnityEngine.Video.VideoPlayer",
                    "SingAlongPanel_Explain/TeachBar/Teach/Pause=Image,Button!", "SingAlongPanel_Explain/TeachBar/Teach/Play=Image,Button",
                    "SingAlongPanel_Explain/RecordBar/_videoR=UnityEngine.Video.VideoPlayer", "SingAlongPanel_Explain/RecordBar/RecordBtn!", "SingAlongPanel_Explain/RecordBar/RecordBtn/Ready=Image,Button",
                    "SingAlongPanel_Explain/RecordBar/RecordBtn/Recording!", "SingAlongPanel_Explain/RecordBar/RecordBtn/Recording/Fill=Image", "SingAlongPanel_Explain/RecordBar/RecordBtn/Hint=Text",
                    "SingAlongPanel_Explain/RecordBar/Lyrics=Text", "SingAlongPanel_Explain/RecordBar/NextButton=Image,Button", "SingAlongPanel_Explain/RecordBar/Stars!",
                    "SingAlongPanel_Explain/FinishBar/Finish=SingVedioCtrl", "SingAlongPanel_Explain/FinishBar/Finish/_videoF=UnityEngine.Video.VideoPlayer",
                    "SingAlongPanel_Explain/FinishBar/Finish/Pause=Image,Button!", "SingAlongPanel_Explain/FinishBar/Finish/Play=Image,Button", "SingAlongPanel_Explain/FinishBar/NextBtn=Image,Button!",
                    "SingAlongPanel_Explain/RecordSource=UnityEngine.AudioSource" },
                Clicks = new[]
                {
                    "TopicPanel_Explain/optionsTwo/OptionA=TopicPanel_Explain.onOptionClicked(A)", "TopicPanel_Explain/optionsTwo/OptionB=TopicPanel_Explain.onOptionClicked(B)",
                    "TopicPanel_Explain/optionsTwo/OptionC=TopicPanel_Explain.onOptionClicked(C)", "TopicPanel_Explain/optionsTwo/OptionD=TopicPanel_Explain.onOptionClicked(D)",
                    "TopicPanel_Explain/optionsThree/OptionA=TopicPanel_Explain.onOptionClicked(A)", "TopicPanel_Explain/optionsThree/OptionB=TopicPanel_Explain.onOptionClicked(B)",
                    "TopicPanel_Explain/optionsThree/OptionC=TopicPanel_Explain.onOptionClicked(C)", "TopicPanel_Explain/optionsThree/OptionD=TopicPanel_Explain.onOptionClicked(D)",
                    "WordSpeakPanel_Explain/nextbutton=WordSpeakPanel_Explain.onNextButtonClicked", "SentenceSpeakPanel_Explain/nextbutton=SentenceSpeakPanel_Explain.onNextButtonClicked",
                    "TLPanel_Explain/NextButton=TLPanel_Explain.NextButtonClicked", "FindWordAlphabet_Explain/nextButton=FindWordAlphabet_Explain.onNextButtonClicked",
                    "SingAlongPanel_Explain/RecordBar/RecordBtn/Ready=SingAlongPanel_Explain.StartRecord", "SingAlongPanel_Explain/RecordBar/NextButton=SingAlongPanel_Explain.RecordNextClick",
                    "SingAlongPanel_Explain/FinishBar/NextBtn=SingAlongPanel_Explain.NextButtonClidked",
                },
                Fields = new[] { "SingAlongPanel_Explain/FinishBar/Finish.link=Finish", "SingAlongPanel_Explain/FinishBar/Finish.NextBtn=@SingAlongPanel_Explain/FinishBar/NextBtn",
                    "SingAlongPanel_Explain/TeachBar/Teach.link=Teach" },
            },

            // 课堂游戏 C8 连连看：把图标拖到同名的单词卡上
            ["Matching"] = new SceneDef
            {
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "MatchingGame" },
                Children = new[] { "Canvas/BG", "MatchingGame/nextButton=Image,Button!", "Canvas/DargBody/Image=Image" }
                    .Concat(Enumerable.Range(1, 5).SelectMany(i => new[] { "Canvas/BG/Cards/Card" + i + "/Text=Text", "Canvas/BG/Cards/Card" + i + "/Image=Image" }))
                    .Concat(new[] { "Canvas/BG/Icons=DargCard", "Canvas/BG/Icons/Icon1/Image=Image", "Canvas/BG/Icons/Icon2/Image=Image", "Canvas/BG/Icons/Icon3/Image=Image" }).ToArray(),
                Fields = new[] { "Canvas/BG/Icons/Icon1.tag=Player", "Canvas/BG/Icons/Icon2.tag=Player", "Canvas/BG/Icons/Icon3.tag=Player" },
            },

            // 课堂游戏 C9 记忆卡片：看卡片依次翻开，再按同样的次序点它们
            ["MemoryCardGame"] = new SceneDef
            {
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "MemoryGame" },
                Children = new[] { "Canvas/BG", "MemoryGame/nextButton=Image,Button!", "Canvas/BG/Flower=Image", "Canvas/BG/Continue=Image,Button" }
                    .Concat(Enumerable.Range(1, 4).Select(i => "Canvas/BG/Four/Card" + i + "=Image,Button")).Concat(Enumerable.Range(1, 4).Select(i => "Canvas/BG/Four/Card" + i + "/Icon=Image"))
                    .Concat(Enumerable.Range(1, 8).Select(i => "Canvas/BG/Eight/Card" + i + "=Image,Button")).Concat(Enumerable.Range(1, 8).Select(i => "Canvas/BG/Eight/Card" + i + "/Icon=Image")).ToArray(),
            },

            // 课堂游戏 C10 字母气泡：按单词的字母次序点气泡
            ["Bubble"] = new SceneDef
            {
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "LetterBubble" },
                Children = new[] { "Canvas/BG", "LetterBubble/nextButton=Image,Button!", "Canvas/BG/WordIcon=Image", "Canvas/BG/Word=Text", "Canvas/BG/Word/Spelled=Text", "Canvas/BG/Scope=BoxCollider2D" },
                Fields = new[] { "Canvas/BG/Scope.sizeDelta=1200,700" },
            },

            // 课堂游戏 C11 传送带字母：把落下的单词卡拖到它首字母的狐狸上
            ["Conve"] = new SceneDef
            {
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "ConveGame" },
                Children = new[] { "Canvas/BG", "ConveGame/nextButton=Image,Button!", "Canvas/BG/ConBegin", "Canvas/BG/ConEnd", "Canvas/BG/CardBegin", "Canvas/BG/CardEnd",
                    "Canvas/BG/Conves/Belt1", "Canvas/BG/Conves/Belt2", "Canvas/BG/fox1=Text", "Canvas/BG/fox2=Text", "Canvas/BG/CardP=DargWord", "Canvas/DargBody/Image=Image" },
                Fields = new[] { "Canvas/BG/ConBegin.anchoredPosition=0,300", "Canvas/BG/ConEnd.anchoredPosition=0,-300", "Canvas/BG/CardBegin.anchoredPosition=0,300",
                    "Canvas/BG/CardEnd.anchoredPosition=0,-300", "Canvas/BG/Conves/Belt2.anchoredPosition=0,-300" },
            },

            // 课堂游戏 C12 拼单词：按次序点字母，拼出图片上的单词
            ["WordSpell"] = new SceneDef
            {
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "WordSpellGame" },
                Children = new[] { "Canvas/BG", "WordSpellGame/nextButton=Image,Button!", "WordSpellGame/wordImage=Image,Button",
                    "Canvas/BG/Group/Answer/prefab1=Image", "Canvas/BG/Group/Answer/prefab1/Text=TextMeshProUGUI!", "Canvas/BG/Group/Answer/prefab1/Image=Image,Button",
                    "Canvas/BG/Group/Answer/prefab1/Image/Text=TextMeshProUGUI", "Canvas/BG/Group/Letters/prefab2", "Canvas/BG/Group/Letters/prefab2/Image=Image,Button",
                    "Canvas/BG/Group/Letters/prefab2/Image/Text=TextMeshProUGUI" },
                Fields = new[] { "WordSpellGame.prefab1=@Canvas/BG/Group/Answer/prefab1", "WordSpellGame.prefab2=@Canvas/BG/Group/Letters/prefab2" },
                Clicks = new[] { "WordSpellGame/nextButton=WordSpellGame.onNextButtonClicked" },
            },

            // 课堂游戏 C14 投篮：听单词，点写着它的篮筐
            ["BasketballGame"] = new SceneDef
            {
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "BasketballGameCtrl" },
                Children = new[] { "Canvas/BG", "BasketballGameCtrl/nextButton=Image,Button!", "Canvas/BG/Frames/ballFramePrefab=Image,Button", "Canvas/BG/Frames/ballFramePrefab/Text=Text",
                    "Canvas/BG/Frames/ballFramePrefab/Image_1=Image", "Canvas/BG/Frames/ballFramePrefab/Image_2=Image", "Canvas/BG/Frames/ballFramePrefab/right=Image",
                    "Canvas/BG/Frames/ballFramePrefab/wrong=Image", "Canvas/BG/endImageObj=Image", "Canvas/BG/endImageObj/ExitButton=Image,Button", "Canvas/BG/PlayButton=Image,Button" },
                Fields = new[] { "BasketballGameCtrl.ballFramePrefab=@Canvas/BG/Frames/ballFramePrefab", "BasketballGameCtrl.endImageObj=@Canvas/BG/endImageObj" },
                Clicks = new[] { "Canvas/BG/endImageObj/ExitButton=BasketballGameCtrl.OnExitButtonClicked", "Canvas/BG/PlayButton=BasketballGameCtrl.OnPlayButtonClicked" },
            },

            // 课堂游戏 C16 句子问答：听问题和回答，点对应的图片
            ["SentenceQueandSwer"] = new SceneDef
            {
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "GameSentenceQorS" },
                Children = new[] { "Canvas/BG", "GameSentenceQorS/nextButton=Image,Button!", "Canvas/BG/bg/Peson/Idle=Image", "Canvas/BG/bg/Peson/Smile=Image", "Canvas/BG/bg/Peson/Cry=Image",
                    "Canvas/BG/bg/Qusion=Text", "Canvas/BG/bg/Cloud/Hint=Text" }
                    .Concat(Enumerable.Range(1, 3).SelectMany(i => new[] { "Canvas/BG/bg/Cards/Card" + i + "=Image,Button", "Canvas/BG/bg/Cards/Card" + i + "/Back=Image",
                        "Canvas/BG/bg/Cards/Card" + i + "/Front=Image", "Canvas/BG/bg/Cards/Card" + i + "/Front/Mark=Image" })).ToArray(),
            },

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

        /// <summary>一组 n 个同样的子对象：路径0、路径1…，每个带上给出的各行后缀。</summary>
        private static string[] Items(string path, int n, params string[] lines) =>
            Enumerable.Range(0, n).SelectMany(i => lines.Select(l => path + i + l)).ToArray();
    }
}
