/*
 * Fills a bar image in proportion to score over max and prints the raw score.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 分数条：按分数填充条形，并显示分数
/// </summary>
public class ScoreItm : MonoBehaviour
{
    public Image bar;
    public Text scoreText;

    public void SetScote(int score, int max)
    {
        // Example: 43 of 100 fills 0.43. A max of 0 or less gives an empty bar instead of a
        // division.
        bar.fillAmount = max > 0 ? (float)score / max : 0;
        scoreText.text = score.ToString();
    }
}
