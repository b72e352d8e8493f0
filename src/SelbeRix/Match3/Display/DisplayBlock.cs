/*
 * Display for block chips that derives a per-cell sort order and, once loaded, starts the idle
 * animation for the chip's current grade from Match3Config.BlockIdleAnimName.
 */
namespace SelbeRix.Match3.Display {
    public class DisplayBlock : DisplayChip {
        public override int RootSortLayer {
            get {
                if (ChipOwner.Data.show_layer > 0) {
                    int cellLayer = 0;
                    if (ChipOwner.Cell != null) {
                        int colNum = SingletonDestroyOnLoad<LevelController>.Inst.Level.Cameraman.entireRect.width;
                        // The offset is largest for low X and high Y, which then sort lower. On a
                        // board 9 wide, cell (2,3) gives (9-2)*3=21, so a show_layer of 100
                        // becomes 79; any cell with Y 0 keeps 100.
                        cellLayer = (colNum - ChipOwner.Cell.Pos.X) * ChipOwner.Cell.Pos.Y;
                    }
                    return (int) ChipOwner.Data.show_layer - cellLayer;
                }
                // A show_layer of 0 or less leaves the base ordering in place.
                return base.RootSortLayer;
            }
        }

        public override void OnLoadGameInstanceCompleted() {
            string[] anim;
            if (Match3Config.BlockIdleAnimName.TryGetValue(this.ChipOwner.ChipId, out anim)
                && anim != null) {
                int grade = this.ChipOwner.Grade;
                // The grade indexes the name array directly. An out-of-range grade or an empty
                // name skips the idle animation, but base loading still runs.
                if (grade < anim.Length && grade >= 0) {
                    string animName = anim[grade];
                    if (!string.IsNullOrEmpty(animName)) {
                        DisplayObjectActionQueue queue = this.AccquireActionQueue(false);
                        queue.RunAnim(animName, false);
                    }
                }
            }

            base.OnLoadGameInstanceCompleted();
        }

        protected override DisplayElement OnDamage() {
            return base.OnDamage();
        }

        protected override void OnDestroyed(float delay = 0, ICellDestroyParam param = null) {
            base.OnDestroyed(delay, param);
        }
    }
}
