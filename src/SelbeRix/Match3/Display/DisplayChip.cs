/*
 * Presents one board chip on screen by binding it to a loaded GameInstance, finding the first
 * SkeletonAnimation beneath that instance's first object, and driving that Spine skeleton,
 * particles, sorting orders and shaders as board events arrive through the DisplayElement hooks.
 * Init stores the chip model, layer name and spawn type. BindToTheGameInstance or
 * PreProcessInstance then resolves the transform and Spine component that most other members read.
 * A play request that cannot be resolved yet is kept in one cached slot and replayed by
 * CheckCachedAnimation. Damage swaps this object for a freshly spawned one, while destruction
 * plays "disappear" and hands the object back to the Spawner.
 */
using LuaFramework;
using SelbeRix;
using SelbeRix.Common;
using SelbeRix.Config;
using SelbeRix.Match3.Display;
using DG.Tweening;
using Spine;
using Spine.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace SelbeRix.Match3.Display
{
    /// <summary>
    /// Subclasses specialise a chip by overriding the virtual and protected hooks here; the base
    /// versions of drop, swap, start and gravity do nothing.
    /// </summary>
    public class DisplayChip : DisplayElement
    {

        public ICellChip _chipOwner;
        private GameInstance _gameInstanceOwner;
        private GameObject _spineObject;
        private GameObject _firstGameObject;
        private Transform _firstTransform;
        private string _layerName;
        private EBirthType _spawnType;

        /// <summary>
        /// Holds one pending play request. A null AnimName means "play the first animation in the
        /// skeleton", and Valid marks whether a request is waiting; a newer request overwrites an
        /// older one.
        /// </summary>
        struct CachedAnimBeforeLoaded
        {
            public int TrackIndex;
            public string AnimName;
            public bool Loop;
            public bool Valid;
        }
        private CachedAnimBeforeLoaded _cachedAnimBeforeLoaded = new CachedAnimBeforeLoaded
        {
            TrackIndex = 0,
            AnimName = null,
            Loop = false,
            Valid = false
        };

        public ICellChip ChipOwner
        {
            get { return _chipOwner; }
        }

        public GameInstance GameInstanceOwner
        {
            get { return _gameInstanceOwner; }
        }

        public GameObject SpineObject
        {
            get { return _spineObject; }
        }

        public GameObject FirstGameObject
        {
            get { return _firstGameObject; }
        }

        public Transform FirstTransform
        {
            get { return _firstTransform; }
        }

        public EBirthType SpawnType
        {
            get { return _spawnType; }
        }

        /// <summary>
        /// 初始化注入
        /// </summary>
        public void Init(ICellChip chipOwner, GameInstance gameInstance, string layerName, EBirthType spawnType)
        {
            _chipOwner = chipOwner;
            _gameInstanceOwner = gameInstance;
            _layerName = layerName;
            _spawnType = spawnType;
        }

        /// <summary>
        /// The sort order comes straight from the chip data's show_layer, so every chip sharing
        /// that data value draws at the same order.
        /// </summary>
        public virtual int RootSortLayer
        {
            get
            {
                return (int)ChipOwner.Data.show_layer;
            }
        }

        protected virtual void OnGravity()
        {
        }

        /// <summary>
        /// Passing true makes the search include inactive children. When firstGameObject is null,
        /// or no SkeletonAnimation is found, the earlier transform and Spine fields are left as
        /// they were, not cleared.
        /// </summary>
        public void PreProcessInstance(GameObject firstGameObject)
        {
            _firstGameObject = firstGameObject;

            if (_firstGameObject != null)
            {
                _firstTransform = _firstGameObject.transform;

                _mainSpineAnimation = _firstTransform.GetComponentInChildren<SkeletonAnimation>(true);
                if (_mainSpineAnimation != null)
                    _spineObject = _mainSpineAnimation.gameObject;
            }

        }

        /// <summary>
        /// Passes RootSortLayer and the layer name given to Init to SetLayer once the instance has
        /// loaded.
        /// </summary>
        public override void OnLoadGameInstanceCompleted()
        {
                SetLayer(RootSortLayer, _layerName);
        }

        /// <summary>
        /// Replays the pending request through the matching overload: the first-animation overload
        /// when no name was stored, the named overload otherwise.
        /// </summary>
        public void CheckCachedAnimation()
        {
            if (_cachedAnimBeforeLoaded.Valid)
            {
                if (_cachedAnimBeforeLoaded.AnimName == null)
                    PlaySpineAnimation(_cachedAnimBeforeLoaded.Loop);
                else
                    PlaySpineAnimation(_cachedAnimBeforeLoaded.TrackIndex, _cachedAnimBeforeLoaded.AnimName, _cachedAnimBeforeLoaded.Loop);
                // Clearing after the replay also drops a request that the replay itself re-cached
                // because the animation still could not be found.
                ClearCachedAnimBeforeLoaded();
            }
        }

        /// <summary>
        /// A null instance clears the owner but keeps the previously resolved first object and
        /// Spine references.
        /// </summary>
        public void BindToTheGameInstance(GameInstance gameInstance)
        {
            _gameInstanceOwner = gameInstance;
            if ( _gameInstanceOwner != null )
            {
                PreProcessInstance(_gameInstanceOwner.FirstObject);
            }
        }

        protected override void OnSpawnFromBirthPoint()
        {
        }

        /// <summary>
        /// Tweens are killed before rotation and scale are reset, so a running tween cannot
        /// overwrite the neutral pose each spawn starts from.
        /// </summary>
        protected override void OnSpawn()
        {
            _gameInstanceOwner.transform.DOKill();
            _gameInstanceOwner.SetRotation(Quaternion.identity);
            _gameInstanceOwner.SetScale(Vector3.one);
        }

        /// <summary>
        /// Places the chip at the position at once, with no animated travel.
        /// </summary>
        protected override void OnMove(Vector3 pos)
        {
            MoveController.ImmediatelyMoveTo(pos);
        }

        /// <summary>
        /// The position is read before this object is returned to the Spawner. A replacement is
        /// then spawned for the same chip model with FromDamage, registered in DisplayContent and
        /// placed at that position. If spawning fails, null is returned and the old object is
        /// already gone.
        /// </summary>
        protected override DisplayElement OnDamage()
        {
            Vector3 pos = transform.position;
            SpawnDamageEffect(pos);
            Spawner.Inst.DestroyChipImmediately(this);
            DisplayContent.Inst.RemoveChipObj(ChipOwner);
            DisplayChip chip = Spawner.Inst.SpawnChip(ChipOwner, EBirthType.FromDamage);
            if (chip != null)
            {
                DisplayContent.Inst.AddChipObj(ChipOwner, chip);
                // The layer is reapplied only when the chip sits in a cell and show_layer is above
                // zero; RootSortLayer reads the same ChipOwner, so it gives the new chip's value.
                if (chip.ChipOwner.Cell != null && chip.ChipOwner.Data.show_layer > 0)
                    chip.SetLayer(RootSortLayer, null);
                chip.Move(pos);
            }
            return chip;
        }

        public override void OnStart()
        {

        }

        protected override void OnDrop(Vector2 from, Vector2 to)
        {
        }

        protected override void OnDropEnd()
        {
        }

        protected override void OnSwap(Vector2 from, Vector2 to, bool successful)
        {
        }

        protected override void OnSwapEnd(Vector2 from, Vector2 to, bool successful)
        {
        }

        ParticleInstance t_particle;
        protected override void OnPress(Vector2 pos, int? idx)
        {
            if (t_particle != null)
                MonoBehaviourSingleton<ParticleManager>.GetInstance().AddCache(t_particle,0f);

            // Without an explicit index, the chip's Grade selects the entry in both config arrays;
            // for example, Grade 2 picks element [2], so each configured array needs more entries
            // than the highest grade.
            if (idx == null)
                idx = ChipOwner.Grade;
            string[] pressChipParticleName;
            // The press particle goes on the ChessBoard layer at the chip's position under the
            // Spawner root, with identity rotation, and is handed back to the manager through
            // AddCache with a value of 4.
            if (Match3Config.PressChipEffect.TryGetValue(ChipOwner.ChipId, out pressChipParticleName))
            {
                t_particle = MonoBehaviourSingleton<ParticleManager>.GetInstance().GetParticleInstance(pressChipParticleName[idx.Value],
                    EParticleType.ChipDestroy, LayerMask.NameToLayer("ChessBoard"), transform.position, Spawner.Inst.Root);
                t_particle.SetRotation(Quaternion.identity);
                MonoBehaviourSingleton<ParticleManager>.GetInstance().AddCache(t_particle, 4f);
                t_particle = null;
            }

            string[] pressChipAnim;
            // Plays the configured press animation once on track 0; if it is not found, the
            // request is cached instead.
            if (Match3Config.PressChipAnim.TryGetValue(ChipOwner.ChipId, out pressChipAnim))
            {
                PlaySpineAnimation(pressChipAnim[idx.Value], false);
            }
        }

        /// <summary>
        /// Completes collection at once by invoking the callback with the chip id. DisplayDonuts
        /// runs its flight first and calls this at the end.
        /// </summary>
        protected override void OnCollect(uint chipId, Vector3 to, Action<uint> onComplete)
        {
            if (onComplete != null)
                onComplete(chipId);
        }

        /// <summary>
        /// The delay argument only acts as a switch. When it is non-zero and "disappear" exists,
        /// the Spawner waits for that clip's duration; a zero delay or a missing clip removes the
        /// chip immediately. The param argument is not read here.
        /// </summary>
        protected override void OnDestroyed(float delay = 0f, ICellDestroyParam param = null)
        {
            Spine.TrackEntry e = PlaySpineAnimation("disappear", false);
            SpawnDamageEffect(transform.position);
            if (delay == 0 || e == null)
                Spawner.Inst.DestroyChipImmediately(this);
            else
                Spawner.Inst.DestroyChip(this, e.Animation.Duration);

        }

        /// <summary>
        /// Only multi-grade chips with a DestroyBlockEffect entry get a particle, taken from index
        /// Grade+1. For example, Grade 0 reads eff[1]; an index past the array or an empty name
        /// yields null.
        /// </summary>
        protected ParticleInstance SpawnDamageEffect(Vector3 pos)
        {
            uint chipId = ChipOwner.ChipId;
            string[] eff;
            if (ChipOwner.Data.properties.multigrades && Match3Config.DestroyBlockEffect.TryGetValue(chipId, out eff))
            {
                int index = ChipOwner.Grade+1;
                if (index >= eff.Length)
                    return null;
                string effName = eff[index];
                if (string.IsNullOrEmpty(effName))
                    return null;
                ParticleInstance pinst = MonoBehaviourSingleton<ParticleManager>.GetInstance().GetParticleInstance(effName,
                    EParticleType.ChipDestroy, LayerMask.NameToLayer("ChessBoard"), pos, Spawner.Inst.Root);
                pinst.SetRotation(Quaternion.identity);
                MonoBehaviourSingleton<ParticleManager>.GetInstance().AddCache(pinst, 4f);
                return pinst;
            }
            return null;
        }

        /// <summary>
        /// Returns the object to the Spawner only while it is bound to a game instance. Subclasses
        /// release their own particles before calling this.
        /// </summary>
        public virtual void Clear()
        {
            if (_gameInstanceOwner != null)
            {
                Spawner.Inst.DestroyChipImmediately(this);
            }
        }

        public void Gravity()
        {
            OnGravity();
        }

        /// <summary>
        /// Null when no Spine component was resolved; every play and queue method checks this first
        /// and returns null in that case.
        /// </summary>
        public Spine.AnimationState SpineAnimationState
        {
            get
            {
                if (_mainSpineAnimation != null)
                    return _mainSpineAnimation.state;
                return null;
            }
        }

        /// <summary>
        /// Reads as 0 when the Spine component has no animation state, and writes are ignored in
        /// that case.
        /// </summary>
        public float SpineTimeScale
        {
            get
            {
                if (_mainSpineAnimation.state != null)
                    return _mainSpineAnimation.state.TimeScale;
                return 0;
            }

            set
            {
                if (_mainSpineAnimation.state != null)
                    _mainSpineAnimation.state.TimeScale = value;
            }
        }

        protected SkeletonAnimation _mainSpineAnimation = null;
        protected Spine.Animation[] _spineAnimations = null;
        /// <summary>
        /// Filled lazily from the skeleton data. While the skeleton or its data is missing, the
        /// property stays null and retries on the next read; once set, it is kept until ClearSpine.
        /// </summary>
        public Spine.Animation[] SpineAnimations
        {
            get
            {
                if (_spineAnimations == null)
                {
                    Spine.SkeletonData skeletonData = null;

                    if (_mainSpineAnimation != null)
                    {
                        Spine.Skeleton skeleton = _mainSpineAnimation.Skeleton;
                        if ( skeleton != null )
                            skeletonData = skeleton.Data;
                    }

                    if (skeletonData != null)
                        _spineAnimations = skeletonData.animations.Items;
                }
                return _spineAnimations;
            }
        }

        /// <summary>
        /// A request is recorded only while both a game instance and a first object exist;
        /// otherwise it is silently dropped.
        /// </summary>
        private void CacheAnimBeforeLoaded(int index, string name, bool loop)
        {
            if (_gameInstanceOwner == null || _firstGameObject == null)
                return;

            _cachedAnimBeforeLoaded.TrackIndex = index;
            _cachedAnimBeforeLoaded.AnimName = name;
            _cachedAnimBeforeLoaded.Loop = loop;
            _cachedAnimBeforeLoaded.Valid = true;
        }

        private void ClearCachedAnimBeforeLoaded()
        {
            _cachedAnimBeforeLoaded.Valid = false;
        }

        /// <summary>
        /// FindAnimation yields null for an unknown name, so a misspelled name is cached just like
        /// one whose skeleton is not loaded yet.
        /// </summary>
        public Spine.Animation GetAnimationByName(string name)
        {
            if (_mainSpineAnimation == null || _mainSpineAnimation.skeleton == null || _mainSpineAnimation.skeleton.data == null)
                return null;
            return _mainSpineAnimation.skeleton.data.FindAnimation(name);
        }

        /// <summary>
        /// Plays the first animation listed in the skeleton data on track 0, or caches the request
        /// when the list is empty or unavailable.
        /// </summary>
        public TrackEntry PlaySpineAnimation(bool loop = true)
        {
            if (SpineAnimations == null || SpineAnimations.Length <= 0)
            {
                CacheAnimBeforeLoaded(0, null, loop);
                return null;
            }
            return PlaySpineAnimation(0, SpineAnimations[0], loop);
        }

        public TrackEntry PlaySpineAnimation(string name, bool loop = true)
        {
            Spine.Animation animation = GetAnimationByName(name);
            if (animation == null)
            {
                CacheAnimBeforeLoaded(0, name, loop);
                return null;
            }
            return PlaySpineAnimation(0, animation, loop);
        }

        /// <summary>
        /// Same as the name-only overload, except that the track is chosen by the caller and is
        /// also stored in the cache.
        /// </summary>
        public TrackEntry PlaySpineAnimation(int index, string name, bool loop = true)
        {
            Spine.Animation animation = GetAnimationByName(name);
            if (animation == null)
            {
                CacheAnimBeforeLoaded(index, name, loop);
                return null;
            }
            return PlaySpineAnimation(index, animation, loop);
        }

        /// <summary>
        /// The lowest-level play that every overload funnels into. SetAnimation replaces whatever
        /// is current on the track immediately.
        /// </summary>
        public TrackEntry PlaySpineAnimation(int index, Spine.Animation anim, bool loop = true)
        {
            if (SpineAnimationState != null)
                return SpineAnimationState.SetAnimation(index, anim, loop);
            return null;
        }

        /// <summary>
        /// AddAnimation queues the animation behind the track's current entry, to start after the
        /// given delay, rather than interrupting it.
        /// </summary>
        public TrackEntry DelyPlaySpineAnimation(int index, Spine.Animation anim, float delay, bool loop = true)
        {
            if (SpineAnimationState != null)
                return SpineAnimationState.AddAnimation(index, anim, loop, delay);
            return null;
        }

        public void SetFlip(bool x, bool y)
        {
            if (_mainSpineAnimation == null || _mainSpineAnimation.Skeleton == null)
                return;
            _mainSpineAnimation.Skeleton.FlipX = x;
            _mainSpineAnimation.Skeleton.FlipY = y;
        }

        /// <summary>
        /// Unlike the play overloads, this queue-by-name path never caches the request for later.
        /// </summary>
        public TrackEntry DelayPlaySpineAnimation(int index, string name, float delay, bool loop = true)
        {
            if (SpineAnimationState != null)
                return SpineAnimationState.AddAnimation(index, name, loop, delay);
            return null;

        }

        /// <summary>
        /// True while the given track has a current entry, including a looping one.
        /// </summary>
        public bool IsSpinePlaying(int index = 0)
        {
            if (SpineAnimationState != null && SpineAnimationState.GetCurrent(index) != null)
                return true;
            return false;
        }

        /// <summary>
        /// Clears every track first, then returns the bones to the setup pose, so the skeleton does
        /// not freeze mid-animation.
        /// </summary>
        public void StopSpineAnimation()
        {
            if (_mainSpineAnimation == null)
                return;

            if (_mainSpineAnimation.AnimationState != null)
                _mainSpineAnimation.AnimationState.ClearTracks();

            if (_mainSpineAnimation.Skeleton != null)
                _mainSpineAnimation.Skeleton.SetToSetupPose();

        }

        /// <summary>
        /// After the Spine reference is dropped, play calls return null until PreProcessInstance
        /// resolves the component again; _spineObject is kept.
        /// </summary>
        public void ClearSpine()
        {
            StopSpineAnimation();
            ClearCachedAnimBeforeLoaded();
            _spineAnimations = null;
            _mainSpineAnimation = null;
        }

        /// <summary>
        /// The renderer on the Spine object is looked up on the first read of SortingOrder and
        /// reused afterwards; SortingOrder reads 0 when there is no Spine object or renderer.
        /// </summary>
        private Renderer _render;
        public int SortingOrder
        {
            get
            {
                if (_spineObject == null)
                    return 0;

                if (_render == null)
                {
                    _render = _spineObject.GetComponent<Renderer>();
                }

                if (_render != null)
                    return _render.sortingOrder;

                return 0;
            }
        }

        /// <summary>
        /// Recurses through every descendant of the instance root; the root's own renderer is not
        /// touched, because the loop starts at the children. A null or empty layerName changes only
        /// the order and keeps each renderer's sorting layer.
        /// </summary>
        public void SetSortLayer(int layer, string layerName = null, Transform target = null)
        {
            if (target == null)
            {
                if (_gameInstanceOwner == null || _gameInstanceOwner.RootGameObject == null)
                    return;
                target = _gameInstanceOwner.RootTransform;
            }

            Transform[] gs = target.GetChildren();
            if (gs == null && gs.Length <= 0)
                return;

            int count = target.childCount;
            for (int i = 0; i < count; i++)
            {
                Transform child = target.GetChild(i);
                var r = child.GetComponent<Renderer>();
                if (r)
                {
                    r.sortingOrder = layer;
                    if (!string.IsNullOrEmpty(layerName))
                        r.sortingLayerName = layerName;
                }
                SetSortLayer(layer, layerName, child);
            }

        }

        /// <summary>
        /// 设置shader
        /// </summary>
        public void SetShader(string name, Transform target = null)
        {
            // Starts at the first transform and includes the target itself before recursing into
            // its children. Reading renderer.materials gives per-renderer material instances, so
            // shared materials are not changed.
            if (target == null)
            {
                if (_firstGameObject == null)
                    return;
                target = _firstTransform;
            }

            Renderer renderer = target.GetComponent<Renderer>();
            if (renderer != null && renderer.material != null)
            {
                Material[] materials = renderer.materials;
                foreach (Material material in materials)
                    material.shader = Shader.Find(name);
            }

            Transform[] gs = target.GetChildren();
            if (gs != null && gs.Length > 0)
            {
                foreach (Transform child in gs)
                {
                    SetShader(name, child);
                }
            }

        }

        /// <summary>
        /// Walks depth-first from the instance root, including the root itself, and appends matches
        /// to the caller's list without clearing it first.
        /// </summary>
        public void GetAllRenderer<T>(List<T> renders, Transform target = null) where T : Renderer
        {
            if (target == null)
            {
                if (_firstGameObject == null || _gameInstanceOwner == null || _gameInstanceOwner.RootGameObject == null)
                    return;
                target = _gameInstanceOwner.RootTransform;
            }

            T render = target.GetComponent<T>();
            if (render != null)
            {
                renders.Add(render);
            }

            Transform[] gs = target.GetChildren();
            if (gs == null && gs.Length <= 0)
                return;

            foreach (Transform child in gs)
            {
                GetAllRenderer<T>(renders, child);
            }

        }

        /// <summary>
        /// On destruction, drops the Spine state and kills tweens on this transform, the first
        /// transform and the Spine object's transform, so no tween keeps running against the
        /// destroyed objects.
        /// </summary>
        protected void OnDestroy()
        {
            base.OnDestroy();
            ClearSpine();
            transform.DOKill();
            if (_firstTransform != null)
            {
                _firstTransform.DOKill();
            }
            if (_spineObject != null)
            {
                _spineObject.transform.DOKill();
            }
        }

    }
}
