/*
 * Runs a second word game using the words and recordings kept in WordGameSLManager. Each round
 * picks a random word not yet asked. In stage light1 the learner finds its picture in a grid,
 * earning 5, 3 or 1 stars for a first, second or third try. Stage light2 then shows the picture
 * and lets the learner hear the word and record it. A grade worth a star stores the recording and
 * starts the next round. Once every word has been asked, light3 appears, and its buttons replay
 * each word's stored recording. All stars go into the shared WordGameSLManager.StarCount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class WordGameLCtrl : GameModule {
    public List<string>             wordList  = new List<string>();
    public string                   currentWord;
    /// <summary>
    /// Holds whatever WordGameSLManager stored for the word, which stays null unless a passing
    /// recording was saved.
    /// </summary>
    public AudioClip                currentWordClip;
    /// <summary>
    /// Counts clicks on light1 pictures in this round, right or wrong. Init1 resets it.
    /// </summary>
    private int                     answerTimes     = 0;
    public List<Transform>          wordsIma_Light1 = new List<Transform>();
    public GameObject               light1;
    public GameObject               light2;
    public GameObject               light2_recordObj;
    public GameObject               light3;
    public AudioClip                light3_Clip;
    public Transform                wordIma_Light2;
    private bool                    isStart;
    public List<Transform>          wordsIma_Light3 = new List<Transform>();
    public List<Transform>          buttons_Light3  = new List<Transform>();
    public StarGroupCtrl            starGroupCtrl;
    public Text starCountText;

    public override void Start(){
        CreateExplainBar();
        // base.Start and StartGame run only after purdahCtrl.Open and PlayGameExplain call back.
        // If purdahCtrl is null, the null-conditional skips the whole chain.
        purdahCtrl?.Open(()=>{
        StartCoroutine(PlayGameExplain(!Data.isPlayed,()=>{
            base.Start();
            StartGame();
         }));
        });
        }

        public override void Update(){
            base.Update();
        }

        public override void StartGame(){
            base.StartGame();
            // Starts from the star total carried in WordGameSLManager rather than from zero.
            starCountText.text = WordGameSLManager.StarCount + "";
            LoadQuestion_Explain();

            LoadData();
        }

        private void LoadData(){
            // wordList receives every word the manager knows. Init removes one word per round, so
            // the list holds the words not yet asked.
            foreach(var i in WordGameSLManager.wordRecordClipDic){
                wordList.Add(i.Key);
            }
            Init();
            Init3();
        }

        private void Init(){
            // Integer UnityEngine.Random.Range excludes its upper bound, so any index from 0 to
            // Count-1 can be chosen. Callback calls Init again only while words remain.
            currentWord = wordList[UnityEngine.Random.Range(0,wordList.Count)];
            currentWordClip = WordGameSLManager.wordRecordClipDic[currentWord];
            starGroupCtrl.gameObject.SetActive(false);
            wordList.Remove(currentWord);
            // Picture_Audio l_1
                Init1();
            // Picture_audio l_2
            Init2();
            light1.SetActive(true);
            light2.SetActive(false);
            light3.SetActive(false);
        }

        private void Init1(){
            answerTimes         = 0;
            List<int> randomList      = Tools.CreateRandom(wordsIma_Light1.Count,wordsIma_Light1.Count);
            List<string> wordList_2   = new List<string>();
            // Distractor pictures come from all known words, including ones already asked, not
            // just from wordList.
            foreach(var item in WordGameSLManager.wordRecordClipDic){
                wordList_2.Add(item.Key);
            }
            // With fewer words than picture slots, the grid keeps its previous pictures and
            // listeners.
            if(wordList_2.Count < wordsIma_Light1.Count){
                return;
            }
            List<string> wordImaList  = new List<string>();
            for(int i = 0; i < randomList.Count; i++){
                wordImaList.Add(wordList_2[randomList[i]]);
            }
            // 保证有一张当前图片，并且不出现重复图片
            if(!wordImaList.Contains(currentWord)){
                // If the random draw missed the current word, one random slot is overwritten with
                // it.
                wordImaList[UnityEngine.Random.Range(0,wordImaList.Count)] = currentWord;
            }
            for(int i = 0; i < wordsIma_Light1.Count; i++){
                wordsIma_Light1[i].   GetComponent<Image>().sprite = Tools.LoadWordSprite(WordGameSLManager.wordImageDic[wordImaList[i]]);
                // The slot's name carries its word, and the click handler compares that name with
                // currentWord at click time.
                wordsIma_Light1[i].   name  = wordImaList[i];
                wordsIma_Light1[i].   gameObject.SetActive(true);
            }

            foreach (var wordIma in wordsIma_Light1)
            {
                wordIma.          GetComponent<Button>().onClick.RemoveAllListeners();
                wordIma.          GetComponent<Button>().onClick.AddListener(() => {
                    // Example: wrong, wrong, right gives answerTimes 3 and one star. A correct
                    // fourth or later click matches no case and adds nothing, but it still opens
                    // light2. Stars are added only after explainTopBar's audio ends.
                    answerTimes++;
                    if (wordIma.name == currentWord)
                    {
                        Debug.Log("回答正确");
                        switch(answerTimes){
                            case 1:
                                Debug.Log("第一次回答正确，加5颗星");
                                StartCoroutine(explainTopBar.PlayAudio(true,() => {
                                    WordGameSLManager.StarCount     += 5;
                                    starCountText.text              = WordGameSLManager.StarCount + "";
                                }));
                                break;
                            case 2:
                                Debug.Log("第二次回答正确，加3颗星");
                                        StartCoroutine(explainTopBar.PlayAudio(true,() => {
                                        WordGameSLManager.       StarCount += 3;
                                        starCountText.              text        = WordGameSLManager.StarCount + "";
                                }));
                                break;
                            case 3:
                                Debug.Log("第三次回答正确，加1颗星");
                                    StartCoroutine(explainTopBar.PlayAudio(true,() => {
                                        WordGameSLManager.       StarCount++;
                                        starCountText.              text        = WordGameSLManager.StarCount + "";
                                }));
                                break;
                        }
                        light1.SetActive(false);
                        light2.SetActive(true);
                        StartCoroutine(ShowLight2());
                    }
                    else
                    {
                        // A wrong pick changes nothing except answerTimes, so the learner keeps
                        // choosing.
                        Debug.Log("回答错误");
                    }
                });
            }

        }

        private void Init2(){
            wordIma_Light2.GetComponent<Image>().sprite = Tools.LoadWordSprite(WordGameSLManager.wordImageDic[currentWord]);
        }

        private IEnumerator ShowLight2(){
            Debug.Log("播放欢呼音效");
            // Clearing isStart here is what lets onRecordButtonClicked start a recording on
            // light2. Nothing follows the three-second wait.
            isStart = false;
         // 当前页结束全部动效
            yield            return new WaitForSeconds(3);
        }

        // 界面3初始化
        private void Init3(){
            List<string> wordList = new List<string>();
            foreach(var item in WordGameSLManager.wordRecordClipDic){
                wordList.Add(item.Key);
            }

            // Sets up only as many buttons as both lists allow, once at game start. The clip is
            // looked up on each click, so a recording saved later in the session is the one that
            // plays.
            for(int i = 0; i < wordsIma_Light3.Count && i < wordList.Count; i++){
                string word = wordList[i];
                wordsIma_Light3[i].   GetComponent<Image>().sprite = Tools.          LoadWordSprite(WordGameSLManager.wordImageDic[word]);
                buttons_Light3 [i].   GetComponent<Button>().onClick.RemoveAllListeners();
                buttons_Light3 [i].   GetComponent<Button>().onClick.AddListener(() => {
                    AudioController.  Instance.PlaySound(WordGameSLManager.wordRecordClipDic[word]);
                });
            }

        }

        // 播放单词语音
        public void PlayWordClip(){
            AudioController.Instance.PlaySound(currentWordClip);
        }

        public void PlayAndRecord(){
            StartCoroutine(PlayRecord());
        }

        private IEnumerator PlayRecord(){
            AudioController.Instance.PlaySound(currentWordClip);
            if(currentWordClip != null){
                // Waits for the word clip to finish before recording, and skips the wait when no
                // clip is stored.
                yield return new WaitForSeconds(currentWordClip.length);
            }
            onRecordButtonClicked();
        }

        /// <summary>
        /// Sets the word the grader checks against. A recording starts only when isStart is false.
        /// isStart then stays true until Callback sees a starless grade or ShowLight2 clears it for
        /// the next word.
        /// </summary>
        public void onRecordButtonClicked(){
            word = currentWord;
            Chivox.SentText = currentWord;
            if (!isStart) {
                isStart     = true;
                CoreEngine.Get.voiceModule.onRecordButtonClicked();
            }
        }

        public override void Callback() {
            base.    Callback();
            starGroupCtrl.gameObject.SetActive(true);
            int starCount = starGroupCtrl.StarsCtrl(Chivox.WordGrade,true);
            if(starCount >= 1){
                Data.runTaskData.runScore += Chivox.WordGrade;
                Data.runTaskData.ElementData(word,ElementType.Word).score = Chivox.WordGrade;
                // 保存录音
                if(Chivox.GetRecordAudio() != null){
                    AudioClip newClip = Chivox.GetRecordAudio();
                    // The clip is renamed to the word first, because AddAudioClip stores a clip
                    // only if its name equals its word.
                    newClip.    name  = word;
                    WordGameSLManager.AddAudioClip(word,newClip);
                }

                // After the success audio, the stars are added. An empty wordList means every word
                // has been asked, so light3 replaces the other stages.
                StartCoroutine(explainTopBar.PlayAudio(true,() => {
                    WordGameSLManager.StarCount += starCount;
                    starCountText.              text    = WordGameSLManager.StarCount + "";
                    // 当前页结束全部动效
                    if(wordList.Count <= 0){
                        // 完成全部页面
                        Debug.Log("已经练习完所有的单词，结束");
                        light1.    SetActive(false);
                        light2.    SetActive(false);
                        light3.    SetActive(true);
                        AudioController        .   Instance.PlaySound(light3_Clip);
                    }else{
                    // 进行下一页
                        Debug.Log("下一题");
                        Init();
                    }
                }));
            }else{
                // A starless grade only reopens recording, so the learner can try the same word
                // again.
                isStart     = false;
            }
        }

        // 退出按钮点击
        public void OnExitButtonClicked() {
            // Exits with the shared star total, which includes the stars earned in WordGameSCtrl.
            StartCoroutine(AddGold(WordGameSLManager.StarCount,ExplainManage.explainItem.P));
        }
    }
