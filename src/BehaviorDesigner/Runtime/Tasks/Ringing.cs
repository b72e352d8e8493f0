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
		/// Saved as End once done, so a resumed story neither rings again nor closes a panel it has not
		/// opened.
		/// </summary>
		public override bool IsSaveOnFinish
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// _start true opens the ringing panel; false closes the open one. The step succeeds on the
		/// first update either way.
		/// </summary>
		public override void OnStartAction()
		{
			bool value = this._start.Value;
			if (value)
			{
				MonoBehaviourSingleton<UIManager>.GetInstance().OpenUI("p_ringingPanel", new object[]
				{
					this._type,
					this._characterId.Value
				});
			}
			else
			{
				MonoBehaviourSingleton<UIManager>.GetInstance().GetUI<UIRinging>("p_ringingPanel").CloseRinging();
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
