using System;
using UnityEngine;
using UnityEngine.UI;
 
namespace SuperScrollView
{
    /// <summary>
    /// Enum value used to indecate the item's corner
    /// </summary>
    public enum ItemCornerEnum
    {
        /// <summary>
        /// These are explicit values from 0 to 3. Keep them stable if they are stored.
        /// </summary>
        LeftBottom = 0,
        LeftTop = 1,
        RightTop = 2,
        RightBottom = 3,
    }

    /// <summary>
    /// Enum value used to indecate the item's arrange order
    /// IF arrange type is vertical(TopToBottom or BottomToTop)
    ///    1. if the ItemCornerEnum setting is LeftTop or RightTop, the ListItemArrangeType must be ListItemArrangeType.TopToBottom
    ///    2. if the ItemCornerEnum setting is LeftBottom or RightBottom, the ListItemArrangeType must be ListItemArrangeType.BottomToTop
    /// If arrange type is horizontal(LeftToRight or RightToLeft)
    ///    1. the ListItemArrangeType must be ListItemArrangeType.LeftToRight if the ItemCornerEnum setting is LeftBottom or LeftTop
    ///    2. the ListItemArrangeType must be ListItemArrangeType.RightToLeft if the ItemCornerEnum setting is RightBottom or RightTop
    /// </summary>
    public enum ListItemArrangeType
    {
        /// <summary>
        /// The vertical types are 0 and 1, and the horizontal types are 2 and 3. The corner must
        /// match as described above.
        /// </summary>
        TopToBottom = 0,
        BottomToTop = 1,
        LeftToRight = 2,
        RightToLeft = 3,


    }

    /// <summary>
    /// After SnapMoveFinish the status returns to NoTargetSet, so the cycle starts again for the
    /// next target.
    /// </summary>
    public enum SnapStatus
    {
        NoTargetSet = 0,//no target is set
        TargetHasSet = 1,  //target is set success
        SnapMoving = 2, //snaping is in process
        SnapMoveFinish = 3, //snaping process is end, it will reset the status to  SnapStatus.NoTargetSet after SnapFinishCallBack is called.         
    }

}
