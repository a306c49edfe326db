/*
 * Shows one multiple-choice question: Init lays out the prompt from explainChoose as text, image
 * or both, picks the text or image option group, then plays the prompt sound. Prompt content is
 * pipe-separated: two parts are prompt and audio, three are text, a second text or image, and
 * audio; without a pipe it is a single text or image with no audio. onOptionClicked maps the
 * chosen letter to an option's p value, which either scores the question for MCG items or is
 * handed to ExplainManage.NextExplain.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TopicPanel_Explain : ExplainPanel
{
    public GameObject topicOne;
    public Options_Explain optionsOne;
    public Options_Explain optionsTwo;
    public Options_Explain optionsThree;

    private ExplainChoose explainChoose;
    private Explain explain;
    private Image pImage;
    private Text pText;

    private TopicText pTopicText;


    private AudioClip audioClip;
    public AudioClip noAudioClip;

    public void Init(Explain pExplain)
    {
        // Cleared first so a prompt without audio does not replay the previous question's clip at
        // the end of Init.
        audioClip = null;


        explain = pExplain;
        explainChoose = pExplain.explainChoose;


        // Child components under topicOne are looked up once and cached across calls.
        if (!pTopicText)
        {
            pTopicText = topicOne.GetComponentInChildren<TopicText>();
        }
        // Text taps stay silent unless a branch below sets isClicked along with a clip.
        pTopicText.isClicked = false;


        if (!pImage)
        {
            pImage = topicOne.GetComponentInChildren<Image>();
        }

        if (!pText)
        {
            pText = topicOne.GetComponentInChildren<Text>();
        }


        if (explainChoose.content.Contains("|"))
        {

            string[] topics = explainChoose.content.Split('|');
            switch (topics.Length)
            {
                case 2:
                    // Two parts, e.g. "cat.png|cat.mp3": the image shows and its button plays the
                    // clip; otherwise the text shows and tapping it plays the clip through
                    // TopicText.
                    if (topics[0].Contains(".png"))
                    {

                        pImage.gameObject.SetActive(true);
                        pText.gameObject.SetActive(false);

                        Debug.Log("Explain/Image/" + topics[0].Trim().Replace(".png", ""));
                        pImage.sprite = Tools.LoadWordSprite(topics[0].Trim().Replace(".png", ""));


                        Button topicButton = pImage.gameObject.GetComponent<Button>();

                        topicButton.onClick.RemoveAllListeners();
                        // Extensions are stripped before loading, so "cat.mp3" loads as "cat" from
                        // the word audio set.
                        audioClip = Tools.LoadAudio(topics[1].Trim().Replace(".mp3", ""), "word");

                        topicButton.onClick.AddListener(() =>
                        {
                            AudioController.Instance?.PlaySound(audioClip);
                        });

                    }
                    else
                    {

                        pImage.gameObject.SetActive(false);
                        pText.gameObject.SetActive(true);

                        pText.text = topics[0];

                        pTopicText.isClicked = true;

                        audioClip = Tools.LoadAudio(topics[1].Trim().Replace(".mp3", ""), "word");
                        pTopicText.audioClip = audioClip;
                    }
                    break;
                case 3:
                    // Three parts, e.g. "Find the|cat.png|cat.mp3": text plus image, with the
                    // image button cleared so only a text tap plays audio; without a .png the
                    // first two parts become two text lines.
                    if (topics[1].Contains(".png"))
                    {
                        pImage.gameObject.SetActive(true);
                        pText.gameObject.SetActive(true);

                        pText.text = topics[0];


                        pImage.sprite = Tools.LoadWordSprite(topics[1].Trim().Replace(".png", ""));

                        pImage.gameObject.GetComponent<Button>().onClick.RemoveAllListeners();


                    }
                    else
                    {
                        pImage.gameObject.SetActive(false);
                        pText.gameObject.SetActive(true);

                        pText.text = topics[0] + "\n" + topics[1];
                    }
                    pTopicText.isClicked = true;
                    pTopicText.audioClip = Tools.LoadAudio(topics[2].Trim().Replace(".mp3", ""), "word");
                    audioClip = pTopicText.audioClip;
                    break;
                // More than three parts leaves the prompt as the previous question left it.
                default:
                    break;
            }




            // The first option decides the group: a .png selects image options (optionsThree),
            // anything else text options (optionsTwo); optionsOne stays hidden. Indexes 0 to 3 are
            // read, so four options are required.
            if (explainChoose.options[0].option.Contains(".png"))
            {

                optionsOne.gameObject.SetActive(false);
                optionsTwo.gameObject.SetActive(false);
                optionsThree.gameObject.SetActive(true);

                optionsThree.Init(
                         explainChoose.options[0].option,
                         explainChoose.options[1].option,
                         explainChoose.options[2].option,
                         explainChoose.options[3].option);


            }
            else
            {

                optionsOne.gameObject.SetActive(false);
                optionsTwo.gameObject.SetActive(true);
                optionsThree.gameObject.SetActive(false);


                optionsTwo.Init(
                         explainChoose.options[0].option,
                         explainChoose.options[1].option,
                         explainChoose.options[2].option,
                         explainChoose.options[3].option);


            }

        }
        else
        {
            if (!explainChoose.content.Contains(".png"))
            {
                pImage.gameObject.SetActive(false);
                pText.gameObject.SetActive(true);

                pText.text = explainChoose.content;

                LayoutRebuilder.ForceRebuildLayoutImmediate(topicOne.GetComponentInChildren<Text>().GetComponent<RectTransform>());
            }
            else
            {
                pImage.gameObject.SetActive(true);
                pText.gameObject.SetActive(false);

                pImage.sprite = Tools.LoadWordSprite(explainChoose.content.Trim().Replace(".png", ""));
            }


            if (explainChoose.options[0].option.Contains(".png"))
            {
                optionsOne.gameObject.SetActive(false);
                optionsTwo.gameObject.SetActive(false);
                optionsThree.gameObject.SetActive(true);

                optionsThree.Init(
                    explainChoose.options[0].option,
                    explainChoose.options[1].option,
                    explainChoose.options[2].option,
                    explainChoose.options[3].option);

            }
            else
            {
                optionsOne.gameObject.SetActive(false);
                optionsTwo.gameObject.SetActive(true);
                optionsThree.gameObject.SetActive(false);

                optionsTwo.Init(
                    explainChoose.options[0].option,
                    explainChoose.options[1].option,
                    explainChoose.options[2].option,
                    explainChoose.options[3].option);
            }
        }



        topicOne.SetActive(true);

        // The delayed rebuild is invoked by method name, so renaming LayoutRebuilderRect silently
        // breaks it.
        Invoke("LayoutRebuilderRect", 0.2f);

        Tools.UpdateLayout(GetComponent<RectTransform>(), null);


        // Plays the prompt clip at once; in the no-pipe branch it is still null.
        AudioController.Instance?.PlaySound(audioClip);

    }

    private void OnEnable()
    {

    }

    public void LayoutRebuilderRect()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(topicOne.GetComponent<RectTransform>());

    }

    /// <summary>
    /// Letters A to D map to options 0 to 3; any other value leaves success empty.
    /// </summary>
    public void onOptionClicked(string pOption)
    {
        string success = "";


        switch (pOption)
        {
            case "A":
                success = explainChoose.options[0].p;
                break;
            case "B":
                success = explainChoose.options[1].p;
                break;
            case "C":
                success = explainChoose.options[2].p;
                break;
            case "D":
                success = explainChoose.options[3].p;
                break;
            default:
                break;
        }

        // For MCG items "1" marks the correct option and awards 5 gold; anything else plays
        // noAudioClip and the question stays open. Other types pass the value straight to
        // NextExplain.
        if (explain.explainItem.type == ExplainType.MCG.ToString())
        {
            if (success == "1")
            {
                StartCoroutine(explain.AddGold(5, explain.explainItem.P));
            }
            else
            {
                AudioController.Instance.PlaySound(noAudioClip);
            }
        }
        else
        {
            ExplainManage.NextExplain(success, false);
        }

    }



}
