/*
 * Holds the chat scene's static data: the message log, the speaker table and the word and sentence
 * review queues. SetData, called through InitData or FakeData, adds the speakers and turns the
 * input id lists into bank entries without repeats; AIChat then uses the queues as live lists. The
 * Load methods take the head of a queue and remember it as the current item, and the Remove
 * methods drop that item, so the head moves on only when an item is removed. The Add methods
 * append messages that the list view reads back by index, and the score methods also copy scores
 * into global integers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using AC;
using SuperScrollView;

namespace FenraRa {

    /// <summary>
    /// Speaker entry, stored in the speaker table under mId.
    /// </summary>
    public class PersonInfo
    {
        public int mId;
        public string mName;
        public Sprite mHeadIcon;
    }

    /// <summary>
    /// One chat log entry, where mMsgType decides which fields are filled: mSrtMsg for text; the
    /// sprite name, width and frameless flag for pictures and videos; mWordObj or mSentObj for
    /// score entries.
    /// </summary>
    public class AIChatMsg
    {
        public int mPersonId;
        public MsgTypeEnum mMsgType;
        public string mSrtMsg;
        public string mPicMsgSpriteName;
        public int mPicWidth;
        public bool mFrameless = false;

        public WordBankData.WordBankObj mWordObj;
        public SentenceBankData.SentenceBankObj mSentObj;
    }

    public class AIChatDataMgr
    {
        static Dictionary<int, PersonInfo> mPersonInfoDict = new Dictionary<int, PersonInfo>();
        /// <summary>
        /// Message log in display order; list view indices map directly onto it.
        /// </summary>
        static List<AIChatMsg> mChatMsgList = new List<AIChatMsg>();

        public static string chatTitle = null;

        /// <summary>
        /// Review queues; index 0 is the item offered next.
        /// </summary>
        public static List<WordBankData.WordBankObj> wordlist;
        public static List<SentenceBankData.SentenceBankObj> sentencelist;

        /// <summary>
        /// Current items, set by LoadNextWord and LoadNextSentence and set to null by the Remove
        /// methods.
        /// </summary>
        public static WordBankData.WordBankObj wordBankObj;
        public static SentenceBankData.SentenceBankObj sentenceBankObj;

        private static int wordIdx = 0;
        private static int sentenceIdx = 0;
        /// <summary>
        /// Input id lists that InitData passes to SetData; SetData sorts the word list in place, so
        /// this list ends up in alphabetical order.
        /// </summary>
        public static List<string> words = new List<string>();
        public static List<string> sentenceID = new List<string>();
        public static List<SentenceData.SentenceObj> sentenceObjs = new List<SentenceData.SentenceObj>();

        /// <summary>
        /// Clears the log and the speakers; this must run before SetData, whose Dictionary.Add
        /// calls throw on ids already present. The review queues are left for SetData to replace.
        /// </summary>
        public static void Init()
        {
            mChatMsgList.Clear();
            mPersonInfoDict.Clear();
        }

        /// <summary>
        /// Builds a fixed test set: one placeholder player, one NPC, one word and two sentence ids,
        /// with an empty title.
        /// </summary>
        public static void FakeData()
        {
            PersonInfo user = new PersonInfo();
            Sprite userFace = Resources.Load<Sprite>("Chat/Portrait_User_PH");
            user.mHeadIcon = userFace;
            user.mId = AIChatVars.ChatPlayerId;
            user.mName = "TEST USER";
            List<string> npclist = new List<string>();
            npclist.Add("Teacher");
            List<string> wordlist = new List<string>();
            wordlist.Add("ok");
            List<string> sentencelist = new List<string>();
            sentencelist.Add("A1P011S20");
            sentencelist.Add("A2P006S26");
            SetData(user, npclist, wordlist, sentencelist, "");
        }

        public static void InitData()
        {
            PersonInfo user = new PersonInfo();
            Texture2D userportrait = WebData.UserPortrait;
            // Wraps the whole portrait texture in a sprite with a bottom-left pivot;
            // WebData.UserPortrait must be set.
            Sprite userFace = Sprite.Create(userportrait, new Rect(0, 0, userportrait.width, userportrait.height), Vector2.zero);
            user.mHeadIcon = userFace;
            user.mId = AIChatVars.ChatPlayerId;
            user.mName = "TEST USER";
            List<string> npclist = new List<string>();
            npclist.Add("Teacher");
            SetData(user, npclist, words, sentenceID, "Let's Review");
        }

        /// <summary>
        /// Replaces the title, adds the player and numbers the NPCs 1, 2 and so on in list order,
        /// so the player's id must differ from those numbers. Words are sorted and repeats skipped,
        /// so go, ok, ok becomes go, ok. Sentences are built from the master sentence data.
        /// </summary>
        public static void SetData(PersonInfo pPlayerInfo, List<string> pNPCList, List<string> pWordList, List<string> pSentList, string pChatTitle)
        {

            #region set title
            chatTitle = pChatTitle;
            #endregion

            #region hard code person list
            mPersonInfoDict.Add(pPlayerInfo.mId, pPlayerInfo);
            {
                int inc = 1;
                foreach (string name in pNPCList)
                {
                    PersonInfo personInfo = new PersonInfo();
                    personInfo.mHeadIcon = GetSpeakerFace("Portrait_" + name);
                    personInfo.mId = inc;
                    personInfo.mName = name;
                    mPersonInfoDict.Add(personInfo.mId, personInfo);
                    inc++;
                }
            }
            #endregion

            #region set words to list
            // Sorting puts equal words next to each other, so comparing with the previous word is
            // enough to skip repeats; this also reorders the caller's list.
            pWordList.Sort();
            wordlist = new List<WordBankData.WordBankObj>();
            string temp = "";
            foreach (string word in pWordList)
            {
                WordBankData.WordBankObj pWord = FindWord(word);
                if (word != temp)
                {
                    wordlist.Add(pWord);
                }
                temp = word;
            }
            // Every entry from FindWord has score 0 and OrderBy is stable, so this keeps the
            // alphabetical order.
            RankGameWordListByScore();
            #endregion

            #region set sentences to list
            sentencelist = new List<SentenceBankData.SentenceBankObj>();
            foreach (string sentence in pSentList)
            {
                SentenceBankData.SentenceBankObj pSentence = FindSentence(sentence);
                if (!sentencelist.Contains(pSentence))
                {
                    sentencelist.Add(pSentence);
                }
            }
            #endregion
        }

        /// <summary>
        /// Builds a new, unscored entry for the word with an empty phoneme list; nothing is looked
        /// up.
        /// </summary>
        public static WordBankData.WordBankObj FindWord(string pWord)
        {
                WordBankData.WordBankObj mWordBankObj = new WordBankData.WordBankObj
                {
                    word = pWord,
                    isLearned = false,
                    saidtimes = 0,
                    score = 0f,
                    ipaList = new List<WordBankData.WordBankObj.CharaObj>()
                };
            return mWordBankObj;
        }

        /// <summary>
        /// Builds an unscored entry whose text comes from Data.masterSentences for the given id.
        /// </summary>
        public static SentenceBankData.SentenceBankObj FindSentence(string pSentence)
        {
            SentenceBankData.SentenceBankObj mSentenceBankObj = new SentenceBankData.SentenceBankObj
            {
                id = pSentence,
                sentence = Data.masterSentences.Sentence(pSentence).sentence,
                score = 0,
                accuracy = 0,
                fluency = 0,
                integrity = 0,
                saidtimes = 0,
                isLearned = false,
                wordList = new List<WordBankData.WordBankObj.CharaObj>()
            };

            return mSentenceBankObj;
        }

        private static Sprite GetSpeakerFace(string pHeadIcon)
        {
            return Resources.Load<Sprite>(AIChatVars.pathChatRes + "Portrait_Teacher_PH");
        }


        /// <summary>
        /// Returns the speaker for the id, or null when none was added.
        /// </summary>
        public static PersonInfo GetPersonInfo(int personId)
        {
            PersonInfo ret = null;
            if (mPersonInfoDict.TryGetValue(personId, out ret))
            {
                return ret;
            }
            return null;
        }




        /// <summary>
        /// Returns null for an index outside the log, matching the list view's own bounds check.
        /// </summary>
        public static AIChatMsg GetChatMsgByIndex(int index)
        {
            if (index < 0 || index >= mChatMsgList.Count)
            {
                return null;
            }

            return mChatMsgList[index];
        }

        public static int TotalItemCount
        {
            get
            {
                return mChatMsgList.Count;
            }
        }

        public static void AddMessage(int pPersonId, string pMessage)
        {
            AIChatMsg srtChatMsgUnit = new AIChatMsg();
            srtChatMsgUnit.mMsgType = MsgTypeEnum.Str;
            srtChatMsgUnit.mPersonId = pPersonId;
            srtChatMsgUnit.mSrtMsg = pMessage;
            mChatMsgList.Add(srtChatMsgUnit);
        }

        public static void AddPictureOrVideo(int pPersonId, string pPictureId, bool isVideo, bool isFrameless, int pContentWidth = 0)
        {
            AIChatMsg picChatMsgUnit = new AIChatMsg();

            if (isVideo)
            {
                picChatMsgUnit.mMsgType = MsgTypeEnum.Video;
            }
            else
            {
                picChatMsgUnit.mMsgType = MsgTypeEnum.Picture;
            }
            picChatMsgUnit.mPersonId = pPersonId;
            picChatMsgUnit.mPicMsgSpriteName = pPictureId;
            picChatMsgUnit.mPicWidth = pContentWidth;
            picChatMsgUnit.mFrameless = isFrameless;
            mChatMsgList.Add(picChatMsgUnit);
        }

        public static void AddWordScore(int pPersonId, WordBankData.WordBankObj pBankObj)
        {
            AIChatMsg picChatMsgUnit = new AIChatMsg();
            picChatMsgUnit.mMsgType = MsgTypeEnum.WordScore;
            picChatMsgUnit.mPersonId = pPersonId;
            picChatMsgUnit.mWordObj = pBankObj;
            mChatMsgList.Add(picChatMsgUnit);
            // Casting the float score to int drops the fraction, so 79.9 is stored as 79 in both
            // global 3 and global 8.
            GlobalVariables.SetIntegerValue(3, (int)picChatMsgUnit.mWordObj.score, true);
            GlobalVariables.SetIntegerValue(8, (int)picChatMsgUnit.mWordObj.score, true);
        }

        public static void AddSentenceScore(int pPersonId, SentenceBankData.SentenceBankObj pBankObj)
        {
            AIChatMsg picChatMsgUnit = new AIChatMsg();
            picChatMsgUnit.mMsgType = MsgTypeEnum.SentenceScore;
            picChatMsgUnit.mPersonId = pPersonId;
            picChatMsgUnit.mSentObj = pBankObj;
            mChatMsgList.Add(picChatMsgUnit);
            // Writes the sentence's score, accuracy, integrity and fluency to globals 3, 5, 6 and
            // 7, and the score again to 8.
            GlobalVariables.SetIntegerValue(3, picChatMsgUnit.mSentObj.score, true);
            GlobalVariables.SetIntegerValue(5, picChatMsgUnit.mSentObj.accuracy, true);
            GlobalVariables.SetIntegerValue(6, picChatMsgUnit.mSentObj.integrity, true);
            GlobalVariables.SetIntegerValue(7, picChatMsgUnit.mSentObj.fluency, true);
            GlobalVariables.SetIntegerValue(8, picChatMsgUnit.mSentObj.score, true);
        }

        #region Chivox retry check

        /// <summary>
        /// Returns the head word's text and makes it the current word. On an empty list it returns
        /// an empty string and leaves the current word as it was. Callers keep getting the same
        /// word until it is removed.
        /// </summary>
        public static string LoadNextWord()
        {
            if (wordlist.Count != 0)
            {
                wordBankObj = wordlist[0];
                return wordlist[0].word;
            }
            return "";

        }

        public static string LoadNextSentence()
        {
            if (sentencelist.Count != 0)
            {
                sentenceBankObj = sentencelist[0];
                return sentencelist[0].sentence;
            }
            return "";

        }

        /// <summary>
        /// Needs a current sentence from LoadNextSentence; after RemoveSentence it is null.
        /// </summary>
        public static string LoadCurrentSentenceID()
        {
            return sentenceBankObj.id;
        }


        public static string LoadCurrentWord()
        {
            return wordBankObj.word;
        }

        /// <summary>
        /// Indexes with wordIdx, which starts at 0 and is not changed in this class, so it returns
        /// the first sentence; on an empty list the index throws.
        /// </summary>
        public static string LoadCurrentSentence()
        {
            return sentencelist[wordIdx].sentence;
        }

        /// <summary>
        /// Puts the lowest-scored words first, so the weakest word is loaded next.
        /// </summary>
        public static void RankGameWordListByScore()
        {
            wordlist = wordlist.OrderBy(go => go.score).ToList();
        }

        /// <summary>
        /// Removes the current word from the queue and clears it, so LoadCurrentWord needs a new
        /// LoadNextWord call first.
        /// </summary>
        public static void RemoveWord()
        {
            wordlist.Remove(wordBankObj);
            wordBankObj = null;
        }

        /// <summary>
        /// Removes the current sentence from the queue and clears it, so LoadCurrentSentenceID
        /// needs a new LoadNextSentence call first.
        /// </summary>
        public static void RemoveSentence()
        {
            sentencelist.Remove(sentenceBankObj);
            sentenceBankObj = null;
        }

        #endregion

    }
}
