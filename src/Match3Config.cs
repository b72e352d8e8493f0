using System.Collections.Generic;
using UnityEngine;
using SelbeRix.Config;
using SelbeRix.Match3.Data;

/// <summary>
/// Static access point for match-3 tuning. Effect names, scores and lookup tables are fixed fields;
/// timing properties read through the data set by Init(Match3SettingData).
/// </summary>
public class Match3Config
{

    /// <summary>
    /// Null until Init(Match3SettingData) runs. Every property that reads data throws before then.
    /// </summary>
    private static Match3SettingData data;
    #region 特效名字配置
    /// <summary>
    /// 炸弹爆炸特效
    /// </summary>
    public static string BombEffect = "bomb_fire";
    /// <summary>
    /// 炸弹+炸弹特效
    /// </summary>
    public static string BombBombEffect = "bomb_bomb";
    /// <summary>
    /// 黑色炸弹图片名称
    /// </summary>
    public static string BombImprint = "bomb_black";
    /// <summary>
    /// 炸弹+火箭特效
    /// </summary>
    public static string BombRocketCombineEffect = "effect_xuli";
    /// <summary>
    /// 炸弹idle特效
    /// </summary>
    public static string BombIdleEffect = "effect_idle_bomb";
    /// <summary>
    /// 水平火箭特效
    /// </summary>
    public static string HRocketEffect = "rocket_h";
    /// <summary>
    ///垂直火箭特效
    /// </summary>
    public static string VRocketEffect = "rocket_v";
    /// <summary>
    /// 火箭爆炸特效
    /// </summary>
    public static string RocketExplodeEffect = "rocket_explode";
    /// <summary>
    /// 火箭+火箭特效
    /// </summary>
    public static string RocketRocketEffect = "rocket_black";
    /// <summary>
    /// 彩虹停留发火前特效
    /// </summary>
    public static string RainbowEffect = "claws_fire";
    /// <summary>
    /// 彩虹发火时爆炸特效
    /// </summary>
    public static string RainbowFireExplode = "effect_claws_fire_explode";
    /// <summary>
    /// 彩虹闪电特效
    /// </summary>
    public static string RainbowLightningEffect = "claws_lightning";
    /// <summary>
    /// 彩虹闪电路径上特效
    /// </summary>
    public static string RainbowLightPathEffect = "claws_path";
    /// <summary>
    /// 彩虹在其它bonus彩虹时的表现特效
    /// </summary>
    public static string RainbowEndEffect = "effect_claws_disappear";
    /// <summary>
    /// 彩虹+彩虹特效
    /// </summary>
    public static string RainbowRainbowCombineEffect = "effect_claws_xuli";
    /// <summary>
    /// 彩虹+彩虹爆炸特效
    /// </summary>
    public static string RainbowRainbowFireEffect = "effect_claws+claws";
    /// <summary>
    /// 彩虹闪光效果特效
    /// </summary>
    public static string RainbowChipFlash = "claws_flash";
    /// <summary>
    /// bonus生成时的特效
    /// </summary>
    public static string BonusSpawnEffect = "effect_Synthesis";
    /// <summary>
    /// bonus生成时，被消掉棋子飞出的特效
    /// </summary>
    public static string ChipCombineBonusEffect = "effect_Streamer";
    /// <summary>
    /// bonus生成时，被消棋子位置的特效
    /// </summary>
    public static string ChipCombineBonusFlash = "effect_disappear_flash";
    /// <summary>
    /// 步数转成bonus时的特效(保留这个ID，所有需要播此特效的都使用这个ID)
    /// </summary>
    public static string StepToBonus = "effect_Step_count";
    /// <summary>
    /// 水特效
    /// </summary>
    public static string WaterEffect = "effect_water";

    /// <summary>
    /// 入口传送门停驻特效
    /// </summary>
    public static string PortalInIdleEffect = "effect_Wormhole_blue_idle";
    /// <summary>
    /// 入口传送门发火特效
    /// </summary>
    public static string PortalInFireEffect = "effect_Wormhole_blue_fire";
    /// <summary>
    /// 出口传送门停驻特效
    /// </summary>
    public static string PortalOutIdleEffect = "effect_Wormhole_pink_idle";
    /// <summary>
    /// 出口传送门发火特效
    /// </summary>
    public static string PortalOutFireEffect = "effect_Wormhole_pink_fire";

    /// <summary>
    /// 普通棋子交换特效
    /// </summary>
    public static string SwapEffect = "effect_switch";

    #region 钻石的配置
    /// <summary>
    /// 钻石播放移动轨迹上的特效
    /// </summary>
    public static string KiteTrailEffect = "kite_trail";
    /// <summary>
    /// 钻石飞的时候播放的特效
    /// </summary>
    public static string KiteFlyingPrefab = "kite_fly";
    /// <summary>
    /// 钻石爆炸特效
    /// </summary>
    public static string KiteFireEffect = "effect_kite";
    /// <summary>
    /// 钻石跟其它火箭结合后的爆炸特效
    /// </summary>
    public static string KiteFireWithBonusEffect = "effect_kite_combo";
    /// <summary>
    /// 钻石+炸弹时的运动拖尾特效
    /// </summary>
    public static string KiteBombTrail = "effect_K+B_fire";
    #endregion

    #region 锤子的配置
    /// <summary>
    /// 锤子攻击时的特效
    /// </summary>
    public static string HammerFireEffect = "effect_porp_appear";
    /// <summary>
    /// 锤子的小的命中特效
    /// </summary>
    public static string HammerHitSmallEffect = "effect_porp_small";
    /// <summary>
    /// 锤子的大的命中特效
    /// </summary>
    public static string HammerHitBigEffect = "effect_porp_big";
    /// <summary>
    /// 重型锤子的大的命中的小碎石特效
    /// </summary>
    public static string HammerHitBigEffectSmall = "effect_porp_big_small";
    /// <summary>
    /// 钻石结合其它bonus时的3D表现
    /// </summary>
    public static string KiteCombinePrefab = "kite_combine";

    /// <summary>
    /// 红毯发火前停留预览
    /// </summary>
    public static string RedCarpetSignPrefab = "redcarpet_sign";

    /// <summary>
    /// 锤子道具特写
    /// </summary>
    public static string HammerPrefab = "hammer";

    /// <summary>
    /// 轻型锤道具特写
    /// </summary>
    public static string LightHammerPrefab = "lightHammer_3D";

    /// <summary>
    /// 重型锤道具特写
    /// </summary>
    public static string HeavyHammerPrefab = "heavyHammer_3D";
    #endregion

    #region 更多Ui特效配置
    /// <summary>
    /// 藤蔓消失的特效
    /// </summary>
    public static string VineDisappearEffect = "effect_vine_disappear";
    #endregion

    /// <summary>
    /// --金币出现特效
    /// </summary>
    public static string GoldEffect = "effect_gold";

    /// <summary>
    /// bonus的idle状态的特效
    /// </summary>
    public static Dictionary<uint, string> BonusIdleEffect = new Dictionary<uint, string>()
    {
        { 12u, "effect_idle_claws"},
    };


    /// <summary>
    /// 普通棋子消除时特效
    /// </summary>
    public static string DestroyChipEffect = "effect_hit";

    /// <summary>
    /// 钻石消除时特效
    /// </summary>
    public static string DestroyChipEffectKite = "Kite_hit";




    /// <summary>
    /// 彩虹闪电时，各个颜色的闪电命中时的特效
    /// </summary>
    public static Dictionary<uint, string> LockByRainbowEffect = new Dictionary<uint, string>()
    {
        { 1u, "claws_hit_yellow"},
        { 2u, "claws_hit_yellow"},
        { 3u, "claws_hit_yellow"},
        { 4u, "claws_hit_yellow"},
        { 5u, "claws_hit_yellow"},
        { 6u, "claws_hit_yellow"},
    };

    /// <summary>
    /// 各种类型的棋子对应的消除时的默认特效
    /// </summary>
    public static Dictionary<uint, string> DestroyChipDefaultEffect = new Dictionary<uint, string>()
    {
        { 1u, "destroy_yellow"},
        { 2u, "destroy_yellow"},
        { 3u, "destroy_yellow"},
        { 4u, "destroy_yellow"},
        { 5u, "destroy_yellow"},
        { 6u, "destroy_yellow"},
        { 43u, "effect_mailbox"},
        { 50u, "effect_mailbox"},

        { 10u, "rocket_black"},
        { 11u, "rocket_black_v"},
    };

    /// <summary>
    /// 各种类型棋子一堆动画状态的特效（建议都加上idle状态）
    /// </summary>
    public static Dictionary<uint, string[]> BlockIdleAnimName = new Dictionary<uint, string[]>()
    {
        { 16u, new string[]{ "", "", "", "", "" } },
        { 49u, new string[]{ "", "", "", "", "" } },
        { 17u, new string[]{ "", "" } },
        { 19u, new string[]{ "stop1", "stop2" } },
    };
    /// <summary>
    /// 各种类型棋子被消除时的特效动画（带破碎效果的）
    /// </summary>
    public static Dictionary<uint, string[]> DestroyBlockEffect = new Dictionary<uint, string[]>()
    {
        { 16u, new string[]{ "effect_box_1", "effect_box_2", "effect_box_3", "effect_box_4", "effect_box_5" } },
        { 49u, new string[]{ "effect_box_1", "effect_box_2", "effect_box_3", "effect_box_4", "effect_box_5" } },
        { 17u, new string[]{ "effect_element_ice_2", "effect_element_ice_2" } },
        { 19u, new string[]{ "effect_rope", "effect_rope" } },
        { 14u, new string[]{ null, "effect_eraser_1", "effect_eraser_2", "effect_eraser_3" } },
        { 44u, new string[]{ "effect_leaf", "effect_leaf" } },
        { 28u, new string[]{ null, "effect_pipe_1", "effect_pipe_2" } },
        { 65u, new string[]{ null, "effect_vine_disappear", null } },
    };
    /// <summary>
    /// 各种类型棋子被按住时的提示特效动画
    /// </summary>
    public static Dictionary<uint, string[]> PressChipEffect = new Dictionary<uint, string[]>()
    {
        { 17u, new string[]{ "effect_element_ice_0", "effect_element_ice_1" } },
    };

    /// <summary>
    /// 各种类型棋子被按住时的提示动画
    /// </summary>
    public static Dictionary<uint, string[]> PressChipAnim = new Dictionary<uint, string[]>()
    {
        { 19u, new string[]{ "shake2-1", "shake2"} },
        { 46u, new string[]{ "click", "click", "click", "click", "click", "click", "click", "click", "click" } },
        { 21u, new string[]{ "click_1" } },
    };








    /// <summary>
    /// 最大连续交换转换次数
    /// </summary>
    public static int MaxSequenceMatchTimes = 4;

    /// <summary>
    /// 是否开启分数系统（影响是否要读关卡配置中的大于一星的分数）
    /// </summary>
    public static bool OpenScore = false;

    /// <summary>
    /// 对应的bonus消除时的基本分数
    /// </summary>
    public static Dictionary<EBonusType, int> MatchBaseScore = new Dictionary<EBonusType, int>()
    {
        { EBonusType.Bonus_None, 60 },  //必消块的分数
        { EBonusType.Bonus_HRocket, 100 },
        { EBonusType.Bonus_VRocket, 100 },
        { EBonusType.Bonus_Kite, 100 },
        { EBonusType.Bonus_Bomb, 150 },
        { EBonusType.Bonus_Rainbow, 300 },
    };

    /// <summary>
    /// 结算时剩余步数给的分数
    /// </summary>
    public static int[] SettlementStepScores = new int[] { 2500, 5000, 7500, 10000 };

    /// <summary>
    /// 各种类型棋子销毁时的分数
    /// </summary>
    public static Dictionary<uint, int> DestroyChipScores = new Dictionary<uint, int>()
    {
    };

    /// <summary>
    /// This overload stores nothing; data stays unset unless the Match3SettingData overload is also
    /// called.
    /// </summary>
    public static void Init(PBGameConfig config)
    {

    }

    /// <summary>
    /// 从配置中读取数据
    /// </summary>
    /// <param name="data"></param>
    public static void Init(Match3SettingData data)
    {
        // Replaces the asset reference for all readers at once. Values are read live from the
        // asset on each access, not copied here.
        Match3Config.data = data;

    }

    #endregion
    /***Falling********************************/
    /// <summary>
    /// [出生] - 出生点生成棋子的间隔帧数
    /// </summary>
    public static int ChipSpawnDeltaFrame { get { return data.birthGroup.birthPointSpawnDeltaFrame; } }

    /// <summary>
    /// [下落] - 棋子下落时的初始速度
    /// </summary>
    public static int ChipFallingSpeed { get { return data.fallingGroup.fallingStartSpeed; } }

    /// <summary>
    /// [下落] - 直线下落时每帧的加速度
    /// </summary>
    public static int ChipFallingAccelerationPerFrame { get { return data.fallingGroup.fallingAcceleratedSpeed; } }

    /// <summary>
    /// [下落] - 直线下落最大限速
    /// </summary>
    public static int ChipFallingMaxSpeed { get { return data.fallingGroup.fallingLimitSpeed; } }

    /// <summary>
    /// Cell的平铺大小
    /// </summary>
    public static float CellSize { get { return data.CellSize; } }

    /// <summary>
    /// [下落] - 将要下落的区域，将此矩阵划分成 X*Y块区域，并计算区域块的下落优先级
    /// </summary>
    public static Vector2Int toDivideTheArea { get { return data.toDivideTheArea; } }

    /// <summary>
    /// [下落] - 直线下落需要的帧数
    /// </summary>
    public static int FallingStraightLen { get { return data.fallingGroup.FallingStraightLen; } }

    /// <summary>
    /// [下落] - 斜线下落需要的帧数
    /// </summary>
    public static int FallingDiagonalLen { get { return data.fallingGroup.FallingDiagonalLen; } }

    /// <summary>
    /// [下落] - 如果cell为空状态，当一个棋子落到cell上之后Cell的锁定帧数（每生成一个棋子该值都会重置）
    /// </summary>
    public static int CellStateFilledToWaitLockFrame { get { return data.fallingGroup.fallingDeltaFrame; } }

    /// <summary>
    /// [下落] - 每个棋子落下时，棋子产生的位移偏移大小
    /// </summary>
    public static float ChipLandPunchDistance { get { return data.fallingGroup.landPunchDistance; } }

    /// <summary>
    /// [下落] - 每个棋子落下时，位移偏移震动发生的次数
    /// </summary>  
    public static int ChipLandPunchVibrato { get { return data.fallingGroup.landPunchVibrato; } }

    /// <summary>
    /// [下落] - 每个棋子落下时，产生的总时间
    /// </summary>
    public static float ChipLandPunchTime { get { return data.fallingGroup.landPunchTime; } }

    /// <summary>
    /// [消除] - 棋子消除时的等待时间
    /// </summary>
    public static int CellDestroyLockFrame { get { return data.CellDestroyLockFrame; } }

    /// <summary>
    /// [消除] - 棋子形成特技需要的时间
    /// </summary>
    public static int CellSpawnBonusFrame { get { return data.CellSpawnBonusFrame; } }






    /***Bomb********************************/
    /// <summary>
    /// [炸弹合成] - 两大炸弹结合的时候的等待帧数
    /// </summary>
    public static int BombBombFireFrame { get { return data.combinationGroup.bombBombCombineFrame; } }

    /// <summary>
    /// [炸弹] - 炸弹触发时播放的动画需要的时间
    /// </summary>
    public static int BombAnimFrame { get { return data.bombGroup.explodeDelayFrame; } }

    /// <summary>
    /// [炸弹] - 炸弹爆炸扩散的速度
    /// </summary>
    public static int BombExplosionSpreadSpeed { get { return data.bombGroup.explosionSpreadSpeed; } }

    /// <summary>
    /// [炸弹] - 爆炸范围形成后的等待时间
    /// </summary>
    public static int BombWaveDelayFrame { get { return data.bombGroup.HitDelayFrame; } }

    /// <summary>
    /// [炸弹] - 多个炸弹引爆后每个炸弹触发的时间间隔
    /// </summary>
    public static int BombIntervalByWaveFrame { get { return data.bombGroup.waveIntervalFrame; } }

    /// <summary>
    /// [炸弹] - 受到振动波影响的持续时间
    /// </summary>
    public static float BombDuringAffectByWave { get { return data.bombGroup.blastWave.affectSecond; } }

    /// <summary>
    /// [炸弹] - 波的最大振幅，使用的是波曲线
    /// </summary>
    public static float BombWaveStrength { get { return data.bombGroup.blastWave.strength; } }

    /***Rocket********************************/
    /// <summary>
    /// [火箭] - 火箭引爆时的等待时间
    /// </summary>
    public static int RocketExplodeDelayFrame { get { return data.rocketGroup.explodeDelayFrame; } }

    /// <summary>
    /// [火箭] - 火箭引爆后到波形展开的间隔时间
    /// </summary>
    public static int RocketHitDelayFrame { get { return data.rocketGroup.hitDelayFrame; } }

    /// <summary>
    /// [火箭] - 发射波的间隔时间
    /// </summary>
    public static int RocketHitIntervalFrame { get { return data.rocketGroup.hitIntervalFrame; } }

    /// <summary>
    /// [火箭合成] - 两大火箭特技结合的等待帧数
    /// </summary>
    public static int RocketRocketFireFrame { get { return data.combinationGroup.rocketRocketCombineFrame; } }

    /// <summary>
    /// [火箭] - 受到振动波影响的持续时间
    /// </summary>
    public static float RocketDuringAffectByWave { get { return data.rocketGroup.blastWave.affectSecond; } }

    /// <summary>
    /// [火箭] - 波的最大振幅，使用的是波曲线
    /// </summary>
    public static float RocketWaveStrength { get { return data.rocketGroup.blastWave.strength; } }

    /// <summary>
    /// [火箭] - 波形曲线
    /// </summary>
    public static AnimationCurve RocketWave { get { return data.rocketGroup.blastWave.waveCurve; } }

    /// <summary>
    /// [火箭] - 自身销毁时受到振动波影响的持续时间
    /// </summary>
    public static float RocketDuringAffectByWaveSelf { get { return data.rocketGroup.blastWaveForDestroy.affectSecond; } }

    /// <summary>
    /// [火箭] - 自身销毁时波的最大振幅，使用的是波曲线
    /// </summary>
    public static float RocketWaveStrengthSelf { get { return data.rocketGroup.blastWaveForDestroy.strength; } }

    /// <summary>
    /// [火箭] - 自身销毁时的波形曲线
    /// </summary>
    public static AnimationCurve RocketWaveSelf { get { return data.rocketGroup.blastWaveForDestroy.waveCurve; } }

    /***Cell********************************/

    /// <summary>
    /// [下落] - Cell生成棋子后，一段时间内不允许棋子消除和选中
    /// </summary>
    public static int ChipGenerateProtectFrame { get { return data.birthGroup.protectFrame; } }

    /// <summary>
    /// [消除] - Cell消除棋子后，一段时间内不会受到会引起多层棋子消除的伤害
    /// </summary>
    public static int ChipDamageProtectFrame { get { return data.ChipDamageProtectFrame; } }

    /// <summary>
    /// [消除] - (钻石)如果某个棋子被钻石标记了，那么会有一段保护时间
    /// </summary>
    public static int ChipDamageByFlightProtectFrame { get { return data.kiteGroup.targetHurtProtectFrame; } }

    /***Combine********************************/
    /// <summary>
    /// [彩虹合成] - 两个彩虹结合时的等待帧数
    /// </summary>
    public static int RainbowRainbowAnimFrame { get { return data.combinationGroup.rainbowRainbowCombineFrame; } }

    /// <summary>
    /// [彩虹合成] - 两个彩虹结合后爆炸扩散的速度
    /// </summary>
    public static int RainbowRainbowExplosionSpreadSpeed { get { return data.combinationGroup.rainbowRainbowExplosionSpreadSpeed; } }

    /***Rainbow********************************/
    /// <summary>
    /// [彩虹] - 彩虹在每锁定一个棋子后的等待时间
    /// </summary>
    public static int RainbowLightningIntervalFrame { get { return data.rainbowGroup.lightningIntervalFrame; } }

    /// <summary>
    /// [彩虹] - 闪电每帧移动的速度
    /// </summary>
    public static int RainbowLightningSpeed { get { return data.rainbowGroup.lightningSpeed; } }

    /// <summary>
    /// [彩虹] - 彩虹最少保留多长时间
    /// </summary>
    public static int RainbowLightningMinNeedFrame { get { return data.rainbowGroup.lightningMinNeedFrame; } }

    /// <summary>
    /// [彩虹] - 闪电发完后的等待时间
    /// </summary>
    public static int RainbowWaitAfterLightningFrame { get { return data.rainbowGroup.afterLightningDelayFrame; } }

    /// <summary>
    /// [彩虹] - 闪电命中后消除颜色相同棋子的等待时间
    /// </summary>
    public static int RainbowDestroyColorChipFrame { get { return data.rainbowGroup.destroyColorChipFrame; } }

    /// <summary>
    /// [彩虹] - 触发bonus的间隔帧数
    /// </summary>
    public static int RainbowFireBonusDeltaFrame { get { return data.rainbowGroup.triggerBonusDeltaFrame; } }

    /***Kite********************************/
    /// <summary>
    /// [钻石] - 钻石每帧移动的距离
    /// </summary>
    public static int KiteFlySpeed { get { return data.kiteGroup.flySpeed; } }

    /// <summary>
    /// [钻石] - 钻石需要保留的最小时间
    /// </summary>
    public static int KiteFlyMinNeedFrame { get { return data.kiteGroup.flyMinNeedFrame; } }

    /// <summary>
    /// [钻石] - 钻石发射后的波接到波启动的时间
    /// </summary>
    public static int KiteWaveHitDelayFrame { get { return data.kiteGroup.takeOffWaveHitDelayFrame; } }

    /// <summary>
    /// [钻石] - 钻石发射前的等待时间
    /// </summary>
    public static int KiteFlyDelayFrame { get { return data.kiteGroup.flyDelayFrame; } }

    /// <summary>
    /// [钻石] - 钻石飞行结束后触发的等待时间
    /// </summary>
    public static int KiteFlyEndTriggerDelayFrame { get { return data.kiteGroup.flyEndTriggerDelayFrame; } }

    /// <summary>
    /// [钻石] - 飞行路径上的点的步长
    /// </summary>
    public static float KiteFlyingPathPointStep { get { return data.kiteGroup.flyingPathPointStep; } }

    /// <summary>
    /// [钻石] - 视野角度
    /// </summary>
    public static float KiteFieldOfView { get { return data.kiteGroup.fieldOfView; } }

    /// <summary>
    /// [钻石] - 每次计算方向时的平滑角度步长
    /// </summary>
    public static float KiteFlyingPathAngleStep { get { return data.kiteGroup.flyingPathAngleStep; } }

    /// <summary>
    /// [钻石] - 增加弯曲的角度
    /// </summary>
    public static float KiteInitAngle { get { return data.kiteGroup.initAngle; } }

    /// <summary>
    /// [钻石] - 偏移角度
    /// </summary>
    public static float KiteOffsetAngle { get { return data.kiteGroup.offsetAngle; } }

    /// <summary>
    /// [钻石] - 受到振动波影响的持续时间
    /// </summary>
    public static float KiteDuringAffectByWave { get { return data.kiteGroup.blastWave.affectSecond; } }

    /// <summary>
    /// [钻石] - 波的最大振幅，使用的是波曲线
    /// </summary>
    public static float KiteWaveStrength { get { return data.kiteGroup.blastWave.strength; } }

    /// <summary>
    /// [钻石] - 波形曲线
    /// </summary>
    public static AnimationCurve KiteWave { get { return data.kiteGroup.blastWave.waveCurve; } }

    /***Swap********************************/
    /// <summary>
    /// 棋盘稳定后到出现交换提示的等待时间
    /// </summary>
    public static float SwapTipWaitTimeAfterStable { get { return data.swapGroup.swapTipDelay; } }

    /// <summary>
    /// 交换提示的持续时间
    /// </summary>
    public static float SwapTipDuration { get { return data.swapGroup.swapTipDuration; } }

    /// <summary>
    /// 提示队列的交换间隔时间
    /// </summary>
    public static float SwapTipIntervalTime { get { return data.swapGroup.swapTipDeltaTime; } }

    /***Bonus特技Combine********************************/
    /// <summary>
    /// [炸弹特技火箭合成] - 炸弹和火箭结合合成时的前置等待时间
    /// </summary>
    public static int BombRocketCombineFrame { get { return data.combinationGroup.bombRocketCombineFrame; } }

    /// <summary>
    /// [炸弹特技火箭合成] - 炸弹和火箭结合合成时每两条火箭触发的间隔时间
    /// </summary>
    public static int BombRocketHVIntervalFrame { get { return data.combinationGroup.bombRocketHVIntervalFrame; } }

    /// <summary>
    /// [钻石特技火箭合成] - 钻石和火箭结合的时候等一段时间再爆火箭
    /// </summary>
    public static int KiteRocketRocketEffectDelayFrame { get { return data.combinationGroup.kiteRocketEffectDelayFrame; } }


    /***Swap Time********************************/
    /// <summary>
    /// [交换] - 交换成功的时间
    /// </summary>
    public static int SuccessSwapFrame { get { return data.swapGroup.swapSuccessFrame; } }

    /// <summary>
    /// [交换] - 交换失败后交换回去的时间
    /// </summary>
    public static int FailSwapFrame { get { return data.swapGroup.swapFailFrame; } }



    /***Settlement及Ending********************************/
    /// <summary>
    /// [结算] - 结算的时候剩余步数生成bonus特技每步间隔时间
    /// </summary>
    public static int SettlementStepsIntervalFrame { get { return data.transitionGroup.stepsToBonusIntervalFrame; } }

    /// <summary>
    ///[Ending] - 快速触发所有bonus的间隔时间
    /// </summary>
    public static int EndingTriggerBonusIntervalFrame { get { return data.transitionGroup.triggerBonusIntervalFrame; } }

    /// <summary>
    /// [特技选中] - 选中特技后到取消选中的最长时长
    /// </summary>
    public static float CellSelectTime { get { return data.SelectBonusDuringTime; } }

    /// <summary>
    /// [收集物] - 飞行总时间
    /// </summary>
    public static int CollectFlyFrame { get { return data.CollectFlyFrame; } }

    /// <summary>
    /// [花坛] - 触发开花的持续时间
    /// </summary>
    public static int FlowerbedLockFrame { get { return data.elementGroup.flowerbedBloomDuringFrame; } }

    /// <summary>
    /// [水管] - 水流动的持续时间
    /// </summary>
    public static int PipesWaterFlowFrame { get { return data.elementGroup.pipesWaterFlowFrame; } }

    /// <summary>
    /// [步数转成bonus] - 持续帧数
    /// </summary>
    public static int StepToBonusFrame { get { return data.transitionGroup.stepToBonusDuringFrame; } }

    /// <summary>
    /// [BonusScore] - bonus消除的基本分
    /// </summary>
    public static int BonusScore { get { return data.BonusScore; } }

    /// <summary>
    /// 颜色棋子的组索引
    /// </summary>
    public static uint ColorChipGroupIndex { get { return 11u; } }

    /// <summary>
    /// [传送带] - 移动帧数
    /// </summary>
    public static int ConveyorBeltMoveFrame { get { return data.elementGroup.conveyorBeltMoveFrame; } }

    /// <summary>
    /// [小鸡出生间隔] - 每隔多长时间生成一个小鸡棋子
    /// </summary>
    public static int HenhouseSpawnFrame { get { return data.elementGroup.henhouseSpawnFrame; } }

    /// <summary>
    /// [使用道具前置] - 使用道具消除棋子前的延迟时间
    /// </summary>
    public static int UseFrontBoosterFrame { get { return data.transitionGroup.UseFrontBoosterDelayFrame; } }

    /// <summary>
    /// [关卡内] - 关卡完成界面的显示时间
    /// </summary>
    public static int UILevelCompletedShowFrame { get { return data.transitionGroup.levelCompletedPanelShowFrame; } }

    /// <summary>
    /// [关卡内] - 关卡目标界面的显示时间
    /// </summary>
    public static int UILevelStartShowFrame { get { return data.transitionGroup.levelTargetPanelShowFrame; } }

    /// <summary>
    /// [炸弹] - 波形曲线
    /// </summary>
    public static AnimationCurve bombWaveCurve { get { return data.bombGroup.blastWave.waveCurve; } }

    /// <summary>
    /// [甜甜圈] - 甜甜圈的飞行路径
    /// </summary>
    public static MovePath donutsCollectPath { get { return data.collectionGroup.donutsPath; } }

    /// <summary>
    /// [钻石] - 飞行曲线
    /// </summary>
    public static AnimationCurve kiteFlyingCurve { get { return data.kiteGroup.flyingCurve; } }

    /// <summary>
    /// [Reshuffle] - 缩放时间曲线
    /// </summary>
    public static AnimationCurve reshuffleScaleCurve { get { return data.reshuffleGroup.reshuffleScaleCurve; } }

    /// <summary>
    /// [Reshuffle] - 缩放比例上限
    /// </summary>
    public static float reshuffleScaleLimit { get { return data.reshuffleGroup.ScaleLimit; } }

    /// <summary>
    /// [Reshuffle] - 缩放持续时间
    /// </summary>
    public static float reshuffleScaleDuring { get { return data.reshuffleGroup.ScaleDuring; } }

    /// <summary>
    /// [Reshuffle] - 单行的延迟时间
    /// </summary>
    public static float reshuffleScaleLineDeltaTime { get { return data.reshuffleGroup.ScaleLineDeltaTime; } }

    /// <summary>
    /// [火箭] - 波形曲线
    /// </summary>
    public static AnimationCurve rocketWaveCurve { get { return data.rocketGroup.blastWave.waveCurve; } }

    /// <summary>
    /// [锤子] - 锤子命中的等待帧数
    /// </summary>
    public static int hammerHitDelayFrame { get { return data.boostersGroup.hammerHitDelayFrame; } }

    /// <summary>
    /// [重型锤子] - 锤子命中的等待帧数
    /// </summary>
    public static int heavyHammerHitDelayFrame { get { return data.boostersGroup.heavyHammerHitDelayFrame; } }

    /// <summary>
    /// [关卡过渡缩放] - 关卡开始过渡时做缩放动画的缩放比例
    /// </summary>
    public static float cameraSizeScale { get { return data.backgroundGroup.cameraSizeScale; } }

    /// <summary>
    /// [关卡过渡缩放] - 关卡开始过渡时做缩放动画的过渡持续时间
    /// </summary>
    public static float cameraSizeDuring { get { return data.backgroundGroup.cameraSizeDuring; } }

    /// <summary>
    /// [关卡过渡缩放] - 关卡开始过渡时做缩放动画的缓动曲线类型
    /// </summary>
    public static DG.Tweening.Ease cameraSizeEaseType { get { return data.backgroundGroup.cameraSizeEaseType; } }

    /// <summary>
    /// [关卡过渡移动] - 关卡开始过渡时做移动动画的延迟时间
    /// </summary>
    public static float cameraMoveDownDelay { get { return data.backgroundGroup.cameraMoveDownDelay; } }

    /// <summary>
    /// [关卡过渡移动] - 关卡开始过渡时做移动动画的过渡持续时间
    /// </summary>
    public static float cameraMoveDownDuring { get { return data.backgroundGroup.cameraMoveDownDuring; } }

    /// <summary>
    /// [关卡过渡移动] - 关卡开始过渡时做移动动画的缓动曲线类型
    /// </summary>
    public static DG.Tweening.Ease cameraMoveEaseType { get { return data.backgroundGroup.cameraMoveEaseType; } }

    /// <summary>
    /// [关卡过渡缩放] - 关卡开始过渡时做Cell的缩放动画的缓动曲线类型
    /// </summary>
    public static DG.Tweening.Ease cellScaleEaseType { get { return data.backgroundGroup.cellScaleEaseType; } }

    /// <summary>
    /// [关卡过渡缩放] - 关卡开始过渡时做Cell的缩放动画的过渡持续时间
    /// </summary>
    public static float cellScaleDuring { get { return data.backgroundGroup.cellScaleDuring; } }

    /// <summary>
    /// [关卡过渡缩放] - 关卡开始过渡时做Cell的缩放动画的单行延迟时间
    /// </summary>
    public static float cellScaleLineDeltaTime { get { return data.backgroundGroup.cellScaleLineDeltaTimeScaleOfDuring; } }

    /// <summary>
    /// [多相机切换] - 相机预览延迟
    /// </summary>
    public static float cameraPreviewDelay { get { return data.cameraGroup.previewDelay; } }

    /// <summary>
    /// [多相机切换] - 相机预览持续时间
    /// </summary>
    public static float cameraPreviewDuring { get { return data.cameraGroup.previewDuring; } }

    /// <summary>
    /// [多相机切换] - 相机移动延迟
    /// </summary>
    public static float cameraMoveDelay { get { return data.cameraGroup.moveDelay; } }

    /// <summary>
    /// [多相机切换] - 相机移动持续时间
    /// </summary>
    public static float cameraMoveDuring { get { return data.cameraGroup.moveDuring; } }

    /// <summary>
    /// [多相机切换] - 相机剪裁的边距
    /// </summary>
    public static float cameraClipOffset { get { return data.cameraGroup.clipOffset; } }

    /// <summary>
    /// [收集] - 棋子收集的飞行路径
    /// </summary>
    public static MovePath chipCollectPath { get { return data.collectionGroup.chipPath; } }

    /// <summary>
    /// [合成] - 合成bonus的延迟时间
    /// </summary>
    public static float combineToBonusDelayTime { get { return data.combinationGroup.spawnBonusDelayTime; } }

    /// <summary>
    /// [瓢虫] - 初始化位置的偏移值
    /// </summary>
    public static Vector2 offsetOfLadybug { get { return data.collectionGroup.ladybug.initPositionOffset; } }

    /// <summary>
    /// [瓢虫] - 无操作时间
    /// </summary>
    public static float noOperatingTime { get { return data.collectionGroup.ladybug.noOperatingTime; } }

    /// <summary>
    /// [瓢虫] - 动画之间的间隔时间
    /// </summary>
    public static float intervalBetweenLadybugAnimations { get { return data.collectionGroup.ladybug.intervalBetweenAnimations; } }

    /// <summary>
    /// [瓢虫] - 随机范围
    /// </summary>
    public static float randomRangeOfLadybug { get { return data.collectionGroup.ladybug.randomRange; } }

    /// <summary>
    /// [瓢虫] - 快速按下的间隔
    /// </summary>
    public static float intervalOfPressQuickly { get { return data.collectionGroup.ladybug.intervalOfPressQuickly; } }

    /// <summary>
    /// [瓢虫] - 开始飞的高度
    /// </summary>
    public static float heightOfStartFlying { get { return data.collectionGroup.ladybug.heightOfStartFlying; } }

    /// <summary>
    /// [瓢虫] - 当飞到目标后停留的时间
    /// </summary>
    public static float durationOfStay { get { return data.collectionGroup.ladybug.durationOfStay; } }

    /// <summary>
    /// [瓢虫] - 速度曲线
    /// </summary>
    public static AnimationCurve swapMoveCurveOfLadybug { get { return data.collectionGroup.ladybug.swapMoveCurve; } }

    /// <summary>
    /// [瓢虫] - 开始飞时的缩放值
    /// </summary>
    public static float scaleOfLadybug { get { return data.collectionGroup.ladybug.scaleOfStartFly; } }

    /// <summary>
    /// [瓢虫] - 各区域的飞行路径
    /// </summary>
    public static MovePath[] ladybugPathAreas { get { return data.collectionGroup.ladybug.ladybugPathAreas; } }

    /// <summary>
    /// 对应的各自配置表
    /// </summary>
    public static ScoreGroup score { get { return data.scoreGroup; } }

    /// <summary>
    /// 对应的各自配置表
    /// </summary>
    public static ElementGroup element { get { return data.elementGroup; } }

    /// <summary>
    /// 对应的各自配置表
    /// </summary>
    public static BoostersGroup boosters { get { return data.boostersGroup; } }

    /// <summary>
    /// 对应的各自配置表
    /// </summary>
    public static Transition transition { get { return data.transitionGroup; } }

    /// <summary>
    /// 红地毯红毯最小覆盖间隔
    /// </summary>
    public static float CarpetMinInterval { get { return data.elementGroup.CarpetMinInterval; } }

    /// <summary>
    /// bomb消除块间隔指定时间
    /// </summary>
    public static float CarpetMinIntervalForBomb { get { return data.elementGroup.CarpetMinIntervalForBomb; } }

    /// <summary>
    /// 红毯覆盖持续时间
    /// </summary>
    public static float CarpetBlanketDuration { get { return data.elementGroup.CarpetBlanketDuration; } }

    /// <summary>
    /// 红毯覆盖持续时间（炸弹）
    /// </summary>
    public static float CarpetBlanketDurationForBomb { get { return data.elementGroup.CarpetBlanketDurationForBomb; } }

    /// <summary>
    /// 红毯初始大小
    /// </summary>
    public static float CarpetInitSizeFactor { get { return data.elementGroup.CarpetInitSizeFactor; } }

    /// <summary>
    /// 红毯起始点偏移
    /// </summary>
    public static float CarpetInitPosOffset { get { return data.elementGroup.CarpetInitPosOffset; } }

    /// <summary>
    /// 动画棋子起始层级
    /// </summary>
    public static int CarpetAnimInitLayer { get { return data.elementGroup.CarpetAnimInitLayer; } }

    /// <summary>
    /// 动画棋子最高层级
    /// </summary>
    public static int CarpetAnimMaxLayer { get { return data.elementGroup.CarpetAnimMaxLayer; } }

    /// <summary>
    /// 红地毯移动曲线
    /// </summary>
    public static AnimationCurve CarpetBlanketMoveCurve { get { return data.elementGroup.CarpetBlanketMoveCurve; } }

    /// <summary>
    /// 红地毯缩放曲线
    /// </summary>
    public static AnimationCurve CarpetBlanketScaleCurve { get { return data.elementGroup.CarpetBlanketScaleCurve; } }
}
