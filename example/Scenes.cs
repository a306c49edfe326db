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
        /// <summary>在检视面板上设的字段："控制器类名/子/路径.字段=值"，值以 "@" 开头时是该场景里另一个对象的路径（同 Children 的写法）。</summary>
        public string[] Fields = new string[0];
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
                    "FindWordAlphabet_Explain/text=TextMeshProUGUI", "FindWordAlphabet_Explain/nextButton=Image,Button!", "FindWordAlphabet_Explain/scoreImage=Image!",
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

            // ---- D, F, G30, G31: AI chat, online class, record test (issues 10, 12) ----

            // ---- E: the TK edition (issue 11) ----
        };
    }
}
