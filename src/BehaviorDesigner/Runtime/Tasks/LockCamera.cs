/*
 * Locks or unlocks the camera and hides or shows all characters to match, in one step that
 * succeeds on its first update. Unlocking can play the game view's close animation with false and
 * always confirms the map status. Locking clears a pending login wait and can play the close
 * animation with true.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using SelbeRix;
using SelbeRix.Common;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("--Aniland--")]
    public class LockCamera : PersistentAction
    {
        public SharedBool Lock;
        public SharedBool CloseGameViewWhenLock = false;
        public SharedBool OpenGameViewWhenUnlock = true;

        public override void OnStartAction()
        {
            // The flag is the negation of Lock, so characters are shown when unlocking and hidden
            // when locking.
            MonoBehaviourSingleton<CharacterManager>.instance.ShowAllCharacters(!Lock.Value, true);
            CameraController.GetInstance().LockCamera(Lock.Value);
            if (!Lock.Value)
            {
                if (OpenGameViewWhenUnlock.Value)
                {
                    UIManager.GetInstance().GetUI<UIGameView>("GameView").PlayAllCloseAnim(false);
                }

                // Every unlock confirms the map status, whatever OpenGameViewWhenUnlock is set to.
                LogicSingleton<PlayerLogic>.GetInstance().MapLogic.ConfirmMapStatus();

            }
            else
            {
                // Only reached when locking, and skipped when no login wait object exists.
                if (GameManager.YieldLogin != null)
                {
                    GameManager.YieldLogin._keepWaiting = false;
                }

                if (CloseGameViewWhenLock.Value)
                    UIManager.GetInstance().GetUI<UIGameView>("GameView").PlayAllCloseAnim(true);
            }
        }

        public override TaskStatus OnUpdateAction()
        {
            return TaskStatus.Success;
        }

        public override void PreExport()
        {
        }
    }
}
