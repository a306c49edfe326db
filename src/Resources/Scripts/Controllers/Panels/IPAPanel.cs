/*
 * Shows the lesson for one IPA symbol. Each time it is enabled, it reads the symbol from
 * Tools.loadedFilename and loads that symbol's video clip, title and description. Its buttons play
 * the video, turn on or switch the webcam view, toggle looping, and close the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using new_Engine;

public class IPAPanel : MonoBehaviour
{
    public UnitVideo ipaVideo;
    public GameObject videoMaskImage;
    public Button playButton;

    public GameObject cameraRawParent;
    public CameraCtrl cameraRaw;

    public Text ipaTitle;
    public Text explainText;

    public GameObject rotateButton;
    public GameObject CameraSlider;

    string ipaCode;

    public Image loopButton;
    public Text titText;

    void Start()
    {
        videoMaskImage.SetActive(false);
        playButton.gameObject.SetActive(true);

        playButton.onClick.RemoveAllListeners();
        playButton.onClick.AddListener(() =>
        {
            ipaVideo.PlayVideo();
        });
    }

    void Update()
    {

    }

    void OnEnable()
    {
        // Tools.loadedFilename must be set before the panel is enabled. It is the key used for
        // Constants.ipaChart and the video path.
        ipaCode = Tools.loadedFilename;

        titText.text = Constants.ipaChart[ipaCode];

        string resPath = Constants.pathVideoLiveIPAFromResource + ipaCode;
        ipaVideo.LoadClip(resPath);

        ipaTitle.text = "[" + Constants.ipaChart[ipaCode] + "]";

        explainText.text = Data.GetIPADescription(ipaCode);
    }

    public void SwitchToWebcam()
    {
        // The first press reveals the camera view and its controls; later presses switch the
        // camera device.
        if (cameraRawParent.gameObject.activeSelf)
        {
            cameraRaw.SwitchDevices();
        }
        else
        {
            cameraRawParent.gameObject.SetActive(true);
            rotateButton.SetActive(true);
            CameraSlider.SetActive(true);
        }
    }

    public void OnLoopButtonClicked()
    {
        // The sprite is chosen from the looping state before the flip below.
        if (ipaVideo.player.isLooping)
        {
            loopButton.sprite = Resources.Load<Sprite>("Games/App/AICameraButton-05");
        }
        else
        {
            loopButton.sprite= Resources.Load<Sprite>("Games/App/AICameraButton-06");
        }

        ipaVideo.player.isLooping = !ipaVideo.player.isLooping;
    }

    public void OnQuitButtonClicked()
    {
        this.gameObject.SetActive(false);

        // The main group is shown again unless the current scene is the explain scene.
        if (UnityEngine.Application.loadedLevelName != ExplainManage.explainName)
        {
            AppMain.Get.mainGroup.gameObject.SetActive(true);
        }
    }
}
