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
        /// <summary>自成一个根对象（带 Canvas）的控制器，如跨场景保留的 GlobalDetection；"类名=名字" 给根对象另起名字。</summary>
        public string[] Roots = new string[0];
        /// <summary>CoreEngine 对象（Constants.objGameController）上的组件。</summary>
        public string[] Controller = new string[0];
        /// <summary>代码按路径找的子对象："控制器类名/子/路径=组件,组件"，末尾加 "!" 的起初不显示。</summary>
        public string[] Children = new string[0];
        /// <summary>按钮在场景里连到的方法："控制器类名/子/路径=类名.方法"（Unity 里在检视面板上连的 onClick）。</summary>
        public string[] Clicks = new string[0];
        /// <summary>检视面板上填的值（字符串、数字字段）："控制器类名.字段=值"。</summary>
        public string[] Values = new string[0];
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

            // ---- D, F, G30, G31: AI chat, online class, record test (issues 10, 12) ----
            // D1：AI 对话复习 "Let's Review"（没有代码按名字载入它，是单独的场景，在一次学习之后载入）；AIChat 在 CoreEngine 对象上
            ["AIChat"] = new SceneDef
            {
                Roots = new[] { "GameTopBarCtrl=GameTopBar" },
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "FenraRa.AIChat" },
                Children = new[] { "Canvas/BG", "GameTopBarCtrl/TimerIcon", "GameTopBarCtrl/TimerIcon/Text=Text",
                    "GameTopBarCtrl/PauseButton=Image,Button", "GameTopBarCtrl/titleText=Text",
                    "AIChat/mLoopListView=ScrollRect,SuperScrollView.LoopListView2", "AIChat/checkButton=Image,Button!", "AIChat/NextBar!", "AIChat/NextBar/nextButton=Image,Button",
                    "AIChat/fourSelector/Option0=Image,Button!", "AIChat/fourSelector/Option0/Text=Text", "AIChat/fourSelector/Option1=Image,Button!", "AIChat/fourSelector/Option1/Text=Text",
                    "AIChat/fourSelector/Option2=Image,Button!", "AIChat/fourSelector/Option2/Text=Text", "AIChat/fourSelector/Option3=Image,Button!", "AIChat/fourSelector/Option3/Text=Text",
                    "AIChat/fourSelector=AC.Conversation",
                    "AIChat/voiceModuleFull=VoiceModuleFull", "VoiceModuleFull/wordText=Text", "VoiceModuleFull/wordScoreText=Text", "VoiceModuleFull/wordSpokenText=Text",
                    "VoiceModuleFull/IpaScroll=ScrollRect", "VoiceModuleFull/IpaScroll/Viewport/content=ContentSizeFitter", "VoiceModuleFull/iPAPanel!",
                    "VoiceModuleFull/iPAPanel/Label=Text", "VoiceModuleFull/iPAPanel/Bar=BarChart", "VoiceModuleFull/_waitCover=WaitCoverCtrl!", "VoiceModuleFull/RecordPie=PieChart", "VoiceModuleFull/RecordPie/recordButton=Image,Button", "VoiceModuleFull/RecordPie/stopButton=Image,Button!" }
                    .Concat(new[] { "ChatBubbleLeft", "ChatBubbleRight", "ChatBubbleMiddle" }.SelectMany(b => new[] {
                        "AIChat/mLoopListView/" + b + "=FenraRa.AIChatItem!", "AIChat/mLoopListView/" + b + "/Head=Image", "AIChat/mLoopListView/" + b + "/Name=Text", "AIChat/mLoopListView/" + b + "/Message=Text",
                        "AIChat/mLoopListView/" + b + "/Picture=Image", "AIChat/mLoopListView/" + b + "/Video=UnityEngine.Video.VideoPlayer", "AIChat/mLoopListView/" + b + "/Score=Text", "AIChat/mLoopListView/" + b + "/Score/Ipa=Text" }))
                    .ToArray(),
                Clicks = new[]
                {
                    "AIChat/checkButton=AIChat.onCheckButtonClicked", "AIChat/NextBar/nextButton=AIChat.onNextButtonClicked",
                    "VoiceModuleFull/RecordPie/recordButton=VoiceModuleFull.onRecordButtonClicked", "VoiceModuleFull/RecordPie/stopButton=VoiceModuleFull.onStopButtonClicked",
                },
            },

            // F1-F3：在线课堂（TK 版主页 MainManager.OnOLGame 载入）；GlobalControl、GlobalRecordMark、ADHint 从 TK 登录起保留
            ["OnLine_Android"] = new SceneDef
            {
                Canvas = new[] { "TalnoRex.OLGameManager" },
                Roots = new[] { "new_Engine.PhotonEngine" },
                Children = new[] { "OLGameManager/RPC=PhotonView,RPCTool",
                    "OLGameManager/MainBar/ClassList=OLRoomList", "OLGameManager/MainBar/ClassList/RoomList=Image,Dropdown",
                    "OLGameManager/MainBar/GamesBtnList0=Image,Button", "OLGameManager/MainBar/GamesBtnList1=Image,Button", "OLGameManager/MainBar/QuitBtn=Image,Button",
                    "OLGameManager/OperationBar!", "OLGameManager/GameBar!", "OLGameManager/GameBar/Games0=OLRecordGame!", "OLGameManager/GameBar/Games1=OLSelectGame!",
                    "OLRecordGame/Icon=Image", "OLRecordGame/Word=Text", "OLRecordGame/RecordBtn=Image,Button", "OLRecordGame/RecordBtn/Record_Plan=Image",
                    "OLRecordGame/ScoreBar!", "OLRecordGame/ScoreBar/Score=Text", "OLRecordGame/NoClick",
                    "OLSelectGame/Selects0=OLSelectItem", "OLSelectGame/Selects0/Select=Image", "OLSelectGame/Selects0/Frame/Icon=Image", "OLSelectGame/Selects0/Number=Image",
                    "OLSelectGame/Selects0/Number/Text=Text", "OLSelectGame/Selects0/Number/Right!", "OLSelectGame/Selects0/Number/Wrong!", "OLSelectGame/Selects0/Toggle=Image,Toggle",
                    "OLSelectGame/Selects1=OLSelectItem", "OLSelectGame/Selects1/Select=Image", "OLSelectGame/Selects1/Frame/Icon=Image", "OLSelectGame/Selects1/Number=Image",
                    "OLSelectGame/Selects1/Number/Text=Text", "OLSelectGame/Selects1/Number/Right!", "OLSelectGame/Selects1/Number/Wrong!", "OLSelectGame/Selects1/Toggle=Image,Toggle",
                    "OLSelectGame/SubmitBtn=Image,Button", "OLSelectGame/NoClik",
                    "OLGameManager/ResultBar!", "OLGameManager/ResultBar/Result_Score=Text", "OLGameManager/ResultBar/Result_Rank=Text", "OLGameManager/ResultBar/NoOne!",
                    "OLGameManager/ResultBar/ReturnBtn=Image,Button" },
                Clicks = new[]
                {
                    "OLRoomList/RoomList=OLRoomList.SelectRoom", "OLGameManager/MainBar/GamesBtnList0=OLGameManager.OpenGame", "OLGameManager/MainBar/GamesBtnList1=OLGameManager.OpenGame",
                    "OLGameManager/MainBar/QuitBtn=OLGameManager.OnQuit", "OLGameManager/ResultBar/ReturnBtn=OLGameManager.Return",
                    "OLRecordGame/RecordBtn=OLRecordGame.OnRecord", "OLSelectGame/SubmitBtn=OLSelectGame.OnSelect",
                },
            },


            // F4：Photon 课堂演示（没有代码载入它，是单独的演示场景）
            ["PhotonDemo"] = new SceneDef
            {
                Canvas = new[] { "PhotonDemo" },
                Roots = new[] { "new_Engine.PhotonEngine" },
                Children = new[] { "PhotonDemo/infoText=Text", "PhotonDemo/_accountInput=Image,InputField", "PhotonDemo/_passwordInput=Image,InputField",
                    "PhotonDemo/LoginBtn=Image,Button", "PhotonDemo/ConnectBtn=Image,Button", "PhotonDemo/JoinRoomBtn=Image,Button", "PhotonDemo/LeaveBtn=Image,Button", "PhotonDemo/ReJoinBtn=Image,Button" },
                Clicks = new[]
                {
                    "PhotonDemo/LoginBtn=PhotonDemo.Login", "PhotonDemo/ConnectBtn=PhotonDemo.OnConnectBtnClicked", "PhotonDemo/JoinRoomBtn=PhotonDemo.OnJoinRoomBtnClicked",
                    "PhotonDemo/LeaveBtn=PhotonDemo.OnLeaveGameBtnClicked", "PhotonDemo/ReJoinBtn=PhotonDemo.OnReJoinGameBtnClicked",
                },
            },

            // G31 录音测试页与 G30 日志（没有代码载入它）：录音器 GlobalRecordMark 是 TK 登录时起动、保留下来的那个
            ["RecordTest"] = new SceneDef
            {
                Canvas = new[] { "RecordTest" },
                Roots = new[] { "SaveLog" },
                Children = new[] { "RecordTest/RecordBtn=Image,Button" },
                Clicks = new[] { "RecordTest/RecordBtn=RecordTest.OnClick" },
                Values = new[] { "RecordTest.ReText=Hello, my name is Tom. I like apples." },
            },

            // ---- E: the TK edition (issue 11) ----
        };
    }
}
