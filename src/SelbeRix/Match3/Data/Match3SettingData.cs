/*
 * Holds the tunable match-three settings as a Unity ScriptableObject asset, made from the editor's
 * Create menu and edited in the Inspector. Match3Config.Init stores one instance in a static
 * field, and every Match3Config property reads these groups and values on each access, so the
 * asset must be assigned before any property is used.
 */
using UnityEngine;

namespace SelbeRix.Match3.Data
{
    /// <summary>
    /// The menu path and default file name only affect asset creation in the editor; field
    /// initializers become the starting values of a new asset.
    /// </summary>
    [CreateAssetMenu(menuName = "Brarazo/Match3Setting Asset", fileName = "Match3Setting")]
    public class Match3SettingData : ScriptableData
    {
        #region 配置组
        [Tooltip("Falling 系统相关")]
        public BirthGroup birthGroup;

        [Tooltip("Falling 系统相关")]
        public FallingGroup fallingGroup;

        [Tooltip("棋子交换相关 相关")]
        public SwapGroup swapGroup;

        [Tooltip("Reshuffle 相关")]
        public ReshuffleGroup reshuffleGroup;

        [Tooltip("其它棋子元素 相关")]
        public ElementGroup elementGroup;

        [Tooltip("Bonus kite 相关")]
        public KiteGroup kiteGroup;

        [Tooltip("Bonus rocket 相关")]
        public RocketGroup rocketGroup;

        [Tooltip("Bonus Bomb 相关")]
        public BombGroup bombGroup;

        [Tooltip("Bonus Rainbow 相关")]
        public RainbowGroup rainbowGroup;

        [Tooltip("Bonus 组合相关")]
        public CombinationGroup combinationGroup;

        [Tooltip("Boosters 相关的设置")]
        public BoostersGroup boostersGroup;

        [Tooltip("阶段过渡相关的，主要包括关卡开始和关卡结束")]
        public Transition transitionGroup;

        [Tooltip("背景设置相关")]
        public BackgroundGroup backgroundGroup;

        [Tooltip("多区域相机移动相关")]
        public CameraGroup cameraGroup;

        [Tooltip("关卡目标收集相关")]
        public CollectionGroup collectionGroup;

        [Tooltip("Cell重力方向相关")]
        public GravityGroup gravityGroup;

        [Tooltip("To config the score system")]
        public ScoreGroup scoreGroup;
        #endregion

        #region 棋子相关
        [Tooltip("棋格的Size")]
        public float CellSize = 1.12f;

        /// <summary>
        /// Serialized per asset, so changing this initializer leaves existing assets at their saved
        /// value.
        /// </summary>
        [Tooltip("Be used to divide the area (the area of left top)")]
        public Vector2Int toDivideTheArea = new Vector2Int(5, 4);
        #endregion

        /***Cell********************************/
        [Tooltip("棋子销毁时Cell的锁定时间，此时间内Cell不会填充其它棋子")]
        public int CellDestroyLockFrame = 20;

        [Tooltip("多层棋子受到伤害后的保护时间，此时间内不会受到伤害")]
        public int ChipDamageProtectFrame = 35;

        [Tooltip("合成bonus需要的时间")]
        public int CellSpawnBonusFrame = 20;

        /***选中********************************/
        [Tooltip("选中Bonus棋子后持续的时间，超过这个时间后会解除选中效果")]
        public float SelectBonusDuringTime = 2.0f;

        /// <summary>
        /// HideInInspector only hides this from the Inspector; the field stays public and
        /// serialized, so an asset's saved value is what Match3Config.CollectFlyFrame returns.
        /// </summary>
        [Tooltip("收集物飞行时间")]
        [HideInInspector]
        public int CollectFlyFrame = 50;

        [Tooltip("特技打的格子的分数和特技触发的分数")]
        [HideInInspector]
        public int BonusScore = 60;
    }
}
