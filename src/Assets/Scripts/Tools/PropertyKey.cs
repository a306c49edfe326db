using UnityEngine;
/// <summary>
/// 属性键名
/// </summary>
public class PropertyKey :Singleton<PropertyKey>
{
    /// <summary>
    /// 账户类型
    /// </summary>
    public string Account_Type = "account_type";
    /// <summary>
    /// 头像
    /// </summary>
    public string Avatar = "avatar";
    /// <summary>
    /// 用户名
    /// </summary>
    public string Username = "username";
    /// <summary>
    /// 教师模式房间数据键名
    /// </summary>
    public string ROOM_Teams = "teams";
    /// <summary>
    /// 房间状态键名
    /// </summary>
    public string Room_State = "state";
    /// <summary>
    /// These values are the stored key names. Changing one stops lookups of data written under the
    /// old name.
    /// </summary>
    public string ROOM_Students = "students";
    public string Room_GameName = "game";
    
}
