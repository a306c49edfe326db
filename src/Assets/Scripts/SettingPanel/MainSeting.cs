/*
 * Switches between full screen and window and shows the button for the other mode. It picks one of
 * two bars by Constants.IsYun and, while enabled, registers GlobalDetection.ac to refresh the
 * buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainSeting : MonoBehaviour
{
    public GameObject FourBar;
    public GameObject FiveBar;

    public GameObject FullBtn;
    public GameObject WinBtn;

    private void OnEnable()
    {
        FullBtn.SetActive(!GlobalDetection.isFull);
        WinBtn.SetActive(GlobalDetection.isFull);
        GlobalDetection.ac = () =>
        {
            FullBtn.SetActive(!GlobalDetection.isFull);
            WinBtn.SetActive(GlobalDetection.isFull);
        };
    }
    private void OnDisable()
    {
        // Cleared on disable so the callback no longer touches this panel's buttons while it is
        // hidden.
        GlobalDetection.ac = null;
    }
    void Start()
    {
        FourBar.SetActive(Constants.IsYun);
        FiveBar.SetActive(!Constants.IsYun);
    }

    public void SetFull(bool active)
    {
        if (active)
        {
            GlobalDetection.isFull = true;
            Screen.SetResolution(1920, 1080, true);
            Screen.fullScreen = true;
            // The choice is saved as the text true or false under the key Full.
            PlayerPrefs.SetString("Full", "true");
        }
        else
        {
            GlobalDetection.isFull = false;
            Screen.SetResolution(1280, 720, false);
            Screen.fullScreen = false;
            PlayerPrefs.SetString("Full", "false");
        }
        FullBtn.SetActive(!GlobalDetection.isFull);
        WinBtn.SetActive(GlobalDetection.isFull);
    }
}
