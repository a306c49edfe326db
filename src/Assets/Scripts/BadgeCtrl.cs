/*
 * Shows one power badge. Start labels it from the Constants name tables. Each OnEnable fills the
 * pie chart with score out of 100 and shows the coloured sprite once score reaches
 * Constants.scoreHigh, grey below that.
 */
using LitJson;
using new_Engine;
using UnityEngine;
using UnityEngine.UI;
using static Constants;

public class BadgeCtrl : MonoBehaviour
{
    public Image badgeImage;
    public Sprite colorizedSprite;
    public Sprite graySprite;
    public CP.ProChart.PieChart pieChart;
    public int powerbadgesNum;
    private Text nameText;
    public float score;
    private BadgeData badgeData;
    void Start()
    {
        pieChart.Interactable = false;
        nameText = GetComponentInChildren<Text>();
        if (nameText)
        {
            // powerbadgesNum indexes powerbadges, and that entry in turn indexes powerbadgesName.
            nameText.text = Constants.powerbadgesName[Constants.powerbadges[powerbadgesNum]];
        }
    }

    void OnEnable()
    {

        Tools.SetPieChart(pieChart, score, 100f);

        if (score >= Constants.scoreHigh)
        {
            badgeImage.sprite = colorizedSprite;
        }
        else
        {
            badgeImage.sprite = graySprite;
        }

        // Badges 33 to 40 inclusive hide the chart and show grey whatever the score.
        if (powerbadgesNum >= 33 && powerbadgesNum <= 40)
        {
            pieChart.gameObject.SetActive(false);
            badgeImage.sprite = graySprite;
            gameObject.GetComponentInChildren<Button>().onClick.AddListener(delegate () { });
        }


    }

    // Update is called once per frame
    void Update()
    {

    }

    public void PlayGame(int pUnitindex)
    {
    }
}
