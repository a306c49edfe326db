/*
 * Wraps a UI Dropdown of rooms. SetData replaces the options and re-selects the dropdown's current
 * value. SelectRoom records that index and passes the chosen option to ChangeClass, or null when
 * the list is empty. SetShow renames the option at the recorded index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OLRoomList : MonoBehaviour
{
    public Dropdown RoomList;
    private int NowId = -1;
    public System.Action<Dropdown.OptionData> ChangeClass;

    public void SetData(List<Dropdown.OptionData> data)
    {
        RoomList.ClearOptions();
        RoomList.AddOptions(data);
        RoomList.RefreshShownValue();
        // Re-selecting after the options are replaced makes listeners see whichever option now
        // sits at the kept value.
        SelectRoom(RoomList.value);
    }
    //修改房间名字
    public void SetShow(string name)
    {
        RoomList.options[NowId].text = name;
        RoomList.RefreshShownValue();
    }

    public void SelectRoom(int id)
    {
        NowId = id;
        if (RoomList.options.Count > 0)
        {
            Debug.Log("选择了房间：" + GetNowRoom.text);
            ChangeClass?.Invoke(GetNowRoom);
        }
        else
        {
            ChangeClass?.Invoke(null);
        }
    }

    /// <summary>
    /// Indexes options by NowId, so it is valid only after SelectRoom has stored an index inside
    /// the current option range.
    /// </summary>
    public Dropdown.OptionData GetNowRoom => RoomList.options[NowId];
}
