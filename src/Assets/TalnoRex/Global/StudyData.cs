/*
 * Builds the study lists for one unit of a book. It looks up the level and unit by name in
 * BookTool's tables, then fills words, sentences and flattened dialogue lines, each with a score.
 * For phonics books it also fetches phonics entries, gathering sentence text into Pstr and word
 * entries into Pwords. SetStudyItem later records scores on these items by id.
 */
using System.Collections.Generic;
using System.Linq;

namespace TalnoRex
{
    public class StudyData
    {
        public enum StudyState : int
        {
            word,
            sentence,
            dialogues,
            paragraph,
        }
        public string Book;
        public string Level;
        public string Unit;
        public bool HasP = false;
        public StudyItem Pdata;
        public string Pstr;
        public List<PhonicsData.DataObj> Pwords;
        public List<StudyItem> Words;
        public List<StudyItem> Sentences;
        public List<diaData> Dialogues;

        /// <summary>
        /// Pstr and Pwords are created before SetStudy because it appends to them. Pdata's id joins
        /// the names, e.g. "TK Phonics", "1", "2" gives "TK Phonics-1-2-Pa".
        /// </summary>
        public StudyData(string book,string level,string unit)
        {
            Book = book;
            Level = level;
            Unit = unit;
            Pdata = new StudyItem(book + "-" + level + "-" + unit + "-Pa");
            Pstr = "";
            Pwords = new List<PhonicsData.DataObj>();
            SetStudy();
            
        }

        /// <summary>
        /// With Level "1" and Unit "2", id "s3" gives "TKP-1-2-s3".
        /// </summary>
        public string GetPSenId(string id)
        {
            return "TKP-" + Level + "-" + Unit + "-" + id;
        }

        void SetStudy()
        {
            //获取单元数据
            UnitData unit;
            LevelData level;
            // An unknown book name leaves level null. If the level or unit is not found, Words,
            // Sentences and Dialogues stay null.
            switch (Book)
            {
                case "TK English":
                    level = BookTool.TK.Levels.Where(obj => obj.name == Level).FirstOrDefault();
                    break;
                case "TK English Advance":
                    level = BookTool.TKA.Levels.Where(obj => obj.name == Level).FirstOrDefault();
                    break;
                case "TK Dictionary":
                    level = BookTool.Dict.Levels.Where(obj => obj.name == Level).FirstOrDefault();
                    break;
                case "TK Phonics":
                    level = BookTool.TKP.Levels.Where(obj => obj.name == Level).FirstOrDefault();
                    break;
                default:
                    level = null;
                    UnityEngine.Debug.LogError("书名错误:" + Book);
                    break;
            }
            //获取单元数据成功
            if (level != null)
            {
                unit= level.Units.Where(obj => obj.name == Unit).FirstOrDefault();
                //对课本数据为null则返回异常
                if (unit == null)
                {
                    UnityEngine.Debug.LogError(Book+"不存在的单元：" + Unit);
                    return;
                }
                //初始化本课句子
                Sentences = new List<StudyItem>();
                foreach (var item in unit.sentences)
                {
                    Sentences.Add(new StudyItem(item));
                    if (BookTool.IsTKP(Book))
                    {
                        // For phonics books each sentence id is mapped through GetPSenId, and the
                        // fetched text is added to Pstr one per line.
                        Pstr += BookTool.GetPData(GetPSenId(item)).data + "\n";
                    }
                }
                // True only for a phonics book whose unit has at least one sentence.
                HasP = (Sentences.Count > 0 && BookTool.IsTKP(Book))?true:false;
                //初始化本课单词
                Words = new List<StudyItem>();
                foreach (var item in unit.words)
                {
                    if (BookTool.IsTKP(Book))
                    {
                        // Phonics words use the fetched entry's text as the item id, so
                        // SetStudyItem must be given that text, not the raw unit entry.
                        PhonicsData.DataObj tmpData = BookTool.GetPData(item);
                        Pwords.Add(tmpData);
                        Words.Add(new StudyItem(tmpData.data));
                    }
                    else
                    {
                        Words.Add(new StudyItem(item));
                    }
                    
                }
                //初始化本课对话
                Dialogues = new List<diaData>();
                foreach (var item in unit.dialogues)
                {
                    
                    var dia = BookTool.GetDia(item);
                    if (dia !=null)
                    {
                        // Each dialogue line becomes its own entry carrying the dialogue's id, so
                        // several entries share one id.
                        foreach (var lines in dia.lines)
                        {
                            Dialogues.Add(new diaData() { id = dia.id, sentcence = lines.line, total_score = 0 });
                        }
                    }
                }
            }
            else
            {
                UnityEngine.Debug.LogError("不存在的级别：" + Level);
            }
        }

        public void SetStudyItem(string word,StudyState state,float score)
        {
            StudyItem tmpdata = null;
            switch (state)
            {
                case StudyState.word:
                    // SingleOrDefault throws if two items share the id. The dialogues state has no
                    // case here and ends in the not-found log.
                    tmpdata = Words.Where(obj => obj.id == word).SingleOrDefault();
                    break;
                case StudyState.sentence:
                    tmpdata = Sentences.Where(obj => obj.id == word).SingleOrDefault();
                    break;
                case StudyState.paragraph:
                    
                    // The paragraph case ignores the word argument and always scores Pdata.
                    tmpdata = Pdata;

                    break;
                default:
                    break;
            }
            if(tmpdata !=null)
            {
                tmpdata.score = score;
            }
            else
            {
                UnityEngine.Debug.LogError(word+"不存在！");
            }
        }

        public diaData GetDiaData(string id)
        {
            // Returns the first line of the dialogue with that id, or null after logging an error.
            var tmpdata = Dialogues.Where(obj => obj.id == id).FirstOrDefault();
            if (tmpdata==null)
            {
                UnityEngine.Debug.LogError("不存在的ID：" + id);
            }
            return tmpdata;
        }


    }
}
