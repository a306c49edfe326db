/*
 * Shows a word on a card as an image, text and optional IPA, and plays its audio when clicked. The
 * loaders set the word, image and audio id and find the child Text on first use. LoadWordChinese
 * instead shows the word's c1 entry and renames the text object after the word.
 */
using UnityEngine;
using UnityEngine.UI;

public class WordCard : MonoBehaviour {
	AudioController audioController;

	public Image cardImage;
	private Text cardText;
	private string word;
	public Text ipaText;
	private string audioID;

	// Use this for initialization
	void Start() {
	}

	// Update is called once per frame
	void Update() {

	}

	public void LoadWord(string pWord) {
		audioID = pWord;
		word = pWord;
		cardImage.sprite = Tools.LoadWordSprite(word);
		if (cardText == null) {
			cardText = this.GetComponentInChildren<Text>();
		}
		cardText.text = word;
		if (ipaText)
		{
			ipaText.text = Data.FindMasterWord(word).IPA;
		}
		
		TextVisible(true);
	}
	/// <summary>
	/// The image and the audio can come from ids that differ from the displayed word, but the IPA
	/// is still looked up by the displayed word.
	/// </summary>
	public void LoadWord(string pword,string imageID,string audioid) {//图片 音频 id 对应字符
		audioID = audioid;
		word = pword;
		cardImage.sprite = Tools.LoadWordSprite(imageID);
		if (cardText == null)
		{
			cardText = this.GetComponentInChildren<Text>();
		}
		cardText.text = word;
		if (ipaText)
		{
			ipaText.text = Data.FindMasterWord(word).IPA;
		}
		TextVisible(true);
	}
	public void LoadWordChinese(string pWord) {
		word = pWord;
		if (cardText == null) {
			cardText = this.GetComponentInChildren<Text>();
		}
		cardText.gameObject.name = word;
		cardText.text = Data.FindMasterWord(word).c1;
		TextVisible(true);
	}

	/// <summary>
	/// cardText is only found by a loader, so one of them must run before this method.
	/// </summary>
	public void TextVisible(bool pVisible) {
		(cardText.transform).gameObject.SetActive(pVisible);
	}
	/// <summary>
	/// Uses the audio id set by LoadWord; LoadWordChinese leaves it unchanged.
	/// </summary>
	public void PlayWordSound() {
		AudioController.Instance.PlayWordSound(audioID);
	}

	public void onCardClick() {
		
		PlayWordSound();
	}
}
