/*
 * Runs a pronunciation review chat scene. On start it builds the word and sentence review lists
 * through AIChatDataMgr, picks an Adventure Creator action list and runs it from an index held in
 * a global variable. The other public methods are entry points for outside callers. They append
 * text, pictures and emoji to the static chat log in AIChatDataMgr and redraw the SuperScrollView
 * list, open the voice module for a recording, and write results into Adventure Creator global
 * variables. Callback receives each speech grade and drops a word or sentence once it passes or
 * has failed three times. Pause, next, restart and quit handlers save and restore Time.timeScale
 * around the pause menu.
 */
using AC;
using SuperScrollView;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace FenraRa
{
    public class AIChat : GameModule
    {
        // Action
        public AC.ActionListAsset actionList = null;
        public AC.ActionList ipaActionList;
        [HideInInspector]
        public AC.Conversation fourSelector;

        // Other UI
        public GameObject checkButton;
        /// <summary>
        /// Height of the whole chat panel; ResizeChatView subtracts another object's height from it
        /// to size chatRect.
        /// </summary>
        public RectTransform chatPanelRect = null;
        public VoiceModuleFull voiceModuleFull = null;
        public LoopListView2 mLoopListView = null;
        public AudioClip addScoreClip;
        protected AudioController _audioController;

        // Time Left
        protected GameObject timerIcon;
        protected Text timerText;

        // UI
        private List<KeyValuePair<string, string>> dictList;

        private RectTransform chatRect = null;
        /// <summary>
        /// False until the first RefreshScrollView call, which must use InitListView to register
        /// OnGetItemByIndex; after that, calls only change the item count.
        /// </summary>
        private bool scrollviewInited = false;

        /// <summary>
        /// Time.timeScale saved by onPauseButtonClicked before it sets the scale to 0; restart,
        /// next and quit restore it from here.
        /// </summary>
        internal float prevTimeScale = 1f;

        // Time
        private float alltime = 0f;

        // Init
        protected float _timeLeft;
        /// <summary>
        /// Seconds gathered toward the next countdown tick; UpdateTime ticks only once this reaches
        /// 1, then resets it to 0.
        /// </summary>
        internal float totalTime = 0f;
        protected bool isPaused = false;

        // Variable
        private string correctAnswer;
        private int correctAnswerId;

        // Singleton handling
        private static AIChat instance;
        /// <summary>
        /// Finds the scene's AIChat on first access and caches it; if there is none,
        /// FindObjectOfType returns null and the search runs again on the next access.
        /// </summary>
        public static AIChat Get
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<AIChat>();
                }
                return instance;
            }
        }

        // bank
        public List<WordBankData.WordBankObj> wordlist;
        public List<SentenceBankData.SentenceBankObj> sentencelist;
        /// <summary>
        /// Failed-attempt counts for word texts and sentence ids, kept in one shared dictionary;
        /// Callback drops an item when its count reaches 3.
        /// </summary>
        public Dictionary<string, int> saidTimes = new Dictionary<string, int>();

        #region Unity function
        /// <summary>
        /// Order matters here. AIChatDataMgr.Init must clear the speaker table before InitData adds
        /// speakers again. The list view must be set up before anything logs a message.
        /// CustomSceneSwitch must choose actionList before RunNextNode runs it, which is why that
        /// call comes last.
        /// </summary>
        public override void Start()
        {
            AIChatDataMgr.Init();
            // misc objects
            gameTopBar = GameObject.Find(Constants.objGameTopBar).GetComponent<GameTopBarCtrl>();
            timerIcon = GameObject.Find(Constants.objGameTopBar + "/TimerIcon");
            timerText = GameObject.Find(Constants.objGameTopBar + "/TimerIcon/Text").GetComponent<Text>();
            _audioController = gameObject.GetComponent<AudioController>();
            AIChatDataMgr.InitData();

            // Both lists are the same List instances that AIChatDataMgr holds, so a removal
            // through either reference changes the one shared list.
            wordlist = AIChatDataMgr.wordlist;
            foreach (WordBankData.WordBankObj wordO in wordlist)
            {
                // Dictionary.Add throws on a repeated key, so word texts and sentence ids together
                // must be unique; SetData removes repeated words, but words and sentence ids share
                // one key space.
                saidTimes.Add(wordO.word, 0);
            }
            sentencelist = AIChatDataMgr.sentencelist;
            foreach (SentenceBankData.SentenceBankObj stO in sentencelist)
            {
                saidTimes.Add(stO.id, 0);
            }
            isPaused = true;
            base.Start();
            if (purdahCtrl)
            {
                purdahCtrl.Open(null);
            }
            StartGame();
            CoreEngine.Get.voiceModule.ipaAvailable = false;
            checkButton.SetActive(false);
            gameTopBar.SetTitle(AIChatDataMgr.chatTitle);
            RefreshScrollView();
            chatRect = mLoopListView.GetComponent<RectTransform>();
            // Scrolls to the index equal to the message count, the position after the newest
            // entry.
            mLoopListView.MovePanelToItemIndex(AIChatDataMgr.TotalItemCount, 0);
            dictList = Constants.ipaChart.ToList();
            isStartGame = true;

            CustomSceneSwitch();

            // Global boolean 11 is set before the first action runs; Callback sets it again when
            // the list in use empties.
            GlobalVariables.SetBooleanValue(11, true, true);
            // Sets the start index that RunNextNode reads: 0 when there are words, 1 when there
            // are only sentences; with neither, global integer 2 keeps its previous value.
            if (AIChatDataMgr.wordlist.Count != 0) {
                GlobalVariables.SetIntegerValue(2, 0, true);
            }
            else if (AIChatDataMgr.sentencelist.Count != 0) {
                GlobalVariables.SetIntegerValue(2, 1, true);
            }
            RunNextNode();
        }

        public override void StartGame()
        {
            base.StartGame();
        }

        /// <summary>
        /// Loads actionList from Resources by the first three characters of sceneId. The BBC and
        /// ipa prefixes use a course-specific path; any other prefix uses the shared MainSceneWord
        /// or MainSceneSentence asset, depending on which list has entries.
        /// </summary>
        private void CustomSceneSwitch()
        {
            string pGameName = "";
            string sceneId = "Test Scene Name";
            if (sceneId != null) {
                // Substring(0, 3) needs at least three characters. With "Test Scene Name" the
                // prefix is "Tes", which matches neither case, so the default branch runs.
                pGameName = sceneId.Substring(0, 3);
            }

            switch (pGameName)
            {
                case "BBC":
                    string pRes = Constants.pathClassesRes + Data.courseObj.courseid + "/" + Constants.pathActionListRes + sceneId;
                    Debug.Log("BBC Loaded:" + pRes);
                    actionList = Resources.Load(pRes) as ActionListAsset;
                    break;
                case "ipa":
                    actionList = Resources.Load(Constants.pathClassesRes + Data.courseObj.courseid + "/" + Constants.pathActionListRes + sceneId) as ActionListAsset;
                    break;
                default:
                    Debug.Log("[word count]-->" + AIChatDataMgr.wordlist.Count);
                    Debug.Log("[sentence count]-->" + AIChatDataMgr.sentencelist.Count);
                    // Words take precedence when both lists have entries. When both are empty,
                    // this branch assigns no asset, and the log line below needs actionList to be
                    // set.
                    if (AIChatDataMgr.wordlist.Count != 0) {
                        Debug.Log("[action name]-->MainSceneWord");
                        actionList = (Resources.Load(Constants.pathActionListRes + "MainSceneWord")) as ActionListAsset;
                    }
                    else if (AIChatDataMgr.sentencelist.Count != 0) {
                        Debug.Log("[action name]-->MainSceneSentence");
                        actionList = (Resources.Load(Constants.pathActionListRes + "MainSceneSentence")) as ActionListAsset;
                    }
                    break;
            }
            Debug.Log("ActionList:" + actionList.name);
        }

        /// <summary>
        /// Stops every running Adventure Creator action list and makes the cursor visible again.
        /// </summary>
        public void OnDisable()
        {
            if (KickStarter.actionListManager != null)
            {
                KickStarter.actionListManager.KillAllLists();
            }
            Cursor.visible = true;
        }

        /// <summary>
        /// Handles a graded recording. A Chivox.WordGrade of 80 or more removes the current item; a
        /// lower grade adds one failure for it, and the third failure also removes it. For example,
        /// a word graded 60, 70 and 75 gets counts 1, 2 and 3 and is dropped after the third
        /// attempt.
        /// </summary>
        public override void Callback()
        {
            Debug.Log("Callback");
            if (Chivox.WordGrade >= 80f)
            {
                switch (voiceModuleFull._recordType)
                {
                    case AiEngine.RecordType.WORD:
                        AIChatDataMgr.RemoveWord();
                        wordlist.Remove(AIChatDataMgr.wordBankObj);
                        break;

                    case AiEngine.RecordType.SENTENCE:
                        AIChatDataMgr.RemoveSentence();
                        sentencelist.Remove(AIChatDataMgr.sentenceBankObj);
                        break;
                }
            }
            else
            {
                switch (voiceModuleFull._recordType)
                {
                    case AiEngine.RecordType.WORD:
                        // The indexer needs a key registered in Start: Chivox.SentText must equal
                        // the word's text, or the lookup throws KeyNotFoundException.
                        saidTimes[Chivox.SentText]++;
                        if (saidTimes[Chivox.SentText] >= 3)
                        {
                            wordlist.Remove(AIChatDataMgr.wordBankObj);
                        }
                        break;
                    case AiEngine.RecordType.SENTENCE:
                        // ShowVoiceModule stores this id in Chivox.SentenceID when it loads a
                        // sentence from the student list.
                        saidTimes[Chivox.SentenceID]++;
                        if (saidTimes[Chivox.SentenceID] >= 3)
                        {
                            sentencelist.Remove(AIChatDataMgr.sentenceBankObj);
                        }
                        break;
                }
            }
            // Once the list that the chosen action list works through is empty, global boolean 11
            // is set true.
            if (actionList.name == "MainSceneWord")
            {
                if (AIChatDataMgr.wordlist.Count == 0)
                {
                    GlobalVariables.SetBooleanValue(11, true, true);
                }
            }
            else if (actionList.name == "MainSceneSentence")
            {
                if (AIChatDataMgr.sentencelist.Count == 0)
                {
                    GlobalVariables.SetBooleanValue(11, true, true);
                }
            }
            voiceModuleFull.onResultsReceived();
        }
        #endregion

        public void CallGame(string pGameId, bool isRandom)
        {
        }

        #region IPA Voice module
        /// <summary>
        /// Prepares and shows the voice module. The text comes from the VarSentText global unless
        /// useStudentList is set, in which case the head of the word or sentence queue is used. The
        /// sentence branch loads the queue head whatever loadNext is, and also stores the sentence
        /// id for Callback.
        /// </summary>
        public void ShowVoiceModule(bool playOnActive, AiEngine.RecordType pType, bool useStudentList, bool isAuto, bool loadNext, bool showText, int pParagraphId, int pSentenceId, string pSoundFilename = "")
        {
            string mSentText = GlobalVariables.GetStringValue(AIChatVars.VarSentText);
            voiceModuleFull.soundFilename = pSoundFilename;

            if (useStudentList)
            {
                if (pType == AiEngine.RecordType.WORD)
                {
                    if (loadNext)
                    {
                        // Returns an empty string when the word list is empty.
                        mSentText = AIChatDataMgr.LoadNextWord();
                    }
                    else
                    {
                        // LoadCurrentWord needs a word loaded earlier by LoadNextWord and not yet
                        // removed, since RemoveWord sets the current word to null.
                        mSentText = AIChatDataMgr.LoadCurrentWord();
                    }
                }
                else if (pType == AiEngine.RecordType.SENTENCE)
                {
                    if (loadNext)
                    {
                        mSentText = AIChatDataMgr.LoadNextSentence();
                        Chivox.SentenceID = AIChatDataMgr.LoadCurrentSentenceID();
                    }
                    else
                    {
                        mSentText = AIChatDataMgr.LoadNextSentence();
                        Chivox.SentenceID = AIChatDataMgr.LoadCurrentSentenceID();
                    }
                }
            }

            if (pType == AiEngine.RecordType.WORD)
            {
                voiceModuleFull.LoadWord(mSentText);
            }
            else if (pType == AiEngine.RecordType.IPA)
            {
                string emptyText = "";
                // IPA recordings load an empty word and switch pType to WORD, so ChangeMode below
                // receives WORD rather than IPA.
                pType = AiEngine.RecordType.WORD;
                voiceModuleFull.LoadWord(emptyText);
            }
            else if (pType == AiEngine.RecordType.SENTENCE)
            {
                voiceModuleFull.LoadSentence(mSentText);
            }
            else if (pType == AiEngine.RecordType.PARAGRAPH)
            {
                voiceModuleFull.LoadParagraph(mSentText);
            }

            voiceModuleFull.gameObject.SetActive(true);
            voiceModuleFull.ChangeMode(pType, isAuto, showText, useStudentList);

            if (playOnActive)
            {
                voiceModuleFull.PlayModelSound();
            }
        }

        public void HideVM()
        {
            voiceModuleFull.gameObject.SetActive(false);
        }
        #endregion
        /// <summary>
        /// Keeps the chat list's width and sets its height to the panel height minus pObjHeight; a
        /// 1000 panel and a 250 object give a height of 750.
        /// </summary>
        private void ResizeChatView(float pObjHeight)
        {
            Vector2 newSize = new Vector2();
            newSize.x = chatRect.sizeDelta.x;
            newSize.y = chatPanelRect.sizeDelta.y - pObjHeight;
            chatRect.sizeDelta = newSize;
        }

        /// <summary>
        /// Starts actionList at the action index stored in global integer 2, which Start set from
        /// the word and sentence lists.
        /// </summary>
        private void RunNextNode()
        {
            int idx = GlobalVariables.GetIntegerValue(2, true);
            Debug.Log("IDx" + idx);
            actionList.RunFromIndex(idx);
        }

        //  For Restart Game After Done
        public void RunMainLoop()
        {
            // Runs actionList from index 1, the same index RunNextNode uses when only sentences
            // exist.
            actionList.RunFromIndex(1);
        }

        /// <summary>
        /// Sorts the last recording's phoneme scores in ascending order. If the lowest is below
        /// Constants.wordScoreHigh, it fills the sound globals for that phoneme and sets
        /// VarChoiceId to 1; otherwise, and also for an empty list, VarChoiceId is set to 0. Scores
        /// 90, 45 and 70 pick the phoneme scored 45. VarPaused is cleared in every case.
        /// </summary>
        public void WeakestIPAforWord()
        {
            List<WordBankData.WordBankObj.CharaObj> charaObjs = voiceModuleFull.CloneCharaList();
            if (charaObjs.Count > 0)
            {
                // OrderBy is stable, so among equal lowest scores the earliest phoneme in the
                // clone is chosen.
                List<WordBankData.WordBankObj.CharaObj> WeakCharas = charaObjs.OrderBy(obj => obj.score).ToList();
                if (WeakCharas[0].score < Constants.wordScoreHigh)
                {
                    string chara = WeakCharas[0].chara;
                    SetSingleSoundData(chara);
                    GlobalVariables.SetIntegerValue(AIChatVars.VarChoiceId, 1);
                }
                else
                {
                    GlobalVariables.SetIntegerValue(AIChatVars.VarChoiceId, 0);
                }
            }
            else
            {
                GlobalVariables.SetIntegerValue(AIChatVars.VarChoiceId, 0);
            }

            GlobalVariables.SetBooleanValue(AIChatVars.VarPaused, false);
        }

        /// <summary>
        /// Takes the first entry of Data.GetWeakIpaList, which must not be empty, stores it in
        /// VarChoice and posts its icon as a picture from speaker 1, the id SetData gives the first
        /// NPC.
        /// </summary>
        public void WeakestIPAOverall()
        {
            List<string> weakIPAList = Data.GetWeakIpaList();
            string iconPath = Constants.pathIpaIconsFromResource + weakIPAList[0];
            Debug.Log(iconPath);
            GlobalVariables.SetStringValue(AIChatVars.VarChoice, weakIPAList[0]);

            AIChatDataMgr.AddPictureOrVideo(1, iconPath, false, false, 0);
            RefreshChatView();
        }

        /// <summary>
        /// Refills the sound globals from the phoneme code held in VarChoice, then clears
        /// VarPaused.
        /// </summary>
        public void IPAExplain()
        {
            string ipaCode = GlobalVariables.GetStringValue(AIChatVars.VarChoice);
            SetSingleSoundData(ipaCode);
            GlobalVariables.SetBooleanValue(AIChatVars.VarPaused, false);
        }

        /// <summary>
        /// Loads and runs the minimal-pairs action list named after the code in VarStrParameter0;
        /// code sh loads .../IPA/MinimalPairs/MP_sh. An asset must exist at that path, because the
        /// loaded result is used without a check.
        /// </summary>
        public void MinimalPairs()
        {
            string ipaCode = GlobalVariables.GetStringValue(AIChatVars.VarStrParameter0);
            AC.ActionListAsset actionListMP = (AC.ActionListAsset)Resources.Load("Classes/IPA01/" + Constants.pathActionListRes + "IPA/MinimalPairs/MP_" + ipaCode);
            actionListMP.Interact();
        }

        /// <summary>
        /// Same pattern as MinimalPairs, with the sent_ prefix under IPA/Sentences.
        /// </summary>
        public void IPASentences()
        {
            string ipaCode = GlobalVariables.GetStringValue(AIChatVars.VarStrParameter0);
            AC.ActionListAsset actionListS = (AC.ActionListAsset)Resources.Load("Classes/IPA01/" + Constants.pathActionListRes + "IPA/Sentences/sent_" + ipaCode);
            actionListS.Interact();
        }

        /// <summary>
        /// Maps a phoneme code to three example words and publishes the code, the example words and
        /// asset paths built from the code in global strings 12 to 19. An unknown code still writes
        /// the paths but leaves the example words empty. For code th, string 13 becomes
        /// Graphics/IPA/Icons/th and string 18 becomes Graphics/IPA/MouthCharts/MouthChart_th1.
        /// </summary>
        private void SetSingleSoundData(string ipaCode)
        {

            string soundTest = "";
            switch (ipaCode)
            {
                case "ih":
                    soundTest = "sit, myth, knit";
                    break;
                case "iy":
                    soundTest = "key, sea, ceiling";
                    break;
                case "eh":
                    soundTest = "bed, desk, head";
                    break;
                case "ae":
                    soundTest = "adult, map, active";
                    break;
                case "ax":
                    soundTest = "ago, amazing, Saturday";
                    break;
                case "oh":
                    soundTest = "fox, hot, want";
                    break;
                case "uh":
                    soundTest = "look, put, woman";
                    break;
                case "ah":
                    soundTest = "uncle, cup, rough";
                    break;
                case "er":
                    soundTest = "girl, work, nurse";
                    break;
                case "axr":
                    soundTest = "writer, teacher, vinegar";
                    break;
                case "ao":
                    soundTest = "call, warm, ball";
                    break;
                case "uw":
                    soundTest = "blue, suit, soup";
                    break;
                case "aa":
                    soundTest = "car, fast, plant";
                    break;
                case "ey":
                    soundTest = "say, away, pray";
                    break;
                case "ay":
                    soundTest = "ice, side, white";
                    break;
                case "oy":
                    soundTest = "oil, soil, noise";
                    break;
                case "aw":
                    soundTest = "cow, now, vow";
                    break;
                case "ow":
                    soundTest = "arrow, glow willow";
                    break;
                case "ia":
                    soundTest = "ear, clear, dear";
                    break;
                case "ea":
                    soundTest = "bear, wear, pear";
                    break;
                case "ua":
                    soundTest = "sure, pure, tour";
                    break;
                case "p":
                    soundTest = "pen, people, please";
                    break;
                case "b":
                    soundTest = "baby, boy, brown";
                    break;
                case "t":
                    soundTest = "table, tooth, artist";
                    break;
                case "d":
                    soundTest = "dad, dog, dark";
                    break;
                case "k":
                    soundTest = "candle, cake, camera";
                    break;
                case "g":
                    soundTest = "green, glue, pig";
                    break;
                case "f":
                    soundTest = "five, fat, elephant";
                    break;
                case "v":
                    soundTest = "violin, vegetable, love";
                    break;
                case "th":
                    soundTest = "thin, thread, earthquake";
                    break;
                case "dh":
                    soundTest = "that, feather, brother";
                    break;
                case "s":
                    soundTest = "set, face, address";
                    break;
                case "z":
                    soundTest = "zoo, prize, example";
                    break;
                case "sh":
                    soundTest = "ship, sharp, wish";
                    break;
                case "zh":
                    soundTest = "measure, television, usually";
                    break;
                case "ch":
                    soundTest = "chat, charge, chance";
                    break;
                case "jh":
                    soundTest = "job, jump, jacket";
                    break;
                case "hh":
                    soundTest = "hen, hand, horse";
                    break;
                case "m":
                    soundTest = "mop, stamp, autumn";
                    break;
                case "n":
                    soundTest = "sun, fan, honest";
                    break;
                case "ng":
                    soundTest = "king, long, monkey";
                    break;
                case "l":
                    soundTest = "lamp, flat, clock";
                    break;
                case "r":
                    soundTest = "ring, rabbit, hour";
                    break;
                case "y":
                    soundTest = "yes, yellow, yawn";
                    break;
                case "w":
                    soundTest = "wall, window, quilt";
                    break;
            }
            GlobalVariables.SetStringValue(AIChatVars.VarChoice, ipaCode);
            GlobalVariables.SetStringValue(12, ipaCode, true);
            GlobalVariables.SetStringValue(13, "Graphics/IPA/Icons/" + ipaCode, true);
            GlobalVariables.SetStringValue(14, "Audio/IPA/" + ipaCode, true);
            GlobalVariables.SetStringValue(15, "Videos/LiveIPA/" + ipaCode, true);
            GlobalVariables.SetStringValue(16, "Videos/LiveIPAEG/" + ipaCode, true);
            GlobalVariables.SetStringValue(17, soundTest, true);
            // mouth chart 1 and 2
            GlobalVariables.SetStringValue(18, "Graphics/IPA/MouthCharts/MouthChart_" + ipaCode + "1", true);
            GlobalVariables.SetStringValue(19, "Graphics/IPA/MouthCharts/MouthChart_" + ipaCode + "2", true);
        }
        
        /// <summary>
        /// Appends a text message to the shared log and redraws the list so that it shows and
        /// scrolls to the new entry.
        /// </summary>
        public void LogMessage(int pSpeakerId, string pMessage)
        {
            AIChatDataMgr.AddMessage(pSpeakerId, pMessage);
            RefreshChatView();
        }

        public void LogEmoji(int pSpeakerId, EmojiSet pSet, EmojiExpression pExpression)
        {
            // Enum ToString gives member names, so the sprite path is pathChatRes followed by
            // Emoji_<set>_<expression>.
            string pictureId = AIChatVars.pathChatRes + "Emoji_" + pSet.ToString() + "_" + pExpression.ToString() ;
            Debug.Log(pictureId);
            AIChatDataMgr.AddPictureOrVideo(pSpeakerId, pictureId, false, false, 0);
            RefreshChatView();
        }

        /// <summary>
        /// Shared pictures keep pPictureId as given; all others are prefixed with the current
        /// course's resource folder.
        /// </summary>
        public void LogPicture(int pSpeakerId, string pPictureId, bool isVideo, bool isShared, bool isFrameless = false, int pContentWidth = 0)
        {
            string pictureId = "";
            if (isShared) {
                pictureId = pPictureId;
            }else{
                pictureId = Constants.pathClassesRes + Data.courseObj.courseid + "/" + pPictureId;
            }
            AIChatDataMgr.AddPictureOrVideo(pSpeakerId, pictureId, isVideo, isFrameless, pContentWidth);
            RefreshChatView();
        }

        public void SetWordChoiceLabels()
        {
        }

        /// <summary>
        /// Only logs whether the chosen id equals correctAnswerId; it changes no state.
        /// </summary>
        public void onChoiceSelected()
        {
            int choice_id = GlobalVariables.GetIntegerValue(AIChatVars.VarChoiceId);

            if (choice_id == correctAnswerId)
            {
                Debug.Log(choice_id + " Right");
            }
            else
            {
                Debug.Log(choice_id + " Wrong");
            }
        }

        /// <summary>
        /// Hides the check button and clears the VarPaused global.
        /// </summary>
        public void onCheckButtonClicked()
        {
            checkButton.SetActive(false);
            GlobalVariables.SetBooleanValue(AIChatVars.VarPaused, false);
        }

        /// <summary>
        /// Ends the round: marks the game paused, stops all action lists, hides the voice module
        /// and starts the NextGame coroutine with a 2 second argument.
        /// </summary>
        public void onWinGame()
        {
            isPaused = true;
            KickStarter.actionListManager.KillAllLists();
            HideVM();
            StartCoroutine(NextGame(2f));
        }

        /// <summary>
        /// Waits 2 seconds, then runs the Logic/SQ_Endgame action list; the local actionList hides
        /// the field, so the field is left unchanged.
        /// </summary>
        IEnumerator endActionList()
        {
            yield return new WaitForSeconds(2f);
            AC.ActionListAsset actionList = (AC.ActionListAsset)Resources.Load(Constants.pathActionListRes + "Logic/SQ_Endgame");
            actionList.Interact();
        }

        public void onWinGame2()
        {
            onWinGame();
        }

        /// <summary>
        /// Called after each new message; the list view must already have been set up by
        /// RefreshScrollView, which Start calls first.
        /// </summary>
        private void RefreshChatView()
        {
            mLoopListView.SetListItemCount(AIChatDataMgr.TotalItemCount, false);
            mLoopListView.RefreshAllShownItem();
            mLoopListView.MovePanelToItemIndex(AIChatDataMgr.TotalItemCount, 0);
        }

        /// <summary>
        /// The first call registers OnGetItemByIndex as the item provider; later calls only update
        /// the count and redraw the visible items.
        /// </summary>
        private void RefreshScrollView()
        {
            if (scrollviewInited)
            {
                mLoopListView.SetListItemCount(AIChatDataMgr.TotalItemCount, true);
                mLoopListView.RefreshAllShownItem();
            }
            else
            {
                mLoopListView.InitListView(AIChatDataMgr.TotalItemCount, OnGetItemByIndex);
                scrollviewInited = true;
            }
        }

        /// <summary>
        /// Item provider for the list view. It returns null for an index out of range or a missing
        /// message. Otherwise it picks a bubble prefab by speaker (player on the right, the middle
        /// id in the centre, everyone else on the left) and fills it with the message.
        /// </summary>
        private LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
        {
            if (index < 0 || index >= AIChatDataMgr.TotalItemCount)
            {
                return null;
            }

            AIChatMsg itemData = AIChatDataMgr.GetChatMsgByIndex(index);
            if (itemData == null)
            {
                return null;
            }

            LoopListViewItem2 item = null;

            if (itemData.mPersonId == AIChatVars.ChatPlayerId)
            {
                item = listView.NewListViewItem("ChatBubbleRight");
            }
            else if (itemData.mPersonId == AIChatVars.ChatMiddleId)
            {
                item = listView.NewListViewItem("ChatBubbleMiddle");
            }
            else
            {
                item = listView.NewListViewItem("ChatBubbleLeft");
            }

            AIChatItem itemScript = item.GetComponent<AIChatItem>();
            // The flag lets Init run once per item even when the same item is handed out again,
            // while SetItemData runs every time.
            if (item.IsInitHandlerCalled == false)
            {
                item.IsInitHandlerCalled = true;
                itemScript.Init();
            }
            itemScript.SetItemData(itemData, index);
            return item;
        }

        public override void Update()
        {
            base.Update();
        }

        /// <summary>
        /// Counts _timeLeft down by one each time totalTime has reached 1, then redraws the timer.
        /// At zero it shows 0:00 and calls onWinGame unless the voice module is still scoring. With
        /// 125 seconds left it becomes 124, shown as 2:04.
        /// </summary>
        protected void UpdateTime()
        {
            //update on screen timer
            if (timerIcon)
            {
                if (_timeLeft <= 0f)
                {
                    _timeLeft = 0f;
                    timerText.text = "0:00";
                    if (!CoreEngine.Get.voiceModule.IsCalculating)
                    {
                        //if not calculating the score, then end the game
                        onWinGame();
                    }

                    return;
                }
                else if (timerText && totalTime >= 1)
                {
                    _timeLeft--;
                    float min = Mathf.Floor(_timeLeft / 60);
                    string strMin = min.ToString();
                    float second = (_timeLeft % 60);
                    string strSec = second.ToString("00");
                    timerText.text = strMin + ":" + strSec;
                    totalTime = 0;
                }
            }

        }
        
        /// <summary>
        /// Ignored while the voice module is scoring; the current time scale is saved before
        /// freezing so that restart, next and quit can restore it.
        /// </summary>
        public override void onPauseButtonClicked()
        {
            if (!CoreEngine.Get.voiceModule.IsCalculating)
            {   
                gameTopBar.ShowPauseMenu(true);
                isPaused = true;
                prevTimeScale = Time.timeScale;
                Time.timeScale = 0;
            }
        }

        /// <summary>
        /// Finds the top bar's PauseButton child by name and hides it; does nothing when there is
        /// no top bar.
        /// </summary>
        public void HidePauseButton()
        {
            if (gameTopBar != null)
            {
                gameTopBar.transform.Find("PauseButton").gameObject.SetActive(false);
            }
        }

        public override void onContinueButtonClicked()
        {
            base.onContinueButtonClicked();
        }

        /// <summary>
        /// Restores the time scale and clears the static words list. Sentence ids are cleared only
        /// when no sentences remain. These are the lists InitData reads.
        /// </summary>
        public override void onNextButtonClicked()
        {
            Time.timeScale = prevTimeScale;

            AIChatDataMgr.words.Clear();

            if (AIChatDataMgr.sentencelist.Count == 0)
            {
                AIChatDataMgr.sentenceID.Clear();
            }
            base.onNextButtonClicked();
        }

        /// <summary>
        /// Closes the pause menu and restores the time scale saved on pause.
        /// </summary>
        public virtual void onRestartButtonClicked()
        {
            gameTopBar.ShowPauseMenu(false);
            isPaused = false;
            Time.timeScale = prevTimeScale;
        }

        void onConfirmNoClicked()
        {
            CoreEngine.Get.confirmDialog.SetActive(false);
        }

        /// <summary>
        /// Clears the current task, closes the pause menu, restores the time scale and quits
        /// through Director.
        /// </summary>
        void ConfirmSwitch()
        {
            // Back to main menu too
            Data.task = null;

            gameTopBar.ShowPauseMenu(false);
            isPaused = false;
            Time.timeScale = prevTimeScale;
            Director.QuitGame();
        }

    }
}
