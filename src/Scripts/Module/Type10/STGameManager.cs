/*
 * Static fields holding the box and dragged item currently chosen for matching.
 */
using UnityEngine;
using UnityEngine.UI;

public class STGameManager 
{
    public static Transform currentBox;
    public static string currentBoxWord;
    public static Transform currentDragUI;
    public static string currentDragWord;
}
