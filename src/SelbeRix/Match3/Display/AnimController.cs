/*
 * Plays Spine animations on the display chip of a GameObject's GameInstance and relays each
 * animation event's name to a handler given by the caller. If the instance is not loaded yet,
 * DoAnim stores the request in _cached, and the loaded callback set up in the constructor replays
 * it, binding a display chip through Spawner first if needed. Once loaded, DoAnim stops the
 * current animation and plays the new one at once. Finished checks the current track entries, and
 * Destroy unhooks the event handler.
 */
namespace SelbeRix.Match3.Display {
    using System;

    public class AnimController {
        /// <summary>
        /// Holds a single pending request; each DoAnim before load overwrites the previous one.
        /// </summary>
        private struct Cached {
            public string AnimName;
            public bool Loop;
            public System.Action<string> EvtHandle;
            public bool Valid;
        }

        private GameInstance _gameInstance;
        private System.Action<string> _evtHandle;
        private bool _loaded;
        private Cached _cached = new Cached() { Valid = false };
        /// <summary>
        /// Last requested name, kept even when the request was only cached; DoAnim uses it to skip
        /// repeats.
        /// </summary>
        private string _animName;

        public AnimController(UnityEngine.GameObject obj) {
            this._evtHandle = null;
            this._loaded = false;
            this._gameInstance = obj.GetComponent<GameInstance>();
            // An unloaded instance gets a loaded callback, while a loaded instance, or none at
            // all, takes the else branch.
            if (this._gameInstance != null && !this._gameInstance.IsLoaded) {
                this._gameInstance.AddLoadedCallBack(gameIns => {
                    this._loaded = true;
                    if (this._cached.Valid) {
                        if (gameIns.MyDisplayChip == null) {
                            Spawner.Inst.BindDisplayChip(gameIns);
                        }
                        gameIns.MyDisplayChip.StopSpineAnimation();
                        if (!string.IsNullOrEmpty(this._cached.AnimName)) {
                            _evtHandle = this._cached.EvtHandle;
                            var ss = gameIns.MyDisplayChip.SpineAnimationState;
                            if (ss != null) {
                                // Removing before adding keeps HandleEvent subscribed once, even
                                // when it was already attached to this animation state.
                                ss.Event -= this.HandleEvent;
                                ss.Event += this.HandleEvent;
                            }
                            gameIns.MyDisplayChip.PlaySpineAnimation(this._cached.AnimName, this._cached.Loop);
                        }
                        // Cleared so the same request is not replayed.
                        this._cached.Valid = false;
                    }
                });
            }
            else {
                // Without a chip, _loaded stays false until DoAnim binds one, so Finished reports false.
                if (this._gameInstance == null || this._gameInstance.MyDisplayChip == null) {
                    return;
                }
                var ss = this._gameInstance.MyDisplayChip.SpineAnimationState;
                if (ss != null) {
                    ss.Event -= this.HandleEvent;
                    ss.Event += this.HandleEvent;
                }
                this._loaded = true;
            }
        }

        public string AnimName {
            get { return this._animName; }
        }

        /// <summary>
        /// Without a chip or before load this is false, and with no animation state it is true.
        /// Otherwise every non-null current entry must be complete. Example: with two tracks where
        /// one entry is still playing, the result is false.
        /// </summary>
        public bool Finished {
            get {
                if (this._gameInstance == null || this._gameInstance.MyDisplayChip == null) {
                    return false;
                }
                if (!_loaded) {
                    return false;
                }
                var ss = this._gameInstance.MyDisplayChip.SpineAnimationState;
                if (ss == null) return true;

                if (ss.Tracks != null && ss.Tracks.Count > 0) {
                    for (int i = 0, imax = ss.Tracks.Count; i < imax; i++) {
                        var te = ss.GetCurrent(i);
                        if (te != null && !te.IsComplete) {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        public void DoAnim(string animName, bool loop, System.Action<string> evtHandle = null) {
            if (this._gameInstance == null) {
                return;
            }
            // A repeated name returns early, so a running or looping animation is not restarted. A
            // null name never counts as a repeat.
            if (animName != null && animName.Equals(this._animName)) {
                return;
            }
            this._animName = animName;
            if (!this._gameInstance.IsLoaded) {
                this._cached.Valid = true;
                this._cached.AnimName = animName;
                this._cached.Loop = loop;
                this._cached.EvtHandle = evtHandle;
            }
            else {

                if (this._gameInstance.MyDisplayChip == null) {
                    Spawner.Inst.BindDisplayChip(this._gameInstance);
                }
                if (this._gameInstance.MyDisplayChip == null) {
                    return;
                }
                var ss = this._gameInstance.MyDisplayChip.SpineAnimationState;
                if (ss != null) {
                    ss.Event -= this.HandleEvent;
                    ss.Event += this.HandleEvent;
                }
                this._loaded = true;
                this._gameInstance.MyDisplayChip.StopSpineAnimation();
                // A null or empty name just stops the current animation; the stored event handler
                // is left as it was.
                if (!string.IsNullOrEmpty(animName)) {
                    this._evtHandle = evtHandle;
                    this._gameInstance.MyDisplayChip.PlaySpineAnimation(animName, loop);
                }
            }
        }

        private void HandleEvent(Spine.TrackEntry trackEntry, Spine.Event e) {
            if (this._evtHandle != null) {
                // The handler receives the Spine event's data name, not the event object.
                this._evtHandle(e.data.name);
            }
        }

        /// <summary>
        /// Only unsubscribes; any running animation keeps playing.
        /// </summary>
        public void Destroy() {
            if (this._gameInstance != null && this._gameInstance.MyDisplayChip != null) {
                var ss = this._gameInstance.MyDisplayChip.SpineAnimationState;
                if (ss != null) {
                    ss.Event -= this.HandleEvent;
                }
            }
        }
    }
}
