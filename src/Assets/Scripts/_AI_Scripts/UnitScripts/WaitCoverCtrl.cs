/*
 * Counts taps on a cover panel: taps two to six show a wait message, and the seventh opens the
 * confirm dialog and restarts the count. The cut action hides everything, resets the count and
 * closes the panel.
 */
using UnityEngine;

public class WaitCoverCtrl : MonoBehaviour {
	public GameObject waitText;
	public GameObject confirmDialog;
	int _timesClicked = 0;

	// Use this for initialization
	void Start () { 
		waitText = transform.Find("WaitText").gameObject;
		confirmDialog = transform.Find("ConfirmDialog").gameObject;
	}
	
	// Update is called once per frame
	void Update () {	
		
	}
	/// <summary>
	/// Hides the wait message each time the panel is shown; the tap count is kept until the seventh
	/// tap or the cut action.
	/// </summary>
	void OnEnable() {
		waitText.SetActive(false);
	}
	public void onCutClicked() {
		waitText.SetActive(false);
		confirmDialog.SetActive(false);
		_timesClicked = 0;
		gameObject.SetActive(false);
	}
	public void onWaitClicked() {
		confirmDialog.SetActive(false);
	}
	public void onClicked() {
		_timesClicked++;
		if (_timesClicked > 6) {
			confirmDialog.SetActive(true);
			_timesClicked = 0;
		} else if (_timesClicked > 1) {
			waitText.SetActive(true);
		}
	}


}
