/*
 * Shows one piece of the red-carpet path, rotated to the carpet's direction on spawn. Only the end
 * piece is shown: it plays its closed animation on load, and when destroyed it plays its eat
 * animation and runs the base destroy only after that animation completes. Other pieces hide their
 * first game object.
 */
using DG.Tweening;
using SelbeRix.Match3.Runtime;
using UnityEngine;

namespace SelbeRix.Match3.Display
{
    public class DisplayRedCarpetPath : DisplayChip
    {
        readonly float duringInterval = 0.25f;
        protected override void OnSpawn()
        {
            ICellChip carpetPath = ChipRedCarpet.GetCarpet(ChipOwner.Cell.Pos);
            if (carpetPath != null)
            {
                ChipRedCarpetPath path = carpetPath as ChipRedCarpetPath;
                // Same rotation rule as the snail chip, so the piece's up axis points along the
                // path direction.
                transform.rotation = Quaternion.Euler(0, 0, Vector2.SignedAngle(Vector2.up, path.Direction));
            }
        }

        public override void OnLoadGameInstanceCompleted()
        {
            if (ChipOwner.ChipType == SelbeRix.Config.EChipType.CT_RedCarpetEnd)//盖上
            {
                PlaySpineAnimation("stop_dew", false);
                base.OnLoadGameInstanceCompleted();
            }
            else
            {
                if (FirstGameObject != null)
                {
                    FirstGameObject.gameObject.SetActive(false);//不显示
                }
            }
        }

        protected override void OnDestroyed(float delay = 0, ICellDestroyParam param = null)
        {
            if (ChipOwner.ChipType == SelbeRix.Config.EChipType.CT_RedCarpetEnd)
            {
                var track = PlaySpineAnimation("eat_dew", false);
                track.Complete += (trackEntry) =>
                {
                    base.OnDestroyed(delay, param);
                };
            }
        }
    }
}
