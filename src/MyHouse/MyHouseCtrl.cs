/*
 * Runs the sticker-house screen. It shows one house sprite at a time, keeps a tray of unplaced
 * stickers and a list of placed stickers for each house, runs a paid prize wheel that awards new
 * stickers, and saves placements through WebData. Start loads saved data with GetPasters, then
 * Init builds the tray, the house sprite and the placed stickers for houseIndex. Switching houses
 * hides the old house's objects and shows the new one's before Init runs again. State is keyed by
 * the house index as a string in inHousePasters and outHousePasters and as an int in
 * housePastersDic.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System.Linq;

public class MyHouseCtrl : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public List<Sprite> houseList = new List<Sprite>();

    private static MyHouseCtrl instance;
    /// <summary>
    /// Assigned to this component in Start, so it reads null before Start has run.
    /// </summary>
    public static MyHouseCtrl Instance
    {
        get
        {
            return instance;
        }

        set
        {
            instance = value;
        }
    }

    /// <summary>
    /// Stickers placed on each house, keyed by the house id string; this drives the eraser button
    /// and is what UpdatePasterData saves.
    /// </summary>
    Dictionary<string, List<Transform>> inHousePasters = new Dictionary<string, List<Transform>>();
    /// <summary>
    /// Tray parent objects for each house, one per sticker kind, each named with the sticker id
    /// plus "s"; the lookups match on that name to decide whether a tray already exists.
    /// </summary>
    Dictionary<string, List<Transform>> outHousePasters = new Dictionary<string, List<Transform>>();

    public Transform pasterParentPrefab;

    public Transform pasterPrefab;

    public GameObject turntablePanel;
    public Transform turnTable;
    /// <summary>
    /// True from the start of a spin until AddPaster has created the won stickers; clicks on the
    /// wheel button are ignored while it is set.
    /// </summary>
    bool isTurn;
    AudioClip turnTableClip;
    public AudioSource audioSource;
    public Transform turntableCenter;

    Transform lack;
    public Text turnPrize;
    /// <summary>
    /// Current spin cost in stars, recomputed from the size of the wheel pool.
    /// </summary>
    int prize;
    public GameTopBarCtrl gameTopBarCtrl;

    Image houseImage;

    /// <summary>
    /// 这里指的是0开始的
    /// </summary>
    public int houseIndex;

    /// <summary>
    /// Sticker ids the student owns in each house, filled from server data and extended by each
    /// wheel win.
    /// </summary>
    Dictionary<int, List<string>> housePastersDic = new Dictionary<int, List<string>>();
    /// <summary>
    /// Owned ids for the current house only, rebuilt by InitPasters.
    /// </summary>
    List<string> pasterNames = new List<string>();
    /// <summary>
    /// Ids that can still be won on the wheel for the current house; InitHouse removes owned ids
    /// from it.
    /// </summary>
    public List<string> allPasterNames = new List<string>();

    public PasterData pasterData;
    public PurdahCtrl purdahCtrl;
    public SelectHouseCtrl selectHouseCtrl;
    public Sprite turntableButtonSpriteDisable;
    public Sprite turntableButtonSpriteNomal;
    public Button turntableButton;
    public Button eraserButton;
    public RectTransform pointer;
    public Transform referPasterArea;

    /// <summary>
    /// Static flag set by the pointer handlers below while the pointer is over this house image.
    /// </summary>
    public static bool isInHouse = false;
    // Use this for initialization
    void Start()
    {
        Instance = this;

        // Init needs the server data, so it runs inside the GetPasters callback. The pointer hint
        // animation plays only when no house has saved data; otherwise the pointer is hidden.
        Instance.GetPasters(() =>
        {
            Instance.Init();
            Instance.selectHouseCtrl.InitHouseGroupPos();

            if (pasterData.houseDatas == null || pasterData.houseDatas.Count == 0)
            {
                this.pointer.GetComponent<Animator>().Play("pointerAni");
            }
            else
            {
                this.pointer.gameObject.SetActive(false);
            }
        });

        purdahCtrl.Open(() =>
        {

        });
    }

    private void PlayPointerAni()
    {
        // Scales the pointer to 1.5 over one second; the callback then asks the same sequence to
        // play forward again.
        Sequence seq = DOTween.Sequence();
        seq.Append(pointer.DOScale(1.5f * Vector2.one, 1));
        seq.AppendCallback(() =>
        {
            seq.PlayForward();
        });
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Init()
    {
        // Hides the prefabs, which serve only as clone sources. Order matters: InitPasters fills
        // pasterNames, which InitHouse then strips from the wheel pool. Trays must exist before
        // SetPasterInHouse looks them up.
        pasterParentPrefab.gameObject.SetActive(false);
        pasterPrefab.gameObject.SetActive(false);
        InitPasters();
        InitHouse();
        SetPasterInHouse(houseIndex.ToString());
        gameTopBarCtrl.goldText.text = Data.student._starCount.ToString();
        // The eraser is enabled only when the current house has at least one placed sticker.
        if (inHousePasters.ContainsKey(houseIndex.ToString()))
        {
            eraserButton.interactable = inHousePasters[houseIndex.ToString()].Count == 0 ? false : true;
        }
        else
        {
            eraserButton.interactable = false;
        }
    }

    public void InitHouse()
    {
        // Clears the Canvas/Text label, shows the sprite at houseIndex and takes ids the student
        // already owns out of the wheel pool.
        houseImage = GetComponent<Image>();
        GameObject.Find("Canvas/Text").GetComponent<Text>().text = "";
        houseImage.sprite = houseList[houseIndex];
        allPasterNames = Constants.ScenePasters[houseIndex];

        foreach (string item in pasterNames)
        {
            if (allPasterNames.Contains(item))
            {
                allPasterNames.Remove(item);
            }
        }
    }

    public void InitPasters()
    {
        // Rebuilds pasterNames from housePastersDic without duplicates, adding an empty entry for
        // a house not seen before. It then creates tray stickers for each owned id, with counts
        // from GetCreatePasterCount.
        pasterNames.Clear();

        if (!housePastersDic.ContainsKey(houseIndex))
            housePastersDic.Add(houseIndex, new List<string>());

        foreach (var item in housePastersDic[houseIndex])
        {
            if (!pasterNames.Contains(item))
            {
                pasterNames.Add(item);
            }
        }

        if (pasterNames.Count != 0)
        {
            foreach (string item in pasterNames)
            {
                int createCount = GetCreatePasterCount(houseIndex.ToString(), item);
                AddPaster(item, createCount);
            }
        }
    }

    /// <summary>
    /// 添加贴纸
    /// </summary>
    /// <param name="pasterName"></param>
    public void AddPaster(string pasterName, int count,RectTransform temp=null)
    {
        // Finds or creates the tray parent named pasterName + "s" for the current house. Without
        // temp, the count stickers appear at once. With temp, the wheel item moves into
        // referPasterArea and tweens for one second before the stickers are created, temp is
        // destroyed and isTurn is cleared.
        Transform pasterParent = null;

        if (outHousePasters.ContainsKey(houseIndex.ToString()))
        {
            foreach (var item in outHousePasters[houseIndex.ToString()])
            {
                if (item.name == pasterName + "s")
                {
                    pasterParent = item;
                }
            }

            // This house has no tray of that name yet, so the hidden prefab is cloned next to
            // itself and the clone is registered.
            if (pasterParent == null)
            {
                pasterParent = Instantiate(pasterParentPrefab, pasterParentPrefab.parent);
                pasterParent.gameObject.SetActive(true);

                pasterParent.name = pasterName + "s";
                outHousePasters[houseIndex.ToString()].Add(pasterParent);
            }
        }
        else
        {
            pasterParent = Instantiate(pasterParentPrefab, pasterParentPrefab.parent);
            pasterParent.gameObject.SetActive(true);

            pasterParent.name = pasterName + "s";
            outHousePasters.Add(houseIndex.ToString(), new List<Transform>() { pasterParent });
        }

        if (temp != null)
        {
            temp.transform.SetParent(referPasterArea);

            Sequence seq = DOTween.Sequence();
            // The target is the referPasterArea child whose index equals the tray's position in
            // this house's list, so the area needs at least that many children.
            seq.Append(temp.DOLocalMove(referPasterArea.GetChild(outHousePasters[houseIndex.ToString()].IndexOf(pasterParent)).localPosition, 1));
            seq.AppendCallback(() =>
            {
                for (int i = 0; i < count; i++)
                {
                    Transform paster = Instantiate(pasterPrefab, pasterParent);
                    paster.Find("Text").GetComponent<Text>().text = "";
                    paster.GetComponent<PasterCtrl>().Init(pasterName, houseIndex.ToString(), pasterParent);
                }

                Destroy(temp.gameObject);
                isTurn = false;
            });

        }
        else
        {
            for (int i = 0; i < count; i++)
            {
                Transform paster = Instantiate(pasterPrefab, pasterParent);
                paster.Find("Text").GetComponent<Text>().text = "";
                paster.GetComponent<PasterCtrl>().Init(pasterName, houseIndex.ToString(), pasterParent);
            }
        }
    }

    public void CreatePasterInHouse(string pasterName, Vector2 pos, bool isInhouse = false)
    {
        // Places one sticker on the house at an anchored position and links it to its tray, or to
        // null if none matches. It is then registered in inHousePasters under the house id its
        // PasterCtrl holds.
        Transform tempTransform = null;

        foreach (var item in outHousePasters[houseIndex.ToString()])
        {
            if (item.name == pasterName + "s")
            {
                tempTransform = item;
                break;
            }
        }

        Transform paster = Instantiate(pasterPrefab, GameObject.Find("Canvas/House").transform);
        paster.GetComponent<RectTransform>().anchoredPosition = pos;
        paster.Find("Text").GetComponent<Text>().text = "";
        paster.GetComponent<PasterCtrl>().Init(pasterName, houseIndex.ToString(), tempTransform, isInhouse);

        AddPasterTransformInHouse(paster);
    }

    public void InitTurntable()
    {
        // The cost rises as the pool shrinks, 20 × (11 − remaining): with 10 ids left it costs 20,
        // with 4 left it costs 140.
        prize = 20 * (10 - allPasterNames.Count + 1);
        turnPrize.text = prize.ToString();

        Debug.Log("prize-->" + prize);
        Debug.Log("star count-->" + Data.student._starCount);
        turntableButton.GetComponent<Image>().sprite = turntableButtonSpriteNomal;
        turntableButton.interactable = true;
        turnPrize.color = Color.white;

        // Spinning needs strictly more stars than the cost; an equal count disables the button and
        // greys the price.
        if (Data.student._starCount <= prize)
        {
            turntableButton.GetComponent<Image>().sprite = turntableButtonSpriteDisable;
            turntableButton.interactable = false;
            turnPrize.color = Color.gray;
        }

        // Each slot gets the sprite at Resources Pasters/<house>/<id>-out and is renamed to that
        // id, because the spin reads the winning id from the slot name. A single id fills every
        // slot. Otherwise slots past the end of the pool wrap around: with 8 slots and 3 ids, slot
        // 5 shows id 5 % 3 = 2.
        for (int i = 0; i < turnTable.childCount; i++)
        {
            if (allPasterNames.Count == 1)
            {
                turnTable.GetChild(i).GetComponent<Image>().enabled = true;
                Image img = turnTable.GetChild(i).GetComponent<Image>();
                img.sprite = Resources.Load<Sprite>("Pasters/" + houseIndex + "/" + allPasterNames[0] + "-out");
                img.SetNativeSize();
                turnTable.GetChild(i).name = allPasterNames[0];
            }
            else if (i > allPasterNames.Count - 1)
            {
                int tt = (i % allPasterNames.Count);
                turnTable.GetChild(i).GetComponent<Image>().enabled = true;
                Image img = turnTable.GetChild(i).GetComponent<Image>();
                img.sprite = Resources.Load<Sprite>("Pasters/" + houseIndex + "/" + allPasterNames[tt] + "-out");
                img.SetNativeSize();
                turnTable.GetChild(i).name = allPasterNames[tt];
            }
            else
            {
                turnTable.GetChild(i).GetComponent<Image>().enabled = true;
                Image img = turnTable.GetChild(i).GetComponent<Image>();
                img.sprite = Resources.Load<Sprite>("Pasters/" + houseIndex + "/" + allPasterNames[i] + "-out");
                img.SetNativeSize();
                turnTable.GetChild(i).name = allPasterNames[i];
            }
        }
    }

    public void OnTurntableButtonClicked()
    {
        if (isTurn)
        {
            return;
        }
        turntablePanel.GetComponent<AudioSource>().Play();
        turnTableClip = turntablePanel.GetComponent<AudioSource>().clip;
        isTurn = true;
        // Picks the winning slot first, then rotates for the length of the wheel sound. The math
        // is integer: with 8 slots the step is 45 and the half step is 22, so slot 3 gives 360 +
        // 2×45 + 2×22 = 494 degrees.
        int tempInt = UnityEngine.Random.Range(0, turnTable.childCount);
        float targetAngle = 360 + (tempInt - 1) * (360 / turnTable.childCount) + 2 * (360 / turnTable.childCount / 2);
        Sequence sequence = DOTween.Sequence();
        sequence.Append(turnTable.GetComponent<RectTransform>().DORotate(new Vector3(0, 0, targetAngle), turnTableClip.length, RotateMode.FastBeyond360));
        sequence.AppendCallback(() =>
        {
            // No sticker is awarded when the student has no stars.
            if (Data.student._starCount <= 0)
            {
                return;
            }
            // Records the win in all three id collections before any animation plays.
            pasterNames.Add(turnTable.GetChild(tempInt).name);
            allPasterNames.Remove(turnTable.GetChild(tempInt).name);
            housePastersDic[houseIndex].Add(turnTable.GetChild(tempInt).name);

            // A clone of the winning slot moves up to the wheel's parent so it can fly out, while
            // the original slot's image is hidden.
            RectTransform tempObj = Instantiate(turnTable.GetChild(tempInt), turnTable) as RectTransform;
            turnTable.GetChild(tempInt).GetComponent<Image>().enabled = false;
            lack = turnTable.GetChild(tempInt);

            tempObj.transform.SetParent(turnTable.parent);

            Sequence sequence0 = DOTween.Sequence();
            // The first tween targets the clone's current position, which holds it still for one
            // second before it moves to the wheel centre.
            sequence0.Append(tempObj.DOLocalMove(tempObj.localPosition, 1));
            sequence0.Append(tempObj.DOLocalMove(turntableCenter.localPosition, 1));
            sequence0.AppendCallback(() =>
            {
                // Three copies of the won sticker go into the tray.
                AddPaster(turnTable.GetChild(tempInt).name, 3, tempObj);

                // Adds the sticker to the saved house data, creating the house entry if needed. If
                // the house already records this id, the callback returns here and skips the
                // charge and the wheel refresh.
                if (pasterData.FindHouse(houseIndex.ToString()) != null)
                {
                    if (pasterData.FindHouse(houseIndex.ToString()).FindPaster(turnTable.GetChild(tempInt).name) == null)
                    {
                        pasterData.FindHouse(houseIndex.ToString()).pasters.Add(new PasterData.Paster()
                        {
                            id = turnTable.GetChild(tempInt).name,
                            pastersPos = new List<Vector2>()
                        });
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
               
                    pasterData.houseDatas.Add(
                        new PasterData.HouseData
                        {
                            houseID = houseIndex.ToString(), pasters = new List<PasterData.Paster> {
                                new PasterData.Paster()
                        {
                            id = turnTable.GetChild(tempInt).name,
                            pastersPos = new List<Vector2>()
                        } }
                        });
                }
                // Charges the cost that was shown before the spin, then recomputes it for the
                // smaller pool.
                Data.student._starCount -= prize;

                prize = 20 * (10 - allPasterNames.Count + 1);
                turnPrize.text = prize.ToString();
                gameTopBarCtrl.UpdateGold(Data.student._starCount.ToString(), true);

                // The wheel is refilled while ids remain; once the pool is empty the panel closes.
                if (allPasterNames.Count != 0)
                {
                    InitTurntable();
                }
                else
                {
                    turntablePanel.SetActive(false);
                }
            });
        });
    }

    public void OnEaserButtonClicked()
    {
        // Sends every placed sticker of the current house back through ResetParent, then empties
        // the list and disables the eraser.
        audioSource.Play();

        if (inHousePasters.ContainsKey(houseIndex.ToString()))
        {
            foreach (var item in inHousePasters[houseIndex.ToString()])
            {
                item.GetComponent<PasterCtrl>().ResetParent();
            }

            inHousePasters[houseIndex.ToString()].Clear();
            eraserButton.interactable = false;
        }
    }

    public void OnNewButtonClicked()
    {
        audioSource.Play();

        // Hides the pointer hint for good. With nothing left to win the panel stays as it is;
        // otherwise the click toggles it and refills the wheel when it opens.
        pointer.GetComponent<Animator>().enabled = false;
        pointer.gameObject.SetActive(false);

        if (allPasterNames.Count == 0)
        {
            return;
        }
        turntablePanel.SetActive(!turntablePanel.activeSelf);
        if (turntablePanel.activeSelf)
        {
            InitTurntable();
        }
    }

    public void OnSelectHouseButtonClicked(int houseid)
    {
        audioSource.Play();
        // Hides the old house's objects before houseIndex changes, because both calls key on the
        // index.
        HidePasters(this.houseIndex.ToString());
        houseIndex = houseid;
        ShowPasters(houseIndex.ToString());
        Init();
    }

    public void OnNextHouseButtonClicked()
    {
    }

    /// <summary>
    /// Get server's pasterdata, and store data to pasterData
    /// </summary>
    public void GetPasters(System.Action action = null)
    {
        // pasterData starts empty and is replaced when the coroutine delivers server data. The
        // callback then seeds housePastersDic with each house's distinct ids; Dictionary.Add
        // throws if two houses share an ID. action is invoked after seeding, so a caller must
        // supply it.
        pasterData = new PasterData();

        StartCoroutine(WebData.GetPasterData((PasterData tempPaster) =>
        {
            this.pasterData = tempPaster;

            foreach (var houseData in pasterData.houseDatas)
            {
                housePastersDic.Add(int.Parse(houseData.houseID), new List<string>());

                foreach (var pasterData in houseData.pasters)
                {
                    if (!housePastersDic[int.Parse(houseData.houseID)].Contains(pasterData.id))
                        housePastersDic[int.Parse(houseData.houseID)].Add(pasterData.id);
                }
            }

            action();
        }));
    }

    public int GetCreatePasterCount(string houseid, string pasterid)
    {
        // Returns how many tray stickers to create: zero without saved data for this id. Otherwise
        // it is 3 minus saved positions minus placed objects with that name, floored at zero.
        // Example: 1 saved position and no placed objects gives 2.
        if (pasterData.FindHouse(houseid) == null) return 0;
        if (pasterData.FindHouse(houseid).FindPaster(pasterid) == null) return 0;
        // An existing tray for this id also gives zero, so returning to a house does not duplicate
        // its tray stickers.
        if (outHousePasters.ContainsKey(houseid) && outHousePasters[houseid].Find((tf) => { return tf.name == pasterid + "s"; }) != null) return 0;

        var counter = 0;
        if (inHousePasters.ContainsKey(houseid))
        {
            Debug.Log("inHousePasters count: "+ inHousePasters[houseid].Count);
            foreach (var item in inHousePasters[houseid])
            {
                if (item.name == pasterid)
                {
                    counter++;
                }
            }
        }

        return Math.Max(0, 3 - pasterData.FindHouse(houseid).FindPaster(pasterid).pastersPos.Count - counter);
    }

    public void SetPasterInHouse(string houseid)
    {
        // Recreates saved placements only the first time a house is built; once the house has an
        // inHousePasters entry, the live objects are kept.
        if (inHousePasters.ContainsKey(houseid)) return;
        if (pasterData.FindHouse(houseid) == null) return;

        foreach (var pater in pasterData.FindHouse(houseid).pasters)
        {
            foreach (var pos in pater.pastersPos)
            {
                CreatePasterInHouse(pater.id, pos, true);
            }
        }
    }

    public void OnBackButtonClicked()
    {
        audioSource.Play();
        // Saves first, then closes the curtain, and only then loads the App scene.
        StartCoroutine(WebData.SavePasterData(UpdatePasterData(), () =>
        {
            purdahCtrl.Close(() =>
            {
                SceneManager.LoadScene("App");
            });
        }
        ));
    }

    public void OnCloseTurntableClicked()
    {
        UpdateScore();
    }

    private void UpdateScore()
    {
        // Retries the score update recursively until it reports success, then saves stickers and
        // hides the wheel.
        StartCoroutine(WebData.UpdateIpaScores((bool b) =>
        {
            if (b)
            {
                StartCoroutine(WebData.SavePasterData(UpdatePasterData(), () =>
                {
                    turntablePanel.SetActive(false);
                }));
            }
            else
            {
                UpdateScore();
            }
        }));
    }

    public PasterData UpdatePasterData()
    {
        // For each house with placed stickers, clears the saved positions of its known stickers,
        // or adds the house, and then records every placed sticker again. Houses without an
        // inHousePasters entry keep their saved data unchanged.
        foreach (var houseItem in inHousePasters)
        {
            Debug.Log("   paster count-->" + houseItem.Value.Count);

            if (pasterData.FindHouse(houseItem.Key) != null)
            {
                foreach (var oldItem in pasterData.FindHouse(houseItem.Key).pasters)
                {
                    oldItem.pastersPos.Clear();
                }
            }
            else
            {
                pasterData.houseDatas.Add(new PasterData.HouseData
                {
                    houseID = houseItem.Key,
                    pasters = new List<PasterData.Paster>()
                });
            }


            foreach (var item in houseItem.Value)
            {
                // Positions are rounded to two decimals through text, so 12.3456 is stored as
                // 12.35.
                Vector2 tempPos = new Vector2(float.Parse(item.GetComponent<RectTransform>().anchoredPosition.x.ToString("0.00")),
                    float.Parse(item.GetComponent<RectTransform>().anchoredPosition.y.ToString("0.00")));

                if (pasterData.FindHouse(houseItem.Key).FindPaster(item.name) != null)
                {
                    pasterData.FindHouse(houseItem.Key).FindPaster(item.name).pastersPos.Add(tempPos);
                }
                else
                {
                    pasterData.FindHouse(houseItem.Key).pasters.Add(new PasterData.Paster
                    {
                        id = item.name,
                        pastersPos = new List<Vector2>() { tempPos }
                    });
                }
            }
        }
        return pasterData;
    }

    public void AddPasterTransformInHouse(Transform tf)
    {
        // Adds the sticker without duplicates under its own house id, and enables the eraser.
        if (!inHousePasters.ContainsKey(tf.GetComponent<PasterCtrl>().houseID))
        {
            inHousePasters.Add(tf.GetComponent<PasterCtrl>().houseID, new List<Transform>() { tf });
        }
        else
        {
            if (!inHousePasters[tf.GetComponent<PasterCtrl>().houseID].Contains(tf))
            {
                inHousePasters[tf.GetComponent<PasterCtrl>().houseID].Add(tf);
            }
        }
        eraserButton.interactable = true;
    }

    public void RemovePasterTransform(Transform tf)
    {
        // Expects the sticker's house id to have a list. The eraser stays enabled only while
        // stickers remain in that list.
        inHousePasters[tf.GetComponent<PasterCtrl>().houseID].Remove(tf);
        if (inHousePasters[tf.GetComponent<PasterCtrl>().houseID].Count == 0)
        {
            eraserButton.interactable = false;
        }
        else
        {
            eraserButton.interactable = true;
        }
    }

    public void HidePasters(string houseid)
    {
        // Deactivates both the placed stickers and the tray parents of the given house;
        // ShowPasters below reverses this.
        if (inHousePasters.Count != 0 && inHousePasters.ContainsKey(houseid))
        {
            foreach (var item in inHousePasters[houseid])
            {
                item.gameObject.SetActive(false);
            }
        }


        if (outHousePasters.Count != 0 && outHousePasters.ContainsKey(houseid))
        {
            foreach (var item in outHousePasters[houseid])
            {
                item.gameObject.SetActive(false);
            }
        }
    }

    public void ShowPasters(string houseid)
    {
        if (inHousePasters.Count != 0 && inHousePasters.ContainsKey(houseid))
        {
            foreach (var item in inHousePasters[houseid])
            {
                item.gameObject.SetActive(true);
            }
        }


        if (outHousePasters.Count != 0 && outHousePasters.ContainsKey(houseid))
        {
            foreach (var item in outHousePasters[houseid])
            {
                item.gameObject.SetActive(true);
            }
        }
    }

    #region Pointer

    public void OnPointerEnter(PointerEventData eventData)
    {
        Debug.Log("in house");
        isInHouse = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Debug.Log("out house");
        isInHouse = false;
    }

    #endregion

}
