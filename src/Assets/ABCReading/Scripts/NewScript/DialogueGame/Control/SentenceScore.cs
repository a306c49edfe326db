/*
 * Reveals the panel and writes four integer scores of one recorded sentence into their Text
 * fields, each as its plain number.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 单句评分面板：显示一句录音的总分、准确度、完整度、流利度
/// </summary>
public class SentenceScore : MonoBehaviour
{
    public Text scoreText;
    public Text accuracyText;
    public Text integrityText;
    public Text fluencyText;

    public void SetScoreText(int score, int accuracy, int integrity, int fluency)
    {
        // The panel is activated first, so this call alone is enough to show it.
        gameObject.SetActive(true);
        scoreText.text = score.ToString();
        accuracyText.text = accuracy.ToString();
        integrityText.text = integrity.ToString();
        fluencyText.text = fluency.ToString();
    }
}
