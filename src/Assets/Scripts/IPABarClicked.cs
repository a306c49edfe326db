/*
 * Forwards a click on this bar to the voice module, passing the name of the bar's parent object as
 * the selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using CP.ProChart;
using FenraRa;
using UnityEngine.Events;

public class IPABarClicked : MonoBehaviour, IPointerClickHandler {
	public void OnPointerClick(PointerEventData eventData) {
		CoreEngine.Get.voiceModule.OnSelectClicked(gameObject.transform.parent.gameObject.name);
	}
}
