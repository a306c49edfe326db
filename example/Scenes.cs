// 播放器的场景表：每个场景里有哪些对象、挂着哪些组件（代替 Unity 的场景文件）。
// 类名在 Program 程序集里找不到的组件跳过（它的文件还没有纳入构建）。
using System.Collections.Generic;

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

            // ---- G18-G24 (issue 8) ----
            // G18：对话练习（TKA 单元的对话，Director.StartRun 在 Prepare 的对话页时只放这一个）：逐句听、录音、评分；角色互换轮流扮演每个角色；结束显示评分面板
            ["Dialogue"] = new SceneDef
            {
                Canvas = new[] { "Dialogue", "InterChangeModuleCtrl:page", "DialogueControl" },
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "TalnoRex.GlobalRecordMark", "DialogueGame" },
                Children = new[] { "Canvas/BG", "DialogueGame/nextButton=Image,Button!",
                    // 角色互换：对话条目模板（左边别人的话，右边自己的话和单句评分）
                    "InterChangeModuleCtrl/Dialogues=InterChangeModule_DialogueCtrl", "InterChangeModule_DialogueCtrl/dialogueItemPrefab=InterChangeModule_ItemCtrl",
                    "InterChangeModule_ItemCtrl/sentenceScore=SentenceScore", "InterChangeModuleCtrl/changeTip/Tip/headIcon1/head=Image", "InterChangeModuleCtrl/changeTip/Tip/selfImage/head=Image",
                    // 逐句练习：每句一条（对话模板），录音模块随当前句移动
                    "Dialogue/dialoguePrefab=Image,Button,DialogueContent!", "Dialogue/dialoguePrefab/content=Text", "Dialogue/dialoguePrefab/Head_Sentence/name=Text", "Dialogue/dialoguePrefab/Head_Sentence/Head/Image=Image",
                    "Dialogue/dialoguePrefab/Head_Sentence/DialogueContent/Image/content=Text", "Dialogue/dialoguePrefab/scoreGroup=SentenceScore!",
                    "Dialogue/textPrefab=Text!", "Dialogue/imagePrefab!", "Dialogue/SwapButton=Image,Button",
                    "Dialogue/voiceModule=VoiceModule", "VoiceModule/recordButton=Image,Button", "VoiceModule/stopButton=Image,Button!", "VoiceModule/modelButton=Image,Button",
                    "VoiceModule/replayButton=Image,Button", "VoiceModule/_waitCover=WaitCoverCtrl!", "WaitCoverCtrl/WaitText", "WaitCoverCtrl/ConfirmDialog",
                    // 暂停菜单与评分面板
                    "DialogueControl/PauseButton=Image,Button", "DialogueControl/pauseMenu!", "DialogueControl/pauseMenu/ContinueButton=Image,Button", "DialogueControl/pauseMenu/QuitButton=Image,Button",
                    "DialogueControl/ScorePanel=DialogueScoreControl!", "DialogueScoreControl/scoreIte=Image,Button!", "DialogueScoreControl/scoreIte/ScoreText=Text",
                    "DialogueScoreControl/scoreIte/ScoreImage=Image", "DialogueScoreControl/scoreIte/Button=Image,Button", "DialogueScoreControl/scoreIte/SentText=Text",
                    "DialogueScoreControl/BackButton=Image,Button", "DialogueScoreControl/ReplayButton=Image,Button", "DialogueScoreControl/PdfButton=Image,Button" },
                Clicks = new[] { "Dialogue/SwapButton=Dialogue.OnClickBtn", "VoiceModule/recordButton=DialogueGame.OnRecordButtonClicked", "VoiceModule/stopButton=VoiceModule.onStopButtonClicked",
                    "VoiceModule/modelButton=DialogueGame.OnModelButtonClicked", "VoiceModule/replayButton=DialogueGame.OnReplayButtonClicked",
                    "DialogueControl/PauseButton=DialogueControl.OnClickPauseBtn", "DialogueControl/pauseMenu/ContinueButton=DialogueControl.OnContinueBtn",
                    "DialogueControl/pauseMenu/QuitButton=DialogueControl.OnQuitBtn", "DialogueScoreControl/BackButton=DialogueScoreControl.OnClickBackButton",
                    "DialogueScoreControl/ReplayButton=DialogueScoreControl.OnClickReplay", "DialogueScoreControl/PdfButton=DialogueScoreControl.CreatPdf" },
                Alias = new Dictionary<string, string> { ["interChangePanel"] = "InterChangeModuleCtrl", ["scorePanel"] = "DialogueScoreControl" },
            },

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

            // G22：翻牌配对（Director 的列表里没有它，按类名作场景名）：4 个单词各一张字卡一张图卡，翻开两张相同的单词留下，全部配对后下一步
            ["Touchcardmatch"] = new SceneDef
            {
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "TalnoRex.GlobalRecordMark", "Touchcardmatch" },
                Children = new[] { "Canvas/BG", "Touchcardmatch/nextButton=Image,Button!", "Touchcardmatch/wordCardPanel=GridLayoutGroup",
                    "Touchcardmatch/pictuerManager=PictuerManager!", "PictuerManager/CardImage1=Image,Button", "PictuerManager/CardImage0=Image",
                    "PictuerManager/CardImage0/image=Image", "PictuerManager/CardImage0/wordImage=Image",
                    "Touchcardmatch/VoiceModule=VoiceModule!", "VoiceModule/_waitCover=WaitCoverCtrl!", "WaitCoverCtrl/WaitText", "WaitCoverCtrl/ConfirmDialog" },
                Clicks = new[] { "Touchcardmatch/nextButton=Touchcardmatch.onNextButtonClicked" },
            },

            // ---- C: class mode (issue 9) ----

            // ---- D, F, G30, G31: AI chat, online class, record test (issues 10, 12) ----

            // ---- E: the TK edition (issue 11) ----
        };
    }
}
