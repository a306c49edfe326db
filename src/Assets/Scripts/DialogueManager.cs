/*
 * Holds static state shared by the dialogue scripts. It covers the practice-or-interchange mode,
 * the loaded dialogue and its start ID, the selected row, the recorded flag and the selected list
 * and interchange items.
 */
using FenraRa;
using CP.ProChart;
using SuperScrollView;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DialogueManager
{
    public static bool isPractice;
    public static string dialogueStartID;
    public static DialogueObj dialogueObj;
    public static DialogueContent currentDialogueContent;

    public static bool isRecored;

    public static ListItem17 listItem17;

    public static InterChangeModule_ItemCtrl interChangeModule_ItemCtrl;
}
