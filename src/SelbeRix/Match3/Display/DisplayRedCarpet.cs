/*
 * Shows a snail-like chip that moves along a red-carpet path. After loading, it hooks the logic
 * chip's OnBlockMove, OnMove and OnHit callbacks and schedules OnRepeatCheckBlock. The integer
 * state field links these handlers: each plays Spine animations and moves the state between idle,
 * empty shell, moving, pressed and collected. OnMove builds or extends a DOTween CatmullRom path
 * through the given cells; when it ends, the chip settles into idle or shell depending on whether
 * a block was reported, then turns toward the next cell. Collection plays the eat animation,
 * starts the collect flight, and fades out and destroys every carpet piece in the chip's group.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using SelbeRix.Match3.Runtime;
using Spine;
using Spine.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SelbeRix.Match3.Display
{
    public class DisplayRedCarpet : DisplayChip
    {
        /// <summary>
        /// The current path tween; while it plays, a new move extends its path instead of starting
        /// a new tween.
        /// </summary>
        TweenerCore<Vector3, Path, PathOptions> tweener;
        ICell curCell;
        ChipRedCarpet redCarpetData;
        /// <summary>
        /// Cell reported by OnBlockMove; it is read and cleared when a move finishes.
        /// </summary>
        ICell curBlockCell;
        IFrameActionIndex checkBlockActionIdx;
        const string AnimIdle = "idle";//正常待机时的状态，土豆壳里有虫子
        const string AnimShell = "shell";//无虫子，土豆壳待机
        const string AnimMove = "move";//触发移动
        const string AnimEat = "eat_snail";//吃进珍珠
        const string AnimHit = "shell_hit";//打空壳的鼓包
        const string AnimOut = "VFX_Element_Snail_PreMoveII";//从无虫到有虫的转变
        const string AnimInHit = "VFX_Element_Snail_PreMoveI";//因消除被拉出来
        /// <summary>
        /// 0：蜗牛被拉出来
        /// 1：有蜗牛，正常待机状态，土豆壳为closed状态
        /// 2：无蜗牛，土豆壳为empty状态，需检查是否有空间
        /// 3：蜗牛在屏幕上移动中，土豆壳为empty状态
        /// </summary>
        int state = 0;//状态
        int groupIdx;//该格子路径所属红地毯路径id

        private void OnBlockMove(ICell obj)
        {
            curBlockCell = obj;
        }

        /// <summary>
        /// Copies the path's group id and rotates the chip so its up axis follows the carpet
        /// direction, e.g. direction (1,0) gives a -90 degree z rotation.
        /// </summary>
        protected override void OnSpawn()
        {
            ICellChip carpetPath = ChipRedCarpet.GetCarpet(ChipOwner.Cell.Pos);
            if (carpetPath != null)
            {
                ChipRedCarpetPath path = carpetPath as ChipRedCarpetPath;
                groupIdx = path.groupIdx;
                transform.rotation = Quaternion.Euler(0, 0, Vector2.SignedAngle(Vector2.up, path.Direction));
            }
        }

        public override void OnLoadGameInstanceCompleted()
        {
            redCarpetData = ChipOwner as ChipRedCarpet;
            if (redCarpetData != null)
            {
                redCarpetData.OnBlockMove = OnBlockMove;
                redCarpetData.OnMove = OnMove;
                redCarpetData.OnHit = OnHit;
                // Starts as an empty shell (state 2) when the next cell is unavailable, otherwise
                // in looping idle (state 1).
                if (!redCarpetData.CanMoveToNext())
                {
                    PlaySpineAnimation(AnimShell, false);
                    state = 2;
                }
                else
                {
                    PlaySpineAnimation(AnimIdle, true);
                    state = 1;
                }
            }
            // Polls for blocks clearing or appearing; the action removes itself once there is no
            // red-carpet chip to watch.
            checkBlockActionIdx = FrameSchedule.Inst.RegisterAction(eFrameActionPriority.Other, OnRepeatCheckBlock, 10);
            base.OnLoadGameInstanceCompleted();
        }

        /// <summary>
        /// An empty shell (state 2) plays the shell hit; any other state plays the pulled-out hit
        /// on track 0.
        /// </summary>
        private void OnHit()
        {
            if (state == 2)
            {
                PlaySpineAnimation(0, AnimHit, false);
            }
            else
            {
                PlaySpineAnimation(0, AnimInHit, false);
            }
        }

        /// <summary>
        /// Waypoints are in the parent's local space and start at the current position, so a
        /// one-cell path gives two points.
        /// </summary>
        private void OnMove(List<ICell> path)
        {
            if (path.Count < 1)//表现走过的格子
                return;
            List<Vector3> vectors = new List<Vector3>() { transform.localPosition };
            for (int i = 0; i < path.Count; i++)
            {
                var position = path[i];
                Vector3 endPos = LevelDisplayController.Inst.GetPos(position.Pos);
                endPos = transform.parent.InverseTransformPoint(endPos);

                vectors.Add(endPos);
            }

            // Seconds per cell, from the configured frame count times the fixed step.
            float duringFrame = Match3Config.element.snailMoveDuringFramePerCell * Time.fixedDeltaTime;

            // While a move plays, the remaining waypoints from the current one onward are inserted
            // after the start point, ahead of the new cells, and the tween's path is replaced. The
            // snail therefore finishes its old route before taking the new cells.
            if (tweener != null && tweener.IsPlaying())
            {
                int idx = tweener.endValue.GetWaypointIndexFromPerc(tweener.ElapsedPercentage());
                var wps = tweener.endValue.wps;
                int oldCount = wps.Length - idx;
                for (int i = idx; i < wps.Length; i++)
                {
                    vectors.Insert(i - idx + 1, wps[i]);
                }
                tweener.ChangeEndValue(new Path(PathType.CatmullRom, vectors.ToArray(), 5, Color.white));

                // The duration is lengthened, not reset: 2 remaining waypoints and 3 new cells
                // give vectors.Count 6, adding (6 + 2) times the per-cell time.
                tweener.duration += (vectors.Count + oldCount) * duringFrame;
            }
            else
            {
                float dur = duringFrame * (vectors.Count - 1);//起点位置不需要移动
                tweener = transform.DOLocalPath(vectors.ToArray(), dur, PathType.CatmullRom, PathMode.TopDown2D, 5, Color.white);
                // Turns the chip to face slightly ahead along the path as it moves.
                tweener.SetLookAt(0.01f, Vector3.forward, Vector3.right);
                tweener.SetEase(Match3Config.element.snailMoveCurve);
                // On arrival, a block reported during the move leaves the chip as an empty shell
                // (state 2) and clears the block; otherwise it returns to idle (state 1).
                tweener.onComplete = () =>
                {
                    ICell curCell = curBlockCell;
                    if (curCell != null)
                    {
                        state = 2;
                        PlaySpineAnimation(AnimShell, false);
                        curBlockCell = null;
                    }
                    else
                    {
                        state = 1;
                        DelayPlaySpineAnimation(0, AnimIdle, 0, true);
                    }
                    // Compares the step into the current cell with the step to the next cell; if
                    // they differ, it rotates by the signed angle between them, e.g. from (0,1) to
                    // (1,0) adds -90 degrees to the current z rotation.
                    if (vectors.Count > 1)//方向判断，需要在完成移动表现后执行
                    {
                        ICell nextCell = redCarpetData.GetNextCell();
                        if (nextCell != null)
                        {
                            ICellChip preCarpet = ChipRedCarpet.GetPreCarpet(redCarpetData.Cell.Pos);
                            if (preCarpet != null)
                            {
                                Position newPos = nextCell.Pos - redCarpetData.Cell.Pos;//提前确认方向
                                Position curPos = redCarpetData.Cell.Pos - preCarpet.Cell.Pos;
                                if (newPos != curPos)//转个弯
                                {
                                    var newDir = new Vector2(newPos.X, newPos.Y);
                                    var curDir = new Vector2(curPos.X, curPos.Y);
                                    float angle = Vector2.SignedAngle(curDir, newDir);
                                    transform.DORotate(new Vector3(0, 0, angle + transform.rotation.eulerAngles.z), Match3Config.element.snailRotateDuringAtCorner);
                                }
                            }
                        }
                    }
                };
            }

            if (vectors.Count == 1)
            {
                var cell = curBlockCell;
                if (cell != null)//逻辑上报过障碍了
                {
                    curBlockCell = null;
                }
            }
            else
            {
                // Leaving the empty-shell state plays the emerge animation first, followed by the
                // looping move animation; state becomes 3.
                if (state == 2)
                {
                    PlaySpineAnimation(AnimOut, false);
                }
                DelayPlaySpineAnimation(0, AnimMove, 0, true);
                state = 3;
            }
        }

        /// <summary>
        /// 重复检查暂停是否继续运动
        /// </summary>
        private void OnRepeatCheckBlock()
        {
            if (redCarpetData == null)
            {
                FrameSchedule.Inst.RemoveAction(checkBlockActionIdx);
                return;
            }
            // Only the resting states react: a shell whose way has opened emerges and idles, and
            // an idle snail whose way closes retreats into its shell.
            if (state == 2)
            {
                if (redCarpetData.CanMoveToNext())
                {
                    state = 1;
                    var trackEntry = PlaySpineAnimation(AnimOut, false);
                    DelayPlaySpineAnimation(0, AnimIdle, 0, true);
                }
            }
            else if (state == 1)
            {
                if (!redCarpetData.CanMoveToNext())
                {
                    PlaySpineAnimation(AnimShell, false);
                    state = 2;
                }
            }
        }

        /// <summary>
        /// A press only affects an idle snail (state 1). State 5 blocks further presses while the
        /// shell and emerge animations play, and their completion returns the snail to idle.
        /// </summary>
        protected override void OnPress(Vector2 pos, int? idx)
        {
            if (state == 5 || state != 1)
            {
                return;
            }
            state = 5;
            PlaySpineAnimation(AnimShell, false);
            var trackEntry = DelayPlaySpineAnimation(0, AnimOut, 0, false);
            trackEntry.Complete += (trackEntry1) =>
            {
                state = 1;
                PlaySpineAnimation(AnimIdle, true);
            };
        }

        protected override void OnCollect(uint chipId, Vector3 to, Action<uint> onComplete)
        {
            // If a move is still playing, the eat-and-collect steps replace the move's completion
            // handler so they run on arrival; otherwise they run at once. State 4 keeps
            // OnRepeatCheckBlock and OnPress from reacting.
            if (tweener != null && tweener.IsPlaying())
            {
                tweener.onComplete = () =>
                {
                    state = 4;
                    var entry = PlaySpineAnimation(AnimEat, false);
                    entry.Complete += (trackEntry1) =>
                    {
                        DelayPlaySpineAnimation(0, AnimShell, 0, false);
                        // After eating, the chip goes to the CameraCanvas sort layer before the
                        // collect flight starts from its current position.
                        SetSortLayer(RootSortLayer, "CameraCanvas");
                        LevelDisplayController.Inst.PlayCollectAnim(GameInstanceOwner, transform.position, to, chipId);
                        RemoveCarpet();
                    };
                };
            }
            else
            {
                state = 4;
                var entry = PlaySpineAnimation(AnimEat, false);
                entry.Complete += (trackEntry1) =>
                {
                    DelayPlaySpineAnimation(0, AnimShell, 0, false);
                    SetSortLayer(RootSortLayer, "CameraCanvas");
                    LevelDisplayController.Inst.PlayCollectAnim(GameInstanceOwner, transform.position, to, chipId);
                    RemoveCarpet();
                };
            }
        }

        /// <summary>
        /// Destruction does nothing here; RemoveCarpet clears the carpet pieces during collection.
        /// </summary>
        protected override void OnDestroyed(float delay = 0, ICellDestroyParam param = null) { }

        /// <summary>
        /// Fades the alpha of every carpet piece in this group from 1 to 0 over 0.25 s, then sets
        /// each colour back to white and destroys the piece.
        /// </summary>
        private void RemoveCarpet()
        {
            List<GameInstance> carpets = LevelDisplayController.Inst.RedCarpetSet.GetCarpetGroup(groupIdx);
            LeanTween.value(gameObject, (value) =>
            {
                foreach (var item in carpets)
                {
                    SpriteRenderer spriteRenderer = item.FirstObject.GetComponent<SpriteRenderer>();
                    Color temp = spriteRenderer.color;
                    temp.a = value;
                    spriteRenderer.color = temp;
                }
            }, 1, 0, 0.25f).setOnComplete(() =>
            {
                foreach (var item in carpets)
                {
                    SpriteRenderer spriteRenderer = item.FirstObject.GetComponent<SpriteRenderer>();
                    spriteRenderer.color = Color.white;
                    Spawner.Inst.Destroy(item, 0);
                }
            });
        }
    }
}
