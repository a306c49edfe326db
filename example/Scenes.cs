// 播放器的场景表：每个场景里有哪些对象、挂着哪些组件（代替 Unity 的场景文件）。
// 类名在 Program 程序集里找不到的组件跳过（它的文件还没有纳入构建）。
using System.Collections.Generic;
using System.Linq;

namespace Player
{
    /// <summary>
    /// Holds one scene's layout as lists of small text entries, and a player builds the scene from
    /// them. Each list starts empty rather than null, so a scene can set only the lists it needs.
    /// In an entry, "/" separates the levels of the object path, "=" introduces a comma-separated
    /// list of component classes, and a trailing "!" marks an object that starts hidden. For
    /// example, "WhackAMole/wordCard/ipaText=Text" describes an ipaText object under wordCard,
    /// under the WhackAMole controller's object, with a Text component. In Fields, the last "."
    /// before "=" separates the object path from the field or property name.
    /// </summary>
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
        /// <summary>按钮在场景里连到的方法："控制器类名/子/路径=类名.方法"（Unity 里在检视面板上连的 onClick）；
        /// 开关（Toggle）连的是 onValueChanged，方法带一个 bool；"=show:类名/子/路径" 或 "=hide:类名/子/路径" 是连到那个对象的 SetActive(true/false)。</summary>
        public string[] Clicks = new string[0];
        /// <summary>在检视面板上设的字段："控制器类名/子/路径.字段=值"，值以 "@" 开头时是该场景里另一个对象的路径（同 Children 的写法）；
        /// 列表、数组写逗号分开的 @路径，枚举写值名，"null" 是场景里空着的引用或空表（代码自己创建、往里加的）；组件的属性（如 Text.text、AudioSource.clip）也可以设。</summary>
        public string[] Fields = new string[0];
        /// <summary>字段名与控制器类名对不上时的对应：字段名 → 类名（空白对象也以它为名）。</summary>
        public Dictionary<string, string> Alias = new Dictionary<string, string>();
    }

    /// <summary>
    /// Builds every scene's SceneDef once, when the class is first used, through static field
    /// initializers that run in the order they are written. Table reads Voice, VoiceClicks,
    /// TkGlobal and TkGlobalClicks while it is being built, and the factories it calls (WhackAMole,
    /// Turntable, WhatsMissing) read them too. Each of those fields must therefore stay above
    /// Table; if one moved below it, it would still be null while Table is built and the Concat
    /// calls on it would throw. Helpers such as GameShell, Items and Stars are methods, so they can
    /// sit anywhere. Build starts with only "App".
    /// </summary>
    public static class Scenes
    {
        // ---- 游戏场景共有的录音模块（CoreEngine.voiceModule）与星星组 ----
        static readonly string[] Voice = { "Canvas/BG", "CoreEngine/voiceModule=VoiceModule,CP.ProChart.PieChart", "CoreEngine/voiceModule/recordButton=Image,Button", "CoreEngine/voiceModule/stopButton=Image,Button!",
            "CoreEngine/voiceModule/scroll=ScrollRect", "CoreEngine/voiceModule/scroll/viewport/content=ContentSizeFitter", "CoreEngine/voiceModule/iPAPanel!",
            "CoreEngine/voiceModule/iPAPanel/label=Text", "CoreEngine/voiceModule/iPAPanel/bar=CP.ProChart.BarChart", "CoreEngine/voiceModule/_waitCover=WaitCoverCtrl!",
            "CoreEngine/voiceModule/_waitCover/WaitText", "CoreEngine/voiceModule/_waitCover/ConfirmDialog" };
        /// <summary>
        /// The two click bindings for the CoreEngine voice module, one for its record button and
        /// one for its stop button, written in the same "path=Class.Method" form as other Clicks
        /// entries. WhatsMissing, WordPicSelect, FindImage, WordMemory and ladybirdGame each append
        /// the pair after their own next-button entry. WhackAMole, Turntable, TKACompleteSentence
        /// and TKAFindWrongWord list only the stop-button line themselves. For WhackAMole, the
        /// comment above it says the game connects the record button at run time. A new entry added
        /// here reaches every scene that concatenates this array, but not the scenes that spell the
        /// stop line out.
        /// </summary>
        static readonly string[] VoiceClicks = { "CoreEngine/voiceModule/recordButton=VoiceModule.onRecordButtonClicked", "CoreEngine/voiceModule/stopButton=VoiceModule.onStopButtonClicked" };
        // TK 学习的单词游戏（下面三种）没有自己的录音器 GlobalRecordMark：TK 登录时起动、随 GlobalControl 保留的那个一直是 GlobalRecordMark.Get（自然拼读的段落朗读用它）
        // 打地鼠：五个地鼠洞（Mole 带按钮），题词卡；录音键的点击由游戏在运行时连上
        static SceneDef WhackAMole() => new SceneDef
        {
            Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "WhackAMole" },
            Children = Voice.Concat(Stars("WhackAMole", "starGroupCtrl")).Concat(new[] {
                "WhackAMole/NextPanel/nextButton=Image,Button", "WhackAMole/recordPanelCtrl=RecordPanelCtrl", "WhackAMole/wordCard=WordCard", "WhackAMole/wordCard/Text=Text", "WhackAMole/wordCard/ipaText=Text" })
                .Concat(Enumerable.Range(0, 6).Select(i => "WhackAMole/moles" + i + "=Mole,Image,Button")).ToArray(),
            Clicks = new[] { "WhackAMole/NextPanel/nextButton=WhackAMole.onNextButtonClicked", "CoreEngine/voiceModule/stopButton=VoiceModule.onStopButtonClicked" },
        };
        // 转盘：六个格子（图片与 Text），点转盘转到一个单词
        static SceneDef Turntable() => new SceneDef
        {
            Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "TurntableGameCtrl" },
            Children = Voice.Concat(Stars("TurntableGameCtrl", "starGroupCtrl")).Concat(new[] {
                "TurntableGameCtrl/NextPanel!", "TurntableGameCtrl/NextPanel/nextButton=Image,Button", "TurntableGameCtrl/recordPanelCtrl=RecordPanelCtrl", "TurntableGameCtrl/turntable=Image,Button",
                "TurntableGameCtrl/recordText=Text" })
                .Concat(Enumerable.Range(0, 6).SelectMany(i => new[] { "TurntableGameCtrl/turntable/itemTransforms" + i + "=Image", "TurntableGameCtrl/turntable/itemTransforms" + i + "/Text=Text" })).ToArray(),
            Clicks = new[] { "TurntableGameCtrl/NextPanel/nextButton=TurntableGameCtrl.onNextButtonClicked", "CoreEngine/voiceModule/stopButton=VoiceModule.onStopButtonClicked" },
        };
        // 少了什么：四张图片落下，一张被盖住（第 2 版由 maskImage 挡住），说出少了的单词
        static SceneDef WhatsMissing(string game, string group) => new SceneDef
        {
            Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", game },
            Children = Voice.Concat(Stars(game, "starGroupCtr")).Concat(new[] {
                game + "/NextPanel/nextButton=Image,Button", game + "/recordPanelCtrl=RecordPanelCtrl", game + "/recordPanelCtrl/sentText=Text", game + "/imageGroupCtrl=" + group })
                .Concat(Enumerable.Range(0, 4).SelectMany(i => new[] { game + "/imageGroupCtrl/imageList" + i + "=WhatsMissItemImageCtrl",
                    game + "/imageGroupCtrl/imageList" + i + "/Mask/Image=Image", game + "/imageGroupCtrl/imageList" + i + "/MaskImage=Image" })).ToArray(),
            Clicks = new[] { game + "/NextPanel/nextButton=" + game + ".onNextButtonClicked" }.Concat(VoiceClicks).ToArray(),
        };
        /// <summary>
        /// Returns a star group's entry followed by six mask children, seven strings in all, built
        /// lazily and turned into an array by the caller's ToArray. For example,
        /// Stars("WhackAMole", "starGroupCtrl") yields "WhackAMole/starGroupCtrl=StarGroupCtrl",
        /// then "WhackAMole/starGroupCtrl/starslist0/Mask" through "starslist5/Mask". The caller
        /// passes the field segment because games spell it differently: WordPicSelect, WordMemory
        /// and WhatsMissing pass "starGroupCtr", and the others pass "starGroupCtrl". These masks
        /// carry no "!", so they start visible. The masks from StarChildren start hidden.
        /// </summary>
        static IEnumerable<string> Stars(string game, string field) =>
            new[] { game + "/" + field + "=StarGroupCtrl" }.Concat(Enumerable.Range(0, 6).Select(i => game + "/" + field + "/starslist" + i + "/Mask"));

        /// <summary>构建设置里的场景，序号即下标；0 是 "App"。</summary>
        public static readonly List<string> Build = new List<string> { "App" };

        // TK 版两个场景共有的 GlobalControl（跨场景保留；第二个副本在 Awake 里销毁）：提示框、下载条、轻提示
        private static readonly string[] TkGlobal = {
            "GlobalControl/Hint=TalnoRex.ADHint!", "ADHint/_Hint=Text", "ADHint/_YesBtn=Image,Button", "ADHint/_YesBtn/Text=Text", "ADHint/_NoBtn=Image,Button",
            "ADHint/_NoBtn/Text=Text", "ADHint/downBar!", "ADHint/downBar/DownHint=Text", "ADHint/downBar/Plan=Image",
            "GlobalControl/LowHint=TalnoRex.BtnsEasyFunc", "GlobalControl/LowHint/Text=Text", "GlobalControl/LoadingBar!" };
        /// <summary>
        /// Click bindings shared by the two TK scenes: Login_Android and Main_Android both start
        /// their Clicks with TkGlobalClicks.Concat(...). The array is empty, so today each of those
        /// scenes gets only the entries written in its own block. An entry added here, in the same
        /// "path=Class.Method" or "path=show:..." form, is placed ahead of both scenes' own clicks.
        /// Like TkGlobal, it has to stay declared above Table, because Table reads it during static
        /// initialization.
        /// </summary>
        private static readonly string[] TkGlobalClicks = { };

        /// <summary>
        /// Maps each scene name to its SceneDef. Some values are written inline; others come from
        /// factories, and several names share one factory, such as Turntable, Turntable2 and
        /// Turntable3. Each factory call builds a separate SceneDef, so changing one instance at
        /// run time leaves the others unchanged. The initializer uses index assignment (["Name"] =
        /// ...), which calls the dictionary's setter, so a repeated name silently keeps the later
        /// value instead of throwing. Click entries can carry one argument in parentheses, as in
        /// "onCourseButtonClicked(TKA11)". Field values that start with "@" name other objects in
        /// the same scene, separated by commas for lists.
        /// </summary>
        public static readonly Dictionary<string, SceneDef> Table = new Dictionary<string, SceneDef>
        {
            ["App"] = new SceneDef
            {
                Canvas = new[] { "new_Engine.AppMain", "PageManager", "LoginPanel:page", "LoadingPanel:page", "OfflineMessage", "UpdateVer:page",
                    // The school app's pages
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
                    // The school app's pages
                    "PageManager/DownloadImage=DownloadImage!", "DownloadImage/image=Image", "DownloadImage/text=TextMeshProUGUI", "DownloadImage/button=Image,Button",
                    "PageManager/LoodBookPanel!",
                    // 课堂模式：书（前四个子对象依次是 GrayStarsImage、GrayImage、Label、DownLoad，DownLoadBar 按序号取）、下载条、选单元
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
                    // 课本：版本、课本块（块名即课本号）
                    "ExerPanel/versionText=Text", "ExerPanel/VersionButton=Image,Button", "ExerPanel/deleteButton=Image,Button", "ExerPanel/OkButton=Image,Button",
                    "ExerPanel/TKAPanls/TKA11=Image,Button,ExerPanelBookCtrl", "ExerPanel/TKAPanls/TKA12=Image,Button,ExerPanelBookCtrl",
                    "ExerPanel/A1Panls/A1=Image,Button,ExerPanelBookCtrl", "ExerPanel/TKPPanls/TKP1=Image,Button,ExerPanelBookCtrl",
                    "VersionPanel/versionSV=ScrollRect,LoopListView2", "VersionPanel/versionSV/SimpleListItem=Image,Button,SimpleListItem!", "VersionPanel/versionSV/SimpleListItem/titleText=Text",
                    // 单元列表、单元成绩、徽章
                    "CoursePanel/UnitPanel=UnitPanel", "UnitPanel/scorrText=Text", "UnitPanel/Badge1=Image,Button,BadgeCtrl", "UnitPanel/Badge1/Name=Text",
                    "UnitPanel/Badge35=Image,Button,BadgeCtrl", "UnitPanel/Badge35/Name=Text",
                    // 词典：字母块
                    "DictionaryPanel/deleteButton=Image,Button", "DictionaryPanel/OkButton=Image,Button",
                    "DictionaryPanel/A=Image,Button,ExerPanelBookCtrl", "DictionaryPanel/B=Image,Button,ExerPanelBookCtrl",
                    // 音标
                    "IPAPanel/ipaTitle=Text", "IPAPanel/explainText=Text", "IPAPanel/titText=Text", "IPAPanel/playButton=Image,Button", "IPAPanel/loopButton=Image,Button",
                    "IPAPanel/WebcamButton=Image,Button", "IPAPanel/QuitButton=Image,Button", "IPAPanel/ipaVideo=RawImage,UnitVideo", "IPAPanel/ipaVideo/player=VideoPlayer",
                    "IPAPanel/cameraRawParent=Image!", "IPAPanel/cameraRawParent/cameraRaw=RawImage,CameraCtrl", "IPAPanel/cameraRawParent/cameraRaw/cameraMaskImage=Image!",
                    "IPAPanel/cameraRawParent/cameraRaw/cameraMaskImage/Text=Text", "IPAPanel/cameraRawParent/cameraRaw/dropdown=TMP_Dropdown",
                    // 奖励：贴纸、拼图
                    "PrizePanelCtrl/StickersButton=Image,Button", "PrizePanelCtrl/PuzzlesButton=Image,Button", "PrizePanelCtrl/EggsButton=Image,Button",
                    "JigsawPanel/TKA1=Image,Button,JigsawPanelBookCtrl", "JigsawPanel/TKA1/Image=Image", "JigsawPanel/TKA2=Image,Button,JigsawPanelBookCtrl", "JigsawPanel/TKA2/Image=Image",
                    "JigsawPanel/ProgressButton=Image,Button",
                    "ShowJigsawPanel/bookImage=Image", "ShowJigsawPanel/bookImage/Unit1=Image,Button", "ShowJigsawPanel/bookImage/Unit2=Image,Button", "ShowJigsawPanel/BackButton=Image,Button",
                    // 设置（六个标签页：资料、时长、版本、显示、更新、保存位置）
                    "SettingsPanel/nameText=Text", "SettingsPanel/accountText=Text", "SettingsPanel/versionText=Text", "SettingsPanel/userTimeText=Text", "SettingsPanel/timeText=Text",
                    "SettingsPanel/rawImage=RawImage", "SettingsPanel/Profile", "SettingsPanel/Times", "SettingsPanel/Display=MainSeting", "SettingsPanel/Display/FullBtn=Image,Button", "SettingsPanel/Display/WinBtn=Image,Button",
                    "SettingsPanel/Sub4", "SettingsPanel/Update",
                    "SettingsPanel/SavePane", "SettingsPanel/SavePane/Path/Text=Text", "SettingsPanel/SavePane/SaveButton=Image,Button", "SettingsPanel/SavePane/EnsureButton=Image,Button",
                    "SettingsPanel/SavePane/Hint=SaveHint!", "SettingsPanel/SavePane/Hint/Text=Text",
                    "SettingsPanel/Tab0=Image,Button", "SettingsPanel/Tab1=Image,Button", "SettingsPanel/Tab5=Image,Button",
                    "SettingsPanel/LogoutButton=Image,Button", "SettingsPanel/DeleteDataButton=Image,Button", "SettingsPanel/ResetTutorialButton=Image,Button",
                    "SettingsPanel/QuitAppButton=Image,Button", "SettingsPanel/CloseButton=Image,Button" },
                Fields = new[]
                {
                    "CoreEngine.confirmDialog=null", "CoreEngine.confirmNewDialog=null", "CoreEngine.quitPanle=null",
                    "BookVideoPanel/A1.bookid=A1", "BookVideoPanel/B1.bookid=B1", "BookVideoPanel.bookobj=@BookVideoPanel/A1,@BookVideoPanel/B1",
                    "BookVideoPanel/A1._DownBar=@BookVideoPanel/DownBar", "BookVideoPanel/B1._DownBar=@BookVideoPanel/DownBar",
                    "BookVideoSelectUnitPanel.bookTypeList=@BookVideoSelectUnitPanel/Types/A,@BookVideoSelectUnitPanel/Types/B", "BookVideoSelectUnitPanel.clearBlocker=@BookVideoSelectUnitPanel/ClearBlocker",
                    "BookVideoSelectUnitPanel.deleteButton=@BookVideoSelectUnitPanel/DeleteButton",
                    "BookVideoSelectUnitPanel/Types/A.unitTfList=@BookVideoSelectUnitPanel/Types/A/1,@BookVideoSelectUnitPanel/Types/A/2", "BookVideoSelectUnitPanel/Types/B.unitTfList=@BookVideoSelectUnitPanel/Types/B/1",
                    "BookVideoPanel/A1/DownLoad/Clock/Text.text=Locked", "BookVideoPanel/B1/DownLoad/Clock/Text.text=Locked",
                    "IPAPanel/cameraRawParent/cameraRaw.cameraRawParent=@IPAPanel/cameraRawParent", "IPAPanel/cameraRawParent/cameraRaw.WebcamButton=@IPAPanel/WebcamButton",
                    "IPAPanel/cameraRawParent/cameraRaw/cameraMaskImage/Text.text=No camera",
                    "DictionaryPanel/A.InType=Dictionary", "DictionaryPanel/B.InType=Dictionary",
                    "UnitPanel/Badge1.powerbadgesNum=1", "UnitPanel/Badge1.score=90", "UnitPanel/Badge35.powerbadgesNum=35",
                    "ShowJigsawPanel.booksImages=@ShowJigsawPanel/bookImage/Unit1,@ShowJigsawPanel/bookImage/Unit2",
                    "SettingsPanel.gameObjects=@SettingsPanel/Profile,@SettingsPanel/Times,@SettingsPanel/Update,@SettingsPanel/Display,@SettingsPanel/Sub4,@SettingsPanel/SavePane", "SettingsPanel.SavePane=@SettingsPanel/SavePane",
                },
                Clicks = new[]
                {
                    "LoginPanel/TKLogin/LoginBtn=LoginPanel.onLogin", "LoginPanel/TKYUNLogin/loginButtonImage=LoginPanel.onLogin", "LoginPanel/TKLogin/IG_P/GetSmsBtn=LoginPanel.GetSms",
                    "LoginPanel/TKLogin/select_AP=LoginPanel.SelectAP", "LoginPanel/TKLogin/select_P=LoginPanel.SelectP",
                    "BottonBar/classBtnRect/Button=BottonBar.onClassButtonClicked", "BottonBar/bookBtnRect/Button=BottonBar.onExerButtonClicked",
                    "BottonBar/wordBtnRect/Button=BottonBar.onDictionaryButtonClicked", "BottonBar/ipaBtnRect/Button=BottonBar.onIPAButtonClicked",
                    "BottonBar/prizeBtnRect/Button=BottonBar.OnPrizeButtonClicked", "BottonBar/SetButton=BottonBar.onSetButtonClicked",
                    "UpdateVer/updateButtonObj=UpdateVer.UpdateButton", "UpdateVer/ignoreButtonObj=UpdateVer.IgnorButton", "GlobalDetection/OverBar/ConBtn=GlobalDetection.Continue",
                    // The school app's pages
                    "DownloadImage/button=DownloadImage.onOkButteonClicked",
                    "BookVideoPanel/DeleteButton=BookVideoPanel.DeleteBtnClick", "BookVideoPanel/OkButton=BookVideoPanel.DeleteBtnOKClick",
                    "BookVideoPanel/DownBar/Down/OkButton=BookVideoPanel.DeleteBtnOKClick", "BookVideoPanel/DownBar/Updata/OkButton=BookVideoPanel.DeleteBtnOKClick",
                    "BookVideoSelectUnitPanel/BackButton=BookVideoSelectUnitPanel.onBackButtonClicked", "BookVideoSelectUnitPanel/DeleteButton=BookVideoSelectUnitPanel.onDeleteButtonClicked",
                    "BookVideoSelectUnitPanel/OkButton=BookVideoSelectUnitPanel.onOkButtonClicked",
                    "BookVideoSelectUnitPanel/ClearBlocker/YesButton=BookVideoSelectUnitPanel.onYesButtonClicked", "BookVideoSelectUnitPanel/ClearBlocker/NoButton=BookVideoSelectUnitPanel.onNoButtonClicked",
                    "ExerPanel/VersionButton=ExerPanel.onVersionButtonClicked", "ExerPanel/deleteButton=ExerPanel.onDeleteButtonClicked", "ExerPanel/OkButton=ExerPanel.onOkButtonClicked",
                    "ExerPanel/TKAPanls/TKA11=ExerPanel.onCourseButtonClicked(TKA11)", "ExerPanel/TKAPanls/TKA12=ExerPanel.onCourseButtonClicked(TKA12)",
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

            // ---- The school app's scenes ----
            // 词典关卡图：六个关卡球（每关 10 个词），返回键
            ["DictionaryMap"] = new SceneDef
            {
                Canvas = new[] { "DicMapCtrl" },
                Controller = new[] { "UnityEngine.AudioSource", "AudioController" },
                Children = new[] { "DicMapCtrl/titleText=Text", "DicMapCtrl/BackButton=Image,Button",
                    "DicMapCtrl/Level0=Image,Button,DicMapLevelItemCtrl", "DicMapCtrl/Level1=Image,Button,DicMapLevelItemCtrl", "DicMapCtrl/Level2=Image,Button,DicMapLevelItemCtrl",
                    "DicMapCtrl/Level3=Image,Button,DicMapLevelItemCtrl", "DicMapCtrl/Level4=Image,Button,DicMapLevelItemCtrl", "DicMapCtrl/Level5=Image,Button,DicMapLevelItemCtrl" },
                Fields = new[] { "DicMapCtrl.dicMapLevelItemCtrls=@DicMapCtrl/Level0,@DicMapCtrl/Level1,@DicMapCtrl/Level2,@DicMapCtrl/Level3,@DicMapCtrl/Level4,@DicMapCtrl/Level5", "DicMapCtrl.showDicMapLevelItems=null" },
                Clicks = new[] { "DicMapCtrl/BackButton=DicMapCtrl.OnClickBackButton" },
            },
            // 香闺贴纸：香闺图、贴纸托盘、转盘、切换香闺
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
                Fields = new[] { "MyHouseCtrl.pasterParentPrefab=@MyHouseCtrl/Pasters/PasterParent", "MyHouseCtrl.pasterPrefab=@MyHouseCtrl/Templates/Paster",
                    "MyHouseCtrl.referPasterArea=@MyHouseCtrl/ReferArea", "MyHouseCtrl.turntablePanel=@MyHouseCtrl/Turntable", "MyHouseCtrl.turnTable=@MyHouseCtrl/Turntable/Table",
                    "MyHouseCtrl.turntableCenter=@MyHouseCtrl/Turntable/Center", "MyHouseCtrl.turnPrize=@MyHouseCtrl/Turntable/Prize", "MyHouseCtrl.turntableButton=@MyHouseCtrl/Turntable/TurnButton",
                    "MyHouseCtrl.eraserButton=@MyHouseCtrl/EraserButton", "MyHouseCtrl/Turntable.clip=turntable",
                    "SelectHouseCtrl.houseGroupsList=@SelectHouseCtrl/Group0,@SelectHouseCtrl/Group1", "SelectHouseCtrl.leftButton=@SelectHouseCtrl/LeftButton", "SelectHouseCtrl.rightButton=@SelectHouseCtrl/RightButton" },
                Clicks = new[] { "MyHouseCtrl/NewButton=MyHouseCtrl.OnNewButtonClicked", "MyHouseCtrl/EraserButton=MyHouseCtrl.OnEaserButtonClicked",
                    "MyHouseCtrl/BackButton=MyHouseCtrl.OnBackButtonClicked", "MyHouseCtrl/Turntable/TurnButton=MyHouseCtrl.OnTurntableButtonClicked",
                    "MyHouseCtrl/Turntable/CloseButton=MyHouseCtrl.OnCloseTurntableClicked",
                    "SelectHouseCtrl/LeftButton=SelectHouseCtrl.OnLeftNextButtonClicked(0)", "SelectHouseCtrl/RightButton=SelectHouseCtrl.OnLeftNextButtonClicked(1)",
                    "SelectHouseCtrl/Group0/House0=MyHouseCtrl.OnSelectHouseButtonClicked(0)", "SelectHouseCtrl/Group0/House1=MyHouseCtrl.OnSelectHouseButtonClicked(1)",
                    "SelectHouseCtrl/Group0/House2=MyHouseCtrl.OnSelectHouseButtonClicked(2)", "SelectHouseCtrl/Group1/House3=MyHouseCtrl.OnSelectHouseButtonClicked(3)",
                    "SelectHouseCtrl/Group1/House4=MyHouseCtrl.OnSelectHouseButtonClicked(4)", "SelectHouseCtrl/Group1/House5=MyHouseCtrl.OnSelectHouseButtonClicked(5)" },
            },
            // 拼图：摄像机、拼图块模板（拼图块在 tilePool 下生成）、步数
            ["JigsawPuzzle"] = new SceneDef
            {
                Canvas = new[] { "JigsawPuzzleCtrl" },
                Roots = new[] { "UnityEngine.Camera" },
                Controller = new[] { "UnityEngine.AudioSource", "AudioController" },
                Children = new[] { "JigsawPuzzleCtrl/stepNumText=Text", "JigsawPuzzleCtrl/tilePool", "JigsawPuzzleCtrl/Templates!", "JigsawPuzzleCtrl/Templates/Tile=TileCtrl,MeshRenderer,BoxCollider",
                    "JigsawPuzzleCtrl/BackButton=Image,Button" },
                Fields = new[] { "JigsawPuzzleCtrl.tilePrefab=@JigsawPuzzleCtrl/Templates/Tile" },
                Clicks = new[] { "JigsawPuzzleCtrl/BackButton=JigsawPuzzleCtrl.OnBackButtonClicked" },
            },

            // ---- The study run's scenes ----
            // 录音模块（VoiceModule）在各场景里的子对象：音标条的滚动区、评测等待遮罩、录音/停止/回放按钮
            ["Prepare"] = new SceneDef
            {
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "PrepareCtrl" },
                Children = new[] { "Canvas/BG", "PrepareCtrl/backButton=Image,Button", "PrepareCtrl/BeginGameBtn=Image,Button", "PrepareCtrl/nextButton=Image,Button",
                    "PrepareCtrl/dialoguePanel=ScrollRect", "PrepareCtrl/dialoguePanel/verticalScrollbar=Scrollbar", "PrepareCtrl/ReadingScollRect=ScrollRect", "PrepareCtrl/ReadingScollRect/verticalScrollbar=Scrollbar",
                    "PrepareCtrl/readingButton=Image,Button", "PrepareCtrl/dialogueButton=Image,Button" }
                    .Concat(new[] { "bookPrepare/TKWords/TkWordImagePrefab", "bookPrepare/TKAWords/TkAWordImagePrefab", "bookPrepare/TKPWords/TKPWrodImagePrefab", "bookPrepare/sentences/sententImagePrefab", "bookPrepare/dialogues/dialogueImagePrefab", "dictionaryPrepare/dictionaryWordImagePrefab" }
                        .SelectMany(i => new[] { "PrepareCtrl/" + i + "=PrepareItemCtrl,Image,Button", "PrepareCtrl/" + i + "/contentText=Text", "PrepareCtrl/" + i + "/scoreImage!", "PrepareCtrl/" + i + "/scoreImage/Text=Text", "PrepareCtrl/" + i + "/icon=Image", "PrepareCtrl/" + i + "/recordArea" }))
                    .Concat(VoiceModuleChildren("PrepareCtrl")).ToArray(),
                Clicks = new[] { "PrepareCtrl/BeginGameBtn=PrepareCtrl.OnRunGameClick" },
            },
            ["GameResult"] = new SceneDef
            {
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "GameResultCtrl" },
                Children = new[] { "Canvas/BG", "GameResultCtrl/titleText=Text", "GameResultCtrl/timeText=Text", "GameResultCtrl/scoreImg=Image",
                    "GameResultCtrl/counts/words/wordCountText=Text", "GameResultCtrl/counts/sentences/sentenceCountText=Text", "GameResultCtrl/counts/dialogues/dialogueCountText=Text", "GameResultCtrl/counts/essays/essayCountText=Text",
                    "GameResultCtrl/starGroupCtrl=StarGroupCtrl", "GameResultCtrl/list/itemPrefab=GameResult_ItemCtrl", "GameResultCtrl/list/itemPrefab/indexText=Text", "GameResultCtrl/list/itemPrefab/contentText=Text",
                    "GameResultCtrl/list/itemPrefab/recordButton=Image,Button", "GameResultCtrl/list/itemPrefab/starGroupCtrl=StarGroupCtrl",
                    "GameResultCtrl/list/SingPrefab/Info/Index=Text", "GameResultCtrl/list/SingPrefab/Info/Title=Text",
                    "GameResultCtrl/list/SingPrefab/Play=GameResult_SingCtrl,AudioSource,Image,Button", "GameResultCtrl/list/SingPrefab/Play/Stop=Image,Button", "GameResultCtrl/list/SingPrefab/Play/Stop/Fill=Image",
                    "GameResultCtrl/recordPanelCtrl=GameResult_RecordPanelCtrl!", "GameResultCtrl/recordPanelCtrl/wordRecordPanel", "GameResultCtrl/recordPanelCtrl/wordRecordPanel/wordText=Text",
                    "GameResultCtrl/recordPanelCtrl/sentenceRecordPanel", "GameResultCtrl/recordPanelCtrl/sentenceRecordPanel/gameResultCtrl_TMP=GameResultCtrl_TMP_TextSelector",
                    "GameResultCtrl/recordPanelCtrl/starGroupCtrl=StarGroupCtrl", "GameResultCtrl/recordPanelCtrl/StartRecord=Image,Button", "GameResultCtrl/recordPanelCtrl/CloseRecordPanel=Image,Button",
                    "GameResultCtrl/RecordStop!", "GameResultCtrl/FinishButton=Image,Button", "GameResultCtrl/nextButton=Image,Button", "GameResultCtrl/BackButton=Image,Button", "GameResultCtrl/PrintObj=Image,Button" }
                    .Concat(StarChildren("GameResultCtrl/starGroupCtrl")).Concat(StarChildren("GameResultCtrl/list/itemPrefab/starGroupCtrl")).Concat(StarChildren("GameResultCtrl/recordPanelCtrl/starGroupCtrl"))
                    .Concat(VoiceModuleChildren("GameResultCtrl")).ToArray(),
                Clicks = new[] { "GameResultCtrl/FinishButton=GameResultCtrl.OnFinishButtonClicked", "GameResultCtrl/BackButton=GameResultCtrl.OnBackButtonClicked", "GameResultCtrl/PrintObj=GameResultCtrl.CreatPDF",
                    "GameResultCtrl/recordPanelCtrl/StartRecord=GameResultCtrl.StartRecord", "GameResultCtrl/recordPanelCtrl/CloseRecordPanel=GameResultCtrl.CloseRecordPanel" },
            },


            // ---- The study run's picture and word games, and the TKA sentence games (voice module on CoreEngine) ----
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

            // ---- The study run's word and sentence games with the voice module under Canvas ----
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
                Fields = Enumerable.Range(0, 6).Select(i => "FishesCtrl/fishCtrls" + i + ".parent=@FishesCtrl").ToArray(),
                Clicks = new[] { "FishingGameCtrl/nextButton=FishingGameCtrl.onNextButtonClicked" },
            },

            // ---- Dialogue, read-aloud, card-flip and lucky-draw games ----
            // 对话练习（TKA 单元的对话，Director.StartRun 在 Prepare 的对话页时只放这一个）：逐句听、录音、评分；角色互换轮流扮演每个角色；结束显示评分面板
            ["Dialogue"] = new SceneDef
            {
                Canvas = new[] { "Dialogue", "InterChangeModuleCtrl:page", "DialogueControl", "InterchangeDialogue:page" },
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "TalnoRex.GlobalRecordMark", "DialogueGame", "AudioControl" },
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
                    "DialogueScoreControl/BackButton=Image,Button", "DialogueScoreControl/ReplayButton=Image,Button", "DialogueScoreControl/PdfButton=Image,Button",
                    // 角色互换的第一种形式（InterchangeDialogue）：它自己的按钮打开它，逐句出现、播放或录音（右边是自己的话）
                    "Dialogue/InterchangeButton=Image,Button", "VoiceModule/ScorePieReplay", "VoiceModule/ScorePieModel", "InterchangeDialogue/tip=Text",
                    "InterchangeDialogue/dialoguePrefab1/message/name=Text", "InterchangeDialogue/dialoguePrefab1/message/content=Text", "InterchangeDialogue/imagePrefab",
                    "InterchangeDialogue/dialoguePrefab2/message/name=Text", "InterchangeDialogue/dialoguePrefab2/message/content=Text", "InterchangeDialogue/dialoguePrefab2/ScoreGroup=SentenceScore" },
                Clicks = new[] { "Dialogue/SwapButton=Dialogue.OnClickBtn", "Dialogue/InterchangeButton=show:InterchangeDialogue", "VoiceModule/recordButton=DialogueGame.OnRecordButtonClicked", "VoiceModule/stopButton=VoiceModule.onStopButtonClicked",
                    "VoiceModule/modelButton=DialogueGame.OnModelButtonClicked", "VoiceModule/replayButton=DialogueGame.OnReplayButtonClicked",
                    "DialogueControl/PauseButton=DialogueControl.OnClickPauseBtn", "DialogueControl/pauseMenu/ContinueButton=DialogueControl.OnContinueBtn",
                    "DialogueControl/pauseMenu/QuitButton=DialogueControl.OnQuitBtn", "DialogueScoreControl/BackButton=DialogueScoreControl.OnClickBackButton",
                    "DialogueScoreControl/ReplayButton=DialogueScoreControl.OnClickReplay", "DialogueScoreControl/PdfButton=DialogueScoreControl.CreatPdf" },
                // 对话模板的录音模块与序号文字由 Dialogue.Init 交给每一句：模板上连到场景里那一个（不另建空白对象）
                Fields = new[] { "Dialogue/dialoguePrefab.voiceModule=@Dialogue/voiceModule", "Dialogue/dialoguePrefab.text=@Dialogue/textPrefab",
                    "DialogueScoreControl/scoreIte/Button.anchoredPosition=400,0" },   // 评分条目里的回放按钮在行的右端，点行中间是重录这一句
                Alias = new Dictionary<string, string> { ["interChangePanel"] = "InterChangeModuleCtrl", ["scorePanel"] = "DialogueScoreControl" },
            },

            // 读单词（TKA 单词游戏）：放单词音频后自动录音，评分给星星，下一个单词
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

            // 读句子（TKA 句子游戏 "TKASent"）：放句子音频后录音，低分先练最差的词，再整句重读；85 分以上可下一句
            ["TKASent"] = new SceneDef
            {
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "TalnoRex.GlobalRecordMark", "BasicSent" },
                Children = new[] { "Canvas/BG", "BasicSent/sentText=TextMeshProUGUI", "BasicSent/wordBars!", "BasicSent/wordBars/Accuracy=ScoreItm", "BasicSent/wordBars/Fluency=ScoreItm",
                    "BasicSent/recordButton=Image,Button", "BasicSent/stopButton=Image,Button!", "BasicSent/modelButton=Image,Button", "BasicSent/replayButton=Image,Button",
                    "BasicSent/starGroupCtrl=StarGroupCtrl", "StarGroupCtrl/starslist0/Mask!", "StarGroupCtrl/starslist1/Mask!", "StarGroupCtrl/starslist2/Mask!",
                    "StarGroupCtrl/starslist3/Mask!", "StarGroupCtrl/starslist4/Mask!", "StarGroupCtrl/starslist5/Mask!",
                    "BasicSent/startObj", "BasicSent/greadImage!", "BasicSent/nextSentenceButton=Image,Button!", "BasicSent/nextButton=Image,Button!",
                    "BasicSent/VoiceModule=VoiceModule", "VoiceModule/ipaScroll=ScrollRect", "VoiceModule/ipaScroll/Viewport/content=ContentSizeFitter",
                    "VoiceModule/iPAPanel!", "VoiceModule/iPAPanel/Text=Text", "VoiceModule/iPAPanel/Bar=BarChart", "VoiceModule/_waitCover=WaitCoverCtrl!", "WaitCoverCtrl/WaitText", "WaitCoverCtrl/ConfirmDialog" },
                Clicks = new[] { "BasicSent/recordButton=BasicSent.OnButtonClicked", "BasicSent/stopButton=BasicSent.onStopButtonClicked",
                    "BasicSent/modelButton=BasicSent.onModelButtonClicked", "BasicSent/replayButton=BasicSent.onReplayButtonClicked",
                    "BasicSent/nextSentenceButton=BasicSent.onNextSentenceButtonClicked", "BasicSent/nextButton=BasicSent.onNextButtonClicked" },
                Fields = new[] { "CoreEngine.confirmDialog=null" },
            },

            // 自然拼读段落朗读（TK 版自然拼读书的一课，最后一个游戏之后载入）：显示本课句子，放原音、录整段、按总分与三项给星，上色，结束去 GameResult。
            // 场景里没有 CoreEngine 组件，也没有自己的录音器：用 TK 登录时起动、随 GlobalControl 保留下来的 GlobalRecordMark，评分由它自己解析后交给 PGameManager.Callback
            ["PhonicsPGame"] = new SceneDef
            {
                Controller = new[] { "UnityEngine.AudioSource", "AudioController", "PGameManager" },
                Children = new[] { "Canvas/BG", "PGameManager/Content=Text", "PGameManager/AllStars/s0/on!", "PGameManager/AllStars/s1/on!", "PGameManager/AllStars/s2/on!", "PGameManager/AllStars/s3/on!", "PGameManager/AllStars/s4/on!", "PGameManager/F/Star_F", "PGameManager/A/Star_A", "PGameManager/I/Star_I",
                    "PGameManager/Btn_Play=Image,Button", "PGameManager/Btn_Play/Plan=Image!", "PGameManager/Btn_Record=Image,Button", "PGameManager/Btn_Playback=Image,Button",
                    "PGameManager/Btn_Playback/Plan=Image!", "PGameManager/Plan_record=Image!", "PGameManager/Btn_Stop=Image,Button", "PGameManager/Btn_Over=Image,Button" }
                    .Concat(new[] { "F/Star_F", "A/Star_A", "I/Star_I" }.SelectMany(g => Enumerable.Range(0, 5).Select(i => "PGameManager/" + g + "/s" + i + "/on!"))).ToArray(),
                Clicks = new[] { "PGameManager/Btn_Play=PGameManager.PlayAudio", "PGameManager/Btn_Record=PGameManager.OnRecord", "PGameManager/Btn_Stop=PGameManager.OnStopRecord",
                    "PGameManager/Btn_Playback=PGameManager.PlayBack", "PGameManager/Btn_Over=PGameManager.OverGame" },
            },

            // 翻牌配对（Director 的列表里没有它，按类名作场景名）：4 个单词各一张字卡一张图卡，翻开两张相同的单词留下，全部配对后下一步
            ["Touchcardmatch"] = new SceneDef
            {
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "TalnoRex.GlobalRecordMark", "Touchcardmatch" },
                Children = new[] { "Canvas/BG", "Touchcardmatch/nextButton=Image,Button!", "Touchcardmatch/wordCardPanel=GridLayoutGroup",
                    "Touchcardmatch/pictuerManager=PictuerManager!", "PictuerManager/CardImage1=Image,Button", "PictuerManager/CardImage0=Image",
                    "PictuerManager/CardImage0/image=Image", "PictuerManager/CardImage0/wordImage=Image",
                    "Touchcardmatch/VoiceModule=VoiceModule!", "VoiceModule/_waitCover=WaitCoverCtrl!", "WaitCoverCtrl/WaitText", "WaitCoverCtrl/ConfirmDialog" },
                Fields = new[] { "Touchcardmatch.pictuerManagerList=null", "Touchcardmatch.pictuerManagers=null" },   // 翻开的牌、生成的牌：代码自己往里加
                Clicks = new[] { "Touchcardmatch/nextButton=Touchcardmatch.onNextButtonClicked" },
            },

            // 抽奖转盘（Gashapon.cs 里的 LuckDraw，备用的转盘；按类名作场景名）：输入 0~9 的奖品号，指针转、奖盘转、选框绕 5 圈停在该奖品
            ["LuckDraw"] = new SceneDef
            {
                Canvas = new[] { "LuckDraw" },
                Children = new[] { "LuckDraw/_Arrow=Image", "LuckDraw/_Awards/A0", "LuckDraw/_Awards/A1", "LuckDraw/_Awards/A2", "LuckDraw/_Awards/A3", "LuckDraw/_Awards/A4", "LuckDraw/_Awards/A5", "LuckDraw/_Awards/A6", "LuckDraw/_Awards/A7", "LuckDraw/_Awards/A8", "LuckDraw/_Awards/A9", "LuckDraw/_Kuang=Image!",
                    "LuckDraw/_InputField=Image,InputField", "LuckDraw/ArrowButton=Image,Button", "LuckDraw/AwardsButton=Image,Button", "LuckDraw/DrawButton=Image,Button" },
                Fields = new[] { "LuckDraw._AwardList=@LuckDraw/_Awards/A0,@LuckDraw/_Awards/A1,@LuckDraw/_Awards/A2,@LuckDraw/_Awards/A3,@LuckDraw/_Awards/A4,@LuckDraw/_Awards/A5,@LuckDraw/_Awards/A6,@LuckDraw/_Awards/A7,@LuckDraw/_Awards/A8,@LuckDraw/_Awards/A9" },
                Clicks = new[] { "LuckDraw/ArrowButton=LuckDraw.BtnEvent_0", "LuckDraw/AwardsButton=LuckDraw.BtnEvent_1", "LuckDraw/DrawButton=LuckDraw.BtnEvent_2" },
            },

            // ---- Class mode ----
            // 讲解场景：ExplainManage.NextExplain 载入，Explain 显示各类讲解页
            ["Explain"] = new SceneDef
            {
                Canvas = new[] { "VideoPanel_Explain:page", "TopicPanel_Explain:page", "SingAlongPanel_Explain:page", "SentenceSpeakPanel_Explain:page",
                    "WordSpeakPanel_Explain:page", "TLPanel_Explain:page", "FindWordAlphabet_Explain:page", "FenraRa.VoiceModule" },
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "Explain" },
                Children = new[] { "Canvas/BG", "Canvas/Video=UnityEngine.Video.VideoPlayer,UnityEngine.AudioSource,VideoTimeTest", "Canvas/Video/videoTimeSlider=Slider,VideoSlider", "Explain/nextButton=Image,Button",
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

            // 课堂游戏「连连看」：把图标拖到同名的单词卡上
            ["Matching"] = new SceneDef
            {
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "MatchingGame" },
                Children = new[] { "Canvas/BG", "MatchingGame/nextButton=Image,Button!", "Canvas/DargBody/Image=Image" }
                    .Concat(Enumerable.Range(1, 5).SelectMany(i => new[] { "Canvas/BG/Cards/Card" + i + "/Text=Text", "Canvas/BG/Cards/Card" + i + "/Image=Image" }))
                    .Concat(new[] { "Canvas/BG/Icons=DargCard", "Canvas/BG/Icons/Icon1/Image=Image", "Canvas/BG/Icons/Icon2/Image=Image", "Canvas/BG/Icons/Icon3/Image=Image" }).ToArray(),
                Fields = new[] { "Canvas/BG/Icons/Icon1.tag=Player", "Canvas/BG/Icons/Icon2.tag=Player", "Canvas/BG/Icons/Icon3.tag=Player" },
            },

            // 课堂游戏「记忆卡片」：看卡片依次翻开，再按同样的次序点它们
            ["MemoryCardGame"] = new SceneDef
            {
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "MemoryGame" },
                Children = new[] { "Canvas/BG", "MemoryGame/nextButton=Image,Button!", "Canvas/BG/Flower=Image", "Canvas/BG/Continue=Image,Button" }
                    .Concat(Enumerable.Range(1, 4).Select(i => "Canvas/BG/Four/Card" + i + "=Image,Button")).Concat(Enumerable.Range(1, 4).Select(i => "Canvas/BG/Four/Card" + i + "/Icon=Image"))
                    .Concat(Enumerable.Range(1, 8).Select(i => "Canvas/BG/Eight/Card" + i + "=Image,Button")).Concat(Enumerable.Range(1, 8).Select(i => "Canvas/BG/Eight/Card" + i + "/Icon=Image")).ToArray(),
            },

            // 课堂游戏「字母气泡」：按单词的字母次序点气泡
            ["Bubble"] = new SceneDef
            {
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "LetterBubble" },
                Children = new[] { "Canvas/BG", "LetterBubble/nextButton=Image,Button!", "Canvas/BG/WordIcon=Image", "Canvas/BG/Word=Text", "Canvas/BG/Word/Spelled=Text", "Canvas/BG/Scope=BoxCollider2D" },
                Fields = new[] { "Canvas/BG/Scope.sizeDelta=1200,700" },
            },

            // 课堂游戏「传送带字母」：把落下的单词卡拖到它首字母的狐狸上
            ["Conve"] = new SceneDef
            {
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "ConveGame" },
                Children = new[] { "Canvas/BG", "ConveGame/nextButton=Image,Button!", "Canvas/BG/ConBegin", "Canvas/BG/ConEnd", "Canvas/BG/CardBegin", "Canvas/BG/CardEnd",
                    "Canvas/BG/Conves/Belt1", "Canvas/BG/Conves/Belt2", "Canvas/BG/fox1=Text", "Canvas/BG/fox2=Text", "Canvas/BG/CardP=DargWord", "Canvas/DargBody/Image=Image" },
                Fields = new[] { "Canvas/BG/ConBegin.anchoredPosition=0,300", "Canvas/BG/ConEnd.anchoredPosition=0,-300", "Canvas/BG/CardBegin.anchoredPosition=0,300",
                    "Canvas/BG/CardEnd.anchoredPosition=0,-300", "Canvas/BG/Conves/Belt2.anchoredPosition=0,-300" },
            },

            // 课堂游戏「拼单词」：按次序点字母，拼出图片上的单词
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

            // 课堂游戏「投篮」：听单词，点写着它的篮筐
            ["BasketballGame"] = new SceneDef
            {
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "BasketballGameCtrl" },
                Children = new[] { "Canvas/BG", "BasketballGameCtrl/nextButton=Image,Button!", "Canvas/BG/Frames/ballFramePrefab=Image,Button", "Canvas/BG/Frames/ballFramePrefab/Text=Text",
                    "Canvas/BG/Frames/ballFramePrefab/Image_1=Image", "Canvas/BG/Frames/ballFramePrefab/Image_2=Image", "Canvas/BG/Frames/ballFramePrefab/right=Image",
                    "Canvas/BG/Frames/ballFramePrefab/wrong=Image", "Canvas/BG/endImageObj=Image", "Canvas/BG/endImageObj/ExitButton=Image,Button", "Canvas/BG/PlayButton=Image,Button" },
                Fields = new[] { "BasketballGameCtrl.ballFramePrefab=@Canvas/BG/Frames/ballFramePrefab", "BasketballGameCtrl.endImageObj=@Canvas/BG/endImageObj" },
                Clicks = new[] { "Canvas/BG/endImageObj/ExitButton=BasketballGameCtrl.OnExitButtonClicked", "Canvas/BG/PlayButton=BasketballGameCtrl.OnPlayButtonClicked" },
            },

            // 课堂游戏「句子问答」：听问题和回答，点对应的图片
            ["SentenceQueandSwer"] = new SceneDef
            {
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "GameSentenceQorS" },
                Children = new[] { "Canvas/BG", "GameSentenceQorS/nextButton=Image,Button!", "Canvas/BG/bg/Peson/Idle=Image", "Canvas/BG/bg/Peson/Smile=Image", "Canvas/BG/bg/Peson/Cry=Image",
                    "Canvas/BG/bg/Qusion=Text", "Canvas/BG/bg/Cloud/Hint=Text" }
                    .Concat(Enumerable.Range(1, 3).SelectMany(i => new[] { "Canvas/BG/bg/Cards/Card" + i + "=Image,Button", "Canvas/BG/bg/Cards/Card" + i + "/Back=Image",
                        "Canvas/BG/bg/Cards/Card" + i + "/Front=Image", "Canvas/BG/bg/Cards/Card" + i + "/Front/Mark=Image" })).ToArray(),
            },

            // 课堂游戏「拼图」：点左右两半相同的图，拼好后读出这个词
            ["ImageMatche"] = new SceneDef
            {
                Canvas = new[] { "FenraRa.VoiceModule" },
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "ImageMatcheCtrl" },
                Children = new[] { "Canvas/BG", "ImageMatcheCtrl/nextButton=Image,Button!", "ImageMatcheCtrl/Merge/image_1=Image", "ImageMatcheCtrl/Merge/image_2=Image",
                    "ImageMatcheCtrl/endImageObj!", "ImageMatcheCtrl/endImageObj/ExitButton=Image,Button", "ImageMatcheCtrl/StartButton=Image,Button", "ImageMatcheCtrl/wordText=Text" }
                    .Concat(ClassVoice()).Concat(Enumerable.Range(0, 6).SelectMany(i => new[] { "ImageMatcheCtrl/Left/imgTFS_1" + i + "=Image,Button", "ImageMatcheCtrl/Right/imgTFS_2" + i + "=Image,Button",
                        "ImageMatcheCtrl/starGroupCtrl/starslist" + i + "/Mask" })).ToArray(),
                Clicks = new[] { "ImageMatcheCtrl/endImageObj/ExitButton=ImageMatcheCtrl.OnExitButtonClicked", "ImageMatcheCtrl/StartButton=ImageMatcheCtrl.OnStartButtonClicked" },
            },

            // 课堂游戏「单词游戏」：先逐个读单词（WordGAMES），再听音选图、读、听自己的录音（WordGAMEL）
            ["WordGAMES"] = new SceneDef
            {
                Canvas = new[] { "FenraRa.VoiceModule" },
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "WordGameSCtrl" },
                Children = new[] { "Canvas/BG", "WordGameSCtrl/nextButton=Image,Button!", "WordGameSCtrl/wordImage=Image", "WordGameSCtrl/wordText=Text", "WordGameSCtrl/StartButton=Image,Button",
                    "WordGameSCtrl/tipTF!", "WordGameSCtrl/tipTF/Image/Good", "WordGameSCtrl/tipTF/Image/TryAgain", "WordGameSCtrl/microphoneTF/Image!", "WordGameSCtrl/starCountText=Text" }
                    .Concat(ClassVoice()).Concat(Enumerable.Range(0, 6).Select(i => "WordGameSCtrl/tipTF/starGroupCtrl/starslist" + i + "/Mask")).ToArray(),
                Clicks = new[] { "WordGameSCtrl/StartButton=WordGameSCtrl.onStartButtonClicked" },
            },
            ["WordGAMEL"] = new SceneDef
            {
                Canvas = new[] { "FenraRa.VoiceModule" },
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController", "WordGameLCtrl" },
                Children = new[] { "Canvas/BG", "WordGameLCtrl/nextButton=Image,Button!", "WordGameLCtrl/starCountText=Text", "WordGameLCtrl/light2!", "WordGameLCtrl/light2/wordIma_Light2=Image",
                    "WordGameLCtrl/light2/RecordButton=Image,Button", "WordGameLCtrl/light3!", "WordGameLCtrl/light3/ExitButton=Image,Button" }
                    .Concat(ClassVoice()).Concat(Enumerable.Range(0, 6).SelectMany(i => new[] { "WordGameLCtrl/light1/wordsIma_Light1" + i + "=Image,Button",
                        "WordGameLCtrl/light3/wordsIma_Light3" + i + "=Image", "WordGameLCtrl/light3/buttons_Light3" + i + "=Image,Button", "WordGameLCtrl/light2/starGroupCtrl/starslist" + i + "/Mask" })).ToArray(),
                Clicks = new[] { "WordGameLCtrl/light2/RecordButton=WordGameLCtrl.PlayAndRecord", "WordGameLCtrl/light3/ExitButton=WordGameLCtrl.OnExitButtonClicked" },
            },

            // ---- AI chat, online class, record test ----
            // AI 对话复习 "Let's Review"（没有代码按名字载入它，是单独的场景，在一次学习之后载入）；AIChat 在 CoreEngine 对象上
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
                    "VoiceModuleFull/iPAPanel/Label=Text", "VoiceModuleFull/iPAPanel/Bar=BarChart", "VoiceModuleFull/_waitCover=WaitCoverCtrl!",
                    "VoiceModuleFull/_waitCover/WaitText", "VoiceModuleFull/_waitCover/ConfirmDialog!", "VoiceModuleFull/RecordPie=PieChart", "VoiceModuleFull/RecordPie/recordButton=Image,Button", "VoiceModuleFull/RecordPie/stopButton=Image,Button!" }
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

            // 在线课堂（TK 版主页 MainManager.OnOLGame 载入）；GlobalControl、GlobalRecordMark、ADHint 从 TK 登录起保留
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


            // Photon 课堂演示（没有代码载入它，是单独的演示场景）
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

            // 录音测试页与日志（没有代码载入它）：录音器 GlobalRecordMark 是 TK 登录时起动、保留下来的那个
            ["RecordTest"] = new SceneDef
            {
                Canvas = new[] { "RecordTest" },
                Roots = new[] { "SaveLog" },
                Children = new[] { "RecordTest/RecordBtn=Image,Button" },
                Clicks = new[] { "RecordTest/RecordBtn=RecordTest.OnClick" },
                Fields = new[] { "RecordTest.ReText=Hello, my name is Tom. I like apples." },
            },

            // ---- The TK edition ----
            ["Login_Android"] = new SceneDef
            {
                Canvas = new[] { "TalnoRex.LoginManager", "TalnoRex.ADVerManager", "RegisterManager:page" },
                Roots = new[] { "TalnoRex.GlobalControl" },
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController" },
                // 录音器 GlobalRecordMark 在保留下来的 GlobalControl 对象上：登录时起动（GlobalControl.GameStart），之后各场景都用它
                Children = TkGlobal.Concat(new[] { "GlobalControl=UnityEngine.AudioSource,TalnoRex.GlobalRecordMark",
                    "LoginManager/Begin_Video=UnityEngine.Video.VideoPlayer", "LoginManager/Rabat!", "LoginManager/BeginBar!", "LoginManager/LoginBar",
                    "LoginManager/LoginBar/Account=Image,InputField", "LoginManager/LoginBar/Account/Hint_account=Text",
                    "LoginManager/LoginBar/PassWordObj", "LoginManager/LoginBar/PassWordObj/PassWord=Image,InputField",
                    "LoginManager/LoginBar/SavePass=Toggle", "LoginManager/LoginBar/ChangeHint", "LoginManager/LoginBar/ChangeHint/Hint_change=Text",
                    "LoginManager/LoginBar/afreshBtn=Image,Button", "LoginManager/LoginBar/afreshBtn/Text=Text",
                    "LoginManager/LoginBar/LoginBtn=Image,Button", "LoginManager/LoginBar/LoginBtn/Text=Text",
                    "LoginManager/LoginBar/PhoneLoginBtn=Image,Button", "LoginManager/LoginBar/RegisterBtn=Image,Button",
                    "LoginManager/ChangePhone!", "LoginManager/LoadingBar=TalnoRex.Loading_Android!", "Loading_Android/Hint=Text", "Loading_Android/slider=Image",
                    "ADVerManager/Bar!", "ADVerManager/Bar/ShowVer=Text", "ADVerManager/Bar/Hint=Text", "ADVerManager/Bar/YesBtn=Image,Button",
                    "ADVerManager/Bar/CancelBtn=Image,Button", "ADVerManager/Bar/StoreBtn=Image,Button", "ADVerManager/goAppStoreObj!",
                    "ADVerManager/DownBar!", "ADVerManager/DownBar/down_Hint=Text", "ADVerManager/DownBar/Progress", "ADVerManager/DownBar/Progress/slider=Image",
                    "ADVerManager/DownBar/IntallBtn=Image,Button!",
                    "RegisterManager/in_phone=Image,InputField", "RegisterManager/btn_sms=Image,Button", "RegisterManager/btn_sms/Text=Text",
                    "RegisterManager/in_sms=Image,InputField", "RegisterManager/in_name=Image,InputField", "RegisterManager/in_password=Image,InputField",
                    "RegisterManager/in_again=Image,InputField", "RegisterManager/RegisterBtn=Image,Button", "RegisterManager/tex_account=Text",
                    "RegisterManager/LoginBtn=Image,Button", "RegisterManager/QuitBtn=Image,Button", "RegisterManager/HintShow!", "RegisterManager/HintShow/Hint_Tex=Text" }).ToArray(),
                Clicks = TkGlobalClicks.Concat(new[]
                {
                    "LoginManager/LoginBar/afreshBtn=LoginManager.SendSms", "LoginManager/LoginBar/PhoneLoginBtn=LoginManager.PhoneChenge",
                    "LoginManager/LoginBar/RegisterBtn=show:RegisterManager",
                    "ADVerManager/Bar/YesBtn=ADVerManager.UpDateApp", "ADVerManager/Bar/CancelBtn=ADVerManager.CloseApp", "ADVerManager/Bar/StoreBtn=ADVerManager.OpenAppStore",
                    "ADVerManager/DownBar/IntallBtn=ADVerManager.IntallApk",
                    "RegisterManager/btn_sms=RegisterManager.SendSms", "RegisterManager/RegisterBtn=RegisterManager.Register", "RegisterManager/LoginBtn=RegisterManager.AccountLogin",
                    "RegisterManager/QuitBtn=RegisterManager.Quit", "RegisterManager/HintShow=hide:RegisterManager/HintShow",
                }).ToArray(),
            },
            ["Main_Android"] = new SceneDef
            {
                Canvas = new[] { "TalnoRex.MainManager", "TaskBtnBar", "TalnoRex.TaskBarManager", "TalnoRex.TaskList", "TalnoRex.ReviewBar:page", "TalnoRex.TodayTaskBar:page",
                    "TalnoRex.WorkBar:page", "TalnoRex.TKFreeBar", "TalnoRex.TKHistoryData:page", "TalnoRex.LevelBarManager:page", "TalnoRex.TkSettingManager",
                    "TalnoRex.TKGameData", "TKCardShow:page" },
                Roots = new[] { "TalnoRex.GlobalControl", "UnityEngine.Camera" },
                Controller = new[] { "CoreEngine", "UnityEngine.AudioSource", "AudioController" },
                Alias = new Dictionary<string, string> { ["HisBar"] = "TKHistoryData", ["Books"] = "TK English" },
                Fields = new[] { "TaskList/TaskCard._AllItem=null", "LevelBarManager/_Group/TK English_A1/Toggle.group=@LevelBarManager/_Group",
                    "LevelBarManager/_Group/TK English_A2/Toggle.group=@LevelBarManager/_Group", "TKFreeBar/Bars1.Books=@TKFreeBar/Bars1/TK Phonics" },
                Children = TkGlobal.Concat(new[] {
                    "MainManager/HeadIcon=RawImage", "MainManager/UserName=Text", "MainManager/NoTask!", "MainManager/LoadBar!",
                    "MainManager/SetBtn=Image,Button", "MainManager/GameBtn=Image,Button", "MainManager/FreeBtn=Image,Button", "MainManager/HisBtn=Image,Button", "MainManager/LevelBtn=Image,Button", "MainManager/OLBtn=Image,Button",
                    "TaskBtnBar/ReviewBtn=Image,Button", "TaskBtnBar/WorkBtn=Image,Button",
                    "ReviewBar/StartBtn=Image,Button", "ReviewBar/SetBtn=Image,Button", "ReviewBar/CloseBtn=Image,Button",
                    "TodayTaskBar/Hint!", "TodayTaskBar/nullObj!", "TodayTaskBar/SetBtn=Image,Button", "TodayTaskBar/CloseBtn=Image,Button",
                    "TodayTaskBar/List/Card=TalnoRex.TodayItem,Image,Button!", "TodayItem/Head=Text", "TodayItem/Hint=Text", "TodayItem/OverBtn!" })
                    .Concat(TkScenes.Stars("TodayItem/Stars"))
                    .Concat(TkScenes.TaskCard("TaskList/TaskCard", 6))
                    .Concat(new[] {
                    "WorkBar/HeadName=Text", "WorkBar/LevelName=Text", "WorkBar/WordNum=Text", "WorkBar/SenNum=Text", "WorkBar/HosBtn=Image,Button", "WorkBar/BeginBtn=Image,Button",
                    "WorkBar/RestBtn=Image,Button", "WorkBar/CloseBtn=Image,Button",
                    "TKFreeBar/BtnBar!", "TKFreeBar/BtnBar/QuitBtn=Image,Button", "TKFreeBar/Bars0=TalnoRex.TKFreeBook!", "TKFreeBook/TK English=RectTransform", "TKFreeBook/TK English/A",
                    "TKFreeBook/TK English/A/Title", "TKFreeBook/TK English/A/1=Image,Button", "TKFreeBook/TK English/A/1/Lock=Image,Button!", "TKFreeBook/TK English/A/1/Lock/Icon=Image",
                    "TKFreeBar/BtnBar/TK English=Image,Button", "TKFreeBar/BtnBar/TK Phonics=Image,Button", "TKFreeBar/Bars1=TalnoRex.TKFreeBook!", "TKFreeBar/Bars1/TK Phonics=RectTransform",
                    "TKFreeBar/Bars1/TK Phonics/1=Image,Button", "TKFreeBar/Bars1/TK Phonics/1/Lock=Image,Button!", "TKFreeBar/Bars1/TK Phonics/1/Lock/Icon=Image",
                    "TKFreeBar/Unit=TalnoRex.TKUnitBar!", "TKUnitBar/Name=Text", "TKUnitBar/QuitBtn=Image,Button", "TKUnitBar/List/Card!", "TKUnitBar/List/Card/Btn=Image,Button",
                    "TKUnitBar/List/Card/Btn/Head=Image" })
                    .Concat(TkScenes.Stars("TKUnitBar/List/Card/Stars"))
                    .Concat(new[] {
                    "TKUnitBar/List/Card/Unit=Text", "TKUnitBar/List/Card/Words", "TKUnitBar/List/Card/Words/Num=Text", "TKUnitBar/List/Card/Sens", "TKUnitBar/List/Card/Sens/Num=Text",
                    "TKFreeBar/DownBar!", "TKFreeBar/DownBar/DownHint=Text", "TKFreeBar/DownBar/YesBtn=Image,Button", "TKFreeBar/DownBar/NoBtn=Image,Button",
                    "TKFreeBar/DownBar/LoadBar!", "TKFreeBar/DownBar/LoadBar/Plan=Image", "TKFreeBar/OverBar!", "TKFreeBar/OverBar/OverHint=Text", "TKFreeBar/OverBar/OkBtn=Image,Button",
                    "TKHistoryData/CloseBtn=Image,Button", "TKHistoryData/List/card=Image,Button!", "TKHistoryData/List/card/Text=Text",
                    "LevelBarManager/_View=ScrollRect", "LevelBarManager/_Group=ToggleGroup", "LevelBarManager/_Group/TK English_A1", "LevelBarManager/_Group/TK English_A1/Toggle=Toggle",
                    "LevelBarManager/_Group/TK English_A2", "LevelBarManager/_Group/TK English_A2/Toggle=Toggle",
                    "LevelBarManager/_Selecter=RectTransform!", "LevelBarManager/_LeftBtn!", "LevelBarManager/_RightBtn!", "LevelBarManager/QuitBtn=Image,Button",
                    "TkSettingManager/selfBar!", "TkSettingManager/selfBar/HeadIcon=RawImage", "TkSettingManager/selfBar/UserName=Text", "TkSettingManager/selfBar/Account=Text",
                    "TkSettingManager/selfBar/PhoneNumber=Text", "TkSettingManager/selfBar/OverTime=Text", "TkSettingManager/selfBar/OverTime/Due!", "TkSettingManager/selfBar/OverTime/Due/Text=Text",
                    "TkSettingManager/selfBar/LevelName=Text", "TkSettingManager/selfBar/SelfTaskOpen", "TkSettingManager/selfBar/SelfTaskClose", "TkSettingManager/selfBar/SelfTaskNum=Text",
                    "TkSettingManager/selfBar/EyeData", "TkSettingManager/selfBar/EyeData/0=Toggle,TalnoRex.BtnsEasyFunc", "TkSettingManager/selfBar/EyeData/600=Toggle,TalnoRex.BtnsEasyFunc",
                    "TkSettingManager/selfBar/EyeData/1200=Toggle,TalnoRex.BtnsEasyFunc", "TkSettingManager/selfBar/EyeData/1800=Toggle,TalnoRex.BtnsEasyFunc",
                    "TkSettingManager/selfBar/Study", "TkSettingManager/selfBar/Study/Label0", "TkSettingManager/selfBar/Study/Label1",
                    "TkSettingManager/selfBar/Study/PrepareData=Toggle,TalnoRex.BtnsEasyFunc", "TkSettingManager/selfBar/Study/ExerData=Toggle,TalnoRex.BtnsEasyFunc",
                    "TkSettingManager/selfBar/MusicData=Toggle,TalnoRex.BtnsEasyFunc", "TkSettingManager/selfBar/QuitBtn=Image,Button", "TkSettingManager/selfBar/CdkBtn=Image,Button",
                    "TkSettingManager/selfBar/CardsBtn=Image,Button", "TkSettingManager/selfBar/LogoutBtn=Image,Button", "TkSettingManager/selfBar/CloseAccountBtn=Image,Button",
                    "TkSettingManager/selfBar/SettingBtn=Image,Button",
                    "TkSettingManager/Bar!", "TkSettingManager/Bar/Input", "TkSettingManager/Bar/Wait!", "TkSettingManager/Bar/Input/code=Image,InputField",
                    "TkSettingManager/Bar/Input/ActivateBtn=Image,Button", "TkSettingManager/Bar/Input/CloseBtn=Image,Button",
                    "TkSettingManager/selfBar/TaskNumBtn=Image,Button", "TkSettingManager/SetTaskNumberBar=TalnoRex.TKSetTask!", "TKSetTask/_Scroll=GreatScrollPanel",
                    "TKSetTask/_Scroll/Content", "TKSetTask/_Scroll/Content/10=Text", "TKSetTask/_Scroll/Content/9=Text", "TKSetTask/_Scroll/Content/8=Text",
                    "TKSetTask/_Scroll/Content/7=Text", "TKSetTask/_Scroll/Content/6=Text", "TKSetTask/_Scroll/Content/5=Text", "TKSetTask/_Scroll/Content/4=Text",
                    "TKSetTask/_Scroll/Content/3=Text", "TKSetTask/_Scroll/Content/2=Text", "TKSetTask/_Scroll/Content/1=Text", "TKSetTask/SaveBtn=Image,Button", "TKSetTask/CloseBtn=Image,Button",
                    "TKGameData/Bar!", "TKGameData/Bar/QuitBtn=Image,Button" })
                    .Concat(TkScenes.Toggles("TKGameData/Bar/WordsList0", Director.WordGames))
                    .Concat(TkScenes.Toggles("TKGameData/Bar/SensList0", Director.SentenceGames))
                    .Concat(new[] {
                    "TKCardShow/CloseBtn=Image,Button", "TKCardShow/Box=RectTransform", "TKCardShow/Box/Head", "TKCardShow/card!", "TKCardShow/card/Name=Text", "TKCardShow/card/End=Text",
                    "TKCardShow/card/Due!", "TKCardShow/card/Left=Text" }).ToArray(),
                Clicks = TkGlobalClicks.Concat(new[]
                {
                    "MainManager/SetBtn=TkSettingManager.OpenSelf", "MainManager/GameBtn=TkSettingManager.OpenGame", "MainManager/FreeBtn=TKFreeBar.LoadState",
                    "MainManager/HisBtn=show:TKHistoryData", "MainManager/LevelBtn=show:LevelBarManager", "MainManager/OLBtn=MainManager.OnOLGame",
                    "TaskBtnBar/ReviewBtn=TaskBarManager.OpenReview", "TaskBtnBar/WorkBtn=TaskBarManager.OpenTody",
                    "ReviewBar/StartBtn=ReviewBar.StartStudy", "ReviewBar/SetBtn=ReviewBar.OpenSetting", "ReviewBar/CloseBtn=ReviewBar.Close",
                    "TodayTaskBar/SetBtn=TodayTaskBar.SetTingClick", "TodayTaskBar/CloseBtn=TodayTaskBar.Close", "TodayItem=TodayItem.OnClick",
                    "WorkBar/BeginBtn=WorkBar.BeginStudy", "WorkBar/RestBtn=WorkBar.BeginStudy", "WorkBar/HosBtn=WorkBar.OpenHistory", "WorkBar/CloseBtn=WorkBar.Close",
                    "TKFreeBar/BtnBar/QuitBtn=TKFreeBar.QuitFree", "TKFreeBar/BtnBar/TK English=TKFreeBar.OpenBar(0)", "TKFreeBar/BtnBar/TK Phonics=TKFreeBar.OpenBar(1)",
                    "TKUnitBar/QuitBtn=TKUnitBar.OnQuit", "TKFreeBar/DownBar/YesBtn=TKFreeBar.StartDown",
                    "TKFreeBar/DownBar/NoBtn=hide:TKFreeBar/DownBar", "TKFreeBar/OverBar/OkBtn=hide:TKFreeBar/DownBar", "TKFreeBar/OverBar/OkBtn=hide:TKFreeBar/OverBar",
                    "TKFreeBar/OverBar/OkBtn=TKFreeBar.DownOver",
                    "TKHistoryData/CloseBtn=hide:TKHistoryData", "LevelBarManager/QuitBtn=LevelBarManager.OnQuitClick",
                    "LevelBarManager/_Group/TK English_A1/Toggle=LevelBarManager.OnChange", "LevelBarManager/_Group/TK English_A2/Toggle=LevelBarManager.OnChange",
                    "TkSettingManager/selfBar/QuitBtn=TkSettingManager.QuitOnClick", "TkSettingManager/selfBar/CdkBtn=TkSettingManager.OpenCDK",
                    "TkSettingManager/selfBar/CardsBtn=show:TKCardShow", "TkSettingManager/selfBar/LogoutBtn=TkSettingManager.Logout",
                    "TkSettingManager/selfBar/CloseAccountBtn=TkSettingManager.CloseAccount", "TkSettingManager/selfBar/SettingBtn=TkSettingManager.OpenSelfSetting",
                    "TkSettingManager/Bar/Input/ActivateBtn=TkSettingManager.Activate", "TkSettingManager/Bar/Input/CloseBtn=hide:TkSettingManager/Bar",
                    "TkSettingManager/selfBar/EyeData/0=BtnsEasyFunc.ChangeEye", "TkSettingManager/selfBar/EyeData/600=BtnsEasyFunc.ChangeEye",
                    "TkSettingManager/selfBar/EyeData/1200=BtnsEasyFunc.ChangeEye", "TkSettingManager/selfBar/EyeData/1800=BtnsEasyFunc.ChangeEye",
                    "TkSettingManager/selfBar/Study/PrepareData=BtnsEasyFunc.ChangePrepare", "TkSettingManager/selfBar/Study/ExerData=BtnsEasyFunc.ChangeExer",
                    "TkSettingManager/selfBar/MusicData=BtnsEasyFunc.ChangeMusic", "TKGameData/Bar/QuitBtn=TKGameData.OnQuitClick",
                    "TkSettingManager/selfBar/TaskNumBtn=TkSettingManager.OpenSetTaskNum", "TKSetTask/SaveBtn=TKSetTask.SaveData", "TKSetTask/CloseBtn=TKSetTask.Close",
                    "TKCardShow/CloseBtn=hide:TKCardShow",
                }).ToArray(),
            },
        };

        // ---- What every game scene with the voice module under Canvas holds ----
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
            // 录音时录音模块挪到所点的词上，重录点到的是它自己的录音按钮
            Clicks = new[] { "STGameCtrl/nextButton=STGameCtrl.onNextButtonClicked", "VoiceModule/recordButton=VoiceModule.onRecordButtonClicked" }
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
                "MonsterCtrl=Image,AudioSource,BoxCollider2D", "Canvas/WordsNode", "MSGameCtrl1/play/playButton=Image,Button", "MSGameCtrl1/tryAgainObj!", Items("MSGameCtrl1/nodes", 6, "")),
            Clicks = new[] { "MSGameCtrl1/nextButton=MSGameCtrl1.onNextButtonClicked" },
            Fields = new[] { "MSGameSentenceCtrl/wordPrefab.sentenceTransform=@MSGameSentenceCtrl", "MSGameSentenceCtrl/wordPrefab.Node=@Canvas/WordsNode" },
        };

        // ---- Class mode: the voice module of a class scene ----
        /// <summary>课堂场景里 Canvas 上的录音模块：录音、停止按钮（带饼图），音标条，评测等待框。</summary>
        private static string[] ClassVoice() => new[] {
                "VoiceModule/RecordPie=PieChart", "VoiceModule/RecordPie/recordButton=Image,Button", "VoiceModule/StopPie=PieChart", "VoiceModule/StopPie/stopButton=Image,Button!",
                "VoiceModule/ScorePanel=ScrollRect", "VoiceModule/ScorePanel/Viewport/content=ContentSizeFitter", "VoiceModule/iPAPanel!", "VoiceModule/iPAPanel/Label=Text",
                "VoiceModule/iPAPanel/Bar=BarChart", "VoiceModule/_waitCover/WaitText", "VoiceModule/_waitCover/ConfirmDialog!", "VoiceModule/_waitCover=WaitCoverCtrl!" };

        /// <summary>一组 n 个同样的子对象：路径0、路径1…，每个带上给出的各行后缀。</summary>
        private static string[] Items(string path, int n, params string[] lines) =>
            Enumerable.Range(0, n).SelectMany(i => lines.Select(l => path + i + l)).ToArray();

        /// <summary>StarGroupCtrl 的五颗星（starslist 的六个子对象）各有一个 Mask 子对象。</summary>
        private static IEnumerable<string> StarChildren(string path) => Enumerable.Range(0, 6).Select(i => path + "/starslist" + i + "/Mask!");

        /// <summary>VoiceModule 在场景里的子对象。</summary>
        private static IEnumerable<string> VoiceModuleChildren(string owner) => new[] { "/voiceModule=VoiceModule", "/voiceModule/scroll=ScrollRect", "/voiceModule/scroll/viewport/content=ContentSizeFitter",
            "/voiceModule/iPAPanel!", "/voiceModule/iPAPanel/label=Text", "/voiceModule/iPAPanel/bar=BarChart", "/voiceModule/wordBar=BarChart", "/voiceModule/wordScoreText=Text", "/voiceModule/wordSpokenText=Text",
            "/voiceModule/record/recordButton=Image,Button", "/voiceModule/stop/stopButton=Image,Button!", "/voiceModule/replay/replayButton=Image,Button", "/voiceModule/model/modelButton=Image,Button",
            "/voiceModule/_waitCover=WaitCoverCtrl!", "/voiceModule/_waitCover/WaitText", "/voiceModule/_waitCover/ConfirmDialog" }.Select(c => owner + c);
    }
}
