/*
 * Action that sets the game's tutorial state and succeeds once the tutorial has been chosen or
 * skipped and its follow-up has finished. Unless skip is set, three flags must all be true to
 * succeed. select comes from the player's choice, or is set at once when skipping is not allowed.
 * active and finishChild come either from a child action started on a dialog event or from the
 * tutorial-end event. On success it unregisters all three handlers.
 */
using BehaviorDesigner.Runtime.Tasks;
using IxneLix.MetaGame;
using SelbeRix;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using SelbeRix.Config;
using SelbeRix.Tutorial;

namespace BehaviorDesigner.Runtime.Tasks
{
	[global::BehaviorDesigner.Runtime.Tasks.TaskCategory("--Aniland--")]
	public class PrepareTutorial : PersistentAction
	{
		public eTutorialState tutorialType;

		public SharedInt activeTask;

		public SharedBool canSkip;

		private bool skip;

		private bool select;

		private bool active;

		private bool finishChild;

		public override void OnStartAction()
		{
			GameManager.TutorialState = this.tutorialType;
			// With activeTask 0 no child action is expected, so active starts true and only
			// NOTIFY_TUTORIAL_END is awaited.
			this.active = (this.activeTask.Value == 0);
			this.select = !this.canSkip.Value;
			if (this.canSkip.Value)
			{
				MonoBehaviourSingleton<ClientEventManager>.GetInstance().RegisterEvent(ClientEventType.TUTORIAL_INPUT_HANDLE_EVENT, new ClientEventManager.EventDelegate(this.WaitSelectOption));
			}
			else
			{
				this.select = true;
				// The tutorial sheet is looked up by the enum name of tutorialType. A null result
				// starts no tutorial, but the node still waits.
				PBTutorial sSheetById = MonoBehaviourSingleton<GameConfigManager>.GetInstance().GetSSheetById<PBTutorial>(this.tutorialType.ToString());
				if (sSheetById != null)
				{
					MonoBehaviourSingleton<TutorialManager>.GetInstance().StartTutorial(sSheetById, null, null);
				}
			}
			if (this.activeTask.Value != 0)
			{
				MonoBehaviourSingleton<ClientEventManager>.GetInstance().RegisterEvent(ClientEventType.TUTORIAL_PLAY_START_DIALOG, new ClientEventManager.EventDelegate(this.WaitActiveChild));
			}
			else
			{
				MonoBehaviourSingleton<ClientEventManager>.GetInstance().RegisterEvent(ClientEventType.NOTIFY_TUTORIAL_END, new ClientEventManager.EventDelegate(this.WaitTutorialEnd));
			}
		}

		public void WaitSelectOption(ClientEvent evt)
		{
			int parameter = evt.GetParameter<int>(0);
			// Parameter 1 means play the tutorial. Any other value skips it, clears the tutorial
			// state and lets the node succeed at its next update.
			this.skip = (parameter != 1);
			if (!this.skip)
			{
				PBTutorial sSheetById = MonoBehaviourSingleton<GameConfigManager>.GetInstance().GetSSheetById<PBTutorial>(this.tutorialType.ToString());
				if (sSheetById != null)
				{
					MonoBehaviourSingleton<TutorialManager>.GetInstance().StartTutorial(sSheetById, null, null);
				}
				MonoBehaviourSingleton<UIManager>.GetInstance().GetUI<UIGameView>("GameView").PlayAllCloseAnim(false);
				MonoBehaviourSingleton<UIManager>.GetInstance().GetUI<UIGameView>("GameView").PlayShakePublicAnim();
			}
			else
			{
				GameManager.TutorialState = eTutorialState.None;
			}
			this.select = true;
		}

		public void WaitActiveChild(ClientEvent evt)
		{
			bool parameter = evt.GetParameter<bool>(0);
			// The child action's completion callback sets finishChild, which completes the
			// three-flag condition.
			MonoBehaviourSingleton<TaskEventManager>.GetInstance().StartAction(0, this.activeTask.Value, null, new global::BehaviorDesigner.Runtime.Behavior.BehaviorHandler(this.FinishChild));
			this.active = true;
		}

		public void WaitTutorialEnd(ClientEvent evt)
		{
			this.active = true;
			this.finishChild = true;
		}

		private void FinishChild(global::BehaviorDesigner.Runtime.Behavior be)
		{
			this.finishChild = true;
		}

		public override TaskStatus OnUpdateAction()
		{
			// Example: with canSkip false and activeTask 0, select and active are true from the
			// start, so the node succeeds on the update after NOTIFY_TUTORIAL_END.
			bool flag = this.skip || (this.select && this.active && this.finishChild);
			TaskStatus result;
			if (flag)
			{
				MonoBehaviourSingleton<ClientEventManager>.GetInstance().UnRegisterEvent(ClientEventType.TUTORIAL_INPUT_HANDLE_EVENT, new ClientEventManager.EventDelegate(this.WaitSelectOption), true);
				MonoBehaviourSingleton<ClientEventManager>.GetInstance().UnRegisterEvent(ClientEventType.TUTORIAL_PLAY_START_DIALOG, new ClientEventManager.EventDelegate(this.WaitActiveChild), true);
				MonoBehaviourSingleton<ClientEventManager>.GetInstance().UnRegisterEvent(ClientEventType.NOTIFY_TUTORIAL_END, new ClientEventManager.EventDelegate(this.WaitTutorialEnd), true);
				result = TaskStatus.Success;
			}
			else
			{
				result = TaskStatus.Running;
			}
			return result;
		}

		public override void PreExport()
		{
		}
	}
}
