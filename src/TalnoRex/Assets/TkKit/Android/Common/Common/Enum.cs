using UnityEngine;

namespace TalnoRex
{
    /// <summary>
    /// TK阅读状态
    /// </summary>
    public enum TKState
    {
        /// <summary>
        /// 初始状态
        /// </summary>
        Init=0,

        /// <summary>
        /// Review状态
        /// </summary>
        Review,

        /// <summary>
        /// Today状态
        /// </summary>
        Today,

        /// <summary>
        /// Task状态
        /// </summary>
        Task,

        /// <summary>
        /// Free状态
        /// </summary>
        Free,

        /// <summary>
        /// His
        /// </summary>
        His,

        /// <summary>
        /// Online
        /// </summary>
        OL,
    }

    /// <summary>
    /// 房间状态
    /// </summary>
    public enum OLRoomState
    {
        /// <summary>
        /// 设置状态
        /// </summary>
        Set=0,

        /// <summary>
        /// 选择状态
        /// </summary>
        Select,

        /// <summary>
        /// 准备状态
        /// </summary>
        Ready,

        /// <summary>
        /// 运行状态
        /// </summary>
        Run,

        /// <summary>
        /// 结算状态
        /// </summary>
        Finish,
    }
}
