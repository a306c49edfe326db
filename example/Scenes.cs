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
            // 录音模块（VoiceModule）在各场景里的子对象：音标条的滚动区、评测等待遮罩、录音/停止/回放按钮
            ["Prepare"] = new SceneDef
            {
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "PrepareCtrl" },
                Children = new[] { "Canvas/BG", "PrepareCtrl/backButton=Image,Button", "PrepareCtrl/BeginGameBtn=Image,Button", "PrepareCtrl/nextButton=Image,Button",
                    "PrepareCtrl/dialoguePanel=ScrollRect", "PrepareCtrl/dialoguePanel/verticalScrollbar=Scrollbar", "PrepareCtrl/ReadingScollRect=ScrollRect", "PrepareCtrl/ReadingScollRect/verticalScrollbar=Scrollbar" }
                    .Concat(new[] { "TKWords/TkWordImagePrefab", "TKAWords/TkAWordImagePrefab", "TKPWords/TKPWrodImagePrefab", "sentences/sententImagePrefab", "dialogues/dialogueImagePrefab", "dictionaryPrepare/dictionaryWordImagePrefab" }
                        .SelectMany(i => new[] { "PrepareCtrl/" + i + "=PrepareItemCtrl,Image,Button", "PrepareCtrl/" + i + "/contentText=Text", "PrepareCtrl/" + i + "/scoreImage!", "PrepareCtrl/" + i + "/scoreImage/Text=Text", "PrepareCtrl/" + i + "/icon=Image", "PrepareCtrl/" + i + "/recordArea" }))
                    .Concat(VoiceModuleChildren("PrepareCtrl")).ToArray(),
                Clicks = new[] { "PrepareCtrl/BeginGameBtn=PrepareCtrl.OnRunGameClick" },
            },
            ["BasicWord"] = new SceneDef
            {
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "BasicWord" },
                Children = new[] { "Canvas/BG", "BasicWord/wordCard=WordCard,Image,Button", "BasicWord/wordCard/cardText=Text", "BasicWord/wordCard/ipaText=Text",
                    "BasicWord/startObj", "BasicWord/nextWordButton=Image,Button", "BasicWord/next/nextButton=Image,Button", "BasicWord/starGroupCtr=StarGroupCtrl" }
                    .Concat(StarChildren("BasicWord/starGroupCtr")).Concat(VoiceModuleChildren("BasicWord")).ToArray(),
                Clicks = new[] { "BasicWord/nextWordButton=BasicWord.onNextWordButtonClicked", "BasicWord/next/nextButton=BasicWord.onNextButtonClicked" },
            },
            ["GameResult"] = new SceneDef
            {
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "GameResultCtrl" },
                Children = new[] { "Canvas/BG", "GameResultCtrl/titleText=Text", "GameResultCtrl/timeText=Text", "GameResultCtrl/scoreImg=Image",
                    "GameResultCtrl/counts/words/wordCountText=Text", "GameResultCtrl/counts/sentences/sentenceCountText=Text", "GameResultCtrl/counts/dialogues/dialogueCountText=Text", "GameResultCtrl/counts/essays/essayCountText=Text",
                    "GameResultCtrl/starGroupCtrl=StarGroupCtrl", "GameResultCtrl/list/itemPrefab=GameResult_ItemCtrl", "GameResultCtrl/list/itemPrefab/indexText=Text", "GameResultCtrl/list/itemPrefab/contentText=Text",
                    "GameResultCtrl/list/itemPrefab/recordButton=Image,Button", "GameResultCtrl/list/itemPrefab/starGroupCtrl=StarGroupCtrl",
                    "GameResultCtrl/list/SingPrefab=GameResult_SingCtrl,AudioSource,Image,Button", "GameResultCtrl/list/SingPrefab/Stop=Image,Button", "GameResultCtrl/list/SingPrefab/Stop/Fill=Image",
                    "GameResultCtrl/recordPanelCtrl=GameResult_RecordPanelCtrl!", "GameResultCtrl/recordPanelCtrl/wordRecordPanel", "GameResultCtrl/recordPanelCtrl/wordRecordPanel/wordText=Text",
                    "GameResultCtrl/recordPanelCtrl/sentenceRecordPanel", "GameResultCtrl/recordPanelCtrl/sentenceRecordPanel/gameResultCtrl_TMP=GameResultCtrl_TMP_TextSelector",
                    "GameResultCtrl/recordPanelCtrl/starGroupCtrl=StarGroupCtrl", "GameResultCtrl/recordPanelCtrl/StartRecord=Image,Button", "GameResultCtrl/recordPanelCtrl/CloseRecordPanel=Image,Button",
                    "GameResultCtrl/RecordStop!", "GameResultCtrl/FinishButton=Image,Button", "GameResultCtrl/nextButton=Image,Button", "GameResultCtrl/BackButton=Image,Button", "GameResultCtrl/PrintObj=Image,Button" }
                    .Concat(StarChildren("GameResultCtrl/starGroupCtrl")).Concat(StarChildren("GameResultCtrl/list/itemPrefab/starGroupCtrl")).Concat(StarChildren("GameResultCtrl/recordPanelCtrl/starGroupCtrl"))
                    .Concat(VoiceModuleChildren("GameResultCtrl")).ToArray(),
                Clicks = new[] { "GameResultCtrl/FinishButton=GameResultCtrl.OnFinishButtonClicked", "GameResultCtrl/BackButton=GameResultCtrl.OnBackButtonClicked", "GameResultCtrl/PrintObj=GameResultCtrl.CreatPDF",
                    "GameResultCtrl/recordPanelCtrl/StartRecord=GameResultCtrl.StartRecord", "GameResultCtrl/recordPanelCtrl/CloseRecordPanel=GameResultCtrl.CloseRecordPanel" },
            },


            // ---- G1-G9 (issue 8) ----

            // ---- G10-G17 (issue 8) ----

            // ---- G18-G24 (issue 8) ----

            // ---- C: class mode (issue 9) ----

            // ---- D, F, G30, G31: AI chat, online class, record test (issues 10, 12) ----

            // ---- E: the TK edition (issue 11) ----
        };

        /// <summary>StarGroupCtrl 的五颗星（starslist 的六个子对象）各有一个 Mask 子对象（issue 7）。</summary>
        private static IEnumerable<string> StarChildren(string path) => Enumerable.Range(0, 6).Select(i => path + "/starslist" + i + "/Mask!");

        /// <summary>VoiceModule 在场景里的子对象（issue 7）。</summary>
        private static IEnumerable<string> VoiceModuleChildren(string owner) => new[] { "/voiceModule=VoiceModule", "/voiceModule/scroll=ScrollRect", "/voiceModule/scroll/viewport/content=ContentSizeFitter",
            "/voiceModule/iPAPanel!", "/voiceModule/iPAPanel/label=Text", "/voiceModule/iPAPanel/bar=BarChart", "/voiceModule/wordBar=BarChart", "/voiceModule/wordScoreText=Text", "/voiceModule/wordSpokenText=Text",
            "/voiceModule/record/recordButton=Image,Button", "/voiceModule/stop/stopButton=Image,Button!", "/voiceModule/replay/replayButton=Image,Button", "/voiceModule/model/modelButton=Image,Button",
            "/voiceModule/_waitCover=WaitCoverCtrl!", "/voiceModule/_waitCover/WaitText", "/voiceModule/_waitCover/ConfirmDialog" }.Select(c => owner + c);
    }
}
