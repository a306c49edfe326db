/*
 * Runs a callback after the current frame has finished rendering. The coroutine is hosted on a
 * singleton component that is found in the scene, or created on first use.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 截取界面：等这一帧界面画完，再执行回调（评分表）
/// </summary>
public class DialogCapIcon : MonoBehaviour
{
    private static DialogCapIcon instance;
    public static DialogCapIcon Get
    {
        get
        {
            if (instance == null)
            {
                // Reuses an existing component in the scene before creating a new GameObject for
                // it. A destroyed instance compares equal to null, so the next Get searches again.
                instance = GameObject.FindObjectOfType<DialogCapIcon>() ?? new GameObject("DialogCapIcon").AddComponent<DialogCapIcon>();
            }
            return instance;
        }
    }

    public void CapUI(Action action)
    {
        StartCoroutine(Cap(action));
    }

    IEnumerator Cap(Action action)
    {
        // WaitForEndOfFrame resumes after rendering, so the callback sees the UI already drawn. A
        // null action is skipped.
        yield return new WaitForEndOfFrame();
        action?.Invoke();
    }
}
