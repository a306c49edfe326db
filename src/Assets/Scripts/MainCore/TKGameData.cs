/*
 * Manages a panel of game toggles split into two groups with minimum-selection rules, plus a
 * history list loaded from the server. TKGameData wires every toggle in Awake and fills their
 * states from TKData when Show is called. It then checks each user change, keeps accepted changes
 * in GameSelect, and on quit either closes silently or asks whether to write them back through
 * TKData and MainManager. TKHistoryData fetches the account's history on Start and clones a
 * template card for each entry; each card opens its entry through TKData.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace TalnoRex
{
    public class TKGameData : MonoBehaviour
    {
        /// <summary>
        /// Parents whose direct children each carry a Toggle named after a game; SetWordJude keeps
        /// at least three of them on under each parent.
        /// </summary>
        public List<Transform> WordsList;
        /// <summary>
        /// Same layout as WordsList, but SetSenJude only requires one toggle to stay on under each
        /// parent.
        /// </summary>
        public List<Transform> SensList;
        public List<Transform> Box;
        /// <summary>
        /// Maps game name to toggle across both lists; child names must be unique across WordsList
        /// and SensList, because Dictionary.Add throws on a repeated key.
        /// </summary>
        private Dictionary<string, Toggle> AllToggle;
        public static TKGameData Get;
        public GameObject Bar;
        /// <summary>
        /// True while SetData writes stored states, so the change callbacks fired by those writes
        /// are ignored.
        /// </summary>
        private bool isInit = false;
        /// <summary>
        /// Set just before a refused toggle is forced back on, so the callback fired by that forced
        /// write is swallowed once instead of being checked again.
        /// </summary>
        private bool Select = false;
        //点击Toggle主动保存，点退出后生效，但不保存

        private Dictionary<string, bool> GameSelect = new Dictionary<string, bool>();
        private void Awake()
        {
            Get = this;
            InitData();
        }
        public void Show()
        {
            Bar.SetActive(true);
            // Stored states are applied first and the buffer is cleared afterwards, so changes
            // left from a session closed without saving are dropped.
            SetData();
            GameSelect.Clear();
        }
        public void InitData()
        {
            AllToggle = new Dictionary<string, Toggle>();
            foreach (var item in WordsList)
            {
                for (int i = 0; i < item.childCount; i++)
                {
                    string GameName = item.GetChild(i).name;
                    Toggle toggle = item.GetChild(i).GetComponent<Toggle>();
                    AllToggle.Add(GameName, toggle);
                    AllToggle[GameName].onValueChanged.RemoveAllListeners();
                    // GameName is declared inside the loop, so each listener captures its own name
                    // and looks up its own toggle.
                    AllToggle[GameName].onValueChanged.AddListener((b) =>
                    {
                        SetWordJude(AllToggle[GameName]);
                    });
                }
            }
            foreach (var item in SensList)
            {
                for (int i = 0; i < item.childCount; i++)
                {
                    string GameName = item.GetChild(i).name;
                    Toggle toggle = item.GetChild(i).GetComponent<Toggle>();
                    AllToggle.Add(GameName, toggle);
                    AllToggle[GameName].onValueChanged.RemoveAllListeners();
                    AllToggle[GameName].onValueChanged.AddListener((b) =>
                    {
                        SetSenJude(AllToggle[GameName]);
                    });
                }
            }
        }
        /// <summary>
        /// 初始化所有游戏设置
        /// </summary>
        public void SetData()
        {
            // Guards against SetData running before Awake has built the dictionary.
            if (AllToggle == null)
            {
                InitData();
            }
            isInit = true;
            foreach (var item in TKData.Instance.GetGameData)
            {
                // Stored entries with no matching toggle are skipped.
                if (AllToggle.ContainsKey(item.Key))
                {
                    AllToggle[item.Key].isOn = item.Value;
                    Debug.Log("设置：" + item.Key + ":" + item.Value);
                }
            }
            isInit = false;
        }
        /// <summary>
        /// Turning a toggle on is always accepted. Turning one off is accepted only if at least
        /// three toggles under the same parent are still on. With four on, unchecking one leaves
        /// three and is recorded; with three on, it leaves two, so a hint is shown and the toggle
        /// is switched back on.
        /// </summary>
        private void SetWordJude(Toggle temp)
        {
            if (isInit)
            {
                return;
            }
            if (Select)
            {
                Select = false;
                return;
            }
            if (temp.isOn)
            {
                OnSelectChange(temp.isOn, temp.transform.name);
                return;
            }
            int count = 0;
            // temp is already off when this runs, so it is not counted; the loop stops at three
            // because the check needs no more.
            for (int i = 0; i < temp.transform.parent.childCount; i++)
            {
                if (temp.transform.parent.GetChild(i).GetComponent<Toggle>().isOn != false)
                {
                    count++;
                    if (count >= 3)
                    {
                        break;
                    }
                }
            }
            if (count >= 3)
            {
                OnSelectChange(temp.isOn, temp.transform.name);
                return;
            }
            ADHint.Get.SetHint("至少选择三个游戏", true, () =>
             {
                 ADHint.Get.CloseHint();
             }, "确定", null);
            // Select must be set before isOn is written, because the Toggle setter fires
            // onValueChanged again at once and re-enters this method.
            Select = true;
            temp.isOn = true;
        }

        /// <summary>
        /// Same flow as SetWordJude with a minimum of one: turning off the last toggle that is on
        /// under a parent is refused and undone.
        /// </summary>
        private void SetSenJude(Toggle temp)
        {
            if (isInit)
            {
                return;
            }
            if (Select)
            {
                Select = false;
                return;
            }
            if (temp.isOn)
            {
                OnSelectChange(temp.isOn, temp.transform.name);
                return;
            }
            int count = 0;
            for (int i = 0; i < temp.transform.parent.childCount; i++)
            {
                if (temp.transform.parent.GetChild(i).GetComponent<Toggle>().isOn != false)
                {
                    count++;
                    if (count >= 1)
                    {
                        break;
                    }
                }
            }
            if (count >= 1)
            {
                OnSelectChange(temp.isOn, temp.transform.name);
                return;
            }
            ADHint.Get.SetHint("至少选择一个游戏", true, () =>
            {
                ADHint.Get.CloseHint();
            }, "确定", null);
            Select = true;
            temp.isOn = true;
        }

        /// <summary>
        /// 修改一个游戏的选择状态，先保存在字典里
        /// </summary>
        /// <param name="ison"></param>
        /// <param name="name"></param>
        public void OnSelectChange(bool ison, string name)
        {
            if (isInit)
            {
                return;
            }
            Debug.Log("修改" + name + ":" + ison);
            // Only the latest state per game is kept, so turning a game off and on again leaves
            // one entry holding true.
            if (GameSelect.ContainsKey(name))
            {
                GameSelect[name] = ison;
            }
            else
            {
                GameSelect.Add(name, ison);
            }
        }
        /// <summary>
        /// 点击退出按钮，有修改则保存，无则退出
        /// </summary>
        public void OnQuitClick()
        {
            // An empty buffer means nothing was accepted since Show, so the panel closes without
            // prompting.
            if (GameSelect.Count == 0)
            {
                Bar.SetActive(false);
                return;
            }
            ADHint.Get.SetHint("是否保存修改？", true, () =>
            {
                TKData.Instance.SetGameData(GameSelect);
                MainManager.Get.SaveSetData();
                Bar.SetActive(false);
            }, "是", () =>
            {
                // Choosing no closes the panel and leaves TKData untouched; the next Show clears
                // the buffer.
                Bar.SetActive(false);
            }, "否");
        }
    }
    public class TKHistoryData : MonoBehaviour
    {
        /// <summary>
        /// Parsed server reply; code 200 marks success, and data holds the history entries.
        /// </summary>
        private HisData _allData;

        /// <summary>
        /// Template card; clones are placed under its parent and activated, one per history entry.
        /// </summary>
        public GameObject card;
        private void Start()
        {
            LoadData();
        }

        private void LoadData()
        {
            // The loading indicator is switched off at the end of the callback on both the success
            // and error branches.
            MainManager.Get.OnLoad(true);
            string url = Constants.GetHisData;
            Dictionary<string, string> Param = new Dictionary<string, string>();
            Param.Add("account", TKData.Instance.account);
            StartCoroutine(WebTools.SendData(url, Param, (str) =>
            {
                Debug.Log(str);
                _allData = JsonUtility.FromJson<HisData>(str);

                if (_allData.code != 200)
                {
                    Debug.LogError("发生重大错误！");
                    Debug.Log(_allData.code + ":" + _allData.info);
                }
                else
                {
                    foreach (var item in _allData.data)
                    {
                        GameObject tempcard = Instantiate(card, card.transform.parent);
                        tempcard.transform.GetChild(0).GetComponent<Text>().text = TKData.Instance.GetHisName(item);
                        Button tempbtn = tempcard.GetComponent<Button>();
                        tempbtn.onClick.RemoveAllListeners();
                        // item is the foreach variable, which C# captures per iteration, so each
                        // button opens its own entry.
                        tempbtn.onClick.AddListener(() =>
                        {
                            OpenHis(item);
                        });
                        tempcard.SetActive(true);
                    }
                }
                MainManager.Get.OnLoad(false);
            }));
        }

        private void OpenHis(HisDataItem data)
        {
            TKData.Instance.LoadHistory(data);
        }

    }
}
