/*
 * Holds one user's learning state in a single shared object: server settings, cached word,
 * dialogue and essay scores, task objects, learning plans, review material, today's task list and
 * the scores of the current session. After login, SetCardData stores the phone data and
 * SetUserData copies the profile and builds GameBox. SetSetting then parses the settings, and its
 * GameInit reads GameBox, so SetUserData has to run first. Server calls go through
 * WebTools.NowSenData (or WWW for settings), and their callbacks merge responses into the
 * dictionaries here. Session scores collected by SetRunData are later copied into tasks, review
 * items and upload payloads, so RunDataInit must run before any of them.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using new_Engine;

namespace TalnoRex
{
    #region 记录自身属性的类    
    public class TKData
    {
        /// <summary>
        /// The one shared object. DataInit replaces it, so code that keeps its own reference to
        /// Instance keeps the old, discarded object.
        /// </summary>
        private static TKData _instance = new TKData();
        public static TKData Instance { get { return _instance; } }
        /// <summary>
        /// Cache keyed by word text. Sentence ids go through the same lookups in
        /// GetTaskStudyWordsData and UpdateTaskScore, so sentences are stored here too.
        /// </summary>
        private Dictionary<string, wordData> _AllWordsData = new Dictionary<string, wordData>();
        private Dictionary<string, diaData> _AllDiaData = new Dictionary<string, diaData>();
        private Dictionary<string, essayData> _AllEssayData = new Dictionary<string, essayData>();
        /// <summary>
        /// Tasks are keyed by "book_level_unit" tags, and learning plans are keyed by "book_level".
        /// </summary>
        private Dictionary<string, TaskData> _AllTaskData = new Dictionary<string, TaskData>();
        private Dictionary<string, LearnData> _AllLearnPlan = new Dictionary<string, LearnData>();

        /// <summary>
        /// These statics live outside the instance, so DataInit resets State itself, while
        /// IsPhonics keeps its value across DataInit.
        /// </summary>
        public static TKState State = TKState.Init;
        public static bool IsPhonics = false;
        public bool HasReview = true;
        public bool HasReviewShow = true;
        public bool HasTodayShow = true;

        private TKData()
        {
        }

        /// <summary>
        /// Resets login and global state, then swaps in an empty TKData. Every cache, setting and
        /// session score held by the old instance is dropped.
        /// </summary>
        public static void DataInit()
        {
            State = TKState.Init;
            LoginManager.IsLogin = false;
            Data.DataInit();
            GlobalControl.Get.Logout();
            _instance = new TKData();
        }

        #region 用户信息
        /// <summary>
        /// The task being studied. UpdataInit, FeedNowTaskData and paragraph scoring in SetRunData
        /// all read it.
        /// </summary>
        public TaskData NowData;
        public string EndTime;
        public bool HasCard = false;
        #endregion

        #region 电话卡数据
        public PhoneData UserData;
        public bool HasFirst = false;
        public string FirstName;
        /// <summary>
        /// Copies fields from UserData, which SetCardData fills, and then builds GameBox. This has
        /// to happen before SetSetting, whose GameInit walks GameBox.
        /// </summary>
        public void SetUserData()
        {
            Debug.Log("---设置属性---");
            this.account = UserData.account;
            this.userName = UserData.username;
            this.phoneNumber = UserData.phone;
            this.headIcon = WebData.UserPortrait;
            GameBoxInit();
        }

        /// <summary>
        /// HasCard is only ever raised here, never cleared; a fresh instance starts it false. The
        /// settings manager may be absent, so its update is skipped when Get is null.
        /// </summary>
        public void SetCardData(PhoneData data)
        {
            UserData = data;
            TKCardManager.Instance.SetData(data.card);
            if (UserData.card != null && UserData.card.Count > 0)
            {
                HasCard = true;
            }
			TkSettingManager.Get?.SetCardNumber();
        }
        #endregion

        #region 设置数据Data
        /// <summary>
        /// Settings from the last successful SetSetting. Most setting properties below dereference
        /// it, so they need that call to have succeeded first.
        /// </summary>
        private SettingDataItem SetData;
        private Dictionary<string, List<string>> GameBox;
        private Dictionary<string, bool> GameSelect;
        public string account;
        public string userName;
        public Texture2D headIcon;
        public string phoneNumber;
        public string NowBook;
        public string NowLevel;
        public string LevelName;
        public int FreeBar = 0;
        public Dictionary<string, bool> GetGameData { get { return GameSelect; } }
        public List<TaskData> UnitData;
        public ReviewData ReviewAllData;
        private List<ReviewWordData> up_grade;
        private Dictionary<string, ReviewWordData> ReviewData;
        public BookWordData ReviewBookData;
        private string Review_Start;
        public bool HasSeverToday;
        public bool HasLocalToday;
        public TodayData Today;
        private Dictionary<TaskData, TodayDataItem> toDay_Task;
        public List<TaskData> Today_AllTask;
        public bool HasTask = false;
        /// <summary>
        /// Parses the response with JsonUtility and applies it only when code is 200. Otherwise it
        /// returns false and keeps any earlier settings. GameInit must come before SetGameData,
        /// because SetGameData reads GameSelect. HasFirst is true only when first_study is exactly
        /// "1", while FirstName keeps the raw value.
        /// </summary>
        public bool SetSetting(string json)
        {
            bool state = false;
            SettingData data = JsonUtility.FromJson<SettingData>(json);
            if (data != null && data.code == 200)
            {
                state = true;
                SetData = data.data;
                HasFirst = SetData.first_study == "1";
                FirstName = SetData.first_study;
                GameInit();
                GlobalControl.Get.BeginEye();
                SetBgMusic();
                SetGameData();
                TkSettingManager.Get?.SetCardNumber();
            }
            return state;
        }

        /// <summary>
        /// Maps every game name to the list of its group, as read from Director. The groups are
        /// read in the order word, sentence, TKA word, TKA sentence, and a name found in several
        /// groups keeps the first one.
        /// </summary>
        private void GameBoxInit()
        {
            GameBox = new Dictionary<string, List<string>>();
            foreach (var item in Director.WordGames)
            {
                if (GameBox.ContainsKey(item) == false)
                {
                    GameBox.Add(item, Director.WordGames);
                }
            }
            foreach (var item in Director.SentenceGames)
            {
                if (GameBox.ContainsKey(item) == false)
                {
                    GameBox.Add(item, Director.SentenceGames);
                }
            }
            foreach (var item in Director.TKAWordGames)
            {
                if (GameBox.ContainsKey(item) == false)
                {
                    GameBox.Add(item, Director.TKAWordGames);
                }
            }
            foreach (var item in Director.TKASentenceGames)
            {
                if (GameBox.ContainsKey(item) == false)
                {
                    GameBox.Add(item, Director.TKASentenceGames);
                }
            }
        }

        /// <summary>
        /// Every game starts enabled. Server entries then overwrite only games already known to
        /// GameBox, so unknown names in game_select are ignored.
        /// </summary>
        private void GameInit()
        {
            GameSelect = new Dictionary<string, bool>();

            foreach (var item in GameBox)
            {
                GameSelect.Add(item.Key, true);
            }
            if (SetData.game_select != null)
            {
                foreach (var item in SetData.game_select)
                {
                    if (GameSelect.ContainsKey(item.game))
                    {
                        GameSelect[item.game] = item.select;
                    }
                }
            }
        }

        /// <summary>
        /// Only the exact value "0" stops the music; any other value, including empty, starts it.
        /// </summary>
        public void SetBgMusic()
        {
            if (SetData.background_music == "0")
            {
                GlobalControl.Get.BgStop();
            }
            else
            {
                GlobalControl.Get.BgStart();
            }
        }

        /// <summary>
        /// Merges the given selections for known games only, then applies them to the group lists.
        /// It then rebuilds game_select from the whole GameSelect, so a later save sends every
        /// game, not just the changed ones.
        /// </summary>
        public void SetGameData(Dictionary<string, bool> data)
        {
            foreach (var item in data)
            {
                if (GameSelect.ContainsKey(item.Key))
                {
                    GameSelect[item.Key] = item.Value;
                }
            }
            SetGameData();
            SetData.game_select = new List<TKGameItem>();
            foreach (var item in GameSelect)
            {
                SetData.game_select.Add(new TKGameItem(item.Key, item.Value));
            }

        }

        /// <summary>
        /// For each game, keeps its name in the list mapped under that name when enabled and takes
        /// it out when disabled. Adding is guarded by Contains, so repeated calls never duplicate a
        /// name.
        /// </summary>
        private void SetGameData()
        {
            foreach (var item in GameSelect)
            {
                if (item.Value)
                {
                    if (GameBox[item.Key].Contains(item.Key) == false)
                    {
                        GameBox[item.Key].Add(item.Key);
                    }
                }
                else
                {
                    if (GameBox[item.Key].Contains(item.Key))
                    {
                        GameBox[item.Key].Remove(item.Key);
                    }
                }
            }
        }
        /// <summary>
        /// Coroutine that posts the account and the settings as LitJson text. The level is taken
        /// from LevelName, not from SetData.level. The callback runs only when the request reports
        /// no error.
        /// </summary>
        public IEnumerator SaveSetData(Action action = null)
        {//上传数据
            SettingDataItem data = new SettingDataItem();
            data.level = GetLevelName();
            data.day_goals = SetData.day_goals;
            data.eye_tips = SetData.eye_tips;
            data.voice_level = SetData.voice_level;
            data.study_part = SetData.study_part;
            data.game_select = SetData.game_select;
            data.background_music = SetData.background_music;
            data.custom_task = SetData.custom_task;

            WWWForm form = new WWWForm();
            form.AddField("account", account);
            form.AddField("setting", JsonMapper.ToJson(data));
            WWW www = new WWW(Constants.GetSetting, form);
            yield return www;
            if (www.error != null) Debug.LogError(www.error);
            else
            {
                Debug.Log(www.text);
                action?.Invoke();
            }
        }
        /// <summary>
        /// custom_task has the form "&lt;flag&gt;_&lt;count&gt;", and an empty value defaults to
        /// "1_3". The flag is on when the first character is '1'. The setter swaps only that
        /// character, so "1_3" becomes "0_3", and then rebuilds today's local tasks.
        /// </summary>
        public bool HasSelfTask
        {
            get
            {
                if (string.IsNullOrEmpty(SetData.custom_task))
                {
                    SetData.custom_task = "1_3";
                }
                return SetData.custom_task[0] == '1';
            }
            set
            {
                if (value)
                {
                    SetData.custom_task = "1" + SetData.custom_task.Substring(1);
                }
                else
                {
                    SetData.custom_task = "0" + SetData.custom_task.Substring(1);
                }
                MainManager.Get.ReLocalToday();
            }
        }

        /// <summary>
        /// The getter defaults only a null value and parses the text after the first '_', so "1_3"
        /// yields 3. The getter assumes a single-character flag followed by '_'.
        /// </summary>
        public int SelfTaskNumber
        {
            get
            {
                if (SetData.custom_task == null)
                {
                    SetData.custom_task = "1_3";
                }
                return int.Parse(SetData.custom_task.Split('_')[1] + "");
            }
            set
            {
                // Keeps the first two characters, flag and separator, and appends the new count,
                // so "1_3" with 5 becomes "1_5". It then refreshes the label, rebuilds today's
                // tasks and saves the settings.
                SetData.custom_task = SetData.custom_task.Substring(0, 2) + value;
                TkSettingManager.Get.SetTodayNum(value + "个单元");
                MainManager.Get.ReLocalToday();
                MainManager.Get.SaveSetData();
            }
        }

        /// <summary>
        /// eye_tips is stored as an integer and exposed multiplied by 60. The setter divides by 60
        /// with truncation, so 150 stores 2, and it restarts BeginEye only when the stored value
        /// actually changes.
        /// </summary>
        public float EyeTip
        {
            get
            {
                return SetData.eye_tips * 60;
            }
            set
            {
                if ((int)value / 60 != SetData.eye_tips)
                {
                    SetData.eye_tips = (int)value / 60;
                    GlobalControl.Get.BeginEye();
                }
            }
        }
        /// <summary>
        /// study_part is a two-character flag string: the first character drives HasPrepare and the
        /// second drives HasExer. Each setter rebuilds the string from the other character, so
        /// study_part must already hold at least two characters.
        /// </summary>
        public bool HasPrepare
        {
            get { return SetData.study_part[0] == '1'; }
            set
            {
                if (value)
                {
                    SetData.study_part = "1" + SetData.study_part[1];
                }
                else
                {
                    SetData.study_part = "0" + SetData.study_part[1];
                }
            }
        }
        public bool HasExer
        {
            get { return SetData.study_part[1] == '1'; }
            set
            {
                if (value)
                {
                    SetData.study_part = SetData.study_part[0] + "1";
                }
                else
                {
                    SetData.study_part = SetData.study_part[0] + "0";
                }
            }
        }

        /// <summary>
        /// An empty value is treated as on and written back as "1". The setter also starts or stops
        /// the music right away.
        /// </summary>
        public bool HasMusic
        {
            get
            {
                if (string.IsNullOrEmpty(SetData.background_music))
                {
                    SetData.background_music = "1";
                }
                return SetData.background_music == "1";
            }
            set
            {
                if (value)
                {
                    SetData.background_music = "1";
                    GlobalControl.Get.BgStart();
                }
                else
                {
                    SetData.background_music = "0";
                    GlobalControl.Get.BgStop();
                }
            }
        }

        /// <summary>
        /// Expects "book_level"; parts after the second are dropped, so "A_B_C" gives LevelName
        /// "A_B". A null or empty name clears only LevelName and leaves NowBook, NowLevel and
        /// HasTask unchanged.
        /// </summary>
        public void SetLevelName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                LevelName = null;
            }
            else
            {
                string[] names = name.Split('_');
                NowBook = names[0];
                NowLevel = names[1];

                LevelName = NowBook + "_" + NowLevel;
                TkSettingManager.Get.SetLevelName(NowBook + " " + NowLevel);
                SetData.level = GetLevelName();
                HasTask = true;
            }

        }

        public string GetLevelName()
        {
            return LevelName;
        }
        #endregion

        #region 获取单词和句子和对话信息
        /// <summary>
        /// Posts the requested word list, dialogue JSON and essay list. Each returned word,
        /// dialogue or essay replaces any cached entry with the same key. An empty response is
        /// logged as an error, and the callback still runs in every case.
        /// </summary>
        public void LoadAllData(string words = "", string dias = "[]", string essays = "", Action action = null)
        {
            string url = Constants.GetWordsData;
            Dictionary<string, string> fom = new Dictionary<string, string>();
            fom.Add("account", account);
            fom.Add("word_list", words);
            fom.Add("dia_list", dias);
            fom.Add("essay_list", essays);

            WebTools.NowSenData(url, fom, (str) =>
            {
                if (str != "")
                {
                    GetWordsData data = JsonUtility.FromJson<GetWordsData>(str);
                    if (data.data.word != null)
                    {
                        foreach (var item in data.data.word)
                        {
                            if (_AllWordsData.ContainsKey(item.word))
                            {
                                _AllWordsData[item.word] = item;
                            }
                            else
                            {
                                _AllWordsData.Add(item.word, item);
                            }
                        }
                    }
                    if (data.data.dia != null)
                    {
                        foreach (var item in data.data.dia)
                        {
                            if (_AllDiaData.ContainsKey(item.id))
                            {
                                _AllDiaData[item.id] = item;
                            }
                            else
                            {
                                _AllDiaData.Add(item.id, item);
                            }
                        }
                    }
                    if (data.data.essay != null)
                    {
                        foreach (var item in data.data.essay)
                        {
                            if (_AllEssayData.ContainsKey(item.id))
                            {
                                _AllEssayData[item.id] = item;
                            }
                            else
                            {
                                _AllEssayData.Add(item.id, item);
                            }
                        }
                    }
                }
                else
                {
                    Debug.LogError("网络错误");
                }
                action?.Invoke();
            });
        }

        /// <summary>
        /// Joins the ids with '_', so ["cat","dog"] gives "cat_dog". An empty list throws at
        /// strs[0]; the only caller passes a list with at least one id.
        /// </summary>
        private string DisStrData(List<string> strs, Action action = null)
        {
            StringBuilder s = new StringBuilder(strs[0]);
            for (int i = 1; i < strs.Count; i++)
            {
                s.Append("_" + strs[i]);
            }
            return s.ToString();
        }

        /// <summary>
        /// Writes the cached score through score only when the id is cached; otherwise score is
        /// left as it was. The return value tells which case happened.
        /// </summary>
        private bool GetWordScore(string id, ref float score)
        {
            if (this._AllWordsData.ContainsKey(id))
            {
                score = this._AllWordsData[id].total_score;
            }
            return _AllWordsData.ContainsKey(id);
        }
        private bool GetEssayScore(string id, ref float score)
        {
            if (this._AllEssayData.ContainsKey(id))
            {
                score = _AllEssayData[id].total_score;
            }
            return _AllEssayData.ContainsKey(id);
        }
        public void SetWordsScore(string word, int score)
        {
            if (_AllWordsData.ContainsKey(word))
            {
                _AllWordsData[word].total_score = score;
            }
            else
            {
                _AllWordsData.Add(word, new wordData() { word = word, total_score = score });
            }
        }
        /// <summary>
        /// For a known dialogue only total_score is copied. An unknown one is stored as the passed
        /// object itself.
        /// </summary>
        public void SetDiaScore(diaData data)
        {
            if (_AllDiaData.ContainsKey(data.id))
            {
                _AllDiaData[data.id].total_score = data.total_score;
            }
            else
            {
                _AllDiaData.Add(data.id, data);
            }
        }

        /// <summary>
        /// The float score is truncated to int, so 87.9 is stored as 87.
        /// </summary>
        public void SetEssayScore(StudyItem data)
        {
            if (_AllEssayData.ContainsKey(data.id))
            {
                _AllEssayData[data.id].total_score = (int)data.score;
            }
            else
            {
                _AllEssayData.Add(data.id, new essayData() { id = data.id, total_score = (int)data.score });
            }
        }
        /// <summary>
        /// Fills cached scores into the task's words, sentences and essay through ref. It collects
        /// every id that is not cached yet and requests them in a single LoadAllData call. The task
        /// is returned without waiting; loaded scores are written into the same StudyItem objects
        /// later, by the callback. A task without Study data is returned unchanged.
        /// </summary>
        public TaskData GetTaskStudyWordsData(TaskData data)
        {
            if (data.Study == null)
            {
                Debug.Log("么有学习数据的任务数据！");
                return data;
            }
            Dictionary<string, StudyItem> words = new Dictionary<string, StudyItem>();
            foreach (var item in data.Study.Words)
            {
                // Words and sentences share one pending dictionary, so an id appearing twice is
                // requested only once.
                if (!GetWordScore(item.id, ref item.score) && !words.ContainsKey(item.id))
                {
                    words.Add(item.id, item);
                }
            }
            foreach (var item in data.Study.Sentences)
            {
                if (!GetWordScore(item.id, ref item.score) && !words.ContainsKey(item.id))
                {
                    words.Add(item.id, item);
                }
            }
            string strs = "", pStr = "", dStr = "[]";
            StudyItem pdata = null;
            if (!GetEssayScore(data.Study.Pdata.id, ref data.Study.Pdata.score))
            {
                pStr = data.Study.Pdata.id;
                pdata = data.Study.Pdata;
            }
            // Dialogues only need to be requested; their scores are not written back into the task
            // here. When none is missing, dStr stays "[]", which the check below treats as nothing
            // to load.
            List<diaData> dias = data.Study.Dialogues.Where(obj => !_AllDiaData.ContainsKey(obj.id)).ToList();
            if (dias.Count > 0)
            {
                dStr = JsonMapper.ToJson(dias);
            }
            if (words.Count > 0)
            {
                List<string> wordList = new List<string>();
                wordList.AddRange(words.Keys);
                strs = DisStrData(wordList);
            }

            // The request is sent only when at least one word, the essay or a dialogue is missing
            // from the caches.
            if (!string.IsNullOrEmpty(strs) || !string.IsNullOrEmpty(pStr) || !dStr.Equals("[]"))
            {
                LoadAllData(strs, dStr, pStr, () =>
                {
                    // Items the server did not return are cached with score 0, so later calls stop
                    // requesting them. The essay is cached with whatever score it already carries.
                    if (words.Count > 0)
                    {
                        foreach (var item in words)
                        {
                            if (!GetWordScore(item.Key, ref item.Value.score))
                            {
                                SetWordsScore(item.Key, 0);
                            }
                        }
                    }
                    if (pdata != null)
                    {
                        if (!GetEssayScore(pdata.id, ref pdata.score))
                        {
                            SetEssayScore(pdata);
                        }
                    }

                });
            }
            return data;
        }

        public void SetWordsScore(List<StudyItem> datas)
        {
            foreach (var item in datas)
            {
                SetWordsScore(item.id, (int)item.score);
            }
        }
        public void SetDiasScore(List<diaData> datas)
        {
            foreach (var item in datas)
            {
                SetDiaScore(item);
            }
        }

        /// <summary>
        /// Copies the task's current item scores into the caches, so later GetTaskStudyWordsData
        /// calls see them without a request.
        /// </summary>
        public void UpdateTaskScore(TaskData data)
        {
            List<StudyItem> words = new List<StudyItem>();
            words.AddRange(data.Study.Words);
            words.AddRange(data.Study.Sentences);
            SetWordsScore(words);
            SetDiasScore(data.Study.Dialogues);
            SetEssayScore(data.Study.Pdata);
        }

        /// <summary>
        /// Dictionary.Add throws if the tag is already cached, so these helpers are only reached
        /// through GetTask, which checks first.
        /// </summary>
        private TaskData CreatTask(string book, string level, string unit)
        {
            TaskData data = new TaskData(book, level, unit);
            _AllTaskData.Add(data.Tag, data);
            return data;
        }
        private TaskData CreatHeadTask(string book, string level, string unit)
        {
            TaskData data = new TaskData(book, level, unit, true);
            _AllTaskData.Add(data.Tag, data);
            return data;
        }
        /// <summary>
        /// Splits the tag into book, level and unit and creates the task on the first request. The
        /// lookup afterwards relies on the new task's Tag equalling the requested key. The head
        /// flag matters only on creation; later calls return the cached task as it is.
        /// </summary>
        public TaskData GetTask(string Tag, bool ishead = false)
        {
            if (!_AllTaskData.ContainsKey(Tag))
            {
                string[] rsp = Tag.Split('_');
                if (ishead)
                {
                    CreatHeadTask(rsp[0], rsp[1], rsp[2]);
                }
                else
                {
                    CreatTask(rsp[0], rsp[1], rsp[2]);
                }
            }
            return _AllTaskData[Tag];
        }
        public TaskData GetTask(string level, string unit, bool ishead = false)
        {
            return GetTask(this.NowBook + "_" + level + "_" + unit, ishead);
        }
        /// <summary>
        /// Returns one cached or new task for each unit of the level, in the order BookTool lists
        /// the units.
        /// </summary>
        public List<TaskData> GetTasks(string book, string level)
        {
            LevelData data = BookTool.GetLevelData(book, level);
            List<TaskData> result = new List<TaskData>();
            foreach (var item in data.Units)
            {
                result.Add(GetTask(book + "_" + level + "_" + item.name));
            }
            return result;
        }

        /// <summary>
        /// An empty response or a code other than 200 installs an empty plan through InitPlan. A
        /// valid one replaces any cached plan for "book_level".
        /// </summary>
        private void LoadBookPlan(string book, string level, Action action = null)
        {
            string url = Constants.GetStudyPlan;
            Dictionary<string, string> form = new Dictionary<string, string>();
            form.Add("account", account);
            form.Add("book", book);
            form.Add("level", level);
            WebTools.NowSenData(url, form, (str) =>
            {
                Debug.Log("读取" + level + "级别的记录" + str);
                if (str == "")
                {
                    InitPlan(book + "_" + level);
                    return;
                }
                JsonData json = JsonMapper.ToObject(str);
                if (json["code"].ToString() != "200")
                {
                    Debug.LogError("数据错误！");
                    InitPlan(book + "_" + level);
                    return;
                }
                LearnData list = JsonUtility.FromJson<LearnData>(json["data"].ToJson());
                string key = book + "_" + level;
                if (_AllLearnPlan.ContainsKey(key) == false)
                {
                    _AllLearnPlan.Add(key, list);
                }
                else
                {
                    _AllLearnPlan[key] = list;
                }
            });
        }

        private void InitPlan(string key)
        {
            if (_AllLearnPlan.ContainsKey(key) == false)
            {
                LearnData learn = new LearnData();
                learn.had_learn = new List<LearnPlan>();
                _AllLearnPlan.Add(key, learn);
            }
        }

        /// <summary>
        /// On a miss, the indexer after LoadBookPlan succeeds only if NowSenData has already run
        /// its callback, which stores a plan or an empty one. The key needs at least book and level
        /// separated by '_'.
        /// </summary>
        public LearnData GetPlan(string key)
        {
            if (_AllLearnPlan.ContainsKey(key))
            {
                return _AllLearnPlan[key];
            }
            else
            {
                string[] k = key.Split('_');
                LoadBookPlan(k[0], k[1]);
                return _AllLearnPlan[key];
            }

        }
        public LearnData GetPlan(TaskData data)
        {
            string key = data.GetBook() + "_" + data.GetLevel();
            return GetPlan(key);
        }

        /// <summary>
        /// Updates the score of the task's unit in the cached plan, or adds the unit. Nothing is
        /// uploaded here.
        /// </summary>
        public void SavePlan(TaskData data)
        {
            LearnData ld = GetPlan(data);
            LearnPlan lp = ld.had_learn.Where(obj => obj.unit == data.GetUnit()).FirstOrDefault();
            if (lp != null)
            {
                lp.score = data.Score;
            }
            else
            {
                ld.had_learn.Add(new LearnPlan() { unit = data.GetUnit(), score = data.Score });
            }
        }
        /// <summary>
        /// A unit missing from the plan marks the task as not studied with score 0. A unit that is
        /// present restores its state and score.
        /// </summary>
        public void SetTaskPlan(TaskData data)
        {
            LearnData ld = GetPlan(data);

            LearnPlan lp = ld.had_learn.Where(obj => obj.unit == data.GetUnit()).FirstOrDefault();
            if (lp == null)
            {
                data.State = false;
                data.Score = 0;
            }
            else
            {
                data.State = true;
                data.Score = lp.score;
            }
        }

        /// <summary>
        /// All tasks passed in belong to one book and level, and the plan is taken from the first
        /// one. Tasks whose unit has no record are left unchanged, unlike SetTaskPlan, which resets
        /// them.
        /// </summary>
        private void SetOnlyTasksPlan(List<TaskData> datas)
        {

            LearnData ld = GetPlan(datas[0]);
            foreach (var item in ld.had_learn)
            {
                // SingleOrDefault throws if two tasks in the list share a unit.
                TaskData data = datas.Where(obj => obj.GetUnit() == item.unit).SingleOrDefault();
                if (data == null)
                {
                    Debug.Log(datas[0].GetBook() + "课本" + datas[0].GetLevel() + "级别不存在的单元:" + item.unit);
                }
                else
                {
                    Debug.Log(datas[0].GetBook() + "课本" + datas[0].GetLevel() + "级别存在的单元:" + item.unit);
                    data.Score = item.score;
                    data.State = true;
                }
            }
        }

        /// <summary>
        /// Groups tasks by "book_level" so that each plan is fetched once per group. A group is
        /// created only with its first task, so SetOnlyTasksPlan never sees an empty list.
        /// </summary>
        public void SetTasksPlan(List<TaskData> datas)
        {
            Dictionary<string, List<TaskData>> levels = new Dictionary<string, List<TaskData>>();
            foreach (var item in datas)
            {
                string key = item.GetBook() + "_" + item.GetLevel();
                if (levels.ContainsKey(key) == false)
                {
                    levels.Add(key, new List<TaskData>());
                }
                levels[key].Add(item);
            }
            foreach (var item in levels)
            {
                SetOnlyTasksPlan(item.Value);
            }
        }

        #endregion
        #region 上传和设置任务相关
        public TaskUpData NowTaskUpData;
        /// <summary>
        /// Builds the upload payload from NowData and the session scores, truncated to int. It then
        /// pushes the task's item scores into the caches and its score into the local plan.
        /// RunDataInit must have run.
        /// </summary>
        public void UpdataInit()
        {
            NowTaskUpData = new TaskUpData(this.NowData);
            foreach (var item in this.RunData_Words)
            {
                NowTaskUpData.word.Add(new TaskUpData.WordItem() { word = item.Key, score = (int)item.Value });
            }

            foreach (var item in this.RunData_Sens)
            {
                NowTaskUpData.sentcence.Add(new TaskUpData.SenItem() { sentcence = item.Key, score = (int)item.Value });
            }
            UpdateTaskScore(this.NowData);
            SavePlan(this.NowData);
        }

        /// <summary>
        /// Calls UpdataInit first, so the caches and plan change even if the upload fails. The
        /// callback runs only on code 200; an empty response does nothing.
        /// </summary>
        public void UpTaskData(Action action = null)
        {
            UpdataInit();
            Debug.Log("上传任务数据：" + JsonMapper.ToJson(NowTaskUpData));
            string url = Constants.SetTaskData;
            Dictionary<string, string> form = new Dictionary<string, string>();
            form.Add("account", account);
            form.Add("task", JsonMapper.ToJson(NowTaskUpData));
            WebTools.NowSenData(url, form, (str) =>
            {
                Debug.Log(str);
                if (!string.IsNullOrEmpty(str))
                {
                    JsonData data = JsonMapper.ToObject(str);
                    if (data["code"].ToString() == "200")
                    {
                        Debug.Log("任务上传成功！");
                        action?.Invoke();
                    }
                    else
                    {
                        Debug.LogError("发生错误！");
                    }
                }
            });
        }
        /// <summary>
        /// Copies session scores for words and sentences into NowData's items. Dialogue scores are
        /// not copied here.
        /// </summary>
        public void FeedNowTaskData()
        {
            foreach (var item in NowData.Study.Words)
            {
                if (RunData_Words.ContainsKey(item.id))
                {
                    item.score = RunData_Words[item.id];
                }
            }
            foreach (var item in NowData.Study.Sentences)
            {
                if (RunData_Sens.ContainsKey(item.id))
                {
                    item.score = RunData_Sens[item.id];
                }
            }
        }
        #endregion
        #region 复习相关
        /// <summary>
        /// Map review words to phonics ids and review sentences to composed phonics keys. Both are
        /// rebuilt by SetReviewData.
        /// </summary>
        private Dictionary<string, string> PWords = new Dictionary<string, string>();
        private Dictionary<string, string> PSens = new Dictionary<string, string>();

        /// <summary>
        /// A code other than 200 means no review today: HasReview turns false and the callback runs
        /// without building review data.
        /// </summary>
        public void SetReview(string str, Action action = null)
        {
            ReviewAllData = JsonUtility.FromJson<ReviewData>(str);

            if (ReviewAllData.code == 200)
            {
                HasReview = true;
                SetReviewData(action);
            }
            else
            {
                HasReview = false;
                action?.Invoke();
            }
        }

        /// <summary>
        /// up_grade lists review words first, then sentences. The same objects are indexed by text
        /// in ReviewData, so scores written by FeedReviewRunData are what UpReview later
        /// serializes.
        /// </summary>
        public void SetReviewData(Action action = null)
        {
            up_grade = new List<ReviewWordData>();
            up_grade.AddRange(ReviewAllData.data.word);
            up_grade.AddRange(ReviewAllData.data.sentence);
            ReviewData = new Dictionary<string, ReviewWordData>();
            // For duplicate text, only the first object is indexed, so a later duplicate never
            // receives a session score.
            foreach (var item in up_grade)
            {
                if (!ReviewData.ContainsKey(item.word))
                {
                    ReviewData.Add(item.word, item);
                }
            }
            PWords = new Dictionary<string, string>();
            PSens = new Dictionary<string, string>();
            ReviewBookData = new BookWordData()
            {
                book = new BookWordData.UnitWordStruct()
                {
                    words = new List<string>(),
                    sentences = new List<string>()
                }
            };
            foreach (var item in ReviewAllData.data.word)
            {
                ReviewBookData.book.words.Add(item.word);
                // For phonics books, the word's level and unit are looked up in BookTool.TKP. Each
                // phonics id of that unit whose data equals the word is recorded, so the last
                // match wins.
                if (BookTool.IsTKP(item.textbook))
                {
                    UnitData ud = BookTool.TKP.Levels.Where(obj => obj.name == item.level).FirstOrDefault().Units.Where(obj => obj.name == item.unit).FirstOrDefault();
                    List<PhonicsData.DataObj> datas = new List<PhonicsData.DataObj>();
                    foreach (var PID in ud.words)
                    {
                        PhonicsData.DataObj pd = BookTool.GetPData(PID);
                        if (pd.data == item.word)
                        {
                            PWords[pd.data] = pd.id;
                        }
                    }

                }
            }
            foreach (var item in ReviewAllData.data.sentence)
            {
                ReviewBookData.book.sentences.Add(item.word);
                if (BookTool.IsTKP(item.textbook))
                {
                    // The key joins level, unit and text with '-', so level "1", unit "2" and
                    // "hello" give "TKP-1-2-hello".
                    PSens[item.word] = "TKP-" + item.level + "-" + item.unit + "-" + item.word;
                }
            }
            Debug.Log(Tools.GetTimeStamp());
            Debug.Log("复习资源加载完毕！");
            action?.Invoke();
        }

        public string GetReviewPWord(string word)
        {
            if (PWords.ContainsKey(word))
            {
                return PWords[word];
            }
            else
            {
                return null;
            }
        }

        public string GetReviewPSen(string id)
        {
            if (PSens.ContainsKey(id))
            {
                return PSens[id];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Groups review items by asset bundle name and lists each bundle not yet present once.
        /// After every missing bundle is downloaded, it loads each bundle with its words. It also
        /// clears IsPhonics and needs SetReviewData to have filled up_grade.
        /// </summary>
        public void LoadMatter(Action action = null)
        {
            Dictionary<string/*ab名*/, List<string>/*单词集合*/> allWord = new Dictionary<string, List<string>>();
            List<string> downList = new List<string>();
            TKData.IsPhonics = false;
            foreach (var item in up_grade)
            {
                string abName = GetAbName(item.textbook, item.level, item.unit);

                if (!BookTool.HasBook(abName) && !downList.Contains(abName))
                {
                    downList.Add(abName);
                }
                if (!allWord.ContainsKey(abName))
                {
                    allWord.Add(abName, new List<string>());
                }
                allWord[abName].Add(item.word);
            }
            AssetbundleManager.InitReviewBook();
            DownBook(downList, () =>
            {
                foreach (var item in allWord)
                {
                    AssetbundleManager.LoadAndroidReviewBook(item.Key, item.Value);
                }
                // Start time sent by UpReview, so LoadMatter must finish before the review is
                // uploaded.
                Review_Start = Tools.GetTimeStamp(true);

                action?.Invoke();
            });


        }

        /// <summary>
        /// Same flow as LoadMatter, but for a room's data: missing bundles are downloaded once
        /// each, then the whole list is handed to LoadOLBook.
        /// </summary>
        public void LoadOLMatter(OLRoomData data, Action action = null)
        {
            AssetbundleManager.InitReviewBook();
            List<string> abNames = new List<string>();
            foreach (var item in data.Datas)
            {
                if (!BookTool.HasBook(item.abName) && !abNames.Contains(item.abName))
                {
                    abNames.Add(item.abName);
                }
            }

            DownBook(abNames, () =>
            {
                AssetbundleManager.LoadOLBook(data.Datas);
                action?.Invoke();
            });
        }

        /// <summary>
        /// Downloads one bundle at a time through the hint dialog, removing the first name and
        /// recursing from its callback. The caller's list ends up empty, and the callback runs
        /// once, after the last download or right away when the list is empty.
        /// </summary>
        private void DownBook(List<string> books, Action action = null)
        {
            if (books.Count == 0)
            {
                Debug.Log("课本存在，下一步！");
                action?.Invoke();
                return;
            }
            Debug.Log("需要下载课本数：" + books.Count);
            ADHint.Get.SetDown(books[0], () =>
            {
                books.RemoveAt(0);
                DownBook(books, action);
            });
        }

        /// <summary>
        /// The match is case-insensitive. "TK English" with level "3" gives "tk_3", while the
        /// advance book adds the unit: level "2", unit "5" give "tka_book2_5". Any other book falls
        /// through and returns the initial value.
        /// </summary>
        private string GetAbName(string book, string level, string unit)
        {
            string result = "";
            switch (book.ToUpper())
            {
                case "TK ENGLISH":
                    result = "tk_" + level;
                    break;
                case "TK ENGLISH ADVANCE":
                    result = "tka_book" + level + "_" + unit;
                    break;
                case "TK DICTIONARY":
                    result = "dict_" + level;
                    break;
                case "TK PHONICS":
                    result = "tkp_book" + level;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Returns null and logs an error for text not in the current review set; FeedReviewRunData
        /// relies on that null to skip the entry.
        /// </summary>
        public ReviewWordData GetReviewData(string word)
        {
            if (ReviewData.ContainsKey(word))
            {
                return ReviewData[word];
            }
            else
            {
                Debug.LogError("不存在的单词！");
                return null;
            }
        }
        /// <summary>
        /// HasReview is cleared before the request, whatever the outcome. The callback runs only on
        /// code 200.
        /// </summary>
        public void UpReview(Action action = null)
        {
            HasReview = false;
            string data = JsonMapper.ToJson(up_grade);
            Debug.Log(data);
            string url = Constants.GetReview;
            Dictionary<string, string> form = new Dictionary<string, string>();
            form.Add("account", account);
            form.Add("up_grade", data);
            form.Add("start_time", Review_Start);
            WebTools.NowSenData(url, form, (str) =>
            {
                Debug.Log(str);
                JsonData json = JsonMapper.ToObject(str);
                if (json["code"].ToString() == "200")
                {
                    Debug.Log("每日复习上传成功！");
                    action?.Invoke();
                }
                else
                {
                    Debug.LogError("发生错误！");
                }

            });
        }

        /// <summary>
        /// Writes session scores, truncated to int, into the matching review objects. Words and
        /// sentences are both looked up in the same ReviewData index.
        /// </summary>
        public void FeedReviewRunData()
        {
            foreach (var item in this.RunData_Words)
            {
                ReviewWordData _data = GetReviewData(item.Key);
                if (_data != null)
                {
                    _data.score = (int)item.Value;
                }
            }
            foreach (var item in this.RunData_Sens)
            {
                ReviewWordData _data = GetReviewData(item.Key);
                if (_data != null)
                {
                    _data.score = (int)item.Value;
                }
            }
        }
        #endregion
        #region 每日任务相关
        /// <summary>
        /// Type 1 marks a plan pushed by the server; if a local plan was active, the user is told a
        /// new task was assigned. Any other type counts as a local plan. A code other than 200
        /// clears both flags and skips building the task map.
        /// </summary>
        public void SetToday(string str, Action action = null)
        {
            Today = JsonUtility.FromJson<TodayData>(str);
            if (Today.code == 200)
            {
                if (Today.type == 1)
                {
                    if (HasLocalToday)
                    {
                        ADHint.Get.SetHint("老师给你布置了新的任务,请查看!", true, () =>
                      {
                          ADHint.Get.CloseHint();
                      });
                    }
                    HasSeverToday = true;
                    HasLocalToday = false;
                }
                else
                {
                    HasSeverToday = false;
                    HasLocalToday = true;
                }
                SetTodayData(action);
            }
            else
            {
                HasSeverToday = false;
                HasLocalToday = false;
                action?.Invoke();
            }
        }

        /// <summary>
        /// Turns each item into a cached or new task. If the same task appears twice, the later
        /// item replaces the mapping while Today_AllTask lists the task once.
        /// </summary>
        private void SetTodayData(Action action = null)
        {
            toDay_Task = new Dictionary<TaskData, TodayDataItem>();
            Today_AllTask = new List<TaskData>();
            foreach (var item in Today.data)
            {
                var data = GetTask(item.textbook + "_" + item.level + "_" + item.unit);
                if (!toDay_Task.ContainsKey(data))
                {
                    toDay_Task.Add(data, item);
                   
                    Today_AllTask.Add(data);
                }
                else
                {
                    toDay_Task[data] = item;
                }
            }
            action?.Invoke();
        }

        /// <summary>
        /// Replaces today's plan with a local one (type 2) built from the given tasks and uploads
        /// it. Today must already exist, because its id is carried over. A task passed twice makes
        /// toDay_Task.Add throw.
        /// </summary>
        public void SetToday(List<TaskData> datas)
        {
            HasLocalToday = true;
            Today_AllTask = datas;
            int id = Today.id;
            Today = new TodayData();
            Today.type = 2;
            Today.id = id;
            toDay_Task = new Dictionary<TaskData, TodayDataItem>();
            Today.data = new List<TodayDataItem>();
            foreach (var item in datas)
            {
                TodayDataItem tdi = new TodayDataItem();
                tdi.id = item.ID;
                tdi.level = item.GetLevel();
                tdi.score = item.Score;
                tdi.is_study = item.State ? 1 : 0;
                tdi.textbook = item.GetBook();
                tdi.unit = item.GetUnit();
                tdi.start_time = item.StartTime;
                tdi.end_time = item.EndTime;
                toDay_Task.Add(item, tdi);
                Today.data.Add(tdi);
            }
            UpTodayData();
            Debug.Log("设置每日任务数据：" + JsonUtility.ToJson(Today));

            Debug.Log("设置每日任务数据：" + JsonMapper.ToJson(Today.data));
        }

        /// <summary>
        /// Returns null for tasks not in today's plan.
        /// </summary>
        public TodayDataItem GetToday(TaskData data)
        {
            if (toDay_Task.ContainsKey(data))
            {
                return toDay_Task[data];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Posts the plan's type, items and id. The callback runs after any response, even an empty
        /// or failed one.
        /// </summary>
        public void UpTodayData(Action action = null)
        {
            Debug.Log("上传每日任务：" + JsonMapper.ToJson(Today.data));
            string url = Constants.SetToDayTask;
            Dictionary<string, string> form = new Dictionary<string, string>();
            form.Add("account", account);
            form.Add("type", Today.type.ToString());
            form.Add("task", JsonMapper.ToJson(Today.data));
            form.Add("id", Today.id.ToString());

            WebTools.NowSenData(url, form, (str) =>
            {
                Debug.Log(str);
                if (!string.IsNullOrEmpty(str))
                {
                    JsonData data = JsonMapper.ToObject(str);
                    if (data["code"].ToString() == "200")
                    {
                        Debug.Log("每日任务上传成功！");
                    }
                    else
                    {
                        Debug.LogError("发生错误！");
                    }
                }
                action?.Invoke();
            });
        }
        #endregion

        /// <summary>
        /// Restores NowBook, NowLevel and LevelName from the saved "book_level". Unlike
        /// SetLevelName, it updates neither the settings label nor SetData. An empty saved level
        /// means no task is set.
        /// </summary>
        public void InitTask()
        {
            if (SetData.level == "")
            {
                HasTask = false;
                return;
            }
            string[] names = SetData.level.Split('_');
            NowBook = names[0];
            NowLevel = names[1];
            LevelName = NowBook + "_" + NowLevel;

            HasTask = true;
        }

        public List<LevelData> GetNowLevels()
        {
            return BookTool.GetLevels(NowBook, NowLevel);
        }
        #region 历史记录
        public HisDataItem NowHisData;
        /// <summary>
        /// Flags the result scene as history and switches to it. IsPhonics is only raised here for
        /// phonics books, never cleared; LoadMatter is where it is reset.
        /// </summary>
        public void LoadHistory(HisDataItem data)
        {
            GameResultCtrl.IsHistory = true;
            NowHisData = data;
            if (BookTool.IsTKP(data.textbook))
            {
                TKData.IsPhonics = true;
            }

            SceneManager.LoadScene("GameResult");
        }

        /// <summary>
        /// The A.M./P.M. label comes from the start hour alone and is applied to the end time as
        /// well. An hour up to 12 prints as it is, so 12:30 shows "A.M.12:30". Later hours print
        /// minus 12, so a start at 14:05:09 and an end at 14:30:00 give "P.M.02:05:09~02:30:00".
        /// </summary>
        public string GetHisName(HisDataItem data)
        {
            string result = "";
            DateTime start = Tools.GetDateTime(data.start_time);
            DateTime end = Tools.GetDateTime(data.end_time);
            if (start.Hour <= 12)
            {
                result = data.textbook + " " + start.Year + "/" + start.Month + "/" + start.Day + " A.M." + start.Hour.ToString("00") + ":" + start.Minute.ToString("00") + ":" + start.Second.ToString("00") + "~" + end.Hour.ToString("00") + ":" + end.Minute.ToString("00") + ":" + end.Second.ToString("00");
            }
            else
            {
                result = data.textbook + " " + start.Year + "/" + start.Month + "/" + start.Day + " P.M." + Mathf.Abs(start.Hour - 12).ToString("00") + ":" + start.Minute.ToString("00") + ":" + start.Second.ToString("00") + "~" + Mathf.Abs(end.Hour - 12).ToString("00") + ":" + end.Minute.ToString("00") + ":" + end.Second.ToString("00");
            }
            return result;
        }

        #endregion

        #region 得分相关
        /// <summary>
        /// Session scores keyed by item id. Paragraph scores are not kept here; SetRunData writes
        /// them straight into NowData.
        /// </summary>
        public Dictionary<string, float> RunData_Words;
        public Dictionary<string, float> RunData_Sens;
        public Dictionary<string, float> RunData_Dias;
        public void RunDataInit()
        {
            RunData_Words = new Dictionary<string, float>();
            RunData_Sens = new Dictionary<string, float>();
            RunData_Dias = new Dictionary<string, float>();
        }
        /// <summary>
        /// The last score reported for a key wins. Paragraph scores go to NowData's study data only
        /// when a task is loaded; unknown states are ignored.
        /// </summary>
        public void SetRunData(StudyData.StudyState state, string key, float score)
        {
            switch (state)
            {
                case StudyData.StudyState.word:
                    RunDataAdd(RunData_Words, key, score);
                    break;
                case StudyData.StudyState.sentence:
                    RunDataAdd(RunData_Sens, key, score);
                    break;
                case StudyData.StudyState.dialogues:
                    RunDataAdd(RunData_Dias, key, score);
                    break;
                case StudyData.StudyState.paragraph:
                    if (NowData != null)
                    {
                        NowData.Study.SetStudyItem(key, state, score);
                    }
                    break;
                default: break;
            }
        }
        private void RunDataAdd(Dictionary<string, float> Rundatas, string key, float score)
        {
            if (Rundatas.ContainsKey(key))
            {
                Rundatas[key] = score;
            }
            else
            {
                Rundatas.Add(key, score);
            }
        }

        /// <summary>
        /// Plain average over every word, sentence and dialogue entry, with no weighting, so words
        /// {80, 60} and one sentence at 100 give 240 / 3 = 80. With no entries it returns 0 instead
        /// of dividing by zero.
        /// </summary>
        public float GetRunScore()
        {
            float score = 0;
            int length = 0;
            foreach (var item in RunData_Words)
            {
                score += item.Value;
                length++;
            }
            foreach (var item in RunData_Sens)
            {
                score += item.Value;
                length++;
            }
            foreach (var item in RunData_Dias)
            {
                score += item.Value;
                length++;
            }
            if (length == 0)
            {
                return 0;
            }
            return score / length;
        }
        #endregion

    }


    #endregion
}
