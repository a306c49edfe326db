/*
 * Shows the current run's score when the scene starts, and its done button returns to the
 * entrance.
 */
using UnityEngine;
using UnityEngine.UI;

public class BasicEnding : MonoBehaviour
{
    public Text scoreText;

    private void Start()
    {
        ShowResults();
    }


    private void Update()
    {


    }

    void ShowResults()
    {
        scoreText.text = Data.runTaskData.runScore.ToString();
    }




    public void onDoneButton()
    {
        Director.ReturnToEntrance();
    }

}
