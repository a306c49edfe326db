/*
 * Loads book catalogs and master sentence, dialogue and phonics lists from JSON text assets in
 * AssetbundleManager.BookListBundle, and answers lookups against them. Each property parses its
 * asset on first access and keeps the result in a static field for the rest of the run. GetBook
 * maps four display names to a catalog, and GetLevels, GetLevelData and GetUnitData narrow from
 * there. Sentence lookups try the review mapping in TKData, then the master sentence list, then
 * phonics data, and finally return the id itself. HasBook checks for a local bundle file and then
 * asks AbVerData whether its version matches the server.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using new_Engine;

namespace TalnoRex
{
    /// <summary>
    /// 加载数据的JSON类
    /// </summary>
    #region Define

    [Serializable]
    public class UnitData
    {
        public string name;
        public List<string> words;
        public List<string> sentences;
        public List<string> paragraphs;
        public List<string> dialogues;
        /// <summary>
        /// All four lists start empty, so a UnitData built in code never has null lists.
        /// </summary>
        public UnitData()
        {
            words = new List<string>();
            sentences = new List<string>();
            paragraphs = new List<string>();
            dialogues = new List<string>();
        }
    }
    #endregion
    public class BookTool
    {
        #region Field
        private static BookData _tk;
        private static BookData _tka;
        private static BookData _dict;
        private static BookData _tkp;

        private static SentenceData _masterSen;
        private static DialogueData _masterDia;
        private static PhonicsData _masterPdata;
        /// <summary>
        /// Parsed once from book_tk.json and then served from _tk. The other six properties follow
        /// the same pattern with their own asset names, so BookListBundle must be loaded before the
        /// first access to any of them.
        /// </summary>
        public static BookData TK
        {
            get
            {
                if (_tk == null)
                {
                    _tk = JsonUtility.FromJson<BookData>(AssetbundleManager.BookListBundle.LoadAsset<TextAsset>("book_tk.json").ToString());
                }

                return _tk;
            }

        }
        public static BookData TKA
        {
            get
            {
                if (_tka == null) 
                {
                    _tka = JsonUtility.FromJson<BookData>(AssetbundleManager.BookListBundle.LoadAsset<TextAsset>("book_tka.json").ToString());
                }

                return _tka;
            }
        }
        public static BookData Dict 
        {
            get
            {
                if (_dict == null) 
                {
                    _dict = JsonUtility.FromJson<BookData>(AssetbundleManager.BookListBundle.LoadAsset<TextAsset>("book_dictionary.json").ToString());
                }

                return _dict;
            }
        }

        public static BookData TKP 
        {
            get
            {
                if (_tkp == null)
                {
                    _tkp = JsonUtility.FromJson<BookData>(AssetbundleManager.BookListBundle.LoadAsset<TextAsset>("book_tkp.json").ToString());
                }

                return _tkp;
            }
        }

        public static SentenceData MasterSen
        {
            get
            {
                if (_masterSen == null) 
                {
                    _masterSen = JsonUtility.FromJson<SentenceData>(AssetbundleManager.BookListBundle.LoadAsset<TextAsset>("MasterSentenceList.json").ToString());
                }

                return _masterSen;
            }
        }

        public static DialogueData MasterDia 
        {
            get
            {
                if (_masterDia == null)
                {
                    _masterDia = JsonUtility.FromJson<DialogueData>(AssetbundleManager.BookListBundle.LoadAsset<TextAsset>("MasterDialogueList.json").ToString());
                }

                return _masterDia;
            }
        }

        public static PhonicsData MasterPhonics
        {
            get
            {
                if (_masterPdata == null)
                {
                    _masterPdata = JsonUtility.FromJson<PhonicsData>(AssetbundleManager.BookListBundle.LoadAsset<TextAsset>("MasterPhonicsDataList.json").ToString());
                }

                return _masterPdata;
            }
        }

        #endregion

        #region Method

        #region 公开函数

        /// <summary>
        /// 根据课本获取数据
        /// </summary>
        /// <param name="book"></param>
        /// <returns></returns>
        private static BookData GetBook(string book)
        {
            BookData data = null;
            // Only these four exact, case-sensitive names are recognised. Any other name logs an
            // error and returns null.
            switch (book)
            {
                case "TK English":
                    data = TK;
                    break;
                case "TK English Advance":
                    data = TKA;
                    break;
                case "TK Dictionary":
                    data = Dict;
                    break;
                case "TK Phonics":
                    data = TKP;
                    break;
                default:
                    Debug.LogError("错误的课本名字");
                    break;
            }
            return data;
        }

        public static List<LevelData> GetLevels(string book, string level)
        {
            // Matches by substring in either direction. Level "1" matches levels named "Level 1"
            // and "Level 12", and an empty level matches every level, since every string contains
            // "".
            return GetBook(book).Levels.Where(obj => obj.name.Contains(level) || level.Contains(obj.name)).ToList();
        }

        public static LevelData GetLevelData(string book, string level)
        {
            // Exact name match; returns the first matching level, or null when none matches.
            return GetBook(book).Levels.Where(obj => obj.name == level).FirstOrDefault();
        }

        public static UnitData GetUnitData(string book, string level, string unit)
        {
            // Finds the unit by exact name inside the level found by GetLevelData, returning the
            // first match or null.
            return GetLevelData(book, level).Units.Where(obj => obj.name == unit).FirstOrDefault();
        }

        public static UnitData GetUnitData(TaskData task)
        {
            // Takes the book, level and unit from the task and runs the three-part lookup.
            return GetUnitData(task.GetBook(), task.GetLevel(), task.GetUnit());
        }
        #endregion

        #region 判断
        /// <summary>
        /// 是否存在为进阶课本
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool IsTKA(string name)
        {
            // Exact, case-sensitive comparison with the same name GetBook uses for this catalog;
            // the three checks below work the same way.
            return name.Equals("TK English Advance");
        }
        /// <summary>
        /// 是否为普通课本
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool IsTK(string name)
        {
            return name.Equals("TK English");
        }
        /// <summary>
        /// 是否存在字典
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool IsDict(string name)
        {
            return name.Equals("TK Dictionary");
        }
        /// <summary>
        /// 是否为自然拼读课本
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool IsTKP(string name)
        {
            return name.Equals("TK Phonics");
        }
        public static bool HasBook(string abName)
        {
            // Creates the local book folder if it is missing, so the file check below runs against
            // an existing directory.
            if (!Directory.Exists(Constants.AndriodBookPath))
            {
                Directory.CreateDirectory(Constants.AndriodBookPath);
            }
                
            // Two forms of the name are kept. The file name gets ".ab" appended when missing, and
            // the version key has every ".ab" removed. For "TK_1", the file checked is "tk_1.ab"
            // and the key is "TK_1", which IsNewVer lower-cases.
            string path = abName;
            if (!abName.Contains(".ab"))
            {
                path = path + ".ab";
            }
            else
            {
                abName = abName.Replace(".ab", "");
            }
            if (!File.Exists(Path.Combine(Constants.AndriodBookPath, path.ToLower())))//判断文件是否存在
            {
                return false;
            }
            // True only when the bundle file exists and its locally recorded version equals the
            // server's.
            return AbVerData.IsNewVer(abName);
        }

        #endregion
        /// <summary>
        /// 获得句子的字符串
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static string GetSents(string id)
        {
            // In review mode, GetReviewPSen may map the id to a phonics id, whose text is
            // returned. A null mapping falls through to the normal lookup.
            if (TKData.State == TKState.Review) 
            {
                string id2 = TKData.Instance.GetReviewPSen(id);
                if (id2 != null) 
                {
                    return GetPData(id2).data;
                }
            }

           // SingleOrDefault yields null when no sentence has this id and throws when two share
           // it.
           SentenceData.SentenceObj data = MasterSen.sentenceslist.Where(obj => obj.id == id).SingleOrDefault();
           if (data == null)
           {
               Debug.Log("不含有的id:" + id);
                //数据库没有，根据id找
               var data1 = GetPData(id);
               if (data1 != null) 
               {
                   return data1.data;
               }
               else
               {
                   return id;
               }
           }

           return data.sentence;
        }

        /// <summary>
        /// 获得历史记录的句子
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static string GetHisSents(string id)
        {
            if (TKData.IsPhonics) 
            {
                // For phonics history, the key is built as "TKP-level-unit-id". Level "1", unit
                // "2" and id "3" give "TKP-1-2-3".
                return GetPData("TKP-" + TKData.Instance.NowHisData.level + "-" + TKData.Instance.NowHisData.unit + "-" + id).data;
            }
            else
            {
                return GetSents(id);
            }
        }

        /// <summary>
        /// 获得会话
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static DialogueObj GetDia(string id)
        {
            // Logs when nothing is found and returns the null to the caller.
            var result = MasterDia.Dialogue(id);
            if (result == null) 
            {
                Debug.LogError("无此ID" + id);
            }
            return result;
        }
        /// <summary>
        /// 获得音标数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static PhonicsData.DataObj GetPData(string id) 
        {
            // Logs when nothing is found and returns the null to the caller.
            var result = BookTool.MasterPhonics.GetData(id);
            if (result == null)
            {
                Debug.LogError("无此ID" + id);
            }
            return result;
        }
        public static string GetPpar(string id)
        {
            string str = "";
            // Expects at least three '-' separated parts: book, level and unit. For "TK
            // Phonics-1-2", each sentence key S of that unit is looked up as "TKP-1-2-S". The
            // texts are joined, each followed by a newline.
            string[] temps = id.Split('-');
            foreach (var VARIABLE in GetUnitData(temps[0], temps[1], temps[2]).sentences)
            {
                str += GetPData("TKP-" + temps[1] + "-" + temps[2] + "-" + VARIABLE).data + "\n";
            }

            return str;
        }

        public static LevelData GetOLData(string abName)
        {
            LevelData data;
            string the_v;
            // The branches test case-sensitive substrings. "tka" also contains "tk", so the first
            // branch excludes it. Any name without "tk" is treated as a dictionary bundle.
            if (abName.Contains("tk") && !abName.Contains("tka"))
            {
                the_v = abName.Split('_')[1];
                data = GetLevelData("TK English", the_v);
            }
            else if (abName.Contains("tka"))
            {
                // The level is the text after the first underscore with "book" removed.
                // "tka_book3" gives level "3" in TK English Advance.
                the_v = abName.Split('_')[1].Replace("book", "");
                data = GetLevelData("TK English Advance", the_v);
            }
            else
            {
                the_v = abName.Split('_')[1];
                data = GetLevelData("TK Dictionary", the_v);
            }

            return data;
        }
    }
    #endregion
}
