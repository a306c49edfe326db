/*
 * Fills four answer slots labelled A to D from option strings and attaches a click component to
 * each slot. The first option sets the mode for all four: if it contains ".png" the slots show
 * sprites, otherwise letter-prefixed text. An option written as "label|audio" also gets a clip
 * loaded into its slot's OnOptionClicked with isClicked set true, while plain options set
 * isClicked false. Empty C or D options hide their slots, and in image mode the container above C
 * is hidden when both are empty.
 */
using UnityEngine;
using UnityEngine.UI;
public class Options_Explain : MonoBehaviour {
    /// <summary>
    /// Per-slot click components, created lazily by InitClicked on the parent of the slot's Text or
    /// Image and reused by every later Init call.
    /// </summary>
    private OnOptionClicked aOption;
    private OnOptionClicked bOption;
    private OnOptionClicked cOption;
    private OnOptionClicked dOption;
    public Text A;
    public Text B;
    public Text C;
    public Text D;
    public Image aImage;
    public Image bImage;
    public Image cImage;
    public Image dImage;
    /// <summary>
    /// a and b must be non-null; c and d may be empty strings to show only two or three options.
    /// </summary>
    public void Init(string a, string b, string c, string d) {
        // Only a is tested, so with a = "dog.png" and b = "cat" all four slots go into image mode
        // and b is loaded as a sprite named "cat".
        if (!a.Contains(".png")) {
            InitClicked(false);
            // Example: "Apple | apple01" splits into "Apple " and " apple01", giving the label
            // "A.Apple" and the clip name "apple01"; text after a second '|' is ignored.
            if (a.Contains("|")) {
                string[] str = a.Split('|');
                A.text = "A." + str[0].Trim();
                aOption.audioClip = Tools.LoadAudio(str[1].Trim(), "word");
                aOption.isClicked = true;
            } else {
                A.text = "A." + a;
                aOption.isClicked = false;
            }
            if (b.Contains("|")) {
                string[] str = b.Split('|');
                B.text = "B." + str[0].Trim();
                bOption.audioClip = Tools.LoadAudio(str[1].Trim(), "word");
                bOption.isClicked = true;
            } else {
                B.text = "B." + b;
                bOption.isClicked = false;
            }
            if (c.Contains("|")) {
                string[] str = c.Split('|');
                C.text = "C." + str[0].Trim();
                cOption.audioClip = Tools.LoadAudio(str[1].Trim(), "word");
                cOption.isClicked = true;
            } else {
                C.text = "C." + c;
                cOption.isClicked = false;
            }
            if (d.Contains("|")) {
                string[] str = d.Split('|');
                D.text = "D." + str[0].Trim();
                dOption.audioClip = Tools.LoadAudio(str[1].Trim(), "word");
                dOption.isClicked = true;
            } else {
                D.text = "D." + d;
                dOption.isClicked = false;
            }
            // The "C." text was already written above; an empty option only hides the slot's
            // parent, which the next non-empty call shows again.
            if (c == null || c == "") {
                C.transform.parent.gameObject.SetActive(false);
            } else {
                C.transform.parent.gameObject.SetActive(true);
            }
            if (d == null || d == "") {
                D.transform.parent.gameObject.SetActive(false);
            } else {
                D.transform.parent.gameObject.SetActive(true);
            }
        } else {
            InitClicked(true);
            if (a.Contains("|")) {
                string[] str = a.Split('|');
                // The sprite name is the part before '|' without ".png", e.g. "cat.png|cat01"
                // loads sprite "cat" and audio "cat01".
                aImage.sprite = Tools.LoadWordSprite(str[0].Trim().Replace(".png", ""));
                aOption.audioClip = Tools.LoadAudio(str[1].Trim(), "word");
                aOption.isClicked = true;
            } else {
                aImage.sprite = Tools.LoadWordSprite(a.Replace(".png", "").Trim());
                aOption.isClicked = false;
            }

            if (b.Contains("|")) {
                string[] str = b.Split('|');
                bImage.sprite = Tools.LoadWordSprite(str[0].Trim().Replace(".png", ""));
                bOption.audioClip = Tools.LoadAudio(str[1].Trim(), "word");
                bOption.isClicked = true;
            } else {
                bImage.sprite = Tools.LoadWordSprite(b.Replace(".png", "").Trim());
                bOption.isClicked = false;
            }

            // Re-shows the object two levels above cImage first, because a previous call with
            // empty c and d may have hidden it below.
            cImage.transform.parent.parent.gameObject.SetActive(true);

            if (c == null || c == "") {
                cImage.transform.parent.gameObject.SetActive(false);
            } else {

                if (c.Contains("|")) {
                    string[] str = c.Split('|');
                    cImage.sprite = Tools.LoadWordSprite(str[0].Trim().Replace(".png", ""));
                    cOption.audioClip = Tools.LoadAudio(str[1].Trim(), "word");
                    cOption.isClicked = true;
                } else {
                    cImage.sprite = Tools.LoadWordSprite(c.Replace(".png", "").Trim());
                    cOption.isClicked = false;
                }
                cImage.transform.parent.gameObject.SetActive(true);
            }
            if (d == null || d == "") {
                dImage.transform.parent.gameObject.SetActive(false);
            } else {
                if (d.Contains("|")) {
                    string[] str = d.Split('|');
                    dImage.sprite = Tools.LoadWordSprite(str[0].Trim().Replace(".png", ""));
                    dOption.audioClip = Tools.LoadAudio(str[1].Trim(), "word");
                    dOption.isClicked = true;
                } else {
                    dImage.sprite = Tools.LoadWordSprite(d.Replace(".png", "").Trim());
                    dOption.isClicked = false;
                }
                dImage.transform.parent.gameObject.SetActive(true);
            }

            // The container is hidden only when both C and D are empty; with just one empty, only
            // that slot's parent was hidden above.
            if (c == null || c == "") {
                if (d == null || d == "") {
                    cImage.transform.parent.parent.gameObject.SetActive(false);
                }
            }

        }
        // Forces an immediate layout pass so shown or hidden slots and new text sizes are
        // positioned in this frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
    }
    /// <summary>
    /// Adds missing click components; isImage picks the parents of the Image fields or of the Text
    /// fields.
    /// </summary>
    private void InitClicked(bool isImage = false) {
        if (isImage) {
            if (!aOption) {
                aOption = aImage.transform.parent.gameObject.AddComponent<OnOptionClicked>();
            }
            if (!bOption) {
                bOption = bImage.transform.parent.gameObject.AddComponent<OnOptionClicked>();
            }
            if (!cOption) {
                cOption = cImage.transform.parent.gameObject.AddComponent<OnOptionClicked>();
            }
            if (!dOption) {
                dOption = dImage.transform.parent.gameObject.AddComponent<OnOptionClicked>();
            }
        } else {
            if (!aOption) {
                aOption = A.transform.parent.gameObject.AddComponent<OnOptionClicked>();
            }
            if (!bOption) {
                bOption = B.transform.parent.gameObject.AddComponent<OnOptionClicked>();
            }
            if (!cOption) {
                cOption = C.transform.parent.gameObject.AddComponent<OnOptionClicked>();
            }
            if (!dOption) {
                dOption = D.transform.parent.gameObject.AddComponent<OnOptionClicked>();
            }
        }
    }
}
