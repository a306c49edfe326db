/*
 * A list row that shows a display string, highlights itself when that string matches
 * currentVersionText, and on click passes its hidden internal value to PageManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleListItem : ListItemBase
{
    public Text titleText;
    private string internalValue;
    public Text currentVersionText;
    public Sprite selectedSprite;
    public Sprite noSelectedSprite;
        // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {


    }

    public void Init()
    {
    }

    public void  SetItemData(string pDisplayString, string pInternalValue, int pItemIndex)
    {
        mItemDataIndex = pItemIndex;
        titleText.text = pDisplayString;
        // The comparison is exact and case-sensitive, so "1.2" and "1.2 " count as different.
        if (pDisplayString.Equals(currentVersionText.text))
        {
            GetComponent<Image>().sprite = selectedSprite;
        }
        else {
            GetComponent<Image>().sprite = noSelectedSprite;
        }
        internalValue = pInternalValue;
    }
    public void onButtonClicked()
    {
        // Sends the internal value, not the displayed title.
        PageManager.Get.onSimpleItemButtonClicked(internalValue);
    }
    }
