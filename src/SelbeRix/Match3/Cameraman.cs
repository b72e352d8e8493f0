/*
 * Frames a match-3 board one rectangular scene at a time by moving the board's transform rather
 * than a camera. The constructor turns each configured camera range into a board-local rectangle,
 * and falls back to the whole board when none is configured, so cameraRects is never empty
 * afterwards. Public entry points set the cell scale and call ChangeCameraTo, which records
 * cameraIndex and passes the rectangle to SetChessboardPos. That method positions the board
 * relative to the position it captured on its first call. When there are several scenes, it also
 * updates the shader clip box and sprite mask through SetWorldClip.
 */
using DG.Tweening;
using SelbeRix.Config;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SelbeRix.Match3
{
    public class Cameraman : PBDataHandler<List<PBCameraInfo>>
    {
        /// <summary>
        /// Optional; when assigned, SetWorldClip resizes it to the current scene and places it on
        /// the captured board origin.
        /// </summary>
        public SpriteMask spriteMask;
        /// <summary>
        /// Whole board starting at (0,0); it is the fallback scene and, with the center anchor, the
        /// rectangle whose center is added to every target position.
        /// </summary>
        public RectInt entireRect;
        /// <summary>
        /// Index of the scene last passed to ChangeCameraTo; it starts at 0 and is the base for
        /// MoveToNext and IsNeedToMove.
        /// </summary>
        private int cameraIndex;
        private Anchor anchor;
        private float clipOffset;
        /// <summary>
        /// World size of one cell on x and y; every public move sets it before positioning, and
        /// delayed steps use whatever value is current when they fire.
        /// </summary>
        private Vector2 scale = Vector2.one;
        private Vector3 offset = Vector3.zero;
        private bool offsetCaptured;
        /// <summary>
        /// Clip box last sent to the shader as (minX, maxX, minY, maxY); while it is still all
        /// zero, the next clip is applied at once instead of tweened.
        /// </summary>
        private Vector4 tempWorldclip = Vector4.zero;

        public Cameraman(List<PBCameraInfo> data, PBChessBoard chessBoard, float clipOffset, Anchor anchor = Anchor.LeftBottom) : base(data)
        {
            this.anchor = anchor;
            this.clipOffset = clipOffset;
            entireRect = new RectInt(0, 0, chessBoard.width, chessBoard.height);
            cameraRects = new RectInt[Data.Count];

            for (int i = 0; i < Data.Count; i++)
            {
                var camera = Data[i];
                // Config ranges are inclusive board coordinates. Subtracting the board offset
                // makes them local, and the +1 turns the max into an exclusive end: pos_min.x 3,
                // pos_max.x 7 and offset_x 2 give x 1 and width 5.
                int x = camera.pos_min.x - chessBoard.offset_x;
                int x2 = camera.pos_max.x - chessBoard.offset_x + 1;
                int y = camera.pos_min.y - chessBoard.offset_y;
                int y2 = camera.pos_max.y - chessBoard.offset_y + 1;
                cameraRects[i] = new RectInt(x, y, x2 - x, y2 - y);
            }

            // Without configured cameras the whole board is the single scene, which keeps every
            // later index-0 access valid.
            if (cameraRects.Length == 0)
            {
                cameraRects = new RectInt[] { entireRect };
            }
        }

        public enum Anchor
        {
            center,
            LeftBottom
        }

        public RectInt[] cameraRects { get; private set; }

        /// <summary>
        /// 在开局时，摄像机第一次进行调整，直接跳转到最后一幕
        /// </summary>
        public void PreviewFirst(Transform chessboard, float scale)
        {
            this.scale = new Vector2(scale, scale);
            int count = cameraRects.Length;

            // With fewer than two scenes the only rect is index 0; otherwise the board jumps
            // straight to the last one with no tween.
            if (count < 2)
            {
                ChangeCameraTo(chessboard, 0, 0);
            }
            else
            {
                ChangeCameraTo(chessboard, count - 1, 0);
            }
        }

        // 完整展示
        public void PreviewAll(Transform chessboard, float scale, float delay = 0f, float during = 2f, Action onComplete = null)
        {
            this.scale = new Vector2(scale, scale);
            int count = cameraRects.Length;
            if (count < 2)
            {
                ChangeCameraTo(chessboard, 0, 0, onComplete);
                return;
            }

            // The board first jumps to the last scene, then after delay walks back toward scene 0
            // one scene per step.
            int startIdx = count - 1;
            ChangeCameraTo(chessboard, startIdx, 0);

            vp_Timer.In(delay, (deltaTime) =>
            {
                vp_Timer.ArgCallback moveStep = (o) =>
              {
                  object[] args = (object[])o;
                  int index = (int)args[0];

                  // Only the step that reaches scene 0 carries onComplete, so the callback fires
                  // once the whole walk-back has finished tweening.
                  Action complete = null;
                  if (index == 0)
                  {
                      complete = onComplete;
                  }

                  ChangeCameraTo(chessboard, index, (float)args[1], complete);
              };

                startIdx--;
                for (int i = startIdx; i >= 0; i--)
                {
                    // Steps are timed from the end of delay: with three scenes, scene 1 starts at
                    // 0 s and scene 0 at during seconds, each tweening for during, so the moves
                    // run back to back.
                    vp_Timer.In((startIdx - i) * during, moveStep, new object[] { i, during });
                }
            });
        }

        // 移动到下一个区域
        public void MoveToNext(Transform chessboard, float scale, float during, float delay = 0, Action onComplete = null)
        {
            // cameraIndex is read when the delayed call fires; if no next scene exists,
            // ChangeCameraTo returns early and onComplete is never invoked.
            LeanTween.delayedCall(delay, () =>
            {
                this.scale = new Vector2(scale, scale);
                ChangeCameraTo(chessboard, cameraIndex + 1, during, onComplete);
            });
        }

        // 获取目前这一幕的相机框
        public RectInt GetCurrent()
        {
            // cameraIndex is only assigned after an upper-bound check, so this guard is just a
            // fallback to an empty RectInt.
            if (cameraIndex >= cameraRects.Length)
            {
                return new RectInt();
            }

            return cameraRects[cameraIndex];
        }

        public RectInt GetFirst()
        {
            if (cameraRects.Length == 0)
            {
                return new RectInt();
            }

            return cameraRects[0];
        }

        public RectInt GetLast()
        {
            if (cameraRects.Length == 0)
            {
                return new RectInt();
            }

            return cameraRects[cameraRects.Length - 1];
        }

        // 是否需要进行第二幕移动
        public bool IsNeedToMove()
        {
            // Returns true only when a further scene exists and no cell of the current scene that
            // lies outside the next scene still holds an uncollected goal.
            if (cameraRects == null || cameraRects.Length < 2)
            {
                return false;
            }

            if (cameraIndex >= cameraRects.Length)
            {
                return false;
            }

            if (cameraIndex + 1 >= cameraRects.Length)
            {
                return false;
            }

            ChessBoard chessBoard = LevelController.Inst.Level.ChessBoard;
            RectInt currentRect = cameraRects[cameraIndex];
            RectInt nextRect = cameraRects[cameraIndex + 1];
            // Cells shared with the next scene stay visible after the move, so only the cells
            // scrolling out are checked; current rows 0 to 4 and next rows 3 to 7 leave rows 0 to
            // 2 to test. Positions with no board cell are ignored.
            foreach (Vector2Int pos in currentRect.allPositionsWithin)
            {
                if (nextRect.Contains(pos))
                {
                    continue;
                }

                Cell cell = chessBoard.GetCell(pos.x, pos.y);
                if (cell == null)
                {
                    continue;
                }

                if (LevelController.Inst.Level.LevelGoal.IsCellNotYetCollect(cell))
                {
                    return false;
                }
            }

            return true;
        }

        // 直接展示最后一幕
        public void ViewLast(Transform chessboard, float scale)
        {
            this.scale = new Vector2(scale, scale);
            ChangeCameraTo(chessboard, cameraRects.Length - 1, 0);
        }

        // 直接展示第一幕
        public void ViewFirst(Transform chessboard, float scale)
        {
            this.scale = new Vector2(scale, scale);
            ChangeCameraTo(chessboard, 0, 0);
        }

        private void ChangeCameraTo(Transform target, int index, float during, Action onComplete = null)
        {
            // Only the upper bound is checked, so index must be non-negative; a past-the-end index
            // leaves the board and cameraIndex unchanged and skips onComplete.
            if (index >= cameraRects.Length)
            {
                return;
            }

            cameraIndex = index;
            SetChessboardPos(target, cameraRects[index], during, onComplete);
        }

        private void SetChessboardPos(Transform target, RectInt rect, float during = 0, Action onComplete = null)
        {
            if (target == null)
            {
                return;
            }

            // Moves the scene's center to the captured origin: rect (2,0,4,4) has center (4,2), so
            // with scale 1 the board goes to (-3.5,-1.5) plus offset.
            Vector3 pos = new Vector3(-rect.center.x * scale.x + scale.x / 2f, -rect.center.y * scale.y + scale.y / 2f, target.position.z);
            // The center anchor measures from the board's middle instead; an 8x8 board adds (4,4),
            // giving (0.5,2.5) for the rect above.
            if (anchor == Anchor.center)
            {
                pos.x += entireRect.center.x * scale.x;
                pos.y += entireRect.center.y * scale.y;
            }

            // The first call records the board's starting position as the fixed screen point.
            if (!offsetCaptured)
            {
                offset = target.position;
                offsetCaptured = true;
            }

            pos += offset;

            // A single scene shows the whole board, so the clip box and mask are left as they are.
            if (cameraRects.Length > 1)
            {
                SetWorldClip(rect, offset, during);
            }

            // An instant move invokes onComplete synchronously; a tweened move invokes it when the
            // DOMove tween finishes.
            if (during == 0)
            {
                target.position = pos;
                onComplete?.Invoke();
            }
            else
            {
                var move = target.DOMove(pos, during);
                move.onComplete = () =>
                {
                    onComplete?.Invoke();
                };
            }
        }

        private void SetWorldClip(RectInt rect, Vector2 offset, float during = 0)
        {
            // The clip box is centered on the captured board origin, spans the scene size in world
            // units and is padded by clipOffset on each side; a 6x4 rect with scale 1, clipOffset
            // 0.3 and origin (0,0) gives (-3.3, 3.3, -2.3, 2.3).
            float halfWidth = rect.width / 2f * scale.x;
            float halfHeight = rect.height / 2f * scale.y;
            Vector2 center = new Vector2(offset.x, offset.y);

            Vector4 target = new Vector4(center.x - halfWidth - clipOffset,
                                         center.x + halfWidth + clipOffset,
                                         center.y - halfHeight - clipOffset,
                                         center.y + halfHeight + clipOffset);

            if (tempWorldclip == Vector4.zero || during == 0)
            {
                tempWorldclip = target;
                Shader.SetGlobalVector("_WorldPos", tempWorldclip);
                if (spriteMask != null)
                {
                    spriteMask.transform.localScale = new Vector3(rect.width + clipOffset * 2, rect.height + clipOffset * 2, 1);
                    spriteMask.transform.position = offset;
                }
            }
            else
            {
                // The tween writes each interpolated box back to tempWorldclip and the global
                // shader vector, so shaders follow the board's move over the same duration.
                DOTween.To(() => tempWorldclip,
                    (x) =>
                    {
                        tempWorldclip = x;
                        Shader.SetGlobalVector("_WorldPos", tempWorldclip);
                    },
                    target, during);
                if (spriteMask != null)
                {
                    spriteMask.transform.DOScale(new Vector3(rect.width + 0.6f, rect.height + 0.6f, 1), during);
                    spriteMask.transform.position = offset;
                }
            }
        }
    }
}
