/*
 * Flips one card in a memory matching game. A tap on the face-on image adds the card to the game's
 * pending list, plays its word and asks the game to compare cards two seconds later. The flip runs
 * through InvokeRepeating: BE turns the front edge-on and then turns the back face-on. ReturnClick
 * switches to BD, which does the same steps in reverse after half a second. Starting either one
 * cancels the other, so only one of them runs at a time.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PictuerManager : MonoBehaviour
{
    public string word;
    public bool isOK;
    public Image image;
    public Image wordImage;
    public bool isSoure;//是否是池子里面的图片
    Quaternion T;
    Quaternion V;
    GameObject cardSurface;
    GameObject back;
    public Touchcardmatch touchcardmatch;

    void Start()
    {
        isOK = false;
        cardSurface = transform.Find("CardImage1").gameObject;
        back = transform.Find("CardImage0").gameObject;
        // The back starts edge-on at 90 degrees about Y, so only the front shows until a flip.
        back.transform.rotation = Quaternion.Euler(0, 90, 0);
        cardSurface.GetComponent<Button>().onClick.AddListener(onBtnClick);
        touchcardmatch = CoreEngine.Get.gameObject.GetComponent<Touchcardmatch>();
    }

    private void OnEnable()
    {
        // Each word gets one card with isSoure false and one with true, and only the false one
        // hides its picture and shows the word sprite. word and isSoure must therefore be set
        // before the object is activated.
        if (!isSoure)
        {
            image.gameObject.SetActive(false);
            wordImage.sprite = Tools.LoadWordSprite(word);
        }
    }

    public void onBtnClick()
    {
        // Two cards are already waiting for comparison, so further taps are dropped until WordCard
        // clears the list.
        if (touchcardmatch.pictuerManagerList.Count >= 2)
        {
            //android要不然会出bug
            return;
        }
        // Disabling the GridLayoutGroup stops it from rearranging the cards, so they keep their
        // current places while flipping.
        if (touchcardmatch.wordCardPanel.enabled)
        {
            touchcardmatch.wordCardPanel.enabled = false;
        }
        touchcardmatch.pictuerManagerList.Add(this);
        InvokeRepeating("BE", 0, 0.015f);
        CancelInvoke("BD");
        //点击发音
        CoreEngine.Get.voiceModule.audioController.PlayWordSound(word);
        touchcardmatch.WordCardClick();
    }

    /// <summary>
    /// 翻转回去
    /// </summary>
    public void ReturnClick()
    {
        InvokeRepeating("BD", 0.5f, 0.015f);
        CancelInvoke("BE");
    }

    void BE()
    {
        T = Quaternion.Euler(0, 90, 0);
        V = Quaternion.Euler(0, 0, 0);
        cardSurface.transform.rotation = Quaternion.RotateTowards(cardSurface.transform.rotation, T, 4f);
        // At 4 degrees per call every 0.015 seconds, the front reaches 90 after 23 calls (about
        // 0.35 s). The back starts turning only once the front is edge-on.
        if (cardSurface.transform.eulerAngles.y > 89 && cardSurface.transform.eulerAngles.y < 91)
        {
            back.transform.rotation = Quaternion.RotateTowards(back.transform.rotation, V, 4f);
        }
    }

    void BD()
    {
        T = Quaternion.Euler(0, 90, 0);
        V = Quaternion.Euler(0, 0, 0);
        back.transform.rotation = Quaternion.RotateTowards(back.transform.rotation, T, 4f);
        if (back.transform.eulerAngles.y > 89 && back.transform.eulerAngles.y < 91)
        {
            cardSurface.transform.rotation = Quaternion.RotateTowards(cardSurface.transform.rotation, V, 4f);
        }
    }

    private void OnDestroy()
    {
        // Stops the repeating flip calls once the card is destroyed.
        CancelInvoke("BD");
        CancelInvoke("BE");
    }
}
