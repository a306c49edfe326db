/*
 * Lets the user pick one level from a horizontally scrolling row of toggles, keeps the pick in a
 * static name and offers to save it on quit. Awake indexes each toggle by the name of its parent
 * object, and that name is the key shared by LevelName, TKData's stored level and the _allToggle
 * lookup. OnEnable restores the stored level's toggle and moves the _Selecter marker under it, and
 * OnChange does the same after a user pick. OnViewMove shows the left or right arrow only while
 * the marker is scrolled off screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace TalnoRex
{
public class LevelBarManager : MonoBehaviour
{
    public ScrollRect _View;
    public ToggleGroup _Group;
    private List<Toggle> _Toggles;
    /// <summary>
    /// Keyed by the toggle's parent name; Dictionary.Add throws if two parents share a name.
    /// </summary>
    private Dictionary<string, Toggle> _allToggle;
    public GameObject NoTaskBar;
    public RectTransform _Selecter;
    public GameObject _LeftBtn;
    public GameObject _RightBtn;
    /// <summary>
    /// Normalized horizontal scroll position that brings the selected toggle into view; SetSelecter
    /// computes it and OnSelectClick applies it.
    /// </summary>
    private float _Selectpos;
    /// <summary>
    /// Written by InScreen only when the marker is off screen, to record which side it left on;
    /// OnViewMove reads it to pick the arrow.
    /// </summary>
    private bool isLeft = false;
    /// <summary>
    /// Static, so the pick outlives this component and SetLevelName can set it from elsewhere;
    /// OnEnable overwrites it from TKData each time the panel opens.
    /// </summary>
    private static string LevelName="";
    void Awake()
    {
        _Toggles = new List<Toggle>();
        for (int i = 0; i < _Group.transform.childCount; i++)
        {
            // Each child of the group holds its Toggle on its own first child.
            _Toggles.Add(_Group.transform.GetChild(i).GetChild(0).GetComponent<Toggle>());
        }
        _allToggle = new Dictionary<string, Toggle>();
        foreach (var item in _Toggles)
        {
            _allToggle.Add(item.transform.parent.name, item);
        }
    }

    // Use this for initialization
	void OnEnable () {
        LevelName = TKData.Instance.GetLevelName();
        Debug.Log("LevelName:"+LevelName);
        _Group.SetAllTogglesOff(true);
        if (!string.IsNullOrEmpty(LevelName))
        {
            // Throws KeyNotFoundException if the stored name matches no toggle's parent name.
            _allToggle[LevelName].isOn = true;
            SetSelecter();
        }
        else
        {
            // With no stored level the marker stays hidden, and InScreen then reports it as on
            // screen, so both arrows stay hidden.
            _Selecter.gameObject.SetActive(false);
        }
    }

    public static void SetLevelName(string name)
    {
        LevelName = name;
    }
	
    public void OnChange()
    {
        // With several toggles on, the last one enumerated wins; with none on, LevelName keeps its
        // old value and the marker stays where it was.
        foreach (Toggle toggle in _Group.ActiveToggles())
        {
            LevelName = toggle.transform.parent.name;
        }
        SetSelecter();
    }

    private void SetSelecter()
    {
        _Selecter.gameObject.SetActive(true);
        // SetParent keeps the world position by default, so the local position is saved and
        // restored to keep the same offset under the new parent.
        Vector3 pos = _Selecter.transform.localPosition;
        _Selecter.transform.SetParent(_allToggle[LevelName].transform.parent);
        _Selecter.transform.localPosition = pos;
        OnViewMove();
        // Example: a parent at local x 1065 in a row of 4 toggles gives (1065 + 355) / (710 × 4) =
        // 1420 / 2840 = 0.5.
        _Selectpos = (_Selecter.parent.transform.localPosition.x+355)/(710* _Toggles.Count);
        Debug.Log(_Selectpos);
    }

    public void OnLeft()
    {
        // Moves one fifth of the normalized scroll range per press; OnRight is the mirror.
        _View.horizontalNormalizedPosition -= 0.2f;
    }

    public void OnRight()
    {
        _View.horizontalNormalizedPosition += 0.2f;
    }

    /// <summary>
    /// 视图滚动
    /// </summary>
    public void OnViewMove()
    {
        if (!InScreen())
        {
            _LeftBtn.SetActive(isLeft);
            _RightBtn.SetActive(!isLeft);
        }
        else
        {
            _LeftBtn.SetActive(false);
            _RightBtn.SetActive(false);
        }
    }
    /// <summary>
    /// 判断指示器是否在屏幕内
    /// </summary>
    /// <returns></returns>
    private bool InScreen()
    {
        bool inScreen = false;
        if (_Selecter.gameObject.activeSelf)
        {
            Vector3 selectPos = Camera.main.WorldToScreenPoint(_Selecter.transform.position);
            // Counts as on screen while its x plus half its width is not below 0 and its x is
            // below the screen width; with width 100, x = -40 gives 10 and stays on screen.
            if (selectPos.x + _Selecter.sizeDelta.x/2 >= 0 && selectPos.x < Screen.width)
            {
                inScreen = true;
            }
            else
            {
                if(selectPos.x < 0)
                {
                    isLeft = true;
                }
                else
                {
                    isLeft = false;
                }
            }
        }
        else
        {
            inScreen = true;
        }
        return inScreen;
    }

    /// <summary>
    /// 快速定位到指示器
    /// </summary>
    public void OnSelectClick()
    {
        _View.horizontalNormalizedPosition = _Selectpos;
    }

    public void OnQuitClick(){
        // Asks only when the pick differs from TKData's level. "Yes" stores it, saves through
        // MainManager, then closes and reloads the task list. "No" closes without storing, and the
        // next OnEnable reloads the stored name.
        if (!LevelName.Equals(TKData.Instance.GetLevelName()))
        {
            ADHint.Get.SetHint("是否保存修改？",true,()=> {
                TKData.Instance.SetLevelName(LevelName);
                MainManager.Get.SaveSetData(() => {
                    gameObject.SetActive(false);
                    MainManager.Get.LoadTask();
                });
            },"是",()=> {
                gameObject.SetActive(false);
            },"否");
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

}
}
