/*
 * Switches the UI between panels identified by Constants.AppPage. ChangePage hides the current
 * page's panel and shows the new one, while OpenPage shows the new one and leaves the current
 * panel open; both record the page left in _previousPage. Tab pages also dim all bottom-bar images
 * and highlight one. The IsYun build uses btns for this and other builds use buttons, so each
 * array must be long enough for the index used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using new_Engine;

public class PageManager : MonoBehaviour
{
    public GameObject loginPanel;

    public GameObject loadingPanel;

    public GameObject bookVideoPanel;

    public GameObject undataHeadImagePanel;

    public GameObject exerPanel;

    public GameObject versionPanel;

    public GameObject coursePanel;

    public GameObject iPAPanel;

    public GameObject settingPanel;

    public GameObject iPAEntryPanel;

    public GameObject jigsawPanel;

    public GameObject showJigsawPanel;

    public GameObject DictionaryPanel;

    public GameObject PrizePanel;

    public GameObject LoodBookPanel;

    public DownloadImage DownloadImage;

    public Text TitleText;

    private static PageManager instance;
    public Image[] buttons;
    public Image[] btns;
    public Constants.AppPage _currentPage;

    public Constants.AppPage CurrentPage 
    { 
        get { return _currentPage; } 
        set { _currentPage = value; }
    }
    public Constants.AppPage _previousPage;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnEnable()
    {
    }

    public static PageManager Get
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<PageManager>();
            }
            return instance;
        }
    }

    public void onClassButtonClicked()
    {
    }

    public void onBackButtonClicked()
    {
        // Exer is the fallback, so Course, Version and any unlisted page go back to Exer; only
        // ShowJigsaw returns to Jigsaw.
        Constants.AppPage pAppPage = Constants.AppPage.Exer;

        switch (_currentPage)
        {
            case Constants.AppPage.Course:
                pAppPage = Constants.AppPage.Exer;
                break;
            case Constants.AppPage.Version:
                pAppPage = Constants.AppPage.Exer;
                break;
            case Constants.AppPage.ShowJigsaw:
                pAppPage = Constants.AppPage.Jigsaw;
                break;
        }

        ChangePage(pAppPage);
    }

    /// <summary>
    /// 打开一个页面（与changePage不同之处，不会关闭当前页)
    /// </summary>
    /// <param name="appPage"></param>
    public void OpenPage(Constants.AppPage appPage)
    {
        // The old panel stays active and _currentPage becomes the new page. A later ChangePage
        // therefore hides only the new page's panel, leaving the old one open.
        _previousPage = _currentPage;
        ChangePageInternal(appPage, true);
        _currentPage = appPage;
    }

    /// <summary>
    /// 切换页面
    /// </summary>
    /// <param name="appPage"></param>
    public void ChangePage(Constants.AppPage appPage)
    {
        _previousPage = _currentPage;
        // Hiding comes before showing, so ChangePage to the page already shown ends with its panel
        // still active.
        ChangePageInternal(_currentPage, false);
        ChangePageInternal(appPage, true);
        _currentPage = appPage;
    }

    /// <summary>
    /// 更改单元模版的事件
    /// </summary>
    /// <param name="pValue"></param>
    public void onSimpleItemButtonClicked(string pValue)
    {
        // 判断上一个页面是什么页面，继而知道应该更改什么内容       
        var page = _currentPage;

        // Only the Version page reacts: the value becomes ExerPanel's chosen version and the view
        // returns to Exer. From any other page the click is ignored.
        switch (page)
        {
            case Constants.AppPage.Version:
                exerPanel.GetComponent<ExerPanel>().SetChosenVersion(pValue);
                ChangePage(Constants.AppPage.Exer);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 不直接关闭
    /// </summary>
    /// <param name="appPage"></param>
    /// <param name="isActive"></param>
    public void ChangePageInternal(Constants.AppPage appPage, bool isActive)
    {
        // Called with false for the page being left and with true for the page entered; a page
        // with no case here changes no panel.
        switch (appPage)
        {
            case Constants.AppPage.Login:
                loginPanel.SetActive(isActive);
                break;
            case Constants.AppPage.Loading:
                loadingPanel.SetActive(isActive);
                break;
            case Constants.AppPage.Exer:
                exerPanel.SetActive(isActive);
                // Highlight indexes: without IsYun, buttons 0 is BookVideo, 1 Exer, 2 Dictionary,
                // 3 IPA and 4 Prize; with IsYun, btns 0 is Exer, 1 Dictionary, 2 IPA and 3 Prize.
                // The dimming also runs when a page is hidden, and the page entered next then sets
                // its own highlight.
                if (Constants.IsYun) {
                    for (int i = 0; i < btns.Length; i++)
                    {
                        btns[i].color = new Color(255, 255, 255, 0.5f);
                    }
                    btns[0].color = new Color(255, 255, 255, 1);
                } else {
                    for (int i = 0; i < buttons.Length; i++)
                    {
                        buttons[i].color = new Color(255, 255, 255, 0.5f);
                    }
                    buttons[1].color = new Color(255, 255, 255, 1);
                }
                break;
            case Constants.AppPage.Version:
                versionPanel.SetActive(isActive);
                break;
            case Constants.AppPage.Course:
                coursePanel.SetActive(isActive);
                break;
            case Constants.AppPage.Jigsaw:
                jigsawPanel.SetActive(isActive);
                break;
            case Constants.AppPage.ShowJigsaw:
                showJigsawPanel.SetActive(isActive);
                break;
            case Constants.AppPage.IPA:
                iPAPanel.SetActive(isActive);
                if (Constants.IsYun) {
                    for (int i = 0; i < btns.Length; i++)
                    {
                        btns[i].color = new Color(255, 255, 255, 0.5f);
                    }
                    btns[2].color = new Color(255, 255, 255, 1);
                } else {
                    for (int i = 0; i < buttons.Length; i++)
                    {
                        buttons[i].color = new Color(255, 255, 255, 0.5f);
                    }
                    buttons[3].color = new Color(255, 255, 255, 1);
                }
                break;
            case Constants.AppPage.IPAEntry:
                iPAEntryPanel.SetActive(isActive);
                // The main group is set inactive whether IPAEntry is being shown or hidden.
                AppMain.Get.mainGroup.gameObject.SetActive(false);
                break;
            case Constants.AppPage.Dictionary:
                if (Constants.IsYun) {
                    for (int i = 0; i < btns.Length; i++)
                    {
                        btns[i].color = new Color(255, 255, 255, 0.5f);
                    }
                    btns[1].color = new Color(255, 255, 255, 1);
                } else {
                    for (int i = 0; i < buttons.Length; i++)
                    {
                        buttons[i].color = new Color(255, 255, 255, 0.5f);
                    }
                    buttons[2].color = new Color(255, 255, 255, 1);
                }
                DictionaryPanel.SetActive(isActive);
                break;
            case Constants.AppPage.Prize:
                if (Constants.IsYun) {
                    for (int i = 0; i < btns.Length; i++)
                    {
                        btns[i].color = new Color(255, 255, 255, 0.5f);
                    }
                    btns[3].color = new Color(255, 255, 255, 1);
                } else {
                    for (int i = 0; i < buttons.Length; i++)
                    {
                        buttons[i].color = new Color(255, 255, 255, 0.5f);
                    }
                    buttons[4].color = new Color(255, 255, 255, 1);
                }

                // Leaving Prize also hides the jigsaw panel; entering Prize leaves it as it is.
                if (!isActive)
                {
                    jigsawPanel.SetActive(isActive);
                }
                PrizePanel.SetActive(isActive);
                break;

            // BookVideo uses buttons even in the IsYun build, so buttons needs at least one
            // element there too.
            case Constants.AppPage.BookVideo:
                bookVideoPanel.SetActive(isActive);
                for (int i = 0; i < buttons.Length; i++)
                {
                    buttons[i].color = new Color(255, 255, 255, 0.5f);
                }
                buttons[0].color = new Color(255, 255, 255, 1);
                break;
            
            default:
                break;
        }

    }
}
