/*
 * Shows one unit's word, paragraph and dialogue scores and their average as pie charts. Each
 * enable re-shows all three sections, then CalculateScores fetches the scores for
 * Data.currentUnit, hides any section whose score is -1 and fills the charts on a 0 to 100 scale.
 */
using UnityEngine;
using UnityEngine.UI;
using CP.ProChart;
public class UnitPanel : MonoBehaviour
{
    public Text scorrText;//总得分

    protected int wordScore;
    protected int paragraphScore;
    protected int dialogueScore;
    protected int totalScore;//总得分＝单词+课文+对话。 平均值

    public GameObject wordObj;//用于判断是否为 -1 无数据
    public GameObject dialogueObj;
    public GameObject paragraphObj;

    public PieChart wordPieChart;
    public PieChart dialoguePieChart;
    public PieChart paragraphPieChart;
    public PieChart totalPieChart;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnEnable()
    {
        // All three sections are shown again first, since CalculateScores only ever hides them.
        wordObj.SetActive(true);
        dialogueObj.SetActive(true);
        paragraphObj.SetActive(true);
        //数据取出
        CalculateScores();
        //显示总分
        scorrText.text = totalScore.ToString();

    }
    /// <summary>
    /// 数据取出
    /// </summary>
    private void CalculateScores()
    {
        //获得AB课本单个单元的单词成绩
        wordScore = Director.GetBookUnitWordScore(Data.currentUnit);
        // -1 marks a section never attempted; it hides that section and counts as 0 from here on.
        if (wordScore == -1)
        {
            wordObj.SetActive(false);//若为-1标识没做过单词部分
            wordScore = 0;
        }
        //获得AB课本单个单元的课文成绩
        paragraphScore = Director.GetBookUnitParagraphScore(Data.currentUnit);
        if (paragraphScore == -1)
        {
            paragraphObj.SetActive(false);//若为-1标识没做过课文部分
            paragraphScore = 0;
        }
        //获得AB课本单个单元的对话成绩
        dialogueScore = Director.GetBookUnitDialogueScore(Data.currentUnit);
        if (dialogueScore == -1)
        {
            dialogueObj.SetActive(false);//若为-1标识没做对话部分
            dialogueScore = 0;
        }
        //计算总分
        int sumScore = wordScore + paragraphScore + dialogueScore;
        // A missing section still counts in the divide by 3, and integer division drops the
        // fraction: word 90, paragraph missing and dialogue 75 give 165 / 3 = 55.
        totalScore = (int)(Mathf.Floor(sumScore / 3));
        Debug.Log(wordScore + ":" + paragraphScore + ":" + dialogueScore + ":" + totalScore);
        //设置仿盘图
        Tools.SetPieChart(wordPieChart, wordScore, 100);
        Tools.SetPieChart(paragraphPieChart, paragraphScore, 100);
        Tools.SetPieChart(dialoguePieChart, dialogueScore, 100);
        Tools.SetPieChart(totalPieChart, totalScore, 100);
    }
    /// <summary>
    /// 点击 导航
    /// </summary>
    /// <param name="num"></param>
    public void onBadgeCtrlClicked(int num)
    {

    }
}
