/*
 * Steps through the question's words one at a time. Each word shows its picture and text; the
 * start button plays the word's audio and then starts a recording, and the graded result becomes 0
 * to 5 stars. A grade worth a star saves the learner's recording and moves on to the next word,
 * and after the last word the "WordGAMEL" scene is loaded. WordGameSLManager keeps the star total,
 * the recordings and the image keys in static fields so that scene can read them.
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

public class WordGameSCtrl : GameModule {
    public List<string>             wordList        = new List<string>();
    public List<string>             wordAudioList   = new List<string>();
    public List<string>             wordImageList   = new List<string>();
    public Image                    wordImage;
    public Text                     wordText;
    private AudioClip               audioclip;
    public StarGroupCtrl            starGroupCtrl;
    private int                     elementIndex;             // 元素的顺序id
    private bool                    isStart;
    private int                     starCount;
    public Transform                tipTF;
    public Transform                microphoneTF;
    public Text starCountText;

    public override void Start(){
        CreateExplainBar();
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

    public void Init(){
            // Shows wordList[elementIndex] and sets it as the grading text. audioclip may come
            // back null, in which case StartPlayAudio records without playing anything.
            word    = wordList[elementIndex];
            wordText.text   = word;
            Chivox.SentText = word;
            wordImage.      sprite      = Tools.LoadWordSprite(wordImageList[elementIndex]);
            audioclip       = Tools.LoadAudio(wordAudioList[elementIndex],"word");
    }

    public override void StartGame() {
         base.    StartGame();
        elementIndex    = 0;
        starCountText.text = "0";
        // LoadQuestion_Explain already shows the first word and moves elementIndex to 1. InitData
        // then resets the shared stars and recordings for these words.
        LoadQuestion_Explain();
        WordGameSLManager.InitData(wordList,wordImageList);
    }

    public void onStartButtonClicked(){
        if(isStartGame){
            StartCoroutine(StartPlayAudio());
        }
    }

    public override void LoadQuestion_Explain() {
        base.        LoadQuestion_Explain();
        List<string> list = new List<string>(ExplainManage.explainItem.content.Split('|'));
        // 获取单词图片列表
        wordList        = GetWordList_Explain(list);
        wordAudioList   = GetWordAudioList_Explain(list);
        wordImageList   = GetWordImageList_Explain(list);
        NextWord_Explain();
    }

    protected override void NextElement(int num) {
        base.        NextElement(num);
    }

    // 下一个单词(新版)
    private void NextWord_Explain(){
        Init();
        elementIndex++;
    }

    private IEnumerator StartPlayAudio() {
        if(audioclip != null){
            AudioController.Instance?.PlaySound(audioclip);
            yield return new WaitForSeconds(audioclip.length);
        }
        if (!isStart) {
            isStart   = true;
            CoreEngine.Get.voiceModule.onRecordButtonClicked();
            // The microphone's child image marks a recording in progress, and Callback hides it
            // again.
            microphoneTF.Find("Image").     gameObject.SetActive(true);
        }
    }

    public override void Callback() {
        base.    Callback();
        starCount   = StarsCtrl(Chivox.WordGrade);
        if(starCount >= 1){
            Data.runTaskData.runScore += Chivox.WordGrade;
            Data.runTaskData.ElementData(word,ElementType.Word).score = Chivox.WordGrade;
            StartCoroutine(_ShowTip(true,Chivox.WordGrade,starCount,() => {
                if(elementIndex >= wordList.Count){
                    SceneManager.LoadScene("WordGAMEL");
                }else{
                    NextWord_Explain();
                }
            }));
            // The recording is stored right away, while _ShowTip is still waiting, so the manager
            // holds it before the next word or scene loads. Renaming the clip to the word
            // satisfies AddAudioClip's name check.
            if(Chivox.GetRecordAudio() != null){
                AudioClip newClip   = Chivox.GetRecordAudio();
                newClip.name        = word;
                WordGameSLManager.AddAudioClip(word,newClip);
            }
        }else{
            StartCoroutine(_ShowTip(false,Chivox.WordGrade,starCount,() => {
            }));
        }
        microphoneTF.Find("Image").gameObject.SetActive(false);
    }

    /// <summary>
    /// Example: a score of 85 gives 4 stars and 59.9 gives 2. Anything under 20 gives 0, which
    /// Callback treats as a failed try.
    /// </summary>
    public int StarsCtrl(float score) {
        int starCount = 0;
        // 规则:0-20颗星，20-40颗星，40-60颗星，60-80颗星，80-90颗星，90-100颗星
        if (score >= 90)
        {
            starCount = 5;
        }
        if (score >= 80 && score < 90)
        {
            starCount = 4;
        }
        if (score >= 60 && score < 80)
        {
            starCount = 3;
        }
        if (score >= 40 && score < 60)
        {
            starCount = 2;
        }
        if (score >= 20 && score < 40)
        {
            starCount = 1;
        }
        return starCount;
    }
    // 新版打分提示
    private IEnumerator _ShowTip(bool b,float score,int starCount,Action action){
         ShowTip(b,score);
        // 等待界面缩小
        yield    return        new WaitForSeconds(1);
        if(b){
            // 成功播放音效
            StartCoroutine(explainTopBar.PlayAudio(true,() => {
                tipTF.            gameObject. SetActive(false);
                WordGameSLManager.StarCount += starCount;
                starCountText.             text        = WordGameSLManager.StarCount + "";
                action?.Invoke();
            }));
        }else{
            // 播放失败语音
            yield                       return                    new WaitForSeconds(seWrong.length);
            StartCoroutine(explainTopBar.PlayAudio(false,() => {
                tipTF.            gameObject. SetActive(false);
                action?.Invoke();
            }));
        }
        isStart                         = false;
    }

    private void ShowTip(bool b,float score) {
        tipTF.gameObject.SetActive(true);
        if(b){
            starGroupCtrl.gameObject.SetActive(true);
            starGroupCtrl.StarsCtrl(score,true);
            tipTF.Find("Image/Good"     ).gameObject.SetActive(true );
            tipTF.Find("Image/TryAgain" ).gameObject.SetActive(false);
        }else{
            starGroupCtrl.gameObject.SetActive(false);
            tipTF.Find("Image/Good"     ).gameObject.SetActive(false);
            tipTF.Find("Image/TryAgain" ).gameObject.SetActive(true );
            AudioController.Instance.PlaySound(seWrong);
        }
    }
}

/// <summary>
/// Static state shared by WordGameSCtrl and WordGameLCtrl. Because the fields are static, it
/// persists across the scene load between them.
/// </summary>
public class WordGameSLManager{
    public static  int                              StarCount;
    public static  Dictionary<string,AudioClip>    wordRecordClipDic = new Dictionary<string, AudioClip>();
    public static  Dictionary<string,string>       wordImageDic = new Dictionary<string, string>();

    /// <summary>
    /// Resets stars and recordings and registers each word with a null clip, skipping repeated
    /// words. wordImageDic is never cleared here, so a word keeps the first image key it was
    /// registered with. wordImaList needs at least as many entries as wordList.
    /// </summary>
    public static void InitData(List<string> wordList,List<string> wordImaList){
        wordRecordClipDic.Clear();
        StarCount   = 0;
        for(int i = 0; i < wordList.Count; i++){
            if(!wordRecordClipDic.ContainsKey(wordList[i])){
                wordRecordClipDic.Add(wordList[i],null);
            }
            if(!wordImageDic.ContainsKey(wordList[i])){
                wordImageDic.Add(wordList[i],wordImaList[i]);
            }
        }
    }

    /// <summary>
    /// Updates only known words, and only with a clip named after the word. clip must be non-null,
    /// since its name is read.
    /// </summary>
    public static void AddAudioClip(string word,AudioClip clip){
        if(wordRecordClipDic.ContainsKey(word) && clip.name == word){
            wordRecordClipDic[word] = clip;
        }
    }

    /// <summary>
    /// Clears only the recordings; StarCount and the image keys stay.
    /// </summary>
    public static void ClearData(){
        wordRecordClipDic.Clear();
    }
}
