/*
 * Handles the pause menu of the dialogue game. Pausing hides the button panel, stops the recorder
 * if a recording was started, pauses the shared audio and sets the static isPause flag. Continuing
 * restores the buttons unless the score panel is open. Quitting clears the task and several static
 * values, then leaves through Director.QuitGame.
 */
using UnityEngine;

public class DialogueControl : MonoBehaviour
{

    public GameObject pauseMenu;  //暂停菜单

    public static bool isPause = false; //是否暂停

    public GameObject buttonPanel;

    public GameObject recordButton;

    public GameObject stopButton;

    public GameObject scorePanel;
    // Use this for initialization
    void Start()
    {
        scorePanel.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }


    /// <summary>
    /// 暂停按钮
    /// </summary>
    public void OnClickPauseBtn()
    {
        buttonPanel.SetActive(false);
        pauseMenu.SetActive(true);
        // Stops the recorder only when DialogueManager.isRecored marks a started recording.
        if (DialogueManager.isRecored)
        {
            Chivox.StopRecord(null);
        }
        var audioController = GameObject.Find("CoreEngine").GetComponent<AudioController>();
        audioController.Pause();
        isPause = true;
    }

    /// <summary>
    /// 继续
    /// </summary>
    public void OnContinueBtn()
    {
        // The button panel stays hidden while the score panel is showing.
        if (!scorePanel.activeSelf)
        {
            buttonPanel.SetActive(true);
        }
        pauseMenu.SetActive(false);
        isPause = false;
    }

    /// <summary>
    /// 退出
    /// </summary>
    public void OnQuitBtn()
    {
        onConfirmYesClicked();
    }

    private void onConfirmYesClicked()
    {
        ConfirmSwitch();
    }

    private void onConfirmNoClicked()
    {
        CoreEngine.Get.confirmDialog.SetActive(false);
    }

    void ConfirmSwitch()
    {
        Data.task = null;
        isPause = false;
        pauseMenu.SetActive(false);
        // Static values reset here carry over into the next session, because they live beyond this
        // scene object.
        SuperScrollView.DialogueMsgListView.timeNum = 0;
        DialogueManager.isPractice = true;
        Director.QuitGame();
    }
}
