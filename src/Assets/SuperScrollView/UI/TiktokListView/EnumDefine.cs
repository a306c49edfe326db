/*
 * Declares enums for the order in which list items are laid out, the stages of a loading tip, and
 * the stages of a snap.
 */
using UnityEngine;

namespace SuperScrollView
{
    public enum ListItemArrangeType
    {
        //Item0,item1,item2,,,,,,itemN
        TopToBottom,

        //itemN,,,,,item2,item1,item0
        BottomToTop,


        //Item0, Item1, Item2, ... , ItemN
        LeftToRight,

        //ItemN, ..., Item2, Item1, Item0
        RightToLeft,
    }

    /// <summary>
    /// Without an access modifier this enum is internal, so it is visible only inside its own
    /// assembly.
    /// </summary>
    enum LoadingTipStatus
    {
        None,
        WaitRelease,
        WaitLoad,
        Loaded
    }

    public enum SnapStatus
    {
        NoTargetSet = 0,
        TargetHasSet = 1,
        SnapMoving = 2,
        SnapMoveFinish = 3,
    }
}
