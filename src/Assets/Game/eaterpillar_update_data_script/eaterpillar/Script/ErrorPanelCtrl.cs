/*
 * Shows the panel and appends each error as a new line; the button only hides it, so old messages
 * remain.
 */
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ErrorPanelCtrl : MonoBehaviour
{
    public Text errorText;

    public void ShowError(string pErrorMessage)
    {
        gameObject.SetActive(true);
        errorText.text += "\n" + pErrorMessage;
        Debug.Log(pErrorMessage);
    }

    public void onErrorButtonClicked()
    {
        gameObject.SetActive(false);
    }
}
