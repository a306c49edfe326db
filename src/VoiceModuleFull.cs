/*
 * Runs a voice assessment panel on top of VoiceModule: it plays a model sound, records the learner
 * through Chivox with a time limit chosen by record type, shows the returned scores and stores
 * them for the AI chat. ChangeMode must run first, because it sets the record type, auto mode and
 * custom flag, shows only the panes that type needs, and resizes the panel. When results arrive,
 * auto mode saves them at once; otherwise the go button appears and saving waits for
 * onGoButtonClicked. Saving writes word or sentence scores to AIChatDataMgr, hides the panel, and
 * sets the paused chat variable to false.
 */
using FenraRa;
using CP.ProChart;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class VoiceModuleFull : VoiceModule {
	public Text sentenceText;
	public Text sentenceScoreText;
	public Text sentenceAccuracyText;
	public Text sentenceIntegrityText;
	public Text sentenceFluencyText;
	public BarChart sentenceBarChart;
	public GameObject sentenceScoreGroup;
	public Text wordText;
	public RectTransform wordScorePane;
	public RectTransform wordPane;
	public RectTransform sentencePane;
	public RectTransform textPane;
	public RectTransform buttonPane;
	public RectTransform bufferPane;
	public GameObject goButton;
	public string soundFilename;
	private RectTransform _rt;
	public AiEngine.RecordType _recordType;
	/// <summary>
	/// When true, results are saved as soon as they arrive, with no go button.
	/// </summary>
	private bool _isAuto;
	/// <summary>
	/// True when ChangeMode was told not to use the student list; sentence model audio then comes
	/// from a course file instead of the current sentence id.
	/// </summary>
	private bool _isCustom;

	void Awake() {
		_rt = gameObject.GetComponent<RectTransform>();
	}

	/// <summary>
	/// The go button stays hidden each time the panel is shown, until results arrive in manual
	/// mode.
	/// </summary>
	void OnEnable() {
		goButton.SetActive(false);		
	}

	/// <summary>
	/// The isClick guard ignores further clicks. The clip length, or 0.1 s when there is no clip,
	/// drives both CloseTime and the pie timer around the model button.
	/// </summary>
	public override void onModelButtonClicked() {
		if (!isClick && modelButton != null) {
			PlayModelSound();
			isClick = true;
			float _time = 0.1f;
			if (audioController.soundPlayer.clip != null)
			{
				_time = audioController.soundPlayer.clip.length;
			}
			StartCoroutine(CloseTime(_time));
			RecordTools.SetTime(_time, modelButton.transform.parent.GetComponent<PieChart>(), delegate
			{
			});
		}
	}
	public override void onRecordButtonClicked() {
		if (!isClick) {
			// Without a microphone, this shows a dialog and returns before any recording state
			// changes.
			if (Microphone.devices.Length == 0) {
				CoreEngine.Get.ConfirmDialog("未检测到麦克风，请连接麦克风", delegate {
					CoreEngine.Get.confirmDialog.SetActive(false);
				}, delegate {
				}, false);
				return;
			}
			_isCalculating = true;
			stopButton.SetActive(true);
			recordButton.SetActive(false);

			recordTime = 0;
			_isRecording = true;
			isClick = true;
			float _time = 2;
			switch (_recordType)//根据评测类型计算评测时间
			{
				case AiEngine.RecordType.SENTENCE:
					string[] _texts = Chivox.SentText.Split(' ');
					// Allows two seconds plus half a second per word beyond two, with a minimum of
					// two. For example, five words give 3.5 s, and one word gives 1.5 s, which is
					// raised to 2.
					_time = 2 + (_texts.Length - 2) * 0.5f;
					if (_time < 2)
						_time = 2;
					break;
				case AiEngine.RecordType.LIMITED:
					_time = 10;
					break;
				case AiEngine.RecordType.PARAGRAPH:
					_time = 100;
					break;
			}
			// When the pie timer runs out, it calls onStopButtonClicked, so recording stops on its
			// own.
			RecordTools.SetTime(_time, stopButton.transform.parent.GetComponent<PieChart>(), onStopButtonClicked);
			Chivox.StartRecord(Chivox.SentText, _recordType, _time, null);
		}
	}

	public override void onStopButtonClicked() {
		base.onStopButtonClicked();
	}

	public void onResultsReceived() {
		if (_isAuto) {
			CalculateResults();
		} else {
			goButton.SetActive(true);
			if (_recordType == AiEngine.RecordType.SENTENCE) {
				sentenceScoreGroup.SetActive(true);
			}
		}
	}
	/// <summary>
	/// Both record types copy Chivox's character list into new CharaObj entries, so the stored
	/// object does not share those instances. Record types other than word and sentence store
	/// nothing but still hide the panel and clear the pause.
	/// </summary>
	private void CalculateResults() {
		AIChat _ai_chat = GameObject.Find(Constants.objGameController).GetComponent<AIChat>();
		if (_recordType == AiEngine.RecordType.WORD) {
			WordBankData.WordBankObj _wbo = new WordBankData.WordBankObj();
			_wbo.word = Chivox.SentText;
			_wbo.score = Chivox.WordGrade;
			// If wordSpokenText is not a number, TryParse leaves saidtimes at 0.
			int.TryParse(wordSpokenText.text, out _wbo.saidtimes);
			List<WordBankData.WordBankObj.CharaObj> _cloned_list = new List<WordBankData.WordBankObj.CharaObj>();
			foreach (WordBankData.WordBankObj.CharaObj _chara in Chivox.Charalist) {
				WordBankData.WordBankObj.CharaObj _chara_copy = new WordBankData.WordBankObj.CharaObj(_chara.chara, _chara.score);
				_cloned_list.Add(_chara_copy);
			}
			_wbo.ipaList = _cloned_list;
			AIChatDataMgr.AddWordScore(AIChatVars.ChatPlayerId, _wbo);
		
		} else if (_recordType == AiEngine.RecordType.SENTENCE) {
			SentenceBankData.SentenceBankObj _sbo = new SentenceBankData.SentenceBankObj();
			// The grade is truncated to an int for sentences but kept as it is for words.
			_sbo.score = (int)Chivox.WordGrade;
			_sbo.fluency = Chivox.FluencyOverall;
			_sbo.integrity = Chivox.Integrity;
			_sbo.accuracy = Chivox.Accuracy;
			_sbo.wordList = CloneCharaList();
			AIChatDataMgr.AddSentenceScore(AIChatVars.ChatPlayerId, _sbo);
		}
		_ai_chat.HideVM();
		
		AC.GlobalVariables.SetBooleanValue(AIChatVars.VarPaused, false, true);
	}

	public void onGoButtonClicked() {
		CalculateResults();
	}

	/// <summary>
	/// Returns the new panel height. For example, in manual word mode with a button pane of 100, a
	/// word score pane of 80 and a word pane of 60, the height is 240.
	/// </summary>
	public float ChangeMode(AiEngine.RecordType pType, bool pIsAuto, bool pShowText, bool pUsesStudentList) {
		_recordType = pType;
		_isAuto = pIsAuto;
		_isCustom = !pUsesStudentList;
		wordScorePane.gameObject.SetActive(false);
		wordPane.gameObject.SetActive(false);
		sentencePane.gameObject.SetActive(false);
		textPane.gameObject.SetActive(false);

		// The button pane always counts; every other pane is hidden first and added only when
		// shown.
		float _new_height = buttonPane.sizeDelta.y;

		if (!_isAuto) {
			if (pType == AiEngine.RecordType.WORD) {
				wordText.text = Chivox.SentText;
				wordScorePane.gameObject.SetActive(true);
				wordPane.gameObject.SetActive(true);
				_new_height += wordScorePane.sizeDelta.y;
				_new_height += wordPane.sizeDelta.y;
			} else if (pType == AiEngine.RecordType.SENTENCE) {
				sentenceScoreGroup.SetActive(false);
				sentencePane.gameObject.SetActive(true);
				_new_height += sentencePane.sizeDelta.y;
			} else if (pType == AiEngine.RecordType.LIMITED) {
				textPane.gameObject.SetActive(true);
				_new_height += textPane.sizeDelta.y;
			} else if (pType == AiEngine.RecordType.PARAGRAPH) {
				textPane.gameObject.SetActive(true);
				_new_height += textPane.sizeDelta.y;
			}
		} else {
			// Auto mode never shows score panes, and shows text only when pShowText is true and
			// the type is word or sentence.
			if (pShowText) {
				if (pType == AiEngine.RecordType.WORD) {
					wordText.text = Chivox.SentText;
					wordPane.gameObject.SetActive(true);
					_new_height += wordPane.sizeDelta.y;
				} else if (pType == AiEngine.RecordType.SENTENCE) {
					sentenceScoreGroup.SetActive(false);
					sentencePane.gameObject.SetActive(true);
					_new_height += sentencePane.sizeDelta.y;
				}
			}
		}
		Vector2 _new_size = new Vector2();
		_new_size.x = _rt.sizeDelta.x;
		_new_size.y = _new_height;
		_rt.sizeDelta = _new_size;
		return _new_height;
	}

	public void LoadSentence(string pSentence) {
		Chivox.SentText = pSentence;
		sentenceText.text = pSentence;
		Debug.Log(pSentence);
	}
	public void LoadParagraph(string pParagraph) {
		Chivox.SentText = pParagraph;
		Debug.Log(pParagraph);
	}
	public override void onReturnSentenceReceived() {
		Tools.SetWordScoreBar(sentenceBarChart, Chivox.WordGrade);
		sentenceScoreText.text = Chivox.WordGrade.ToString();
		sentenceAccuracyText.text = Chivox.Accuracy.ToString();
		sentenceIntegrityText.text = Chivox.Integrity.ToString();
		sentenceFluencyText.text = Chivox.FluencyOverall.ToString();
		List<WordBankData.WordBankObj.CharaObj> _score_list = Chivox.Charalist;
		string _new_text = null;
		// Builds the sentence from each word's colored text in Chivox order; an empty list leaves
		// the text null.
		for (int i = 0; i < _score_list.Count; i++) {
			_new_text += Tools.SetTextColor(_score_list[i].chara, _score_list[i].score);
		}
		sentenceText.text = _new_text;
		base.onReturnSentenceReceived();
	}

	/// <summary>
	/// Word mode plays the word's own sound. Sentence mode plays a course resource file when
	/// custom, and otherwise the audio for the current sentence id. Limited and paragraph modes
	/// have no model sound.
	/// </summary>
	public void PlayModelSound() {
		switch (_recordType) {
			case AiEngine.RecordType.WORD:
				audioController.PlayWordSound(Chivox.SentText);
				break;
			case AiEngine.RecordType.SENTENCE:
				if (_isCustom) {
					string _path = Constants.pathClassesRes + Data.courseObj.courseid + "/" + soundFilename;
					audioController.PlaySoundFile(_path);
				} else {
					AIChat _ai_chat = GameObject.Find(Constants.objGameController).GetComponent<AIChat>();
					audioController.PlaySentenceAudio(AIChatDataMgr.LoadCurrentSentenceID());
				}
				break;
			case AiEngine.RecordType.LIMITED:
				break;
			case AiEngine.RecordType.PARAGRAPH:
				break;
		}
		
	}
	/// <summary>
	/// Makes a new CharaObj for each entry with the same chara and score, giving a list independent
	/// of Chivox.Charalist.
	/// </summary>
	public List<WordBankData.WordBankObj.CharaObj> CloneCharaList() {
		List<WordBankData.WordBankObj.CharaObj> _clone_list = new List<WordBankData.WordBankObj.CharaObj>();
		foreach (WordBankData.WordBankObj.CharaObj _chara in Chivox.Charalist) {
			WordBankData.WordBankObj.CharaObj _chara_copy = new WordBankData.WordBankObj.CharaObj(_chara.chara, _chara.score);
			_clone_list.Add(_chara_copy);
		}
		return _clone_list;
	}
}
