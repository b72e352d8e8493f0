/*
 * Ordinary colour chips start each spawn by running an empty-named animation on an acquired action
 * queue before the base reset. On destruction, they pick between immediate removal, a configured
 * burst particle, or plain base behaviour, based on the destroy parameters.
 */
using UnityEngine;

using SelbeRix.Config;
using SelbeRix.Common;
using SelbeRix.Match3.Display;
using Nirvana;
using SelbeRix.Match3;

namespace SelbeRix.Match3.Display
{
	public class DisplayChipColor : DisplayChip
	{

	    protected override void OnSpawn()
	    {
	        // Runs before base.OnSpawn, which then kills tweens and resets rotation and scale on
	        // the instance.
	        DisplayObjectActionQueue actionqueue = AccquireActionQueue(false,true);
	        actionqueue.RunAnim(string.Empty,false,null);
            base.OnSpawn();
        }

	    protected override void OnDestroyed(float delay = 0, ICellDestroyParam param = null)
	    {
            // A collected chip that is not being consumed to form a bonus is removed immediately,
            // with no "disappear" animation or damage particle.
            if (param != null && param.Collected && param.DestroyType != eCellDestroyType.DevoteToSpawnBonus)
            {
                Spawner.Inst.DestroyChipImmediately(this);
                return;
            }
            // The default destroy particle plays only when a parameter is given and the destroy
            // type is none of the four listed. For example, DestroyByBomb or a null parameter goes
            // straight to the base behaviour.
            if (param != null && param.DestroyType != eCellDestroyType.DevoteToSpawnBonus
                && param.DestroyType != eCellDestroyType.DestroyByBomb
                && param.DestroyType != eCellDestroyType.DestroyByRainbow && param.DestroyType != eCellDestroyType.DestroyByFrontBooster)
            {
                uint chipId = ChipOwner.ChipId;
                string particleName;
                if (Match3Config.DestroyChipDefaultEffect.TryGetValue(chipId, out particleName))
                {
                    var pInst = MonoBehaviourSingleton<ParticleManager>.GetInstance().GetParticleInstance(particleName, EParticleType.ChipDestroy,
                        LayerMask.NameToLayer("ChessBoard"));
                    pInst.SetParent(Spawner.Inst.Root);
                    pInst.SetPostion(transform.position);
                    pInst.SetRotation(Quaternion.identity);
                    MonoBehaviourSingleton<ParticleManager>.GetInstance().AddCache(pInst, 2f, false);
                }
            }

            // The base still plays "disappear", spawns any multi-grade damage effect, and
            // schedules removal.
            base.OnDestroyed(delay, param);
        }

    }
}
