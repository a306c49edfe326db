/*
 * A prompt that either starts updater.exe from the current working directory and quits, or simply
 * hides itself.
 */
using System.Diagnostics;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class UpdateVer : MonoBehaviour
{
    public Text text;

    public GameObject ignoreButtonObj;
    public GameObject updateButtonObj;

    void Start()
    {
    }

    void Update()
    {

    }

    public void UpdateButton()
    {
        try
        {
            // If the process cannot be started, for example because the file is absent, the
            // message is logged and the prompt hides instead of quitting.
            Process.Start(Path.Combine(Environment.CurrentDirectory, "updater.exe"));
            Application.Quit();
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log(e.Message);
            gameObject.SetActive(false);
        }
    }

    public void IgnorButton()
    {
        gameObject.SetActive(false);
    }
}
