/*
 * Shared static state for role swapping that any script can read or change: the round count, the
 * index of the role being played, and the dialogue entry objects.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色互换：共有几轮（角色数）、当前扮演第几个角色、对话条目
/// </summary>
public static class InterchangeMgr
{
    public static int times;
    public static int timesIndex;
    public static List<GameObject> dialogueList = new List<GameObject>();
}
