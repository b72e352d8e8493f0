using BehaviorDesigner.Runtime.Tasks;
using SelbeRix;
using SelbeRix.Common;

namespace BehaviorDesigner.Runtime.Tasks
{
	[global::BehaviorDesigner.Runtime.Tasks.TaskCategory("--Aniland--")]
	public class Ringing : PersistentAction
	{
		public SharedBool _start;

		public UIRinging.ERingingType _type;

		public SharedInt _characterId;

		/// <summary>
		/// The ring whose phone is up. It is saved as End by its hang-up, so a call cut off by a quit
		/// rings, is told and hangs up again on resume, and a finished call is skipped whole.
		/// </summary>
		private static Ringing _up;

		public override bool IsSaveOnFinish
		{
			get
			{
				return !this._start.Value;
			}
		}

		/// <summary>
		/// _start true opens the ringing panel; false closes the open one. The step succeeds on the
		/// first update either way.
		/// </summary>
		public override void OnStartAction()
		{
			if (this._start.Value)
			{
				MonoBehaviourSingleton<UIManager>.GetInstance().OpenUI("p_ringingPanel", new object[]
				{
					this._type,
					this._characterId.Value
				});
				Ringing._up = this;
			}
			else
			{
				MonoBehaviourSingleton<UIManager>.GetInstance().GetUI<UIRinging>("p_ringingPanel").CloseRinging();
				Ringing._up.SavedStatus = IxneLix.MetaGame.eNodeSavedStatus.End;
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
