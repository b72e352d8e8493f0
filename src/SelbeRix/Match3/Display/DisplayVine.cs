/*
 * Drives the Spine visuals of one vine chip by its grade: on load it shows or hides the old
 * leaves, new leaves and flowers, on damage it drops leaves or regrows, on gravity it plays fall
 * animations, and on collect it turns the flower into a fruit that flies off via PlayCollectAnim.
 * At grade 0, growth runs down the chain of ChipVine links through nextPipes, one link every
 * Match3Config.PipesWaterFlowFrame frames via FrameSchedule. At the chain's end it spawns a
 * "vines_end" piece and registers it with VineSet under the chip's soil. The Vine component
 * fetched in OnLoadGameInstanceCompleted supplies the leaf, flower and fruit objects the other
 * handlers use.
 */
using SelbeRix.Common;
using SelbeRix.Match3.Display;
using Spine;
using Spine.Unity;
using System;
using UnityEngine;
using AnimationState = Spine.AnimationState;

namespace SelbeRix.Match3.Display
{
    public class DisplayVine : DisplayChip
    {

        const string animVineCollectGrow = "VFX_Element_Vine_Collect_Grow+2";//顶上光靶滴液动画
        const string animVineGrow = "VFX_Element_Vine_Grow_2";//生长中动画
        const string animVineEliminate = "VFX_Element_Vine_Eliminate_1";//底下光圈颤动动画
        const string animVineDisappear = "VFX_Element_Vine_Collect_Growdisappear";//结束消除
        const string animVineEndNewGrow = "VFX_Element_Vine_End_new_grow";//末端新枝晃动动画
        const string animVineEndNewIdle = "VFX_Element_Vine_End_new_grow_idle";//末端新枝待机状态
        const string animVineEndOldEliminate = "VFX_Element_Vine_End_old_Eliminate";//末端新枝消除交换待机
        public const string animVineEndOldIdle = "VFX_Element_Vine_End_old_grow_idle";//末端老枝待机状态
        const string animVineEndDisappear = "VFX_Element_Vine_End_new_growdisappear";//结束消除
        const string animVineLeafGrow = "VFX_Element_Vine_Gravity_leafgrow";//形成动画
        /// <summary>
        /// Indexed by old-leaf number in OnGravity, one entry per old leaf.
        /// </summary>
        static string[] animVineGravityOld = { "VFX_Element_Vine_Gravity_old_1", "VFX_Element_Vine_Gravity_old_2" };//老叶掉落动画
        const string animVineGravityNew = "VFX_Element_Vine_Gravity_new";//新叶掉落动画
        const string animVineFlower = "VFX_Element_Vine_Collect_flower";//老花变果实，顺时针边动顺边掉落
        const string animVineFruit = "VFX_Element_Vine_Collect_fruit_2";//果实掉落
        /// <summary>
        /// Format pattern filled with the 1-based old-leaf number in OnDamage.
        /// </summary>
        static string animFallenLeaves = "VFX_Element_Vine_Leave_{0}";//叶子掉落
        /// <summary>
        /// Indexed by ChipOwner.Grade, so it covers grades 0 to 2; grades 1 and 2 share the same
        /// idle.
        /// </summary>
        static string[] animIdle = { "idle_1", "idle_2", "idle_2" };//默认空闲动画
        /// <summary>
        /// Holder of the leaf, flower and fruit objects on the spine object; assigned on load.
        /// </summary>
        Vine vine;
        public GameInstance end;
        public DisplayVine()
        {

        }

        /// <summary>
        /// Sets up the visuals for the current grade before calling the base. Only grade 2 shows
        /// the old leaves, no grade shows flowers or new leaves at load, and a grade-0 chip that
        /// starts a chain begins the growth run.
        /// </summary>
        public override void OnLoadGameInstanceCompleted()
        {
            PlaySpineAnimation(animIdle[ChipOwner.Grade], false);
            vine = SpineObject.GetComponent<Vine>();
            switch (ChipOwner.Grade)
            {
                case 2:                    
                    vine.flowers.gameObject.SetActive(false);
                    foreach (var v in vine.oldLeaves)
                    {
                        v.gameObject.SetActive(true);
                        Bone bone = v.Skeleton.FindBone("root_leaf");
                        // This is the raw quaternion z component, not an angle in degrees; it
                        // mirrors the quaternion, while the bone offset takes the angle in degrees.
                        float z = transform.rotation.z;
                        Quaternion q = transform.rotation;
                        q.z = -z;
                        v.transform.rotation = q;
                        bone.Rotation += transform.rotation.eulerAngles.z;
                    }
                    foreach (var v in vine.newLeaves)
                    {
                        v.gameObject.SetActive(false);
                    }
                    break;
                case 1:
                    vine.flowers.gameObject.SetActive(false);
                    foreach (var v in vine.oldLeaves)
                    {
                        v.gameObject.SetActive(false);
                    }
                    foreach (var v in vine.newLeaves)
                    {
                        v.gameObject.SetActive(false);
                    }
                    break;
                case 0:
                    vine.flowers.gameObject.SetActive(false);
                    foreach (var v in vine.oldLeaves)
                    {
                        v.gameObject.SetActive(false);
                    }
                    foreach (var v in vine.newLeaves)
                    {
                        v.gameObject.SetActive(false);
                    }
                    // At grade 0 the owner is used as a ChipVine to check whether it starts the
                    // chain.
                    var chipVine = this.ChipOwner as ChipVine;
                    if(chipVine.IsStart)
                    {
                        Flow(chipVine);
                    }
                    break;
            }

            base.OnLoadGameInstanceCompleted();
        }

        /// <summary>
        /// Grade 1: each old leaf is replaced by two falling clones, one per entry in names, and is
        /// then hidden. Grade 0: a hit effect and idle_1 play, a flowing chip restarts the growth
        /// run from itself, and an end chip has its last end pieces removed from VineSet for its
        /// soil. Returns this display in every case.
        /// </summary>
        protected override DisplayElement OnDamage()
        {
            switch (ChipOwner.Grade)
            {
                case 1:
                    for (int i = 0; i < vine.oldLeaves.Length; i++)
                    {
                        string[] names = { "vines_leaf_3", "vines_leaf_2" };
                        for (int j = 0; j < names.Length; j++)
                        {
                            var leaveClone = UnityEngine.Object.Instantiate(vine.oldLeaves[i].gameObject, 
                                vine.oldLeaves[i].transform.position, vine.oldLeaves[i].transform.rotation, Spawner.Inst.Root);
                            // The clone's world rotation is moved onto its root_leaf bone and the
                            // clone itself is set upright, so the leaf keeps its look while the
                            // fall animation plays unrotated.
                            Transform root = leaveClone.transform.Find("SkeletonUtility-Root/root/father/root_leaf");
                            float z = root.rotation.eulerAngles.z + leaveClone.transform.rotation.eulerAngles.z;
                            root.rotation = Quaternion.Euler(0f, 0f, z);
                            leaveClone.transform.rotation = Quaternion.identity;
                            // Leaf i plays the fall animation numbered i + 1, and the clone
                            // destroys itself when that animation completes.
                            leaveClone.GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, string.Format(animFallenLeaves, i + 1), false).Complete +=
                                delegate (TrackEntry trackEntry)
                                {
                                    UnityEngine.Object.Destroy(leaveClone);
                                };
                        }
                        vine.oldLeaves[i].gameObject.SetActive(false);
                    }
                    break;
                case 0:
                    SpawnDamageEffect(transform.position);
                    PlaySpineAnimation(animIdle[0], false);
                    var chipVine = this.ChipOwner as ChipVine;
                    if(chipVine.Flowing || chipVine.Flowing)
                    {
                        Flow(chipVine);
                    }
                    if (chipVine.IsEnd)
                    {
                        LevelDisplayController.Inst.VineSet.RemoveLastCorners(chipVine.soil);
                    }
                    break;
            }

            return this;
        }

        protected override void OnDestroyed(float delay = 0, ICellDestroyParam param = null)
        {
            
        }

        /// <summary>
        /// Plays the grow and flower animations. When the flower animation fires its "fruit" event,
        /// a "vines_fruit" object is spawned on the canvas at the fruit anchor; it plays its fall,
        /// and when that completes it starts the collect flight from where it ended to to.
        /// </summary>
        protected override void OnCollect(uint chipId, Vector3 to, Action<uint> onComplete)
        {
            PlaySpineAnimation(animVineCollectGrow, false);
            vine.flowers.gameObject.SetActive(true);
            vine.flowers.AnimationState.SetAnimation(0, animVineFlower, false).Event += delegate (TrackEntry trackEntry, Spine.Event e)
            {
                if(e.Data.Name == "fruit")
                {
                    GameInstance goCopy = Spawner.Inst.SpawnToCanvas("vines_fruit", vine.fruit.position, (int)ChipOwner.Data.show_layer);
                    if(goCopy != null)
                    {
                        // The fruit's skeleton only exists after loading, so the animation is
                        // started from the load callback.
                        goCopy.AddLoadedCallBack(delegate(GameInstance gameInst) {
                            if(gameInst.FirstObject != null)
                            {
                                var fruit = goCopy.FirstObject.GetComponent<SkeletonAnimation>();
                                fruit.AnimationState.SetAnimation(0, animVineFruit, false).Complete += delegate (TrackEntry trackEntry2) {
                                    Vector3 from = fruit.transform.position;
                                    LevelDisplayController.Inst.PlayCollectAnim(goCopy, from, to, chipId);
                                };
                            }
                        });
                    }
                }
            };
        }

        /// <summary>
        /// Grade 2 plays one fall animation per old leaf, taken from animVineGravityOld at the same
        /// index; grade 0 plays the same one on every new leaf; grade 1 plays nothing.
        /// </summary>
        protected override void OnGravity()
        {
            switch(ChipOwner.Grade)
            {
                case 2:
                    for(int i = 0; i < vine.oldLeaves.Length; i++)
                    {
                        vine.oldLeaves[i].AnimationState.SetAnimation(0, animVineGravityOld[i], false);
                    }
                    break;
                case 0:
                    for (int i = 0; i < vine.newLeaves.Length; i++)
                    {
                        vine.newLeaves[i].AnimationState.SetAnimation(0, animVineGravityNew, false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Starts the growth run at thisPipes; each later link is scheduled frame by frame.
        /// </summary>
        public void Flow(ChipVine thisPipes)
        {
            RecusiveNextPipes(thisPipes);
        }

        /// <summary>
        /// Animates curPipes, then schedules itself for curPipes.nextPipes after
        /// PipesWaterFlowFrame frames, so growth travels down the chain. It stops at a null link or
        /// at one that is neither Filled nor Flowing. The display is this one for its own chip,
        /// otherwise the one DisplayContent holds for that chip.
        /// </summary>
        void RecusiveNextPipes(ChipVine curPipes)
        {
            if (curPipes == null)
                return;
            if(!curPipes.Filled && !curPipes.Flowing)
            {
                return;
            }
            var display = curPipes == this.ChipOwner ? 
                this : DisplayContent.Inst.GetChipObj(curPipes);
            TrackEntry entry = display.PlaySpineAnimation(animVineGrow, false);
            // Once the grow animation completes, the link's new leaves are shown and play their
            // grow animation.
            entry.Complete += delegate (TrackEntry trackEntry)
            {
                var vineCom = display.SpineObject.GetComponent<Vine>();
                foreach (var v in vineCom.newLeaves)
                {
                    v.gameObject.SetActive(true);
                    v.AnimationState.SetAnimation(0, animVineLeafGrow, false);
                }
            };
            // The end piece is spawned 10 frames before the next step runs, at EndPoint and 10
            // sort layers below the vine. It is rotated so its up axis points along Direction:
            // Direction (1, 0) gives a rotation of -90 degrees.
            if (curPipes.IsEnd)
            {
                FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
                {
                    var end = curPipes.EndPoint;
                    var goEnd = Spawner.Inst.SpawnToChessBoard("vines_end",
                        LevelDisplayController.Inst.GetPos(end.x, end.y),
                        (int)curPipes.Data.show_layer - 10);

                    if (goEnd != null)
                    {
                        goEnd.AddLoadedCallBack(delegate (GameInstance gameInst)
                        {
                            gameInst.transform.rotation = Quaternion.Euler(0, 0, Vector2.SignedAngle(Vector2.up, curPipes.Direction));
                            // Binds a display chip if the loaded instance has none, so the
                            // animation calls below have a target.
                            if (gameInst.MyDisplayChip == null)
                            {
                                Spawner.Inst.BindDisplayChip(gameInst);
                            }
                            gameInst.MyDisplayChip.PlaySpineAnimation(animVineEndNewGrow, false);
                            gameInst.MyDisplayChip.DelayPlaySpineAnimation(0, animVineEndNewIdle, 0f, true);
                            LevelDisplayController.Inst.VineSet.AddCorners(curPipes.soil, gameInst);
                        });
                    }
                }, Match3Config.PipesWaterFlowFrame - 10);
            }
            FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
            {
                RecusiveNextPipes(curPipes.nextPipes);
            }, Match3Config.PipesWaterFlowFrame);
        }
    }
}
