/*
 * Builds the list of book or level buttons under Books, and each time the object is enabled
 * decides for every entry whether it is locked, needs a download, or is ready. Awake maps each
 * entry to a key made from the Books name and its child names. JudeBook then loads that entry's
 * tasks and wires its button to show the unit list in TKFreeBar. It sets the badge on the entry's
 * first child from card ownership and from whether the bundle is present locally.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace TalnoRex
{
    public class TKFreeBook : MonoBehaviour
    {
        public Transform Books;
        public Sprite Lock;
        public Sprite Down;
        /// <summary>
        /// Key to button transform; the part after the first underscore is passed to
        /// TKData.GetTasks as the level.
        /// </summary>
        Dictionary<string, Transform> All_Book;
        private void Awake()
        {
            All_Book = new Dictionary<string, Transform>();
            for (int i = 0; i < Books.childCount; i++)
            {
                // For TK books, each child is a group whose entries start at index 1, keyed as
                // book_ plus group name plus entry name; the group's child 0 is skipped. Other
                // books use each direct child as an entry.
                if (BookTool.IsTK(Books.name))
                {
                    for (int j = 1; j < Books.GetChild(i).childCount; j++)
                    {
                        Transform temp = Books.GetChild(i).GetChild(j);
                        All_Book.Add(Books.name + "_" + temp.parent.name + temp.name, temp);
                    }
                }
                else
                {
                    Transform temp = Books.GetChild(i);
                    All_Book.Add(Books.name + "_" + temp.name, temp);
                }
            }
        }

        /// <summary>
        /// True only when the user has cards at all and the card manager holds one for this book
        /// and level.
        /// </summary>
        private bool JudeCard(TaskData data)
        {
            if (TKData.Instance.HasCard)
            {
                Debug.Log("检查" + data.GetBook() + "_" + data.GetLevel() + "是否有卡");
                if (TKCardManager.Instance.HasCard(data.GetBook(), data.GetLevel()))
                {
                    return true;
                }
            }
            return false;
        }
        private void OnEnable()
        {
            // Runs on every enable, so the badges are rebuilt whenever the panel is shown again.
            StartCoroutine(JudeBook());
        }
        private IEnumerator JudeBook()
        {
            MainManager.Get.OnLoad(true);
            // The loading overlay stays up for one second before the badges are evaluated.
            yield return new WaitForSeconds(1f);
            foreach (var item in All_Book)
            {
                // Split('_')[1] takes the second segment of the key; the list must not be empty,
                // since only its first entry is checked.
                List<TaskData> tasks = TKData.Instance.GetTasks(Books.name, item.Key.Split('_')[1]);
                TaskData data = tasks[0];
                Button btn = item.Value.GetComponent<Button>();
                // Listeners are removed first, so repeated enables do not stack handlers.
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(() =>
                {
                    TKFreeBar.Get.SetUnit(tasks);
                });
                if (JudeCard(data))
                {
                    // With a card, TKA books need no local bundle; other books show the download
                    // badge until BookTool finds the bundle.
                    if (BookTool.IsTKA(Books.name))
                    {
                        item.Value.GetChild(0).gameObject.SetActive(false);
                    }
                    else
                    {
                        if (BookTool.HasBook(data.AbName))
                        {
                            item.Value.GetChild(0).gameObject.SetActive(false);
                        }
                        else
                        {
                            item.Value.GetChild(0).gameObject.SetActive(true);
                            Button load = item.Value.GetChild(0).GetComponent<Button>();
                            load.transform.GetChild(0).GetComponent<Image>().sprite = Down;
                            load.onClick.RemoveAllListeners();
                            load.onClick.AddListener(() =>
                            {
                                // OpenDown is called with no completion action here.
                                TKFreeBar.Get.OpenDown(data.AbName);
                            });
                        }
                    }
                }
                else
                {
                    Debug.Log("不含卡");
                    item.Value.GetChild(0).gameObject.SetActive(true);
                    Button load = item.Value.GetChild(0).GetComponent<Button>();
                    load.transform.GetChild(0).GetComponent<Image>().sprite = Lock;
                    load.onClick.RemoveAllListeners();
                    load.onClick.AddListener(() =>
                    {
                        // Choosing to activate opens the settings screen with the activation
                        // panel, closes the hint and leaves the free-study area.
                        ADHint.Get.SetHint("当前级别未激活,请激活后使用", true, () =>
                         {
                             TalnoRex.TkSettingManager.Get.OpenCDKBar();
                             ADHint.Get.CloseHint();
                             TKFreeBar.Get.QuitFree();
                         }, "激活", () =>
                        {
                            ADHint.Get.CloseHint();
                        }, "取消");
                    });
                }
            }
            MainManager.Get.OnLoad(false);
        }


    }
}
