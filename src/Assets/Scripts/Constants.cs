/*
 * Holds the app's fixed settings in one static class. These include server endpoints concatenated
 * onto one base address, saved-login keys, scene object names, Resources-relative folder prefixes,
 * score thresholds, and lookup tables for stickers, badges and phonetic symbols. A few members are
 * mutable static fields that other code can change at runtime: IsYun, isAiEngine, Card, TKsecretid
 * and CompentPath. The folder properties recompute their paths on every read from
 * Application.persistentDataPath or PlayerPrefs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 全局常量：服务器地址、资源路径、分数线、页面枚举
/// 所有接口都是同一个服务器地址下的路径
/// </summary>
public static class Constants
{
    //页面
    public enum AppPage
    {
        /// <summary>
        /// Values follow declaration order from Login = 0 to BookVideo = 11, so inserting a member
        /// shifts every later value.
        /// </summary>
        Login,
        Loading,
        Exer,
        Version,
        Course,
        IPA,
        IPAEntry,
        Dictionary,
        Prize,
        Jigsaw,
        ShowJigsaw,
        BookVideo,
    }

    //版本：true 云端版（TKAIYUN 课程卡），false 学校版
    public static bool IsYun = false;
    //true 使用驰声 AiEngine 的评测结果格式，false 使用先声格式
    public static bool isAiEngine = false;
    //登录时检查的课程卡
    public static string Card = "TKAIYUN";
    /// <summary>
    /// A mutable static rather than a const. WebData.NewForm joins it with the request timestamp
    /// and passes the result to Tools.UserMd5 to build the safekey field, so changing it changes
    /// every signed form.
    /// </summary>
    public static string TKsecretid = "tk_secret_2019";

    //服务器
    public const string ServerURL = "http://192.168.1.128";
    /// <summary>
    /// Every endpoint below is a compile-time concatenation. TKApi + "login" gives ServerURL +
    /// "/tks/v1/login", so changing ServerURL moves all of them together.
    /// </summary>
    public const string TKApi = ServerURL + "/tks/v1/";
    public const string TKLoginURL = TKApi + "login";
    public const string TKSpeedyLoginURL = TKApi + "speedy_login";
    public const string LoginCodeURL = TKApi + "login_code";
    public const string SendSms = TKApi + "send_sms";
    public const string Register = TKApi + "register";
    public const string LoginSms = TKApi + "login_sms";
    public const string isUserLoggedIn = TKApi + "is_login";
    public const string tkChangeStudentStateUrl = TKApi + "student_state";
    public const string GetStudentDataURL = TKApi + "student_data";
    public const string GetVerData = TKApi + "version";
    public const string TKUpUseTime = TKApi + "use_time";
    public const string TKALogoutURL = TKApi + "logout";
    public const string UserPortraitURL = TKApi + "portrait";
    public const string LogoutCodeURL = TKApi + "logout_code";
    public const string UpPracticeTimeURL = TKApi + "practice_time";
    public const string UpWordOrSentenceURL = TKApi + "word_sentence";
    public const string SaveIpaScoresURL = TKApi + "ipa_record";
    public const string UpdateIpaScoresURL = TKApi + "ipa_scores";
    public const string GetSessionDataURL = TKApi + "session_data";
    public const string GetPasterDataURL = TKApi + "paster_data";
    public const string SavePasterDataURL = TKApi + "save_paster_data";
    public const string GetInteractiveClassesURL = TKApi + "interactive_classes";
    public const string UpdateInteractiveClassesURL = TKApi + "update_interactive_classes";
    /// <summary>
    /// Root of the download folder. DownLoadPath and both offline evaluation package files are
    /// built under the same ServerURL + "/download/" prefix.
    /// </summary>
    public const string DownloadURL = ServerURL + "/download/";
    public const string CheckSms = TKApi + "check_sms";
    public const string Activate = TKApi + "activate";
    public const string RevokeUser = TKApi + "revoke_user";
    public const string LogoutUrl = TKApi + "device_logout";
    public const string SaveDevice_idUrl = TKApi + "device_id";
    public const string GetSetting = TKApi + "setting";
    public const string GetReview = TKApi + "review";
    public const string GetToDayTask = TKApi + "today_task";
    public const string SetToDayTask = TKApi + "set_today_task";
    public const string SetTaskData = TKApi + "task_data";
    public const string GetStudyPlan = TKApi + "study_plan";
    public const string GetHisData = TKApi + "history";
    public const string GetWordsData = TKApi + "words_data";
    //TK 版课本下载地址
    public const string DownLoadPath = ServerURL + "/download/android/";
    //离线评测包
    public const string Url_SSound_Version = ServerURL + "/download/SSound_Version.json";
    public const string Url_SSound_zip = ServerURL + "/download/SSound.zip";

    //客户端登录信息
    public const string ppLoginAccount = "LoginAccount";
    public const string ppLoginPassword = "LoginPassword";

    //场景中的全局对象
    public const string objGameController = "CoreEngine";
    public const string objGameTopBar = "GameTopBar";

    //资源路径（Resources 下）
    public const string pathPrefabRes = "Prefabs/";
    /// <summary>
    /// Each prefix ends in a slash so a name can be appended directly. Example: pathWordAudio +
    /// "apple" gives "Audio/Words/apple"; Resources paths take no file extension.
    /// </summary>
    public const string pathDataFromResource = "Data/";
    public const string pathWordDataFromResource = "Data/Words/";
    public const string pathAudioRes = "Audio/";
    public const string pathWordAudio = "Audio/Words/";
    public const string pathSentenceAudio = "Audio/Sentences/";
    public const string pathIPAAudio = "Audio/IPA/";
    public const string pathIpaImage = "Images/IPA/";
    public const string pathLetterImage = "Images/Letters/";
    public const string pathVWordImage = "Images/Words/";
    public const string pathVideoLiveIPAFromResource = "Videos/IPA/";
    //课堂模式的资源（Resources 下 Explain/书/单元/）
    public const string pathExplain = "Explain/";

    //大写字母表：判断单词首尾是否为字母
    public static readonly List<string> alphabet = new List<string>() { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };
    public const string pathIpaIconsFromResource = "Graphics/IPA/Icons/";
    public const string pathClassesRes = "Classes/";
    public const string pathActionListRes = "ActionLists/";

    //版本选择列表项的模板名（SuperScrollView 按名字找模板）
    public const string prefabSimpleListItem = "SimpleListItem";

    //课本名：Resources 下课本单元图片（Books/课本名/课本名-单元）与拼图图片（Jigsaw/课本名）的名字
    public static readonly string[] booksName = { "TKA" };

    //香闺贴纸：每个香闺（从 0 开始）可抽到的贴纸名，图片在 Resources/Pasters/香闺/贴纸名-out、-in
    public static readonly Dictionary<int, List<string>> ScenePasters = new Dictionary<int, List<string>>
    {
        { 0, new List<string> { "bed", "chair", "table", "lamp", "clock", "sofa", "rug", "plant", "picture", "curtain" } },
        { 1, new List<string> { "stove", "fridge", "kettle", "cup", "plate", "bowl", "spoon", "apple", "bread", "milk" } },
        { 2, new List<string> { "tree", "flower", "bench", "swing", "slide", "kite", "ball", "bird", "cat", "dog" } },
        { 3, new List<string> { "desk", "book", "pen", "ruler", "bag", "globe", "map", "board", "crayon", "eraser" } },
        { 4, new List<string> { "bath", "towel", "soap", "brush", "mirror", "duck", "sponge", "comb", "shampoo", "basket" } },
        { 5, new List<string> { "car", "train", "plane", "boat", "robot", "doll", "drum", "bear", "block", "puzzle" } },
    };

    //能力徽章：徽章序号 → 徽章键 → 徽章名（序号 33-40 的徽章未开放）
    public static readonly string[] powerbadges = Enumerable.Range(1, 41).Select(i => "badge" + i.ToString("00")).ToArray();
    /// <summary>
    /// Range(1, 41) produces 1 to 41, so the keys run from badge01 to badge41. Substring(5) strips
    /// "badge", so badge07 maps to "Power Badge 07".
    /// </summary>
    public static readonly Dictionary<string, string> powerbadgesName = powerbadges.ToDictionary(k => k, k => "Power Badge " + k.Substring(5));

    //数据文件名
    public const string fileVersionData = "VersionData";
    public const string fileStudentData = "StudentData";
    public const string fileStudentWordBankData = "StudentWordBankData";
    public const string fileGameBankData = "GameBankData";

    //课本、离线评测包保存的文件夹（设置页可更改）
    public static string CompentPath = "";
    /// <summary>
    /// Read from PlayerPrefs on every access, so a newly saved folder applies at once. With no
    /// saved value it falls back to the same folder as AndriodBookPath.
    /// </summary>
    public static string SavePath
    {
        get { return PlayerPrefs.GetString("SavePath", Application.persistentDataPath + "/Book"); }
    }
    //学生数据保存的文件夹
    public static string pathSaveData
    {
        // These are properties rather than constants because Application.persistentDataPath is
        // only known at runtime.
        get { return Application.persistentDataPath + "/SaveData"; }
    }
    //TK 版课本保存的文件夹
    public static string AndriodBookPath
    {
        get { return Application.persistentDataPath + "/Book"; }
    }
    public static string path_SSound_eval
    {
        get { return Application.persistentDataPath + "/SSound"; }
    }

    //分数
    public const int scoreMax = 100;
    /// <summary>
    /// The word thresholds hold the same values as the sentence ones but are separate constants, so
    /// either set can change alone.
    /// </summary>
    public const int scoreHigh = 86;
    public const int scoreLow = 60;
    public const int wordScoreMax = 100;
    public const int wordScoreHigh = 86;
    public const int wordScoreLow = 60;
    //饼图：满分、各颜色的分数线，空白部分所在的序号
    public const int pieScoreMax = 100;
    public const int pieScoreHigh = 86;
    public const int pieScoreMid = 60;
    /// <summary>
    /// The three cut-offs 86, 60 and 30 split a 0–100 pie score into four ranges.
    /// </summary>
    public const int pieScoreLow = 30;
    public const int emptyChartIndex = 6;

    //音标代码与显示的音标
    public static readonly Dictionary<string, string> ipaChart = new Dictionary<string, string>
    {
        { "ih", "ɪ" }, { "iy", "iː" }, { "eh", "e" }, { "ae", "æ" }, { "ax", "ə" }, { "oh", "ɒ" }, { "uh", "ʊ" },
        { "ah", "ʌ" }, { "er", "ɜː" }, { "axr", "ər" }, { "ao", "ɔː" }, { "uw", "uː" }, { "aa", "ɑː" }, { "ey", "eɪ" },
        { "ay", "aɪ" }, { "oy", "ɔɪ" }, { "aw", "aʊ" }, { "ow", "əʊ" }, { "ia", "ɪə" }, { "ea", "eə" }, { "ua", "ʊə" },
        { "p", "p" }, { "b", "b" }, { "t", "t" }, { "d", "d" }, { "k", "k" }, { "g", "g" }, { "f", "f" }, { "v", "v" },
        { "th", "θ" }, { "dh", "ð" }, { "s", "s" }, { "z", "z" }, { "sh", "ʃ" }, { "zh", "ʒ" }, { "ch", "tʃ" }, { "jh", "dʒ" },
        { "hh", "h" }, { "m", "m" }, { "n", "n" }, { "ng", "ŋ" }, { "l", "l" }, { "r", "r" }, { "y", "j" }, { "w", "w" },
    };
}
