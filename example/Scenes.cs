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
        /// <summary>按钮在场景里连到的方法："控制器类名/子/路径=类名.方法" 或 "类名.方法(参数)"（Unity 里在检视面板上连的 onClick，可带一个固定参数）。</summary>
        public string[] Clicks = new string[0];
        /// <summary>检视面板里填的字段值："控制器类名/子/路径=组件.字段=值"；对象引用写 @路径（相对控制器对象），列表用逗号分开。</summary>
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
                Canvas = new[] { "new_Engine.AppMain", "PageManager", "LoginPanel:page", "LoadingPanel:page", "OfflineMessage", "UpdateVer:page",
                    // A: the school app's pages (issue 6)
                    "BookVideoPanel:page", "ExerPanel:page", "VersionPanel:page", "CoursePanel:page", "DictionaryPanel:page", "IPAPanel:page",
                    "PrizePanelCtrl:page", "JigsawPanel:page", "ShowJigsawPanel:page", "SettingsPanel:page" },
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
                    "UpdateVer/text=Text", "UpdateVer/ignoreButtonObj=Image,Button", "UpdateVer/updateButtonObj=Image,Button",
                    // A: the school app's pages (issue 6)
                    "PageManager/DownloadImage=DownloadImage!", "DownloadImage/image=Image", "DownloadImage/text=TextMeshProUGUI", "DownloadImage/button=Image,Button",
                    "PageManager/LoodBookPanel!",
                    // A16 课堂模式：书（前四个子对象依次是 GrayStarsImage、GrayImage、Label、DownLoad，DownLoadBar 按序号取）、下载条、选单元
                    "BookVideoPanel/A1=Image,Button", "BookVideoPanel/A1/GrayStarsImage/Image", "BookVideoPanel/A1/GrayImage/Fill=Image", "BookVideoPanel/A1/Label",
                    "BookVideoPanel/A1/DownLoad/BG=Image", "BookVideoPanel/A1/DownLoad/Down=Image,Button", "BookVideoPanel/A1/DownLoad/Updata=Image,Button",
                    "BookVideoPanel/A1/DownLoad/Delete=Image,Button", "BookVideoPanel/A1/DownLoad/Clock=Image", "BookVideoPanel/A1/DownLoad/Clock/Text=Text", "BookVideoPanel/A1=BookVideoBookCtrl,DownLoadBar",
                    "BookVideoPanel/B1=Image,Button", "BookVideoPanel/B1/GrayStarsImage/Image", "BookVideoPanel/B1/GrayImage/Fill=Image", "BookVideoPanel/B1/Label",
                    "BookVideoPanel/B1/DownLoad/BG=Image", "BookVideoPanel/B1/DownLoad/Down=Image,Button", "BookVideoPanel/B1/DownLoad/Updata=Image,Button",
                    "BookVideoPanel/B1/DownLoad/Delete=Image,Button", "BookVideoPanel/B1/DownLoad/Clock=Image", "BookVideoPanel/B1/DownLoad/Clock/Text=Text", "BookVideoPanel/B1=BookVideoBookCtrl,DownLoadBar",
                    "BookVideoPanel/DeleteButton=Image,Button", "BookVideoPanel/OkButton=Image,Button",
                    "BookVideoPanel/DownBar!", "BookVideoPanel/DownBar/Down!", "BookVideoPanel/DownBar/Down/Text=Text", "BookVideoPanel/DownBar/Down/Bar/Fill=Image", "BookVideoPanel/DownBar/Down/OkButton=Image,Button",
                    "BookVideoPanel/DownBar/Updata!", "BookVideoPanel/DownBar/Updata/Text=Text", "BookVideoPanel/DownBar/Updata/Bar/Fill=Image", "BookVideoPanel/DownBar/Updata/OkButton=Image,Button",
                    "BookVideoPanel/DownBar/Delete!", "BookVideoPanel/DownBar/Delete/Text=Text", "BookVideoPanel/DownBar/Delete/NoButton=Image,Button", "BookVideoPanel/DownBar/Delete/YesButton=Image,Button",
                    "BookVideoPanel/DownBar/Delete/Done!", "BookVideoPanel/DownBar/Delete/Done/Text=Text",
                    "BookVideoPanel/SelectUnitPanel=BookVideoSelectUnitPanel!", "BookVideoSelectUnitPanel/Types/A=BookVideoSelectUnitPanel_TypeCtrl",
                    "BookVideoSelectUnitPanel/Types/A/1=Image,Button,BookVideoSelectUnitPanel_UnitCtrl", "BookVideoSelectUnitPanel/Types/A/2=Image,Button,BookVideoSelectUnitPanel_UnitCtrl",
                    "BookVideoSelectUnitPanel/Types/B=BookVideoSelectUnitPanel_TypeCtrl", "BookVideoSelectUnitPanel/Types/B/1=Image,Button,BookVideoSelectUnitPanel_UnitCtrl",
                    "BookVideoSelectUnitPanel/BackButton=Image,Button", "BookVideoSelectUnitPanel/DeleteButton=Image,Button", "BookVideoSelectUnitPanel/OkButton=Image,Button",
                    "BookVideoSelectUnitPanel/ClearBlocker=Image!", "BookVideoSelectUnitPanel/ClearBlocker/Text=Text",
                    "BookVideoSelectUnitPanel/ClearBlocker/YesButton=Image,Button", "BookVideoSelectUnitPanel/ClearBlocker/NoButton=Image,Button",
                    // A9, A10 课本：版本、课本块（块名即课本号）
                    "ExerPanel/versionText=Text", "ExerPanel/VersionButton=Image,Button", "ExerPanel/deleteButton=Image,Button", "ExerPanel/OkButton=Image,Button",
                    "ExerPanel/TKAPanls/TKA1=Image,Button,ExerPanelBookCtrl", "ExerPanel/TKAPanls/TKA2=Image,Button,ExerPanelBookCtrl",
                    "ExerPanel/A1Panls/A1=Image,Button,ExerPanelBookCtrl", "ExerPanel/TKPPanls/TKP1=Image,Button,ExerPanelBookCtrl",
                    "VersionPanel/versionSV=ScrollRect,LoopListView2", "VersionPanel/versionSV/SimpleListItem=Image,Button,SimpleListItem!", "VersionPanel/versionSV/SimpleListItem/titleText=Text",
                    // A11 单元列表、单元成绩、徽章
                    "CoursePanel/UnitPanel=UnitPanel", "UnitPanel/scorrText=Text", "UnitPanel/Badge1=Image,Button,BadgeCtrl", "UnitPanel/Badge1/Name=Text",
                    "UnitPanel/Badge35=Image,Button,BadgeCtrl", "UnitPanel/Badge35/Name=Text",
                    // A12 词典：字母块
                    "DictionaryPanel/deleteButton=Image,Button", "DictionaryPanel/OkButton=Image,Button",
                    "DictionaryPanel/A=Image,Button,ExerPanelBookCtrl", "DictionaryPanel/B=Image,Button,ExerPanelBookCtrl",
                    // A13 音标
                    "IPAPanel/ipaTitle=Text", "IPAPanel/explainText=Text", "IPAPanel/titText=Text", "IPAPanel/playButton=Image,Button", "IPAPanel/loopButton=Image,Button",
                    "IPAPanel/WebcamButton=Image,Button", "IPAPanel/QuitButton=Image,Button", "IPAPanel/ipaVideo=RawImage,UnitVideo", "IPAPanel/ipaVideo/player=VideoPlayer",
                    "IPAPanel/cameraRawParent=Image!", "IPAPanel/cameraRawParent/cameraRaw=RawImage,CameraCtrl", "IPAPanel/cameraRawParent/cameraRaw/cameraMaskImage=Image!",
                    "IPAPanel/cameraRawParent/cameraRaw/cameraMaskImage/Text=Text", "IPAPanel/cameraRawParent/cameraRaw/dropdown=TMP_Dropdown",
                    // A14, A15 奖励：贴纸、拼图
                    "PrizePanelCtrl/StickersButton=Image,Button", "PrizePanelCtrl/PuzzlesButton=Image,Button", "PrizePanelCtrl/EggsButton=Image,Button",
                    "JigsawPanel/TKA1=Image,Button,JigsawPanelBookCtrl", "JigsawPanel/TKA1/Image=Image", "JigsawPanel/TKA2=Image,Button,JigsawPanelBookCtrl", "JigsawPanel/TKA2/Image=Image",
                    "JigsawPanel/ProgressButton=Image,Button",
                    "ShowJigsawPanel/bookImage=Image", "ShowJigsawPanel/bookImage/Unit1=Image,Button", "ShowJigsawPanel/bookImage/Unit2=Image,Button", "ShowJigsawPanel/BackButton=Image,Button",
                    // A7 设置（六个标签页：资料、时长、版本、显示、更新、保存位置）
                    "SettingsPanel/nameText=Text", "SettingsPanel/accountText=Text", "SettingsPanel/versionText=Text", "SettingsPanel/userTimeText=Text", "SettingsPanel/timeText=Text",
                    "SettingsPanel/rawImage=RawImage", "SettingsPanel/Profile", "SettingsPanel/Times", "SettingsPanel/Display=MainSeting", "SettingsPanel/Display/FullBtn=Image,Button", "SettingsPanel/Display/WinBtn=Image,Button",
                    "SettingsPanel/Sub4", "SettingsPanel/Update",
                    "SettingsPanel/SavePane", "SettingsPanel/SavePane/Path/Text=Text", "SettingsPanel/SavePane/SaveButton=Image,Button", "SettingsPanel/SavePane/EnsureButton=Image,Button",
                    "SettingsPanel/SavePane/Hint=SaveHint!", "SettingsPanel/SavePane/Hint/Text=Text",
                    "SettingsPanel/Tab0=Image,Button", "SettingsPanel/Tab1=Image,Button", "SettingsPanel/Tab5=Image,Button",
                    "SettingsPanel/LogoutButton=Image,Button", "SettingsPanel/DeleteDataButton=Image,Button", "SettingsPanel/ResetTutorialButton=Image,Button",
                    "SettingsPanel/QuitAppButton=Image,Button", "SettingsPanel/CloseButton=Image,Button" },
                Values = new[]
                {
                    "CoreEngine=CoreEngine.confirmDialog=null", "CoreEngine=CoreEngine.confirmNewDialog=null", "CoreEngine=CoreEngine.quitPanle=null",
                    "BookVideoPanel/A1=BookVideoBookCtrl.bookid=A1", "BookVideoPanel/B1=BookVideoBookCtrl.bookid=B1", "BookVideoPanel=BookVideoPanel.bookobj=@A1,@B1",
                    "BookVideoPanel/A1=DownLoadBar._DownBar=@DownBar", "BookVideoPanel/B1=DownLoadBar._DownBar=@DownBar",
                    "BookVideoSelectUnitPanel=BookVideoSelectUnitPanel.bookTypeList=@Types/A,@Types/B", "BookVideoSelectUnitPanel=BookVideoSelectUnitPanel.clearBlocker=@ClearBlocker",
                    "BookVideoSelectUnitPanel=BookVideoSelectUnitPanel.deleteButton=@DeleteButton",
                    "BookVideoSelectUnitPanel/Types/A=BookVideoSelectUnitPanel_TypeCtrl.unitTfList=@Types/A/1,@Types/A/2", "BookVideoSelectUnitPanel/Types/B=BookVideoSelectUnitPanel_TypeCtrl.unitTfList=@Types/B/1",
                    "BookVideoPanel/A1/DownLoad/Clock/Text=Text.text=Locked", "BookVideoPanel/B1/DownLoad/Clock/Text=Text.text=Locked",
                    "IPAPanel/cameraRawParent/cameraRaw=CameraCtrl.cameraRawParent=@cameraRawParent", "IPAPanel/cameraRawParent/cameraRaw/cameraMaskImage/Text=Text.text=No camera",
                    "DictionaryPanel/A=ExerPanelBookCtrl.InType=Dictionary", "DictionaryPanel/B=ExerPanelBookCtrl.InType=Dictionary",
                    "UnitPanel/Badge1=BadgeCtrl.powerbadgesNum=1", "UnitPanel/Badge1=BadgeCtrl.score=90", "UnitPanel/Badge35=BadgeCtrl.powerbadgesNum=35",
                    "ShowJigsawPanel=ShowJigsawPanel.booksImages=@bookImage/Unit1,@bookImage/Unit2",
                    "SettingsPanel=SettingsPanel.gameObjects=@Profile,@Times,@Update,@Display,@Sub4,@SavePane", "SettingsPanel=SettingsPanel.SavePane=@SavePane",
                },
                Clicks = new[]
                {
                    "LoginPanel/TKLogin/LoginBtn=LoginPanel.onLogin", "LoginPanel/TKYUNLogin/loginButtonImage=LoginPanel.onLogin", "LoginPanel/TKLogin/IG_P/GetSmsBtn=LoginPanel.GetSms",
                    "LoginPanel/TKLogin/select_AP=LoginPanel.SelectAP", "LoginPanel/TKLogin/select_P=LoginPanel.SelectP",
                    "BottonBar/classBtnRect/Button=BottonBar.onClassButtonClicked", "BottonBar/bookBtnRect/Button=BottonBar.onExerButtonClicked",
                    "BottonBar/wordBtnRect/Button=BottonBar.onDictionaryButtonClicked", "BottonBar/ipaBtnRect/Button=BottonBar.onIPAButtonClicked",
                    "BottonBar/prizeBtnRect/Button=BottonBar.OnPrizeButtonClicked", "BottonBar/SetButton=BottonBar.onSetButtonClicked",
                    "UpdateVer/updateButtonObj=UpdateVer.UpdateButton", "UpdateVer/ignoreButtonObj=UpdateVer.IgnorButton", "GlobalDetection/OverBar/ConBtn=GlobalDetection.Continue",
                    // A: the school app's pages (issue 6)
                    "DownloadImage/button=DownloadImage.onOkButteonClicked",
                    "BookVideoPanel/DeleteButton=BookVideoPanel.DeleteBtnClick", "BookVideoPanel/OkButton=BookVideoPanel.DeleteBtnOKClick",
                    "BookVideoPanel/DownBar/Down/OkButton=BookVideoPanel.DeleteBtnOKClick", "BookVideoPanel/DownBar/Updata/OkButton=BookVideoPanel.DeleteBtnOKClick",
                    "BookVideoSelectUnitPanel/BackButton=BookVideoSelectUnitPanel.onBackButtonClicked", "BookVideoSelectUnitPanel/DeleteButton=BookVideoSelectUnitPanel.onDeleteButtonClicked",
                    "BookVideoSelectUnitPanel/OkButton=BookVideoSelectUnitPanel.onOkButtonClicked",
                    "BookVideoSelectUnitPanel/ClearBlocker/YesButton=BookVideoSelectUnitPanel.onYesButtonClicked", "BookVideoSelectUnitPanel/ClearBlocker/NoButton=BookVideoSelectUnitPanel.onNoButtonClicked",
                    "ExerPanel/VersionButton=ExerPanel.onVersionButtonClicked", "ExerPanel/deleteButton=ExerPanel.onDeleteButtonClicked", "ExerPanel/OkButton=ExerPanel.onOkButtonClicked",
                    "ExerPanel/TKAPanls/TKA1=ExerPanel.onCourseButtonClicked(TKA1)", "ExerPanel/TKAPanls/TKA2=ExerPanel.onCourseButtonClicked(TKA2)",
                    "ExerPanel/A1Panls/A1=ExerPanel.onCourseButtonClicked(A1)", "ExerPanel/TKPPanls/TKP1=ExerPanel.onCourseButtonClicked(TKP1)",
                    "VersionPanel/versionSV/SimpleListItem=SimpleListItem.onButtonClicked",
                    "CoursePanel/classListItems0=CoursePanel.onButtonClicked(0)", "CoursePanel/classListItems1=CoursePanel.onButtonClicked(1)", "CoursePanel/classListItems2=CoursePanel.onButtonClicked(2)",
                    "DictionaryPanel/A=DictionaryPanel.OnClickButton(A)", "DictionaryPanel/B=DictionaryPanel.OnClickButton(B)",
                    "DictionaryPanel/deleteButton=DictionaryPanel.onDeleteButtonClicked", "DictionaryPanel/OkButton=DictionaryPanel.onOkButtonClicked",
                    "IPAPanel/loopButton=IPAPanel.OnLoopButtonClicked", "IPAPanel/WebcamButton=IPAPanel.SwitchToWebcam", "IPAPanel/QuitButton=IPAPanel.OnQuitButtonClicked",
                    "PrizePanelCtrl/StickersButton=PrizePanelCtrl.OnStickersButtonClicked", "PrizePanelCtrl/PuzzlesButton=PrizePanelCtrl.OnPuzzlesButtonClicked",
                    "PrizePanelCtrl/EggsButton=PrizePanelCtrl.OnEggsButtonClicked",
                    "JigsawPanel/TKA1=JigsawPanel.onButtonClicked(TKA1)", "JigsawPanel/TKA2=JigsawPanel.onButtonClicked(TKA2)",
                    "ShowJigsawPanel/BackButton=PageManager.onBackButtonClicked", "JigsawPanel/ProgressButton=PageManager.ChangePage(ShowJigsaw)",
                    "SettingsPanel/Tab0=SettingsPanel.onSetButtonClicked(0)", "SettingsPanel/Tab1=SettingsPanel.onSetButtonClicked(1)", "SettingsPanel/Tab5=SettingsPanel.onSetButtonClicked(5)",
                    "SettingsPanel/Display/FullBtn=MainSeting.SetFull(true)", "SettingsPanel/Display/WinBtn=MainSeting.SetFull(false)",
                    "SettingsPanel/SavePane/SaveButton=SettingsPanel.OnSaveButtonClick", "SettingsPanel/SavePane/EnsureButton=SettingsPanel.OnSaveEnsureClick",
                    "SettingsPanel/LogoutButton=AppMain.onExitAccountClicked", "SettingsPanel/DeleteDataButton=AppMain.onDeleteAllDataClicked",
                    "SettingsPanel/ResetTutorialButton=AppMain.onResetTutorialClicked", "SettingsPanel/QuitAppButton=SettingsPanel.onQuitAppButtonClicked",
                    "SettingsPanel/CloseButton=SettingsPanel.onQuitButtonClicked",
                },
                Alias = new Dictionary<string, string> { ["settingPanel"] = "SettingsPanel", ["PrizePanel"] = "PrizePanelCtrl" },
            },

            // ---- A: the school app's scenes (issue 6) ----
            // A12 词典关卡图：六个关卡球（每关 10 个词），返回键
            ["DictionaryMap"] = new SceneDef
            {
                Canvas = new[] { "DicMapCtrl" },
                Controller = new[] { "UnityEngine.AudioSource", "AudioController" },
                Children = new[] { "DicMapCtrl/titleText=Text", "DicMapCtrl/BackButton=Image,Button",
                    "DicMapCtrl/Level0=Image,Button,DicMapLevelItemCtrl", "DicMapCtrl/Level1=Image,Button,DicMapLevelItemCtrl", "DicMapCtrl/Level2=Image,Button,DicMapLevelItemCtrl",
                    "DicMapCtrl/Level3=Image,Button,DicMapLevelItemCtrl", "DicMapCtrl/Level4=Image,Button,DicMapLevelItemCtrl", "DicMapCtrl/Level5=Image,Button,DicMapLevelItemCtrl" },
                Values = new[] { "DicMapCtrl=DicMapCtrl.dicMapLevelItemCtrls=@Level0,@Level1,@Level2,@Level3,@Level4,@Level5", "DicMapCtrl=DicMapCtrl.showDicMapLevelItems=null" },
                Clicks = new[] { "DicMapCtrl/BackButton=DicMapCtrl.OnClickBackButton" },
            },
            // A14 香闺贴纸：香闺图、贴纸托盘、转盘、切换香闺
            ["MyHouse"] = new SceneDef
            {
                Canvas = new[] { "MyHouseCtrl" },
                Controller = new[] { "UnityEngine.AudioSource", "AudioController" },
                Children = new[] { "Canvas/Text=Text", "Canvas/House=Image", "MyHouseCtrl=Image",
                    "MyHouseCtrl/Pasters/PasterParent", "MyHouseCtrl/Templates/Paster=Image,PasterCtrl", "MyHouseCtrl/Templates/Paster/Text=Text",
                    "MyHouseCtrl/ReferArea/Slot0", "MyHouseCtrl/ReferArea/Slot1", "MyHouseCtrl/ReferArea/Slot2", "MyHouseCtrl/ReferArea/Slot3", "MyHouseCtrl/ReferArea/Slot4",
                    "MyHouseCtrl/ReferArea/Slot5", "MyHouseCtrl/ReferArea/Slot6", "MyHouseCtrl/ReferArea/Slot7", "MyHouseCtrl/ReferArea/Slot8", "MyHouseCtrl/ReferArea/Slot9",
                    "MyHouseCtrl/Turntable=AudioSource!", "MyHouseCtrl/Turntable/Table/P0=Image", "MyHouseCtrl/Turntable/Table/P1=Image", "MyHouseCtrl/Turntable/Table/P2=Image",
                    "MyHouseCtrl/Turntable/Table/P3=Image", "MyHouseCtrl/Turntable/Table/P4=Image", "MyHouseCtrl/Turntable/Table/P5=Image",
                    "MyHouseCtrl/Turntable/Center", "MyHouseCtrl/Turntable/Prize=Text", "MyHouseCtrl/Turntable/TurnButton=Image,Button", "MyHouseCtrl/Turntable/CloseButton=Image,Button",
                    "MyHouseCtrl/pointer=Image,Animator", "MyHouseCtrl/NewButton=Image,Button", "MyHouseCtrl/EraserButton=Image,Button", "MyHouseCtrl/BackButton=Image,Button",
                    "MyHouseCtrl/TopBar=GameTopBarCtrl", "GameTopBarCtrl/goldText=Text",
                    "MyHouseCtrl/SelectHouse=SelectHouseCtrl", "SelectHouseCtrl/LeftButton=Image,Button", "SelectHouseCtrl/RightButton=Image,Button",
                    "SelectHouseCtrl/Group0/House0=Image,Button", "SelectHouseCtrl/Group0/House1=Image,Button", "SelectHouseCtrl/Group0/House2=Image,Button",
                    "SelectHouseCtrl/Group1/House3=Image,Button", "SelectHouseCtrl/Group1/House4=Image,Button", "SelectHouseCtrl/Group1/House5=Image,Button" },
                Values = new[] { "MyHouseCtrl=MyHouseCtrl.pasterParentPrefab=@Pasters/PasterParent", "MyHouseCtrl=MyHouseCtrl.pasterPrefab=@Templates/Paster",
                    "MyHouseCtrl=MyHouseCtrl.referPasterArea=@ReferArea", "MyHouseCtrl=MyHouseCtrl.turntablePanel=@Turntable", "MyHouseCtrl=MyHouseCtrl.turnTable=@Turntable/Table",
                    "MyHouseCtrl=MyHouseCtrl.turntableCenter=@Turntable/Center", "MyHouseCtrl=MyHouseCtrl.turnPrize=@Turntable/Prize", "MyHouseCtrl=MyHouseCtrl.turntableButton=@Turntable/TurnButton",
                    "MyHouseCtrl=MyHouseCtrl.eraserButton=@EraserButton", "MyHouseCtrl/Turntable=AudioSource.clip=turntable",
                    "SelectHouseCtrl=SelectHouseCtrl.houseGroupsList=@Group0,@Group1", "SelectHouseCtrl=SelectHouseCtrl.leftButton=@LeftButton", "SelectHouseCtrl=SelectHouseCtrl.rightButton=@RightButton" },
                Clicks = new[] { "MyHouseCtrl/NewButton=MyHouseCtrl.OnNewButtonClicked", "MyHouseCtrl/EraserButton=MyHouseCtrl.OnEaserButtonClicked",
                    "MyHouseCtrl/BackButton=MyHouseCtrl.OnBackButtonClicked", "MyHouseCtrl/Turntable/TurnButton=MyHouseCtrl.OnTurntableButtonClicked",
                    "MyHouseCtrl/Turntable/CloseButton=MyHouseCtrl.OnCloseTurntableClicked",
                    "SelectHouseCtrl/LeftButton=SelectHouseCtrl.OnLeftNextButtonClicked(0)", "SelectHouseCtrl/RightButton=SelectHouseCtrl.OnLeftNextButtonClicked(1)",
                    "SelectHouseCtrl/Group0/House0=MyHouseCtrl.OnSelectHouseButtonClicked(0)", "SelectHouseCtrl/Group0/House1=MyHouseCtrl.OnSelectHouseButtonClicked(1)",
                    "SelectHouseCtrl/Group0/House2=MyHouseCtrl.OnSelectHouseButtonClicked(2)", "SelectHouseCtrl/Group1/House3=MyHouseCtrl.OnSelectHouseButtonClicked(3)",
                    "SelectHouseCtrl/Group1/House4=MyHouseCtrl.OnSelectHouseButtonClicked(4)", "SelectHouseCtrl/Group1/House5=MyHouseCtrl.OnSelectHouseButtonClicked(5)" },
            },
            // A15 拼图：摄像机、拼图块模板（拼图块在 tilePool 下生成）、步数
            ["JigsawPuzzle"] = new SceneDef
            {
                Canvas = new[] { "JigsawPuzzleCtrl" },
                Roots = new[] { "UnityEngine.Camera" },
                Controller = new[] { "UnityEngine.AudioSource", "AudioController" },
                Children = new[] { "JigsawPuzzleCtrl/stepNumText=Text", "JigsawPuzzleCtrl/tilePool", "JigsawPuzzleCtrl/Templates!", "JigsawPuzzleCtrl/Templates/Tile=TileCtrl,MeshRenderer,BoxCollider",
                    "JigsawPuzzleCtrl/BackButton=Image,Button" },
                Values = new[] { "JigsawPuzzleCtrl=JigsawPuzzleCtrl.tilePrefab=@Templates/Tile" },
                Clicks = new[] { "JigsawPuzzleCtrl/BackButton=JigsawPuzzleCtrl.OnBackButtonClicked" },
            },

            // ---- B: the study run's scenes (issue 7) ----

            // ---- G1-G9 (issue 8) ----

            // ---- G10-G17 (issue 8) ----

            // ---- G18-G24 (issue 8) ----

            // ---- C: class mode (issue 9) ----

            // ---- D, F, G30, G31: AI chat, online class, record test (issues 10, 12) ----

            // ---- E: the TK edition (issue 11) ----
        };
    }
}
