/*
 * EnterBox stores this object's child named "Words" in the static Box, and ExitBox sets Box to
 * null. Box therefore holds the Words child of the box entered most recently.
 */
using UnityEngine;
using UnityEngine.UI;

public class WordBoxUI : MonoBehaviour
{
    public static Transform Box;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void EnterBox()
    {
        Debug.Log("进入");
        Box = transform.Find("Words");
    }

    public void ExitBox()
    {
        Box = null;
    }
}
