/*
 * Defines the base type that the match-3 board logic calls to drive a chip's visuals. Each public
 * method only forwards its arguments to a protected abstract hook of matching name, and the
 * subclasses below (flowerbed, ladybug, mailbox and others) implement those hooks. Nothing is
 * shared between calls at this level; any state lives in the subclasses.
 */
using System;
using UnityEngine;
using DG.Tweening;
using SelbeRix;
using SelbeRix.Config;
using SelbeRix.Common;
using SelbeRix.UI;
using SelbeRix.UI.Controller;
using Spine.Unity;

namespace SelbeRix.Match3.Display
{
    public abstract class DisplayElement : DisplayObject
    {
        protected DisplayElement()
        {
        }

        protected abstract void OnSpawn();
        protected abstract void OnSpawnFromBirthPoint();
        public abstract void OnLoadGameInstanceCompleted();
        protected abstract void OnDestroyed(float delay = 0f, ICellDestroyParam param = null);
        protected abstract void OnMove(Vector3 pos);

        /// <summary>
        /// The returned element is whatever the subclass chooses; the mailbox, for example, returns
        /// itself.
        /// </summary>
        protected abstract DisplayElement OnDamage();

        // 掉落
        protected abstract void OnDrop(Vector2 from, Vector2 to);

        // 掉落停止
        protected abstract void OnDropEnd();

        protected abstract void OnPress(Vector2 pos, int? idx);

        protected abstract void OnSwap(Vector2 from, Vector2 to, bool successful);

        protected abstract void OnSwapEnd(Vector2 from, Vector2 to, bool successful);

        protected abstract void OnCollect(uint chipId, Vector3 to, Action<uint> onComplete);



        public void Move(Vector3 pos)
        {
            OnMove(pos);
        }


        public DisplayElement Damage()
        {
            return OnDamage();
        }

        public void Destroy(float delay = 0f, ICellDestroyParam param = null)
        {
            OnDestroyed(delay, param);
        }

        public void Spawn()
        {
            OnSpawn();
        }

        public void SpawnFromBirthPoint()
        {
            OnSpawnFromBirthPoint();
        }

        public void Drop(Vector2 from, Vector2 to)
        {
            OnDrop(from, to);
        }

        public void DropEnd()
        {
            OnDropEnd();
        }

        /// <summary>
        /// Always passes a null index, so callers of Press cannot supply one.
        /// </summary>
        public void Press(Vector2 pos)
        {
            OnPress(pos, null);
        }

        /// <summary>
        /// The Vector3 target is implicitly converted to Vector2 for the hook, so its z component
        /// is dropped.
        /// </summary>
        public void Swap(Vector2 from, Vector3 to, bool successful)
        {
            OnSwap(from, to, successful);
        }

        public void SwapEnd(Vector2 from, Vector3 to, bool successful)
        {
            OnSwapEnd(from, to, successful);
        }

        /// <summary>
        /// The Vector2 target is widened to a Vector3 with z set to 0 before reaching the hook.
        /// </summary>
        public void Collect(uint chipId, Vector2 to, Action<uint> onComplete)
        {
            OnCollect(chipId, to, onComplete);
        }
    }
}
