/*
 * Runs a picture-matching round. Two shuffled grids of word pictures are shown, and picking one
 * from each fills a left slot and a right slot. Judge compares the two picked words: a match
 * tweens both slots together, awards two stars and unlocks recording the word, while a mismatch
 * plays a wrong sound, puts both pictures back in their grids and resets through InitOther.
 * Callback turns the graded recording into more stars, then resets for the next pair or shows the
 * end screen once wordList is empty. isEnableClick controls picking and isStart controls recording
 * across these steps.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public class ImageMatcheCtrl : GameModule {
        public Transform                merge_1;
        public Transform                merge_2;
        public Transform                image_1;
        public Transform                image_2;
        public Transform                separate_1;
        public Transform                separate_2;
        public GameObject               okImageObj;
        public GameObject               okStarObj;
        public GameObject               endImageObj;
        public StarGroupCtrl            starGroupCtrl;
        /// <summary>
        /// The left and right grids of picture buttons. InitImages renames each button to its word
        /// plus "_1" or "_2", and Judge uses that name to find the button again.
        /// </summary>
        public List<Transform>          imgTFS_1            = new List<Transform>();
        public List<Transform>          imgTFS_2            = new List<Transform>();
        public Text                     wordText;
        public GameObject               tryAgainObj;
        public List<string>             wordList            = new List<string>();
        public List<string>             wordAudioList       = new List<string>();
        public List<string>             wordImageList       = new List<string>();
        private string                  leftWord;
        private string                  rightWord;
        /// <summary>
        /// While this is true, StartPlayAudio plays the word but starts no recording. DoMerge's
        /// callback clears it after a match, and a passing grade or the end of the game sets it
        /// again.
        /// </summary>
        private bool                    isStart;
        /// <summary>
        /// Maps each word to its image key and is filled by LoadQuestion_Explain. Dictionary.Add
        /// throws on a repeated word, so the question content must list each word only once.
        /// </summary>
        private Dictionary<string,string>wordImageDic       = new Dictionary<string, string>();
        private Dictionary<string,string>wordAudioDic       = new Dictionary<string, string>();
        public VerticalLayoutGroup      verticalLayout;
        /// <summary>
        /// Judge clears this as soon as both slots hold a picture, so no third pick can land before
        /// the pair is resolved. InitOther sets it again.
        /// </summary>
        private bool                    isEnableClick;
        /// <summary>
        /// Counts recordings in a row that earned no star for the current word. Callback moves on
        /// after the third, and a new match resets the count.
        /// </summary>
        private int                     recordCount;
        // 记录答错的次数
        private int                     starCount;
        public Text starCountText;

        public override void Start(){
            base.    Start();
            StartGame();
            CreateExplainBar();
        }

        public override void Update(){
            base.    Update();
        }

        public override void StartGame() {
            base.    StartGame();
            starCount   = 0;
            LoadQuestion_Explain();
            InitImages();
            InitOther();
            starCountText.text = "0";
        }

        public override void LoadQuestion_Explain() {
            base.        LoadQuestion_Explain();
            // The question content is one '|'-separated string. The three Get…_Explain helpers
            // read their word, audio and image lists from the same pieces, and the loop below
            // pairs entries that share an index.
            List<string> list = new List<string>(ExplainManage.explainItem.content.Split('|'));
            // 获取单词语音列表
            wordList        = GetWordList_Explain(list);
            wordAudioList   = GetWordAudioList_Explain(list);
            wordImageList   = GetWordImageList_Explain(list);
            for(int i = 0; i < wordList.Count; i++){
                wordImageDic.Add(wordList[i],wordImageList[i]);
                wordAudioDic.Add(wordList[i],wordAudioList[i]);
            }
        }

        public void InitImages(){
            // Each entry is an index into wordList, one per grid slot. list_2 is drawn
            // independently and is also sized by imgTFS_1.Count, while the second loop reads one
            // entry per button of imgTFS_2.
            List<int> list_1       = Tools.CreateRandom(imgTFS_1.Count,imgTFS_1.Count);
            List<int> list_2       = Tools.CreateRandom(imgTFS_1.Count,imgTFS_1.Count);
            for(int i = 0; i < imgTFS_1.Count; i++){
                string text         = wordList[list_1[i]];
                // The "_1" or "_2" suffix selects which picture variant of the word's image key
                // goes on this grid.
                Sprite sprite       = Tools.LoadWordSprite(wordImageDic[text] + "_1");
                Transform imgTF     = imgTFS_1[i];
                imgTF.GetComponent<Image>().sprite  = sprite;
                imgTF.name          = text + "_1";
                    // Listeners are cleared first so that rerunning InitImages leaves one handler
                    // per button. The lambda captures this iteration's own text, sprite and imgTF.
                    imgTF.GetComponent<Button>().onClick.RemoveAllListeners();
                 imgTF.GetComponent<Button>().onClick.AddListener(() => {
                    if (isEnableClick) {
                        imgTF.        gameObject.SetActive(false);
                        leftWord    = text;
                        image_1.      GetComponent<Image>().sprite  = sprite;
                        image_1.      gameObject.SetActive(true);
                        // The slot takes the button's name so that a mismatch can find this hidden
                        // button and show it again.
                        image_1.name= imgTF.name;
                        Judge();
                    }
                 });
                }

             for(int i = 0; i < imgTFS_2.Count; i++){
                string text         = wordList[list_2[i]];
                Sprite sprite       = Tools.LoadWordSprite(wordImageDic[text] + "_2");
                Transform imgTF     = imgTFS_2[i];
                imgTF.GetComponent<Image>().sprite = sprite;
                imgTF.name          = text + "_2";
                    imgTF.GetComponent<Button>().onClick.RemoveAllListeners();
                 imgTF.GetComponent<Button>().onClick.AddListener(() => {
                    if (isEnableClick) {
                        imgTF.        gameObject.SetActive(false);
                        rightWord   = text;
                        image_2.      GetComponent<Image>().sprite = sprite;
                        image_2.      gameObject.SetActive(true);
                        image_2.name=imgTF.name;
                        Judge();
                    }
                });
            }

        }

        /// <summary>
        /// Resets the board for the next pick. Buttons hidden for a matched pair are not shown
        /// again here, so each matched word leaves both grids.
        /// </summary>
        private void InitOther(){
            isStart                 = true;
            okImageObj.SetActive(false);
            okStarObj.SetActive(false);
            // 将语音模块移出
            CoreEngine.Get.voiceModule.transform.SetParent(GameObject.Find("Canvas").transform);
            CoreEngine.Get.voiceModule.transform.SetAsFirstSibling();
            wordText.gameObject.SetActive(false);
            tryAgainObj.SetActive(false);
            isEnableClick           = true;
            starGroupCtrl.gameObject.SetActive(false);
            // 重置
            image_1.gameObject.SetActive(false);
            image_2.gameObject.SetActive(false);
            // Null sprites mark the slots as empty, and Judge waits until both are set. The
            // positions go back to the separate_ anchors, because DoMerge's tweens moved the slots
            // away from them.
            image_1.GetComponent<Image>().sprite    = null;
            image_2.GetComponent<Image>().sprite    = null;
            image_1.position        = separate_1.position;
            image_2.position        = separate_2.position;
            verticalLayout.padding.bottom           = 260;
            verticalLayout.spacing                  = 0;
        }

        private void Judge(){
            // An empty slot means only one side has been picked, so nothing is judged yet.
            if(image_1.GetComponent<Image>().sprite == null || image_2.GetComponent<Image>().sprite == null){
                return;
            }
            isEnableClick = false;
            // 判断左右图片是否匹配
            if(leftWord == rightWord){
                // word and Chivox.SentText set the text the next recording is graded against.
                // Removing the word from wordList is what Callback checks to decide whether the
                // game is over.
                recordCount     = 0;
                Debug.Log("匹配正确");
                word = leftWord;
                Chivox.SentText = word;
                wordText.text   = leftWord;
                wordList.Remove(word);
                // 移动图片并合并
                DoMerge();
            }else{
                Debug.Log("匹配失败");
                // 匹配失败动画
                tryAgainObj.SetActive(true);
                verticalLayout.padding.bottom   = 80;
                verticalLayout.spacing          = 80;
                StartCoroutine(PlayTryAgain(() => {
                    // Only the two buttons whose names equal the slots' names are shown again.
                    // InitOther then empties the slots and turns picking back on.
                    foreach(var i in imgTFS_1){
                        if(i.name == image_1.name){
                            i.gameObject.SetActive(true);
                        }
                    }
                    foreach(var i in imgTFS_2){
                        if(i.name == image_2.name){
                            i.gameObject.SetActive(true);
                        }
                    }
                    InitOther();
                }));
            }
        }

        /// <summary>
        /// Both slots tween their local x to the merge anchors over one second, on separate
        /// sequences. Only the left slot's sequence has a follow-up callback, which shows the
        /// success objects and adds two stars. When explainTopBar.PlayAudio(true, …) finishes, it
        /// shows the word, moves the voice module into the layout and clears isStart so the start
        /// button can record.
        /// </summary>
        public void DoMerge(Action action = null){
            //图片1移动到合并容器位置
            var image1_1  = image_1.GetComponent<RectTransform>().DOLocalMoveX(merge_1.GetComponent<Transform>().localPosition.x,1f);
            var seq_1     = DOTween.Sequence();
            seq_1.Append(image1_1).AppendCallback(() => {
                okImageObj.SetActive(true);
                okStarObj.gameObject.SetActive(true);
                verticalLayout.padding.bottom = 80;
                verticalLayout.spacing        = 80;
                starCount    += 2;
                StartCoroutine(explainTopBar.PlayAudio(true,() => {
                    okStarObj.gameObject.SetActive(false);
                    wordText.  gameObject.SetActive(true);
                    CoreEngine.Get.voiceModule.transform.SetParent(verticalLayout.transform);
                    verticalLayout.spacing      = 20;
                    isStart                     = false;
                    starCountText.text          = starCount + "";
                }));
            });

            var image_1_2 = image_2.GetComponent<RectTransform>().DOLocalMoveX(merge_2.GetComponent<Transform>().localPosition.x,1f);
            var seq_2     = DOTween.Sequence();
            seq_2.Append(image_1_2);
        }

        public void OnStartButtonClicked(){
            StartCoroutine(StartPlayAudio());
        }

        /// <summary>
        /// Plays the left word's audio and waits for its length; a missing clip skips straight on.
        /// Recording starts only when isStart is false, and setting it to true stops repeated
        /// presses from starting another recording until Callback or DoMerge clears it.
        /// </summary>
        private IEnumerator StartPlayAudio() {
            AudioClip audioClip = Tools.LoadAudio(leftWord,"word");
            if(audioClip != null){
                AudioController.Instance?.PlaySound(audioClip);
                yield return new WaitForSeconds(audioClip.length);
            }
            if (!isStart) {
                isStart   = true;
                CoreEngine.Get.voiceModule.onRecordButtonClicked();
            }
        }

        /// <summary>
        /// Chivox.WordGrade is turned into stars by starGroupCtrl.StarsCtrl. A grade worth at least
        /// one star is scored, and after the audio it leads to the next pair or the end screen.
        /// Otherwise the learner may retry, until the third starless recording in a row moves on
        /// with no stars. Example: two starless recordings leave recordCount at 2 with isStart
        /// false for a retry, and the third brings it to 3 and calls InitOther.
        /// </summary>
        public override void Callback() {
            base.    Callback();
            starGroupCtrl.gameObject.SetActive(true);
            verticalLayout.spacing  = 20;
            int itemStarCount   = starGroupCtrl.StarsCtrl(Chivox.WordGrade,true);
            if(itemStarCount >= 1){
                Data.runTaskData.runScore += Chivox.WordGrade;
                Data.runTaskData.ElementData(word,ElementType.Word).score = Chivox.WordGrade;
                StartCoroutine(explainTopBar.PlayAudio(true,() => {
                    if(wordList.Count <= 0){
                        isStart = true;
                        endImageObj.SetActive(true);
                    }else{
                        InitOther();
                    }
                    // Stars are added only after the audio finishes. For example, a match (2
                    // stars) followed by a three-star recording takes starCount from 0 to 5.
                    starCount += itemStarCount;
                    starCountText.text = starCount + "";
                }));
            }else{
                recordCount++;
                if(recordCount >= 3){
                    if(wordList.Count <= 0){
                        isStart = true;
                        endImageObj.SetActive(true);
                    }else{
                        InitOther();
                    }
                    return;
                }
                isStart = false;
                AudioController.Instance.PlaySound(seWrong);
            }
        }

        /// <summary>
        /// Plays seWrong and waits its full length before running the reset action, so the grids
        /// stay locked while the sound plays.
        /// </summary>
        private IEnumerator PlayTryAgain(Action action = null){
            AudioController.Instance.PlaySound(seWrong);
            yield return new WaitForSeconds(seWrong.length);
            action?.Invoke();
        }

        public void OnExitButtonClicked() {
            StartCoroutine(AddGold(starCount,ExplainManage.explainItem.P));
        }
    }
