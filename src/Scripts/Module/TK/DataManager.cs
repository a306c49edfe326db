/*
 * Defines serializable shapes for JSON data: settings, review lists, today's units, learning
 * plans, history, version info and online game messages. AbVerData is the only class with
 * behaviour. It compares per-bundle versions in a VersionData.json saved under Constants.SavePath
 * against the copy under Constants.DownLoadPath. Both copies are loaded lazily into static fields.
 * IsNewVer compares the two, WriteData copies the server version into the local record, and
 * SaveVerData writes the local record back to disk.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace TalnoRex
{
    /// <summary>
    /// 个人设置
    /// </summary>
    #region Setting

    [Serializable]
    public class SettingData
    {
        /// <summary>
        /// code and info sit beside the payload in data; ReviewData, GetWordsData, HisData and
        /// VerData use the same trio of fields.
        /// </summary>
        public int code;
        public string info;
        public SettingDataItem data;
        public SettingData() { }
    }

    [Serializable]
    public class SettingDataItem
    {
        public string level;
        /// <summary>
        /// Each entry pairs a game name with whether it is selected.
        /// </summary>
        public List<TKGameItem> game_select;
        public int day_goals;
        public int eye_tips;
        public int voice_level;
        public string study_part;
        public string background_music;
        public string custom_task;
        public string first_study;
        public SettingDataItem() { }
    }

    [Serializable]
    public class TKGameItem
    {
        public string game;
        public bool select;
        /// <summary>
        /// The only constructor takes the game name and its selected flag.
        /// </summary>
        public TKGameItem(string name, bool sl) 
        {
            game = name;
            select = sl;
        }
    }

    #endregion

    /// <summary>
    /// 复习单词
    /// </summary>
    #region ReviewWord

    [Serializable]
    public class ReviewData
    {
        public int code;
        public string info;
        public ReviewDataItem data;
        public ReviewData() { }
    }
    [Serializable]
    public class ReviewDataItem
    {
        public List<ReviewWordData> word;
        /// <summary>
        /// The counts are separate fields beside the lists, and nothing in this class keeps them
        /// equal to the list sizes.
        /// </summary>
        public int word_length;
        public List<ReviewWordData> sentence;
        public int sen_length;
    }

    [Serializable]
    public class ReviewWordData
    {
        public string word;
        public string textbook;
        public string level;
        public string unit;
        public int score;
    }
    #endregion

    /// <summary>
    /// 获取未完成的单元
    /// </summary>
    #region Today
    [Serializable]
    public class TodayData
    {
        public int code;
        public string info;
        public int type;
        /// <summary>
        /// A list of unit entries, each with its own textbook, level, unit, study flag, score and
        /// time strings.
        /// </summary>
        public List<TodayDataItem> data;
        public int state;
        public int id;
    }
    [Serializable]
    public class TodayDataItem
    {
        public int id;
        public string textbook;
        public string level;
        public string unit;
        public int is_study;
        public int score;
        /// <summary>
        /// The time fields are kept as strings and are not parsed here.
        /// </summary>
        public string start_time;
        public string end_time;
        public string mold;
    }
    #endregion


    /// <summary>
    /// 上传开始任务的JSON时间
    /// </summary>
    #region LearnData
    [Serializable]
    public class LearnData
    {
        public string now_unit;
        /// <summary>
        /// Each entry pairs a unit with its score.
        /// </summary>
        public List<LearnPlan> had_learn;
    }
    [Serializable]
    public class LearnPlan
    {
        public string unit;
        public int score;
    }
    #endregion

    /// <summary>
    /// 复习
    /// </summary>
    #region GetReviewWords

    [Serializable]
    public class GetWordsData
    {
        public int code;
        public string info;
        public WordsDatas data;
    }

    [Serializable]
    public class WordsDatas 
    {
        public List<wordData> word;
        public List<diaData> dia;
        public List<essayData> essay;
    }

    [Serializable]
    public class wordData
    {
        public string word;
        public int total_score;
    }
    [Serializable]
    public class diaData
    {
        public string id;
        /// <summary>
        /// JsonUtility maps fields by exact name, so renaming sentcence changes which JSON key is
        /// read and written; the same holds in HisSenData.
        /// </summary>
        public string sentcence;
        public int total_score;
    }

    [Serializable]
    public class essayData
    {
        public string id;
        public int total_score;
    }

    #endregion

    /// <summary>
    /// 获得历史信息
    /// </summary>
    #region GetHistoryInfor

    [Serializable]
    public class HisData
    {
        public int code;
        public string info;
        public List<HisDataItem> data;
    }

    [Serializable]
    public class HisDataItem
    {
        public string account;
        public string textbook;
        public string level;
        public string unit;
        public int score;
        public List<HisWordData> word_score;
        public List<HisSenData> sentence_score;
        public string start_time;
        public string end_time;
        public List<HisDiaData> dia_score;
        public List<HisEssayData> essay_score;

    }

    [Serializable]
    public class HisWordData
    {
        public string word;
        public int score;
    }

    [Serializable]
    public class HisSenData
    {
        public string sentcence;
        public int score;
    }

    [Serializable]
    public class HisDiaData
    {
        public string id;
        public string sentence;
        public int score;
    }

    [Serializable]
    public class HisEssayData
    {
        public string id;
        public int score;
    }

    #endregion

    /// <summary>
    /// 版本控制
    /// </summary>
    #region VersionData

    [Serializable]
    public class VerData
    {
        public int code;
        public string info;
        public VerItem data;
    }


    [Serializable]
    public class VerItem
    {
        public string new_ver;
        public string last_ver;
    }

    public class AbVerData
    {
        #region Field

        private static string VerName
        {
            get
            {
                // One file name serves both the local and the downloaded version paths.
                return "VersionData.json";
            }
        }

        private static string path_LocalVer
        {
            get
            {
                return Path.Combine(Constants.SavePath, VerName);
            }
        }

        private static string path_SeverVer
        {
            get
            {
                return Path.Combine(Constants.DownLoadPath, VerName);
            }
        }

        /// <summary>
        /// Caches for the two version lists. _sever is filled only after a successful read.
        /// </summary>
        private static VersionData _sever;
        private static VersionData _local;

        private static VersionData Data_Sever
        {
            get
            {
                if (_sever == null) 
                {
                    // The getter spins on isDone, so the caller is blocked until the request
                    // finishes.
                    WWW data = new WWW(path_SeverVer);
                    while (!data.isDone) { }
                    if (!string.IsNullOrEmpty(data.error))
                    {
                        Debug.LogError("读取服务器版本信息失败：" + data.error);
                        VersionData empty = new VersionData();
                        empty.versions = new List<VersionDataObj>();
                        return empty;
                    }
                    _sever = JsonUtility.FromJson<VersionData>(data.text);
                }
                return _sever;
            }
        }
        private static VersionData Data_Local
        {
            get
            {
                if (_local == null)
                {
                    // A missing file or a failed parse gives an empty version list. Unlike the
                    // server copy, this empty result is cached.
                    if (File.Exists(path_LocalVer))
                    {
                        try
                        {
                            _local = JsonUtility.FromJson<VersionData>(File.ReadAllText(path_LocalVer));

                        }
                        catch (Exception e)
                        {
                            Debug.Log("读取JSON失败：" + e.ToString());
                            _local = new VersionData();
                            _local.versions = new List<VersionDataObj>();
                        }

                    }
                    else
                    {
                        _local = new VersionData();
                        _local.versions = new List<VersionDataObj>();
                    }
                }

                return _local;
            }
            // Replaces the cached local data; SaveVerData writes whatever is set here.
            set
            {
                _local = value;
            }
        }
        #endregion

        #region Method

        /// <summary>
        /// 判断AB包是不是最新的
        /// </summary>
        /// <param name="Abname"></param>
        /// <returns></returns>
        public static bool IsNewVer(string Abname)
        {
            // Lower-cased to match the keys WriteData stores, so "TK_1" and "tk_1" name the same
            // entry.
            string name = Abname.ToLower();
            Debug.Log("-----判断是否含有：" + name + "-----");
            // SingleOrDefault throws if a name appears twice. WriteData adds an entry only when it
            // is absent, which keeps one entry per name.
            var data = Data_Local.versions.Where(obj => obj.name == name).SingleOrDefault();
            if (data != null)
            {
                var data2 = Data_Sever.versions.Where(obj => obj.name == name).SingleOrDefault();
                // The server copy is read only when a local record exists. No local record, or no
                // server record, returns false; otherwise the result is true exactly when the two
                // version strings are equal.
                if (data2 == null) 
                {
                    Debug.LogError("错误的资源名：" + name);
                    return false;
                }
                else if (data2.version.Equals(data.version))
                {
                    Debug.Log(name + " 当前资源是最新的" );
                    Debug.Log("sever:" + (data2.version));
                    Debug.Log("local:" + (data.version));
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 写入
        /// </summary>
        /// <param name="Abname"></param>
        public static void WriteData(string Abname)
        {
            Debug.Log("-----写入资源信息-----");
            string name;
            // Strips every ".ab" and lower-cases, giving the same key that HasBook and IsNewVer
            // use.
            if (Abname.Contains(".ab"))
            {
                 name = Abname.Replace(".ab", "").ToLower();
            }
            else
            {
                 name = Abname.ToLower();
            }
            var data = Data_Local.versions.Where(obj => obj.name == name).SingleOrDefault();

            // A missing local entry is added with an empty version before the server is checked.
            // If the server lacks the name, the method returns before saving, and the entry stays
            // only in memory.
            if (data == null)
            {
                data = new VersionDataObj();
                data.name = name;
                data.version = "";
                Data_Local.versions.Add(data);
            }


            var data2 = Data_Sever.versions.Where(obj => obj.name == name).SingleOrDefault();

            if (data2 == null)
            {
                Debug.LogError("服务器不含有这个包名：" + name);
                return;
            }

            // Copies the server version into the local entry and then writes the whole local list
            // to disk.
            data.version = data2.version;

            SaveVerData();
        }
        /// <summary>
        /// 保存
        /// </summary>
        public static void SaveVerData()
        {
            Debug.Log("-----保存资源信息-----");
            // The folder is created if needed. WriteAllText then replaces the file with the full
            // serialized local data.
            if (!Directory.Exists(Constants.SavePath))
            {
                Directory.CreateDirectory(Constants.SavePath);
            }

            File.WriteAllText(path_LocalVer, JsonUtility.ToJson(Data_Local));
        }
        #endregion
    }
    #endregion

    /// <summary>
    /// 连线 onlie
    /// </summary>
    #region OLSelectGame

    [Serializable]
    public class OLSelectGameData
    {
        /// <summary>
        /// Two words share the GameItem shape, each with an id, its text, a right flag and an icon
        /// id.
        /// </summary>
        public GameItem RightWord;
        public GameItem CoverWord;

        [Serializable]
        public class GameItem
        {
            public int id;
            public string word;
            public bool right;
            public int iconId;
        }
    }

    [Serializable]
    public class OLRecordGameData
    {
        public string word;
        public int score;
        /// <summary>
        /// The bundle name ties a word and its score to an asset bundle.
        /// </summary>
        public string abName;
    }

    [Serializable]
    public class RunSendData
    {
        public int GameId;
        /// <summary>
        /// Each item carries one bundle name with its own lists of words, sentences and dialogues.
        /// </summary>
        public List<RunSendDataItem> data;
    }

    [Serializable]
    public class RunSendDataItem
    {
        public string abName;
        public List<string> words;
        public List<string> sens;
        public List<string> dias;
    }

    [Serializable]
    public class OLRoomData
    {
        public int StateCode;
        public int GameId;
        public string GameName;
        /// <summary>
        /// Per-bundle word lists, alongside the ids of the users in the room.
        /// </summary>
        public List<OLStudyData> Datas;
        public List<string> UserIds;
    }

    [Serializable]
    public class OLStudyData
    {
        public string abName;
        public List<string> word;
    }


    #endregion
}
