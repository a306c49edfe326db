/*
 * Settings page: each enable shows the user's portrait, used and remaining time in minutes and
 * whether downloads are pending, then opens the first tab. Tabs pair an image highlight with a
 * content object by index. The save-path tab picks a folder with a Windows folder dialog and
 * stores it in PlayerPrefs, and account logout chains server calls before reloading the first
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Windows.Forms;
using System;
using UnityEngine.SceneManagement;
using Application = UnityEngine.Application;

public class SettingsPanel : MonoBehaviour
{
    public RawImage rawImage;
    public Image[] images;
    public GameObject[] gameObjects;
    public Text nameText;
    public Text accountText;
    public Text userTimeText;
    public Text timeText;
    public GameObject updateImage;
    public GameObject updatePane;
    public LoadingPanel loadingPanel;
    public Text versionText;
    public GameObject SavePane;
    public AudioSource audioSource;

    // Start is called before the first frame update
    void Start()
    {
        nameText.text = Data.loginData.data.username;
        accountText.text = Data.loginData.data.account;
        versionText.text = "CURRENT VERSION：" + Application.version;
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnEnable()
    {
        if (rawImage && WebData.UserPortrait)
        {
            rawImage.texture = WebData.UserPortrait;
        }
        onSetButtonClicked(0);
        // Both times are kept in seconds and shown as whole minutes, e.g. 150 seconds shows as 2.
        userTimeText.text = ((int)(Data.useTime / 60)).ToString();
        timeText.text = ((int)(Data.resiTime / 60)).ToString();

        if (LoadingPanel.downLoadList.Count > 0)
        {
            updateImage.SetActive(true);
            updatePane.SetActive(true);
        }
        else
        {
            updateImage.SetActive(false);
            updatePane.SetActive(false);
        }
    }

    /// <summary>
    /// Tabs 3 and 4 sit inside tab 1, so selecting either also lights and shows tab 1; selecting 1
    /// itself recurses into 3 to open its first sub-tab, and tab 5 also shows the current save
    /// path.
    /// </summary>
    public void onSetButtonClicked(int i)
    {
        SetImagesAndGameObjects();
        images[i].color = new Color(1, 1, 1, 1);
        if (i == 3 || i == 4)
        {
            images[1].color = new Color(1, 1, 1, 1);
            gameObjects[1].SetActive(true);
        }
        gameObjects[i].SetActive(true);
        if (i == 1)
        {
            onSetButtonClicked(3);
        }
        if (i == 5)
        {
            SavePane.transform.GetChild(0).GetComponentInChildren<Text>().text = Constants.SavePath;
        }
    }

    private void SetImagesAndGameObjects()
    {
        // images and gameObjects are indexed together, so both arrays need the same length and
        // matching order.
        for (int i = 0; i < images.Length; i++)
        {
            images[i].color = new Color(1, 1, 1, 0);
            gameObjects[i].SetActive(false);
        }
    }

    public void onButtonClicked()
    {
    }

    public void onQuitButtonClicked()
    {
        audioSource.Play();
        gameObject.SetActive(false);
    }

    public void onQuitAppButtonClicked()
    {
        audioSource.Play();
        Application.Quit();
    }
    /// <summary>
    /// 选择要保存的文件路径
    /// </summary>
    public void OnSaveButtonClick()
    {
        FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
        folderBrowserDialog.Description = "选择课本保存路径";
        folderBrowserDialog.RootFolder = Environment.SpecialFolder.MyComputer;
        // The path changes only when the user confirms with OK; it is written to PlayerPrefs only
        // by OnSaveEnsureClick.
        if (folderBrowserDialog.ShowDialog() == DialogResult.OK)//ShowDialog()窗体模式，让你在用户选择文件夹前不能进行其他操作。
        {
            Constants.CompentPath = folderBrowserDialog.SelectedPath;
        }
        SavePane.transform.GetChild(0).GetComponentInChildren<Text>().text = Constants.CompentPath;
    }
    public void OnSaveEnsureClick()
    {
        PlayerPrefs.SetString("SavePath", Constants.CompentPath);
        SavePane.transform.GetChild(3).gameObject.SetActive(true);
    }
    /// <summary>
    /// 注销账号
    /// </summary>
    public void OnDeleteSchoolAccountButtonClicked()
    {
        // Stored school credentials are removed first, whether or not logout reaches the server.
        if (PlayerPrefs.HasKey("school-account"))
        {
            PlayerPrefs.DeleteKey("school-account");
        }

        if (PlayerPrefs.HasKey("school-password"))
        {
            PlayerPrefs.DeleteKey("school-password");
        }
        PlayerPrefs.Save();

        if (Data.loginData != null)
        {
            // Each step starts only inside the previous one's callback: offline state 13, then
            // TKAQuit, LoGoutCode and the use-time upload, and only then are local times and login
            // flags reset and scene 0 reloaded.
            StartCoroutine(WebData.SetUserState(13, Data.loginData.data.account, () =>
            {
                StartCoroutine(WebData.TKAQuit(() =>
                {
                    StartCoroutine(WebData.LoGoutCode(() =>
                    {
                        StartCoroutine(WebData.UpDateUseTime((int)Data.useTime, () =>
                        {
                            Debug.Log("注销用户！");
                            Data.useTime = 0;
                            Data.resiTime = 0;
                            LoginTools.isLogin = false;
                            GlobalDetection.isLogin = false;
                            OfflineMessage._account = null;
                            SceneManager.LoadScene(0);
                        }));
                    }));
                }));
            }));
        }
        else
        {
            // Without login data there is nothing to log out, so the app simply quits.
            Application.Quit();
        }
    }
}
