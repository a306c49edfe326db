/*
 * Holds the app's shared state in static fields and moves it between JSON text and objects. Master
 * word, sentence, dialogue, phonics and course lists come from AssetbundleManager.BookListBundle.
 * Version, word-bank and game-bank files live under save paths, with Resources templates as the
 * fallback. Student, login and session data are parsed from strings or fetched through WebData. A
 * study run is prepared by loading a book into bookWordData, setting BookID and calling one of the
 * Create*RunData methods, which turn the book's ids into ElementData lists seeded with past
 * scores. During the run, UpdateStudentData, UpdateIpaScoreObj and the Add*ToSessionData methods
 * record results that the GetUp* methods package for upload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TalnoRex;
using UnityEngine;
using new_Engine;

public class Data
{
    public static string LoginID = "-1";

    public static bool isPlayed;
    public static bool isDownLoad;

    public static float useTime = 0;
    public static float resiTime = 0;

    /// <summary>
    /// Backing field for BookID; assign through the property so that BookAbName is recomputed
    /// together with it.
    /// </summary>
    static string _bookID;

    /// <summary>
    /// Score record of the current book inside student. CreateRunData sets it from
    /// student.Book(BookID), and FindElement reads word and sentence scores from it, so it must be
    /// set before FindElement is called for a book run.
    /// </summary>
    public static StudentData.BookObj bookObj;
    public static CourseData courseData;
    public static BookWordData bookWordData;
    /// <summary>
    /// Word list for dictionary study. LoadBookData(TaskData) fills it when the task's book is a
    /// dictionary, and CreateDicRunData reads it.
    /// </summary>
    public static BookWordData dictionaryWordData;
    public static WordData masterWords;
    public static SentenceData masterSentences;
    public static DialogueData masterDialogues;
    public static PhonicsData phonicsData;
    public static LoginData loginData;
    public static StudentData student;
    public static CalendarData.Task task;
    public static MasteryData mastery;
    /// <summary>
    /// Working state of the current run. CreateRunData, CreateDicRunData and CreatReviewRunData
    /// replace it with a new object, while CreatRunData reuses the existing instance and reads its
    /// NowTask.
    /// </summary>
    public static RunData runData;
    public static RunTaskData runTaskData;
    /// <summary>
    /// Practice-time records opened by StartStudyBook and StartStudyDic and set back to null by
    /// FinishStudy.
    /// </summary>
    public static UpdateData.UpBookPracticeTime bookPracticeTime;
    public static UpdateData.UpDicPracticeTime dicPracticeTime;
    /// <summary>
    /// Built by InitSessionData, written to disk by SaveSessionData and nulled by ClearSessionData;
    /// every session method below dereferences it without a null check.
    /// </summary>
    public static SessionData sessionData;
    public static SessionBankData sessionBankData;
    public static ExamConstanData examConstanData;
    public static GameData gameData;
    /// <summary>
    /// Set by LoadCourse and RefreshCourseObj from the student's book list; it stays null while
    /// student is not loaded or no book has the course id.
    /// </summary>
    public static StudentData.BookObj courseObj;
    public static CourseData.CoursesStruct courseStruct;
    public static List<int> availableGrades;
    /// <summary>
    /// Private to this class; it is filled by LoadStudentWordBankData and used by FindStudentWord,
    /// SaveStudentWordBankData and AddIpaScoreToSessionData.
    /// </summary>
    private static WordBankData studentWordBank;
    /// <summary>
    /// Local copy of the version list, kept in the save folder; LoadVersionData fills it and
    /// FindVersion can add entries to it.
    /// </summary>
    public static VersionData versionData;
    /// <summary>
    /// Version list read from StreamingAssets by LoadServerVersionData; FindServerVersion only
    /// looks entries up in it and never adds any.
    /// </summary>
    public static VersionData serverVersionData;
    public static GameData.GameBankData gameBankData;
    public static InteractiveClassData interactiveClassData;
    /// <summary>
    /// The class currently in progress; a CreateInteractiveClass overload sets it and
    /// FinishInteractiveClass clears it.
    /// </summary>
    public static InteractiveClassData.InteractiveClass interactiveClass;

    public static string BookID
    {
        get
        {
            return _bookID;
        }
        // Every assignment also rebuilds BookAbName, so the two values never go out of step as
        // long as _bookID is not written directly.
        set
        {
            // The id is wrapped as "SCHOOL_" + id + "_0" and passed through Tools.ToLower; for
            // example, the value "Abc" becomes "SCHOOL_Abc_0" before that call.
            BookAbName = Tools.ToLower("SCHOOL_" + value + "_0");
            _bookID = value;
        }
    }

    public static string BookAbName { get; private set; }

    #region Arrangement

    /// <summary>
    /// Resets the two timers to 0. The other static state is left as it is.
    /// </summary>
    public static void DataInit()//数据初始化方法
    {

        useTime = 0;
        resiTime = 0;

    }

    /// <summary>
    /// Loads the course list, the master words, the sentences, the dialogues and the phonics, in
    /// that order. All of these read from AssetbundleManager.BookListBundle, so that bundle must be
    /// loaded first.
    /// </summary>
    public static void Init()
    {
        Debug.Log("数据初始化！");

        LoadCoursesData();

        LoadMasterWordsData();

        LoadMasterSentenceData();

        LoadMasterDialogueList();//加载对话

        LoadMasterPhonicsData();
    }

    #endregion

    #region VersionData

    /// <summary>
    /// Fills versionData from the saved JSON file when one exists; otherwise it uses the bundled
    /// Resources template and writes that template out as the new save file.
    /// </summary>
    public static void LoadVersionData()
    {
        string pathSaveDataVersion = Constants.SavePath + "/" + Constants.fileVersionData + ".json";

        // The folder is created here so that SaveVersionData can write into it in either branch.
        if (!Directory.Exists(Constants.SavePath))
        {
            Directory.CreateDirectory(Constants.SavePath);
        }

        if (File.Exists(pathSaveDataVersion))
        {
            string json = File.ReadAllText(pathSaveDataVersion);
            // A save file that fails to parse is treated as corrupt rather than fatal: it is
            // deleted, replaced from the Resources template and saved again.
            try
            {
                versionData = JsonUtility.FromJson<VersionData>(json);
            }
            catch (System.Exception e)
            {
                Debug.Log(e);
                File.Delete(pathSaveDataVersion);
                versionData = JsonUtility.FromJson<VersionData>((Resources.Load(Constants.pathDataFromResource + Constants.fileVersionData) as TextAsset).ToString());
                SaveVersionData();
            }
        }
        else
        {
            string loadFrom = Constants.pathDataFromResource + Constants.fileVersionData;
            versionData = JsonUtility.FromJson<VersionData>((Resources.Load(loadFrom) as TextAsset).ToString());
            // Saving right away means the next launch reads the file branch instead of the
            // template.
            SaveVersionData();
            Debug.Log("Load From Resource:" + loadFrom);
        }
    }
    /// <summary>
    /// Creates the save folder when it is missing, so it can run before LoadVersionData has ever
    /// been called.
    /// </summary>
    public static void SaveVersionData()
    {

        if (!Directory.Exists(Constants.SavePath))
        {
            Directory.CreateDirectory(Constants.SavePath);
        }

        string jsonStr = JsonUtility.ToJson(versionData, true);
        File.WriteAllText(Constants.SavePath + "/" + Constants.fileVersionData + ".json", jsonStr);

    }

    /// <summary>
    /// Returns the entry named pName, creating and saving an entry with an empty version string
    /// when none exists. Callers therefore always get a non-null object, and an empty version marks
    /// a name that had no entry before.
    /// </summary>
    public static VersionDataObj FindVersion(string pName)
    {
        // SingleOrDefault throws when two entries share the same name, so names in versions must
        // stay unique.
        VersionDataObj versionObj = versionData.versions.Where(obj => obj.name == pName).SingleOrDefault();
        if (versionObj == null)
        {
            versionObj = new VersionDataObj();
            versionObj.name = pName;
            versionObj.version = "";
            versionData.versions.Add(versionObj);
            SaveVersionData();
        }
        return versionObj;
    }

    #endregion

    #region server Version Data

    public static void LoadServerVersionData()
    {
        string path = Application.streamingAssetsPath + "/" + Constants.fileVersionData + ".json";
        string json = File.ReadAllText(path);
        serverVersionData = JsonUtility.FromJson<VersionData>(json);
    }

    /// <summary>
    /// Unlike FindVersion, this returns null for an unknown name and does not change
    /// serverVersionData.
    /// </summary>
    public static VersionDataObj FindServerVersion(string pName)
    {
        return serverVersionData.versions.Where(obj => obj.name == pName).SingleOrDefault();
    }

    #endregion

    #region RunData

    /// <summary>
    /// Builds a run from runData.NowTask instead of a book. It reuses the existing runData, so
    /// runData must already exist. Element scores come from the task's own study entries, not from
    /// the student's book record. It returns whether the task contained any word or sentence.
    /// </summary>
    public static bool CreatRunData()
    {
        TalnoRex.TaskData taskData = runData.NowTask;
        runData.totalTime = 0;
        runTaskData = new RunTaskData();
        runTaskData.startTime = DateTime.Now.ToFileTimeUtc();
        runTaskData.elementList = new List<ElementData>();
        runTaskData.wordElementList = new List<ElementData>();
        runTaskData.sentenceElementList = new List<ElementData>();
        // The per-run IPA list is reset here, so UpdateIpaScoreObj and GetIpaListByScore only see
        // scores from this run.
        Data.runIpaScoreObjList = new List<StudentData.IpaScoreObj>();

        // wordList and sentenceDict are replaced only when the task has that kind of content;
        // otherwise any lists left from an earlier run remain in runData.
        if (taskData.Study.Words.Count > 0)
        {
            runData.wordList = new List<string>();
            foreach (var element in taskData.Study.Words)
            {
                // The same ElementData object goes into both elementList and wordElementList, so a
                // score change made through one list shows in the other.
                ElementData data = new ElementData() { id = element.id, type = ElementType.Word, score = element.score };
                runTaskData.elementList.Add(data);
                runTaskData.wordElementList.Add(data);
            }
        }

        if (taskData.Study.Sentences.Count > 0)
        {
            runData.sentenceDict = new Dictionary<string, SentenceData.SentenceObj>();
            foreach (var element in taskData.Study.Sentences)
            {
                ElementData data = new ElementData() { id = element.id, type = ElementType.Sentence, score = element.score };
                runTaskData.elementList.Add(data);
                runTaskData.sentenceElementList.Add(data);
            }
        }
        // Each created run is also appended to runTaskDataList, which keeps growing across runs
        // and is never cleared here.
        runTaskDataList.Add(runTaskData);

        runData.singRecords = new Dictionary<string, AudioClip>();

        // True means at least one element was collected, so the caller has something to practise.
        if (runTaskData.elementList.Count > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }


    //创建课本数据
    public static bool CreateRunData()
    {

        // Builds a book run from bookWordData, which one of the LoadBookData variants must have
        // filled. It gives runData a new RunData and runTaskData a new RunTaskData, and tags the
        // run with BookID. Words, sentences and dialogues each get an ElementData, seeded with the
        // student's stored score where FindElement finds one. It returns whether anything was
        // collected.
        runData = new RunData();
        runData.totalTime = 0;
        runTaskData = new RunTaskData();

        runTaskData.version = BookID;
        runTaskData.startTime = DateTime.Now.ToFileTimeUtc();
        runTaskData.elementList = new List<ElementData>();
        runTaskData.wordElementList = new List<ElementData>();
        runTaskData.sentenceElementList = new List<ElementData>();
        Data.runIpaScoreObjList = new List<StudentData.IpaScoreObj>();
        runTaskData.dialogueElementList = new List<ElementData>();

        // bookObj has to be looked up before the loops, because FindElement reads the stored
        // scores from it.
        bookObj = student.Book(BookID);

        if (bookWordData.book.words != null && bookWordData.book.words.Count > 0)
        {
            runData.wordList = new List<string>();
            foreach (var element in bookWordData.book.words)
            {
                // Words share one ElementData between elementList and wordElementList.
                ElementData data = FindElement(element, ElementType.Word);
                runTaskData.elementList.Add(data);
                runTaskData.wordElementList.Add(data);
            }
        }

        if (bookWordData.book.sentences != null && bookWordData.book.sentences.Count > 0)
        {
            runData.sentenceDict = new Dictionary<string, SentenceData.SentenceObj>();
            foreach (var element in bookWordData.book.sentences)
            {
                // Sentences call FindElement twice, so elementList and sentenceElementList hold
                // two separate objects with equal values.
                runTaskData.elementList.Add(FindElement(element, ElementType.Sentence));

                runTaskData.sentenceElementList.Add(FindElement(element, ElementType.Sentence));

            }
        }
        // Dialogues are also resolved against masterDialogues into runData.dialogueDict.
        // Dictionary.Add throws if the same dialogue id appears twice in dialogueids, and the
        // stored value is null when FindDialogue finds no match.
        if (bookWordData.book.dialogueids != null && bookWordData.book.dialogueids.Count > 0)
        {
            Debug.Log("load dialogue");
            runData.dialogueDict = new Dictionary<string, DialogueObj>();
            foreach (var dialogue in bookWordData.book.dialogueids)
            {
                Debug.Log("dialouge id-->" + dialogue);
                runTaskData.elementList.Add(FindElement(dialogue, ElementType.Dialogue));
                runTaskData.dialogueElementList.Add(FindElement(dialogue, ElementType.Dialogue));
                runData.dialogueDict.Add(dialogue, FindDialogue(dialogue));
            }
        }
        // As in the other builders, the run is appended to runTaskDataList.
        runTaskDataList.Add(runTaskData);

        runData.singRecords = new Dictionary<string, AudioClip>();

        Debug.Log("课本数据：[单词数量]--->" + runTaskData.wordElementList.Count + ";[句子数量]--->" + runTaskData.sentenceElementList.Count + ";[对话数量]--->" + runTaskData.dialogueElementList.Count);

        if (runTaskData.elementList.Count > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Averages IPA scores over gameData.wordlist with GetIpaScoreList, sorts them from weakest to
    /// strongest, and keeps the codes whose average is below Constants.wordScoreHigh. IPAs that
    /// were never scored are absent from the averages, so they never appear in the result.
    /// </summary>
    public static List<string> GetWeakIpaList()
    {
        List<KeyValuePair<string, int>> ipaScoreList = GetIpaScoreList(gameData.wordlist).OrderBy(ipao => ipao.Value).ToList();

        List<string> ipaList = new List<string>();
        foreach (KeyValuePair<string, int> ipa in ipaScoreList)
        {
            // For example, if wordScoreHigh were 80, the averages 55, 79 and 80 would keep the
            // first two codes, in that order.
            if (ipa.Value < Constants.wordScoreHigh)
            {
                ipaList.Add(ipa.Key);
            }
        }

        return ipaList;
    }

    //创建字典学习数据
    public static bool CreateDicRunData()
    {
        // Builds a dictionary run. wordList, sentenceDict and singRecords are always created new,
        // but only words from dictionaryWordData are added, so sentenceElementList stays empty. It
        // returns whether any word was found.
        runData = new RunData();
        runData.wordList = new List<string>();
        runData.sentenceDict = new Dictionary<string, SentenceData.SentenceObj>();
        runData.singRecords = new Dictionary<string, AudioClip>();
        runTaskData = new RunTaskData();
        runTaskData.version = BookID;
        runTaskData.startTime = DateTime.Now.ToFileTimeUtc();
        Data.runIpaScoreObjList = new List<StudentData.IpaScoreObj>();

        runTaskData.elementList = new List<ElementData>();
        runTaskData.wordElementList = new List<ElementData>();
        runTaskData.sentenceElementList = new List<ElementData>();

        // FindElement looks up scores in bookObj, so the dictionary words get stored scores only
        // if bookObj holds matching word ids; otherwise they start at 0.
        if (dictionaryWordData.book.words != null && dictionaryWordData.book.words.Count > 0)
        {
            foreach (var element in dictionaryWordData.book.words)
            {
                ElementData data = FindElement(element, ElementType.Word);
                runTaskData.elementList.Add(data);
                runTaskData.wordElementList.Add(data);
            }
        }

        // The run is also appended to runTaskDataList.
        runTaskDataList.Add(runTaskData);

        if (runTaskData.elementList.Count > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Builds a review run from bookWordData, which LoadReviewData normally sets from TKData. Words
    /// and then sentences are added with scores from bookObj, and the method returns whether any
    /// element was collected.
    /// </summary>
    public static bool CreatReviewRunData()
    {
        runData = new RunData();
        runData.wordList = new List<string>();
        runData.sentenceDict = new Dictionary<string, SentenceData.SentenceObj>();
        runData.singRecords = new Dictionary<string, AudioClip>();
        runTaskData = new RunTaskData();
        runTaskData.version = BookID;
        runTaskData.startTime = DateTime.Now.ToFileTimeUtc();
        runTaskData.elementList = new List<ElementData>();
        runTaskData.wordElementList = new List<ElementData>();
        runTaskData.sentenceElementList = new List<ElementData>();
        Data.runIpaScoreObjList = new List<StudentData.IpaScoreObj>();

        // The block is entered when either list has items, and then both lists are iterated.
        if ((bookWordData.book.words != null && bookWordData.book.words.Count > 0) || (bookWordData.book.sentences != null && bookWordData.book.sentences.Count > 0))
        {
            Debug.Log("单词数量：" + bookWordData.book.words.Count);
            Debug.Log("句子数量：" + bookWordData.book.sentences.Count);
            var tBookData = bookWordData.book;
            foreach (var element in tBookData.words)
            {
                ElementData data = FindElement(element, ElementType.Word);
                runTaskData.elementList.Add(data);
                runTaskData.wordElementList.Add(data);
            }

            foreach (var element in tBookData.sentences)
            {
                ElementData data = FindElement(element, ElementType.Sentence);
                runTaskData.elementList.Add(data);
                runTaskData.sentenceElementList.Add(data);
            }
        }
        runTaskDataList.Add(runTaskData);


        if (runTaskData.elementList.Count > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    #endregion

    /// <summary>
    /// 查找问题的类型
    /// </summary>
    /// <param name="pId"></param>
    /// <returns></returns>
    public static string FindProblemTag(string pId)
    {
        // Returns the first two characters of the id; an id shorter than two characters makes
        // Substring throw.
        return pId.Substring(0, 2);
    }

    public static string FindProblemName(string pId)
    {
        // Returns everything from index 3 onward, which skips the character at index 2. For
        // example, "AB_pear" gives the tag "AB" and the name "pear".
        return pId.Substring(3);
    }

    /// <summary>
    /// Opens a book practice-time record for the logged-in account. It is stamped now, uses course
    /// "SCHOOL" and the current BookID, and starts at a use time of 0; loginData must already be
    /// loaded.
    /// </summary>
    public static void StartStudyBook()
    {
        Debug.Log("开始学习课本----------------------------------------");
        bookPracticeTime = new UpdateData.UpBookPracticeTime();
        bookPracticeTime.account = Data.loginData.data.account;
        bookPracticeTime.book = new UpdateData.UpBookPracticeTime.PracticeTime();
        bookPracticeTime.book.timestamp = Tools.GetTimeStamp(true);
        bookPracticeTime.book.courseid = "SCHOOL";
        bookPracticeTime.book.chosenbook = Data.BookID;
        bookPracticeTime.book.usetime = 0;
    }

    /// <summary>
    /// Drops both practice-time records, so a new StartStudy* call is needed before they are used
    /// again.
    /// </summary>
    public static void FinishStudy()
    {
        Debug.Log("结束学习**********************************************************");
        bookPracticeTime = null;
        dicPracticeTime = null;
    }

    /// <summary>
    /// Dictionary counterpart of StartStudyBook; BookID serves as the dictionary letter here.
    /// </summary>
    public static void StartStudyDic()
    {
        Debug.Log("开始学习字典单词++++++++++++++++++++++++++++++++++++++++++++++++++++");
        dicPracticeTime = new UpdateData.UpDicPracticeTime();
        dicPracticeTime.account = Data.loginData.data.account;
        dicPracticeTime.dictionary = new UpdateData.UpDicPracticeTime.PracticeTime();
        dicPracticeTime.dictionary.letter = Data.BookID;
        dicPracticeTime.dictionary.usetime = 0;
        dicPracticeTime.dictionary.timestamp = Tools.GetTimeStamp(true);
    }
    #region MasteryData

    /// <summary>
    /// Ensures that the per-account folder exists, then writes mastery as indented JSON to
    /// MasteryData.json in it.
    /// </summary>
    public static void SaveMasteryData()
    {
        CheckStudentDirectory();
        string jsonStr = JsonUtility.ToJson(mastery, true);
        File.WriteAllText(GetStudentDataPath() + "MasteryData.json", jsonStr);
    }

    #endregion

    /// <summary>
    /// Builds an ElementData with a default score of 0. For words and sentences it copies the
    /// stored score from bookObj when bookObj and the matching list are non-empty and an entry
    /// exists. Dialogues always keep 0. For example, a word that bookObj records as 72 comes back
    /// with score 72, and an unseen word comes back with 0.
    /// </summary>
    public static ElementData FindElement(string pId, ElementType pType)
    {
        ElementData ed = new ElementData();
        ed.id = pId;
        ed.type = pType;
        ed.score = 0;

        StudentData.ScoreObj tScoreObj = null;
        switch (pType)
        {
            case ElementType.Word:
                // A null bookObj or an empty list skips the lookup, so the element keeps its
                // default score of 0.
                if (bookObj != null)
                {
                    if (bookObj.words != null && bookObj.words.Count != 0)
                    {
                        tScoreObj = bookObj.WordScore(pId);
                    }
                }
                break;
            case ElementType.Sentence:
                if (bookObj != null)
                {
                    if (bookObj.sentences != null && bookObj.sentences.Count != 0)
                    {
                        tScoreObj = bookObj.SentenceScore(pId);
                    }
                }
                break;
            // Dialogues have no stored score in bookObj.
            case ElementType.Dialogue:
                break;
        }
        if (tScoreObj != null)
        {
            ed.score = tScoreObj.score;
        }
        return ed;
    }

    /// <summary>
    /// 按分数从低到高排序
    /// </summary>
    /// <param name="pList"></param>
    /// <returns></returns>
    public static List<ElementData> RankElementListByScore(List<ElementData> pList)
    {

        // OrderBy returns a new list and is stable, so elements with equal scores keep their input
        // order; the list the caller passed in is not reordered.
        pList = pList.OrderBy(mo => mo.score).ToList();

        return pList;
    }

    public static ExplainData LoadMsarerExplainList()
    {
        return JsonUtility.FromJson<ExplainData>(AssetbundleManager.BookListBundle.LoadAsset<TextAsset>("MsarerExplainList.json").ToString());
    }

    #region Word

    private static void LoadMasterWordsData()
    {
        string loadFromDirectory;
        string loadFromFile;
        // Constants.IsYun selects the traditional-script word list; otherwise the standard list is
        // used. Both are read from BookListBundle, not from Resources.
        if(Constants.IsYun)
        {
            loadFromFile = "MasterWordList_Trad";
            loadFromDirectory = Constants.pathDataFromResource + loadFromFile;
        }
        else
        {
            loadFromFile = "MasterWordList";
            loadFromDirectory = Constants.pathDataFromResource + loadFromFile;
        }
        masterWords = JsonUtility.FromJson<WordData>(AssetbundleManager.BookListBundle.LoadAsset<TextAsset>(loadFromFile + ".json").ToString());
    }

    public static WordData.WordObj FindMasterWord(string pWord)
    {
        // Returns null for an unknown word and throws if the master list contains the word twice.
        return masterWords.wordlist.Where(obj => obj.word == pWord).SingleOrDefault();
    }

    /// <summary>
    /// Same lookup rule as FindMasterWord, applied to masterDialogues, which LoadMasterDialogueList
    /// must have loaded.
    /// </summary>
    public static DialogueObj FindDialogue(string id)
    {
        return masterDialogues.dialoguelist.Where(obj => obj.id == id).SingleOrDefault();
    }

    public static string GetIPADescription(string pIpaCode)
    {
        // The code must exist in ipalist: a missing code yields null from SingleOrDefault, and
        // reading its description then throws.
        return masterWords.ipalist.Where(obj => obj.ipacode == pIpaCode).SingleOrDefault().description;
    }

    #endregion

    #region sentence

    /// <summary>
    /// Parses the paragraph list from the bundle on every call; the result is returned, not stored.
    /// </summary>
    public static ParagraphData LoadMasterParagraphData()
    {
        string loadFromFile = "MasterParagraphList";
        string loadFromDirectory = Constants.pathDataFromResource + loadFromFile;

        return JsonUtility.FromJson<ParagraphData>(AssetbundleManager.BookListBundle.LoadAsset<TextAsset>(loadFromFile + ".json").ToString());
    }

    private static void LoadMasterSentenceData()
    {
        string loadFromFile = "MasterSentenceList";
        string loadFromDirectory = Constants.pathDataFromResource + loadFromFile;

        masterSentences = JsonUtility.FromJson<SentenceData>(AssetbundleManager.BookListBundle.LoadAsset<TextAsset>(loadFromFile + ".json").ToString());

    }

    #endregion

    #region Phonics.json

    //语音
    private static void LoadMasterPhonicsData()
    {
        // A failed parse leaves phonicsData null, and that case is only logged here, so readers of
        // phonicsData have to handle null.
        string loadFromFile = "MasterPhonicsDataList";
        phonicsData = JsonUtility.FromJson<PhonicsData>(AssetbundleManager.BookListBundle.LoadAsset<TextAsset>(loadFromFile + ".json").ToString());
        if (phonicsData == null)
        {
            Debug.Log("<color=red>------------------phonicsData is null----------------</color>");
        }
        else
            Debug.Log("phonicsData.alldata.count: " + phonicsData.AllData.Count);


    }
    #endregion
    #region Dialogue.json
    public static DialogueData LoadMasterDialogueList()
    {
        // The dialogue list is cached: once it is loaded, later calls return the same object
        // without reading the bundle again.
        if (masterDialogues != null)
        {
            return masterDialogues;
        }
        string loadFromFile = "MasterDialogueList";

        masterDialogues = JsonUtility.FromJson<DialogueData>(AssetbundleManager.BookListBundle.LoadAsset<TextAsset>(loadFromFile + ".json").text);

        return masterDialogues;
    }
    #endregion 

    #region ProblemList.json

    /// <summary>
    /// Parses the problem list on every call and returns it without storing it.
    /// </summary>
    public static ProblemData LoadMasterProblemList()
    {
        return JsonUtility.FromJson<ProblemData>(AssetbundleManager.BookListBundle.LoadAsset<TextAsset>("MasterProblemList.json").text);
    }

    #endregion

    #region CourseData

    /// <summary>
    /// Parses CourseData.json into courseData and logs the raw text first.
    /// </summary>
    private static void LoadCoursesData()
    {
        string loadFromFile = "CourseData";
        string cjson = AssetbundleManager.BookListBundle.LoadAsset<TextAsset>(loadFromFile + ".json").ToString();
        Debug.Log("---------courseData: " + cjson);
        courseData = JsonUtility.FromJson<CourseData>(cjson);
    }

    /// <summary>
    /// Selects the course entry and the student's book record for pCourseId. Both can end up null:
    /// courseStruct when the id is missing, and courseObj when student is not loaded or has no such
    /// course.
    /// </summary>
    public static void LoadCourse(string pCourseId)
    {

        // SingleOrDefault throws if two courses share the same id.
        courseStruct = courseData.courses.Where(obj => obj.courseid == pCourseId).SingleOrDefault();

        courseObj = GetCourseObj(pCourseId);

    }

    /// <summary>
    /// Same rule as GetIPADescription: an unknown version id ends in a null dereference, so the id
    /// must be present in versionnames.
    /// </summary>
    public static string GetVersionName(string pVersionId)
    {
        return courseData.versionnames.Where(obj => obj.version == pVersionId).SingleOrDefault().name;
    }

    /// <summary>
    /// 加载课本数据
    /// </summary>
    /// <param name="pCourseId"></param>
    /// <param name="pVersion"></param>
    /// <param name="pGrade"></param>
    /// <returns></returns>
    public static void LoadBookDataFromBundle(string pCourseId, string pVersion, int pGrade)
    {
        // The bundle name is course_version_grade in lower case; for example, "SCHOOL", "V1" and 3
        // give "school_v1_3".
        string tFileName = pCourseId + "_" + pVersion + "_" + pGrade.ToString();
        tFileName = tFileName.ToLower();

        // This call only asks BundleManager to load the bundle; bookWordData is filled later by
        // LoadBookDataFromBundlePart2.
        BundleManager.Get.LoadBookBundle(tFileName);
    }

    public static void LoadBookDataFromBundlePart2(string pCourseId, string pVersion, int pGrade)
    {
        // Unlike LoadBookDataFromBundle, this name keeps its original case when it is passed to
        // BundleData.GetBookJson.
        string tFileName = pCourseId + "_" + pVersion + "_" + pGrade.ToString();

        TextAsset tAsset = BundleData.GetBookJson(tFileName);

        bookWordData = JsonUtility.FromJson<BookWordData>(tAsset.ToString());
        // The bundle name of the loaded book is recorded in BundleData.bookBundleName.
        BundleData.bookBundleName = tFileName;
        Debug.Log("Bundle Complete:" + BundleData.bookBundleName);
    }

    /// <summary>
    /// Reads the book JSON named course_version_grade from BookListBundle into bookWordData. The
    /// path built from pathWordDataFromResource is only logged.
    /// </summary>
    public static void LoadBookData(string pCourseId, string pVersion, int pGrade)
    {
        string tFileName = pCourseId + "_" + pVersion + "_" + pGrade.ToString();
        string loadFromFile = Constants.pathWordDataFromResource + tFileName;
        TextAsset tAsset = AssetbundleManager.BookListBundle.LoadAsset<TextAsset>(tFileName + ".json");

        Debug.Log(loadFromFile);

        // A missing asset leaves tAsset null, and ToString then throws; GetBookData is the variant
        // that returns null instead.
        bookWordData = JsonUtility.FromJson<BookWordData>((tAsset).ToString());

    }

    /// <summary>
    /// Same as the overload above, but the asset name is the book id itself.
    /// </summary>
    public static void LoadBookData(string bookID)
    {
        string tFileName = bookID;
        string loadFromFile = Constants.pathWordDataFromResource + tFileName;
        bookWordData = JsonUtility.FromJson<BookWordData>(AssetbundleManager.BookListBundle.LoadAsset<TextAsset>(tFileName + ".json").ToString());
    }

    //从教学任务中加载课本
    public static void LoadBookData(TaskData data)
    {
        //判断是否为字典，如果是字典字典单词
        if (BookTool.IsDict(data.GetBook()))
        {
            // For a dictionary book, the task's words are also copied into dictionaryWordData so
            // that CreateDicRunData can read them.
            dictionaryWordData = new BookWordData();
            dictionaryWordData.book = new BookWordData.UnitWordStruct();
            dictionaryWordData.book.words = new List<string>();
            foreach (var element in data.Study.Words)
            {
                dictionaryWordData.book.words.Add(element.id);
            }
        }
        // bookWordData is always rebuilt with all four lists non-null. Paragraph ids stay empty,
        // because the task's words, sentences and dialogues are the only sources copied in.
        bookWordData = new BookWordData();
        bookWordData.book = new BookWordData.UnitWordStruct();
        bookWordData.book.words = new List<string>();
        bookWordData.book.sentences = new List<string>();
        bookWordData.book.dialogueids = new List<string>();
        bookWordData.book.paragraphids = new List<string>();
        foreach (var element in data.Study.Words)
        {
            bookWordData.book.words.Add(element.id);
        }

        foreach (var element in data.Study.Sentences)
        {
            bookWordData.book.sentences.Add(element.id);
        }

        foreach (var element in data.Study.Dialogues)
        {
            bookWordData.book.dialogueids.Add(element.id);
        }
        Debug.Log("创建课本数据：[单词数量]--->" + bookWordData.book.words.Count + ";[句子数量]--->" + bookWordData.book.sentences.Count + ";[对话数量]--->" + bookWordData.book.dialogueids.Count);


    }

    //加载复习课课本
    public static void LoadReviewData()
    {
        // Takes the review book that TKData already holds; CreatReviewRunData reads it afterwards.
        bookWordData = TKData.Instance.ReviewBookData;
    }

    public static BookWordData GetBookData(string bookID)
    {
        BookWordData tBookWordData = new BookWordData();

        string tFileName = bookID;
        string loadFromFile = Constants.pathWordDataFromResource + tFileName;
        TextAsset tAsset = AssetbundleManager.BookListBundle.LoadAsset<TextAsset>(tFileName + ".json");
        // Returns null when the bundle has no asset with that name; otherwise it returns a parsed
        // copy without touching bookWordData.
        if (tAsset == null)
        {
            return null;
        }
        else
        {
            return JsonUtility.FromJson<BookWordData>(tAsset.ToString());
        }
    }

    #endregion

    #region student data

    //处理学生数据
    private static List<StudentData.ScoreObj> CreateIPAScoreList()
    {
        // Produces one ScoreObj for every key in Constants.ipaChart, in chart order. The score
        // comes from sessionData when that IPA has a recorded item; otherwise it stays at the
        // ScoreObj default.
        List<StudentData.ScoreObj> ipaList = new List<StudentData.ScoreObj>();
        foreach (KeyValuePair<string, string> ipaPair in Constants.ipaChart)
        {
            StudentData.ScoreObj scoreObj = new StudentData.ScoreObj();
            scoreObj.id = ipaPair.Key;
            if (sessionData != null)
            {
                SessionData.ItemData itemData = sessionData.ipas.ipas.Find(i => i.id == ipaPair.Key);
                if (itemData != null)
                {
                    // The cast truncates the session score toward zero; for example, 87.9 becomes
                    // 87.
                    scoreObj.score = (int)itemData.score;
                }
            }

            ipaList.Add(scoreObj);
        }

        return ipaList;

    }

    public static void SaveStudentData()
    {
    }

    /// <summary>
    /// Per-account folder under Constants.pathSaveData ending in a slash; it needs loginData to be
    /// loaded, and callers append file names directly to it.
    /// </summary>
    public static string GetStudentDataPath()
    {
        return Constants.pathSaveData + "/" + loginData.data.account + "/";
    }

    public static void RefreshCourseObj()
    {
        // Reloads courseObj from the current student data, keeping the same course id; courseObj
        // must be non-null on entry.
        courseObj = GetCourseObj(courseObj.courseid);
    }

    #endregion

    #region 学生数据
    /// <summary>
    /// loginData is assigned before WebData.SetPortrait runs, so the portrait code can read the
    /// newly parsed login.
    /// </summary>
    public static void LoadLoginData(string pDataStr)
    {
        loginData = JsonUtility.FromJson<LoginData>(pDataStr);
        WebData.SetPortrait();
    }

    //加载学生数据
    public static void LoadStudentData(string tJsonData)
    {
        Debug.Log("加载学生数据");
        // Replaces the whole student object with the parsed JSON; references taken earlier, such
        // as bookObj and courseObj, keep pointing at the old data until they are looked up again.
        student = JsonUtility.FromJson<StudentData>(tJsonData);
        Debug.Log("加载完成");

    }

    private static StudentData.BookObj GetCourseObj(string pCourseId)
    {
        if (student == null)
        {
            Debug.Log("[student is null]");
            return null;
        }
        // FirstOrDefault is used here, so a duplicate course id returns the first match instead of
        // throwing.
        return student.book.Where(obj => obj.courseid == pCourseId).FirstOrDefault();
    }

    public static void StartNewWordGameData(int pUnitIndex)
    {

        // Starts fresh game data for the given unit. It takes classtime from courseStruct, so
        // LoadCourse must run first, and sets sectiontime equal to classtime. The word list starts
        // empty, and gameData is saved at once.
        gameData = new GameData();
        gameData.unitindex = pUnitIndex;
        gameData.classtime = courseStruct.classtime;
        gameData.sectiontime = gameData.classtime;
        gameData.attempts = 0;
        gameData.wordlist = new List<WordBankData.WordBankObj>();
        List<string> tList = new List<string>();
        //添加单词数据到随机列表
        foreach (var item in bookWordData.book.words)
        {
            tList.Add(item);
        }
        //排序
        tList.Sort();

        SaveGameData();
    }

    public static void SaveGameData()
    {
        // SaveGameData creates the account folder itself, so it can run before any other save.
        if (!Directory.Exists(GetStudentDataPath()))
        {
            Directory.CreateDirectory(GetStudentDataPath());
        }

        GetWeakIpaList();

        string jsonStr = JsonUtility.ToJson(gameData, true);
        File.WriteAllText(GetStudentDataPath() + "GameData.json", jsonStr);
    }

    public static void DeleteAllData()
    {
        // Deletes only the student data file for this account; other files in the folder, such as
        // the word bank, game bank and sessions, stay on disk.
        string path = GetStudentDataPath() + Constants.fileStudentData + ".json";
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }

    //Ipa
    private static void CheckStudentDirectory()
    {
        // Shared folder check used before writes that need the account folder.
        if (!Directory.Exists(GetStudentDataPath()))
        {
            Directory.CreateDirectory(GetStudentDataPath());
        }
    }

    public static void CalculateAverageIpaScores()
    {
    }

    /// <summary>
    /// Averages each IPA's scores across the word list. Sums and counts are kept per key of
    /// Constants.ipaChart, and only IPAs seen at least once are returned, as (code, integer
    /// average) pairs in dictionary order.
    /// </summary>
    private static List<KeyValuePair<string, int>> GetIpaScoreList(List<WordBankData.WordBankObj> pList)
    {
        //创建Dictionary
        Dictionary<string, int[]> tDic = new Dictionary<string, int[]>();
        foreach (KeyValuePair<string, string> ipaPair in Constants.ipaChart)
        {

            // Slot 0 holds the score sum, and slot 1 holds the number of scores added.
            int[] tNum = new int[2];
            tDic.Add(ipaPair.Key, tNum);
        }

        foreach (WordBankData.WordBankObj wbo in pList)
        {
            foreach (WordBankData.WordBankObj.CharaObj co in wbo.ipaList)
            {
                // A chara that is not a key of ipaChart makes the indexer throw; that score is
                // skipped and the chara is logged, so it never counts toward any average.
                try
                {
                    tDic[co.chara][0] = tDic[co.chara][0] + co.score;
                    tDic[co.chara][1] = tDic[co.chara][1] + 1; //次数

                }
                catch (Exception)
                {
                    Debug.Log(co.chara);
                }

            }
        }

        //计算平均分数
        List<KeyValuePair<string, int>> tList = new List<KeyValuePair<string, int>>();
        foreach (var item in tDic)
        {
            // Keys with a count of 0 are left out, which also avoids dividing by zero.
            if (item.Value[1] > 0)
            {
                // The decimal quotient is truncated by the cast; for example, scores 70 and 85
                // give 155 / 2 = 77.5, which is stored as 77.
                decimal num = decimal.Divide(item.Value[0], item.Value[1]);
                KeyValuePair<string, int> ipaPair = new KeyValuePair<string, int>(item.Key, (int)num);
                tList.Add(ipaPair);
            }
        }

        return tList;
    }

    /// <summary>
    /// Loads the student's word bank from the account folder or, when no file exists, from the
    /// Resources template, stamping the account and saving it. The PlayerPrefs flag IsOne decides
    /// whether an existing save file is trusted.
    /// </summary>
    public static void LoadStudentWordBankData()
    {
        string loadFromDirectory = GetStudentDataPath() + Constants.fileStudentWordBankData + ".json";
        if (!Directory.Exists(GetStudentDataPath()))
        {
            Directory.CreateDirectory(GetStudentDataPath());
        }
        // The flag starts at 0 the first time this runs on the device.
        if (!PlayerPrefs.HasKey("IsOne"))
        {
            PlayerPrefs.SetInt("IsOne", 0);
        }
        int num = PlayerPrefs.GetInt("IsOne");

        if (File.Exists(loadFromDirectory))//读取存档文件
        {
            // While the flag is 0, an existing save file is discarded and rebuilt from the
            // template. The flag is then set to 1, so this reset happens once per device and not
            // once per account.
            if (num == 0)
            {
                File.Delete(loadFromDirectory);                             
                studentWordBank = JsonUtility.FromJson<WordBankData>((Resources.Load(Constants.pathDataFromResource + Constants.fileStudentWordBankData) as TextAsset).ToString());
                studentWordBank.account = Data.loginData.data.account;              
                SaveStudentWordBankData();             
                PlayerPrefs.SetInt("IsOne", 1);
            }
            else
            {
                string json = File.ReadAllText(loadFromDirectory);
                studentWordBank = JsonUtility.FromJson<WordBankData>(json);
            }
        }
        else//创建文件
        {
            // With no save file, the template is used and saved, and the flag is set to 1, so
            // later loads read the file.
            string loadFrom = Constants.pathDataFromResource + Constants.fileStudentWordBankData;
            studentWordBank = JsonUtility.FromJson<WordBankData>((Resources.Load(loadFrom) as TextAsset).ToString());
            studentWordBank.account = Data.loginData.data.account;
            SaveStudentWordBankData();
            PlayerPrefs.SetInt("IsOne", 1);
            Debug.Log("Load From Resource:" + loadFrom);
        }

    }

    /// <summary>
    /// Same file-or-template scheme as the word bank, without the PlayerPrefs flag; the template is
    /// saved on first use.
    /// </summary>
    public static void LoadGameBankData()
    {
        string loadFromDirectory = GetStudentDataPath() + Constants.fileGameBankData + ".json";
        if (!Directory.Exists(GetStudentDataPath()))
        {
            Directory.CreateDirectory(GetStudentDataPath());
        }
        if (File.Exists(loadFromDirectory))
        {
            string json = File.ReadAllText(loadFromDirectory);
            gameBankData = JsonUtility.FromJson<GameData.GameBankData>(json);
        }
        else
        {
            string loadFrom = Constants.pathDataFromResource + Constants.fileGameBankData;
            gameBankData = JsonUtility.FromJson<GameData.GameBankData>((Resources.Load(loadFrom) as TextAsset).ToString());
            SaveGameBankData();
            Debug.Log("Load From Resource:" + loadFrom);
        }
    }
    /// <summary>
    /// This does not create the folder; LoadStudentWordBankData creates it before it first calls
    /// this method.
    /// </summary>
    public static void SaveStudentWordBankData()
    {
        string jsonStr = JsonUtility.ToJson(studentWordBank, true);
        File.WriteAllText(GetStudentDataPath() + Constants.fileStudentWordBankData + ".json", jsonStr);
    }

    /// <summary>
    /// Like SaveStudentWordBankData, this relies on LoadGameBankData having created the account
    /// folder.
    /// </summary>
    public static void SaveGameBankData()
    {
        string jsonStr = JsonUtility.ToJson(gameBankData, true);
        File.WriteAllText(GetStudentDataPath() + Constants.fileGameBankData + ".json", jsonStr);
    }


    /// <summary>
    /// Returns the student's entry for a word. A missing word gets a new unlearned entry with a
    /// score of 0 and an empty IPA list, which is added to the bank and saved to disk right away.
    /// SingleOrDefault throws if the bank holds the word twice.
    /// </summary>
    public static WordBankData.WordBankObj FindStudentWord(string pWord)
    {
        WordBankData.WordBankObj wordBankObj = studentWordBank.wordbank.Where(obj => obj.word == pWord).SingleOrDefault();
        if (wordBankObj == null)
        {
            wordBankObj = new WordBankData.WordBankObj();
            wordBankObj.word = pWord;
            wordBankObj.isLearned = false;
            wordBankObj.saidtimes = 0;
            wordBankObj.score = 0;
            wordBankObj.ipaList = new List<WordBankData.WordBankObj.CharaObj>();

            studentWordBank.wordbank.Add(wordBankObj);
            SaveStudentWordBankData();
        }

        return wordBankObj;

    }
    #endregion


    #region session

    /// <summary>
    /// 创建session
    /// </summary>
    public static void InitSessionData()
    {
        // Starts a new session for the logged-in account. The word, paragraph, dialogue and game
        // lists always start empty, while ipas and units are carried over from the history
        // returned by WebData.GetData when it has any.
        sessionData = new SessionData();
        // The timestamp is parsed to a long and converted back, so a non-numeric value throws
        // here. begintime later names the session file.
        long stamp = long.Parse(Tools.GetTimeStamp(true));

        sessionData.account = Data.loginData.data.account;
        sessionData.begintime = stamp.ToString();

        sessionData.words = new SessionData.WordsData();

        sessionData.words.words = new List<SessionData.ItemData>();

        sessionData.paragraphs = new SessionData.ParagraphsData();
        sessionData.paragraphs.paragraphs = new List<SessionData.ItemData>();
        sessionData.dialogues = new SessionData.DialoguesData();
        sessionData.dialogues.dialogues = new List<SessionData.ItemData>();

        sessionData.ipas = new SessionData.IpasData();
        sessionData.units = new SessionData.UnitsData();


        //获得历史数据
        sessionBankData = WebData.GetData<SessionBankData>();

        // Without any history, every IPA in ipaChart is seeded with a score of 0 and units starts
        // empty.
        if (sessionBankData == null)
        {
            //音标数据
            sessionData.ipas.ipas = new List<SessionData.ItemData>();
            foreach (KeyValuePair<string, string> ipaPair in Constants.ipaChart)
            {
                sessionData.ipas.ipas.Add(new SessionData.ItemData() { id = ipaPair.Key, score = 0 });
                Debug.Log("[ipa key]" + ipaPair.Key);
            }
            sessionData.units.units = new List<SessionData.UnitData>();

        }
        else
        {
            if (sessionBankData.data != null)
            {
                if (sessionBankData.data.ipas.Count != 0)
                {
                    // The history's own list objects are reused, not copied, so later changes to
                    // sessionData.ipas also change sessionBankData.data.ipas.
                    sessionData.ipas.ipas = sessionBankData.data.ipas;

                }
                else
                {
                    sessionData.ipas.ipas = new List<SessionData.ItemData>();
                }

                if (sessionBankData.data.units.Count != 0)
                {
                    sessionData.units.units = sessionBankData.data.units;

                }
                else
                {
                    sessionData.units.units = new List<SessionData.UnitData>();
                }
            }
            else
            {
                sessionData.ipas.ipas = new List<SessionData.ItemData>();
                sessionData.units.units = new List<SessionData.UnitData>();
            }
        }

        // Games are never carried over from history.
        sessionData.games = new SessionData.GamesData();
        sessionData.games.games = new List<SessionData.GameData>();

        string jsonStr = JsonUtility.ToJson(sessionData, true);
        Debug.Log("[初始化session:]" + jsonStr);

    }

    public static void SaveSessionData()
    {
        // endtime is refreshed on every save, so the last save of a session holds the final end
        // time.
        long stamp = long.Parse(Tools.GetTimeStamp(true));
        sessionData.endtime = stamp.ToString();

        if (!Directory.Exists(GetStudentSessionDataPath()))
        {
            Directory.CreateDirectory(GetStudentSessionDataPath());
        }

        // The file name is begintime.json in the account's Session folder, so each session gets
        // its own file and saving again overwrites that same file.
        string jsonStr = JsonUtility.ToJson(sessionData, true);
        //保存本次session
        File.WriteAllText(GetStudentSessionDataPath() + sessionData.begintime + ".json", jsonStr);
    }

    /// <summary>
    /// Records one spoken word in the session: its item takes the word bank's latest score and its
    /// times count grows by one. Each IPA of the word is then merged the same way into
    /// sessionData.ipas.
    /// </summary>
    public static void AddWordToSessionData(WordBankData.WordBankObj wordBankObj)
    {
        SessionData.ItemData wordData = sessionData.words.words.Find(item => item.id == wordBankObj.word);
        if (wordData != null)
        {
            // The session keeps the most recent score, not the best one.
            wordData.score = wordBankObj.score;
            wordData.times++;
        }
        else
        {
            sessionData.words.words.Add(new SessionData.ItemData() { id = wordBankObj.word, score = wordBankObj.score, times = 1 });
        }

        foreach (var item in wordBankObj.ipaList)
        {
            Debug.Log("[add ipa]" + item.chara);
            // IPAs are matched by chara; a chara that has no session item yet gets a new one.
            SessionData.ItemData ipaItem = sessionData.ipas.ipas.Find(ips => ips.id == item.chara);
            if (ipaItem == null)
            {
                SessionData.ItemData newIpaItemData = new SessionData.ItemData();
                newIpaItemData.id = item.chara;
                newIpaItemData.score = item.score;
                // The new item's times is incremented from its default value instead of being
                // assigned, unlike the word items, which are created with times = 1.
                newIpaItemData.times++;

                sessionData.ipas.ipas.Add(newIpaItemData);
            }
            else
            {
                ipaItem.score = item.score;
                ipaItem.times++;

            }

        }

    }

    /// <summary>
    /// Merges a dialogue or paragraph result into the matching session list: an existing id gets
    /// the latest score and one more in times, and a new id is added with times = 1. Any other game
    /// type neither matches nor adds anything.
    /// </summary>
    public static void AddDSToSeesionData(SessionData.ItemData itemData, SessionData.GameType gameType)
    {
        SessionData.ItemData findItemData = null;
        switch (gameType)
        {
            case SessionData.GameType.DIALOGUE:
                findItemData = sessionData.dialogues.dialogues.Find(item => item.id == itemData.id);
                break;
            case SessionData.GameType.PARAGRAPH:
                findItemData = sessionData.paragraphs.paragraphs.Find(item => item.id == itemData.id);
                break;
        }

        // findItemData is non-null only for DIALOGUE or PARAGRAPH, because the first switch
        // handles no other types.
        if (findItemData != null)
        {
            findItemData.score = itemData.score;
            findItemData.times++;
        }
        else
        {
            switch (gameType)
            {
                case SessionData.GameType.DIALOGUE:
                    sessionData.dialogues.dialogues.Add(new SessionData.ItemData() { id = itemData.id, score = itemData.score, times = 1 });
                    break;
                case SessionData.GameType.PARAGRAPH:
                    sessionData.paragraphs.paragraphs.Add(new SessionData.ItemData() { id = itemData.id, score = itemData.score, times = 1 });
                    break;
            }
        }
    }

    /// <summary>
    /// Adds a game result to a unit in the session. highscore keeps the best value seen, and
    /// recordScoreList keeps at most the ten latest scores.
    /// </summary>
    public static void AddGameScoreToSessionData(string unitID, SessionData.UnitData.RecordGame recordGame)
    {
        SessionData.UnitData findUditData = sessionData.units.units.Find(ud => ud.unitid == unitID);
        SessionData.UnitData.RecordGame findRecordGame = null;
        Debug.Log("[add gamescore]" + unitID + "  [gameid]" + recordGame.gameid);

        if (findUditData != null)
        {
            findRecordGame = findUditData.recordGame.Find(rg => rg.gameid == recordGame.gameid);

            if (findRecordGame != null)
            {
                // Keeps the larger of the stored and incoming highscore; for example, 80 stored
                // and 65 incoming stays at 80, while 65 is still appended to the history.
                findRecordGame.highscore = findRecordGame.highscore > recordGame.highscore ? findRecordGame.highscore : recordGame.highscore;
                findRecordGame.recordScoreList.Add(recordGame.highscore);
                // When the eleventh score arrives, the oldest one at the front is dropped, which
                // keeps ten entries.
                if (findRecordGame.recordScoreList.Count > 10)
                {
                    findRecordGame.recordScoreList.Remove(findRecordGame.recordScoreList.First());
                }
            }
            else
            {
                // The incoming object itself is stored, with its recordScoreList replaced, so the
                // caller's recordGame becomes part of sessionData.
                recordGame.recordScoreList = new List<float>() { recordGame.highscore };
                findUditData.recordGame.Add(recordGame);
            }

        }
        else
        {
            // For a new unit, a fresh RecordGame is created with copied fields, so the caller's
            // object is not stored in this branch.
            sessionData.units.units.Add(new SessionData.UnitData()
            {
                unitid = unitID,
                recordGame = new List<SessionData.UnitData.RecordGame>()
                {
                    new SessionData.UnitData.RecordGame()
                    {
                        gameid = recordGame.gameid,
                        highscore = recordGame.highscore,
                        recordScoreList = new List<float>() { recordGame.highscore }
                    }
                }
            });

        }
    }

    /// <summary>
    /// Same as AddGameScoreToSessionData, with one difference: highscore is overwritten with the
    /// latest score instead of keeping the maximum.
    /// </summary>
    public static void AddScoreToSessionData(string unitID, SessionData.UnitData.RecordGame scoreGame)
    {
        SessionData.UnitData findUditData = sessionData.units.units.Find(ud => ud.unitid == unitID);
        SessionData.UnitData.RecordGame findRecordGame = null;
        Debug.Log("[add gamescore]" + unitID + "  [gameid]" + scoreGame.gameid);

        if (findUditData != null)
        {
            findRecordGame = findUditData.recordGame.Find(rg => rg.gameid == scoreGame.gameid);

            if (findRecordGame != null)
            {
                // For example, 80 stored and 65 incoming becomes 65 here, while the ten-entry
                // history still gets 65 appended.
                findRecordGame.highscore = scoreGame.highscore;
                findRecordGame.recordScoreList.Add(scoreGame.highscore);
                if (findRecordGame.recordScoreList.Count > 10)
                {
                    findRecordGame.recordScoreList.Remove(findRecordGame.recordScoreList.First());
                }
            }
            else
            {
                scoreGame.recordScoreList = new List<float>() { scoreGame.highscore };
                findUditData.recordGame.Add(scoreGame);
            }

        }
        else
        {
            sessionData.units.units.Add(new SessionData.UnitData()
            {
                unitid = unitID,
                recordGame = new List<SessionData.UnitData.RecordGame>()
                {
                    new SessionData.UnitData.RecordGame()
                    {
                        gameid = scoreGame.gameid,
                        highscore = scoreGame.highscore,
                        recordScoreList = new List<float>() { scoreGame.highscore }
                    }
                }
            });

        }
    }

    public static SessionData.UnitData GetUnitDataBySessionData(string id)
    {
        // Returns null when no unit has that id.
        SessionData.UnitData unitData = sessionData.units.units.Find(ud => ud.unitid == id);
        return unitData;
    }

    /// <summary>
    /// Returns null when either the unit or the game within it is missing.
    /// </summary>
    public static SessionData.UnitData.RecordGame GetRecordGame(string unitID, string gameID)
    {
        SessionData.UnitData.RecordGame findRecordGame = null;
        SessionData.UnitData findUditData = GetUnitDataBySessionData(unitID);
        if (findUditData != null)
        {
            findRecordGame = findUditData.recordGame.Find(rg => rg.gameid == gameID);
        }


        return findRecordGame;
    }

    /// <summary>
    /// session 发送后调用清空数据
    /// </summary>
    public static void ClearSessionData()
    {
        // After this, any session method needs InitSessionData again, because each one
        // dereferences sessionData.
        sessionData = null;
        sessionBankData = null;
    }

    /// <summary>
    /// 将单词库中音标平均分添加到session.ipa中
    /// </summary>
    public static void AddIpaScoreToSessionData()
    {

        // Takes the per-IPA averages from the student's word bank, writes each one into the
        // student's IPA score and then mirrors it into sessionData.ipas. It needs the word bank,
        // the student and the session to be loaded.
        List<KeyValuePair<string, int>> tList = GetIpaScoreList(studentWordBank.wordbank);

        foreach (KeyValuePair<string, int> ipaPire in tList)
        {
            StudentData.IpaScoreObj tIpaScoreObj = student.IpaScore(ipaPire.Key);
            tIpaScoreObj.score = ipaPire.Value;
            // The session item is matched by the student record's code, and a missing one is added
            // with the same score.
            SessionData.ItemData findIpaItemData = sessionData.ipas.ipas.Find(i => i.id == tIpaScoreObj.code);
            if (findIpaItemData != null)
            {
                findIpaItemData.score = tIpaScoreObj.score;
            }
            else
            {

                sessionData.ipas.ipas.Add(new SessionData.ItemData()
                {
                    id = tIpaScoreObj.code,
                    score = tIpaScoreObj.score
                });

            }
        }

    }

    public static float GetGameTime()
    {
        float time = 0;
        // Sums the time of every recorded game; an empty list gives 0.
        if (sessionData.games.games.Count != 0)
        {
            foreach (SessionData.GameData gameData in sessionData.games.games)
            {
                time += gameData.time;
            }
        }

        return time;
    }

    /// <summary>
    /// 获取本次用户的音标分数
    /// </summary>
    /// <returns></returns>
    public static float GetIPAScores()
    {

        // A plain total of every stored IPA score, not an average; it gives the same result as
        // GetIpaScore.
        float scores = 0;
        foreach (StudentData.IpaScoreObj item in student.ipaScores)
        {
            scores += item.score;
        }

        return scores;

    }

    //获取session保存的本地路径
    private static string GetStudentSessionDataPath()
    {
        // Sessions are stored in a Session subfolder of the account folder, so they do not mix
        // with the other data files.
        return Constants.pathSaveData + "/" + Data.loginData.data.account + "/Session/";
    }

    #endregion

    /// <summary>
    /// Returns the student's stored score for id in the current study mode and creates the
    /// container the mode needs when it is missing. In Book mode contType 0 means word and any
    /// other value means sentence; Dictionary mode always uses words; other modes return null.
    /// </summary>
    public static StudentData.ScoreObj GetScoreObj(string id, int contType = 0)
    {
        StudentData.ScoreObj tScoreObj = null;

        // Director.inType decides whether scores are kept under the book or under the dictionary
        // letter, both keyed by BookID.
        switch (Director.inType)
        {
            case Director.InType.Book:
                if (student.book.Count == 0)
                {
                    // A missing book record is created with course "SCHOOL" and empty word and
                    // sentence lists, so the Book(BookID) calls below find a record.
                    student.book.Add(new StudentData.BookObj() { courseid = "SCHOOL", chosenbook = Data.BookID, words = new List<StudentData.ScoreObj>(), sentences = new List<StudentData.ScoreObj>() });
                }
                else
                {
                    if (student.Book(BookID) == null)
                    {
                        student.book.Add(new StudentData.BookObj() { courseid = "SCHOOL", chosenbook = Data.BookID, words = new List<StudentData.ScoreObj>(), sentences = new List<StudentData.ScoreObj>() });
                    }
                }
                // The result is null when the id has no score yet; UpdateStudentData then creates
                // one.
                if (contType == 0)
                {
                    tScoreObj = student.Book(BookID).WordScore(id);
                }
                else
                {
                    tScoreObj = student.Book(BookID).SentenceScore(id);
                }

                break;
            case Director.InType.Dictionary:
                if (student.dictionary.Count == 0)
                {
                    // Dictionary records are keyed by BookID used as the letter.
                    student.dictionary.Add(new StudentData.DictionaryObj() { letter = BookID, words = new List<StudentData.ScoreObj>() });
                }
                else
                {
                    if (student.Dictionary(BookID) == null)
                    {
                        student.dictionary.Add(new StudentData.DictionaryObj() { letter = BookID, words = new List<StudentData.ScoreObj>() });
                    }
                }
                tScoreObj = student.Dictionary(BookID).WordScore(id);
                break;
            default:
                break;
        }

        return tScoreObj;
    }

    /// <summary>
    /// 更新音标评分
    /// </summary>
    /// <param name="charaObjs"></param>
    public static void UpdateIpaScoreObj(List<WordBankData.WordBankObj.CharaObj> charaObjs)
    {
        // Stores the latest score of each chara in two places: in the student's IPA scores, which
        // persist, and in runIpaScoreObjList, which the Create*RunData methods reset for each run.
        // Existing codes are overwritten, not averaged.
        Debug.Log("更新ipa列表");
        foreach (var item in charaObjs)
        {
            StudentData.IpaScoreObj tScoreObj = null;
            // An empty list and a missing code both result in appending a new entry.
            if (student.ipaScores.Count == 0)
            {
                student.ipaScores.Add(new StudentData.IpaScoreObj() { code = item.chara, score = item.score });
            }
            else
            {
                tScoreObj = student.IpaScore(item.chara);
                if (tScoreObj == null)
                {
                    student.ipaScores.Add(new StudentData.IpaScoreObj() { code = item.chara, score = item.score });
                }
                else
                {
                    tScoreObj.score = item.score;
                }
            }

            // The run list is updated the same way, and GetIpaListByScore reads it.
            StudentData.IpaScoreObj tisObj = runIpaScoreObjList.Find(ipa => ipa.code == item.chara);
            if (tisObj != null)
            {
                tisObj.score = item.score;
            }
            else
            {
                runIpaScoreObjList.Add(new StudentData.IpaScoreObj() { code = item.chara, score = item.score });
            }
        }
    }

    /// <summary>
    /// 获取更新用户ipa分数对象
    /// </summary>
    /// <returns></returns>
    public static UpdateData.UpIpaScore GetUpIpaScore()
    {
        // Builds an upload snapshot of every IPA score of the student, with the account and
        // student._starCount; the snapshot holds new IpaScore objects, not the student's own.
        UpdateData.UpIpaScore upDataIPA = new UpdateData.UpIpaScore();

        upDataIPA.account = loginData.data.account;
        upDataIPA.starCount = student._starCount;
        upDataIPA.ipaScores = new List<UpdateData.UpIpaScore.IpaScore>();

        foreach (StudentData.IpaScoreObj item in student.ipaScores)
        {
            upDataIPA.ipaScores.Add(new UpdateData.UpIpaScore.IpaScore() { code = item.code, score = item.score });
        }

        return upDataIPA;

    }

    /// <summary>
    /// 获得音标评分
    /// </summary>
    /// <returns></returns>
    public static float GetIpaScore()
    {
        // Total of all IPA scores; an empty list returns 0.
        float ipascore = 0;
        foreach (StudentData.IpaScoreObj item in student.ipaScores)
        {
            ipascore += item.score;
        }
        return ipascore;
    }

    /// <summary>
    /// Records one result in the student data and returns the stored ScoreObj. A new entry starts
    /// with saidtime 1; an existing one has its saidtime increased and its score replaced by the
    /// latest. Low scores also queue the id for AIChatDataMgr.
    /// </summary>
    public static StudentData.ScoreObj UpdateStudentData(string id, float score, int contType = 0)//对应wordsscore和sentencescore
    {
        // Outside the Init state, the result is also forwarded to TKData, as a word when contType
        // is 0 and as a sentence otherwise.
        if (TKData.State != TKState.Init)
        {
            TKData.Instance.SetRunData(contType == 0 ? StudyData.StudyState.word : StudyData.StudyState.sentence, id, score);
        }

        StudentData.ScoreObj tScoreObj = GetScoreObj(id, contType);

        // GetScoreObj has already created the book or dictionary container, so Book(BookID) and
        // Dictionary(BookID) below are non-null in those modes.
        if (tScoreObj == null)
        {
            tScoreObj = new StudentData.ScoreObj() { id = id, saidtime = 1, score = score };
            switch (Director.inType)
            {
                case Director.InType.Book:
                    if (contType == 0)
                    {
                        Data.student.Book(BookID).words.Add(tScoreObj);
                    }
                    else
                    {
                        Data.student.Book(BookID).sentences.Add(tScoreObj);
                    }
                    break;
                case Director.InType.Dictionary:
                    Data.student.Dictionary(BookID).words.Add(tScoreObj);
                    // This threshold applies only to new dictionary words; the word check below
                    // applies to every mode.
                    if (score <= 80)
                    {
                        FenraRa.AIChatDataMgr.words.Add(id);
                    }
                    break;
                default:
                    break;
            }
        }
        else
        {
            // saidtime counts every attempt, while score keeps only the latest one.
            tScoreObj.saidtime++;
            tScoreObj.score = score;
        }

        // Words at or below 60 and sentences at or below 80 are queued; for example, a new
        // dictionary word scoring 50 passes both the 80 check above and the 60 check here.
        if (contType == 0)
        {
            if (score <= 60)
            {
                FenraRa.AIChatDataMgr.words.Add(id);
            }
        }
        else
        {
            if (score <= 80)
            {
                FenraRa.AIChatDataMgr.sentenceID.Add(id);
            }
        }

        return tScoreObj;
    }

    /// <summary>
    /// 获取更新用户课本数据对象
    /// </summary>
    /// <returns></returns>
    public static UpdateData.UpBookWordOrSentenceData GetUpBookData(string id, float score, int contType = 0)
    {
        // Calling this also updates the student data through UpdateStudentData, so it should run
        // once per attempt; the upload then carries the stored id, score and saidtime.
        StudentData.ScoreObj tScoreObj = UpdateStudentData(id, score, contType);


        UpdateData.UpBookWordOrSentenceData upBook = new UpdateData.UpBookWordOrSentenceData();

        upBook.account = loginData.data.account;
        upBook.book = new UpdateData.UpBookWordOrSentenceData.Book();
        upBook.book.courseid = "SCHOOL";
        upBook.book.chosenbook = Data.BookID;
        upBook.book.type = contType;
        upBook.book.id = tScoreObj.id;
        upBook.book.score = tScoreObj.score;
        upBook.book.saidtime = tScoreObj.saidtime;

        return upBook;
    }

    public static UpdateData.UpDicWordData GetUpDicData(string id, float score)
    {
        // Dictionary uploads always go through contType 0, the word path.
        StudentData.ScoreObj tScoreObj = UpdateStudentData(id, score, 0);


        UpdateData.UpDicWordData upDic = new UpdateData.UpDicWordData();

        upDic.account = loginData.data.account;
        upDic.dictionary = new UpdateData.UpDicWordData.Dictionary();
        upDic.dictionary.letter = Data.BookID;
        upDic.dictionary.id = tScoreObj.id;
        upDic.dictionary.score = tScoreObj.score;
        upDic.dictionary.saidtime = tScoreObj.saidtime;

        return upDic;
    }

    //更新练习时间
    public static UpdateData.UpBookPracticeTime GetUpBookTimeData()
    {
        UpdateData.UpBookPracticeTime upBookTime = new UpdateData.UpBookPracticeTime();

        upBookTime.account = loginData.data.account;
        upBookTime.book = new UpdateData.UpBookPracticeTime.PracticeTime();
        upBookTime.book.courseid = "SCHOOL";
        upBookTime.book.chosenbook = Data.BookID;
        // The use time comes from runData.totalTime, which the Create*RunData methods reset to 0;
        // no timestamp is set on this object, unlike StartStudyBook.
        upBookTime.book.usetime = runData.totalTime;

        return upBookTime;
    }

    /// <summary>
    /// Dictionary counterpart of GetUpBookTimeData, with BookID used as the letter.
    /// </summary>
    public static UpdateData.UpDicPracticeTime GetUpDicTimeData()
    {
        UpdateData.UpDicPracticeTime upDicTime = new UpdateData.UpDicPracticeTime();

        upDicTime.account = loginData.data.account;
        upDicTime.dictionary = new UpdateData.UpDicPracticeTime.PracticeTime();
        upDicTime.dictionary.letter = Data.BookID;
        upDicTime.dictionary.usetime = runData.totalTime;

        return upDicTime;
    }

    /// <summary>
    /// Picks up to four distinct codes from this run's IPA list, lowest scores first, and skips any
    /// code scored exactly 100. For example, a:40, b:100, c:60, d:70 and e:75 give a, c, d and e.
    /// </summary>
    public static List<string> GetIpaListByScore()
    {
        List<string> returnList = new List<string>();
        // Sorting happens in place, so runIpaScoreObjList itself stays in ascending score order
        // afterwards.
        runIpaScoreObjList.Sort((ipa1, ipa2) => ipa1.score.CompareTo(ipa2.score));
        // Each pass adds the first code that is not yet chosen and not 100, so the result has
        // fewer than four codes when fewer qualify.
        for (int i = 0; i < 4; i++)
        {
            foreach (StudentData.IpaScoreObj item in runIpaScoreObjList)
            {
                if (item.score != 100)
                {
                    if (returnList.Contains(item.code))
                    {
                        continue;
                    }

                    returnList.Add(item.code);
                    break;
                }

            }
        }

        return returnList;
    }

    public static Sprite GetHeadPortrait(string na)//头像
    {
        // Resources.Load returns null when no sprite with that name exists under HeadPortrait.
        return Resources.Load<Sprite>("HeadPortrait/" + na);
    }

    #region interactive class

    /// <summary>
    /// Starts a new class whose id is bookid_unitid, stamped now, and opens a matching TKSendData
    /// for the class mode with the same ids under the keys bookID, unitID and courseID.
    /// </summary>
    public static void CreateInteractiveClass(string bookid, string unitid)
    {
        interactiveClass = new InteractiveClassData.InteractiveClass();
        interactiveClass.bookID = bookid;
        interactiveClass.unitID = unitid;
        interactiveClass.classID = bookid + "_" + unitid;
        interactiveClass.beginTime = Tools.GetTimeStamp(true);

        // The send data is replaced, not merged, so any values from a previous class are dropped.
        TKData_Sent.Get.ClassData = new TKSendData(Director.InType.Class);

        TKData_Sent.Get.ClassData.Setdata("bookID", bookid);
        TKData_Sent.Get.ClassData.Setdata("unitID", unitid);
        TKData_Sent.Get.ClassData.Setdata("courseID", bookid + "_" + unitid);
        TKData_Sent.Get.ClassData.Setdata("startTime", Tools.GetTimeStamp(true));
    }

    /// <summary>
    /// Resumes a class from a saved record: its ids and progress fields such as stars, schedule and
    /// the end flag are copied, but beginTime is set to now.
    /// </summary>
    public static void CreateInteractiveClass(InteractiveClassData.InteractiveClass data)
    {
        interactiveClass = new InteractiveClassData.InteractiveClass();
        interactiveClass.bookID = data.bookID;
        interactiveClass.unitID = data.unitID;
        interactiveClass.classID = data.classID;
        interactiveClass.beginTime = Tools.GetTimeStamp(true);
        interactiveClass.starCount = data.starCount;
        interactiveClass.starMax = data.starMax;
        interactiveClass.isEnd = data.isEnd;
        interactiveClass.schedule = data.schedule;
        interactiveClass.schedulePer = data.schedulePer;

        TKData_Sent.Get.ClassData = new TKSendData(Director.InType.Class);

        TKData_Sent.Get.ClassData.Setdata("bookID", data.bookID);
        TKData_Sent.Get.ClassData.Setdata("unitID", data.unitID);
        TKData_Sent.Get.ClassData.Setdata("courseID", data.classID);
        TKData_Sent.Get.ClassData.Setdata("starCount", data.starCount.ToString());
        // isEnd is sent as "1" or "0", and the numbers are sent as their ToString text.
        TKData_Sent.Get.ClassData.Setdata("isEnd", data.isEnd ? "1" : "0");
        TKData_Sent.Get.ClassData.Setdata("startTime", Tools.GetTimeStamp(true));

        TKData_Sent.Get.ClassData.Setdata("schedule", data.schedule);
        TKData_Sent.Get.ClassData.Setdata("schedulePer", data.schedulePer.ToString());

    }

    /// <summary>
    /// Writes the end time, stars and progress into the current class, saves it, and then clears
    /// interactiveClass, so a CreateInteractiveClass call is needed before the next finish.
    /// </summary>
    public static void FinishInteractiveClass(string endTime, int starCount, bool isEnd = true, string schedule = "", float schedulePer = 1.0f)
    {
        interactiveClass.endTime = endTime;
        interactiveClass.starCount = starCount;
        interactiveClass.isEnd = isEnd;
        interactiveClass.schedule = schedule;
        interactiveClass.schedulePer = schedulePer;
        SaveInteractiveClass(interactiveClass);
        interactiveClass = null;
    }

    public static void SaveInteractiveClass(InteractiveClassData.InteractiveClass interactive)
    {
        // A copy of the class record is stored only in the branch that first creates
        // interactiveClassData; because it is a new object, clearing interactiveClass afterwards
        // leaves the stored copy intact.
        if (interactiveClassData == null)
        {
            interactiveClassData = new InteractiveClassData();
            interactiveClassData.interactiveClasses = new List<InteractiveClassData.InteractiveClass>();
            interactiveClassData.interactiveClasses.Add(new InteractiveClassData.InteractiveClass()
            {
                classID = interactive.classID,
                bookID = interactive.bookID,
                unitID = interactive.unitID,
                beginTime = interactive.beginTime,
                endTime = interactive.endTime,
                starCount = interactive.starCount,
                isEnd = interactive.isEnd,
                schedule = interactive.schedule,
                schedulePer = interactive.schedulePer
            });
        }

    }



    #endregion
    /// <summary>
    /// Every Create*RunData call appends its run here.
    /// </summary>
    public static List<RunTaskData> runTaskDataList = new List<RunTaskData>();
    /// <summary>
    /// The per-run IPA scores. The Create*RunData methods reset this list, UpdateIpaScoreObj fills
    /// it and GetIpaListByScore sorts and reads it.
    /// </summary>
    public static List<StudentData.IpaScoreObj> runIpaScoreObjList = new List<StudentData.IpaScoreObj>();
    //当前课程的下标
    public static int currentUnit = -1;
}
