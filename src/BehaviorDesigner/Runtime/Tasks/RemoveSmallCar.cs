using BehaviorDesigner.Runtime.Tasks;
using SelbeRix;

namespace BehaviorDesigner.Runtime.Tasks
{
	[global::BehaviorDesigner.Runtime.Tasks.TaskCategory("--Aniland--")]
	public class RemoveSmallCar : PersistentAction
	{
		/// <summary>
		/// Saved after success so the car is removed only once.
		/// </summary>
		public override bool IsSaveOnFinish
		{
			get
			{
				return true;
			}
		}

		public override void OnAwake()
		{
		}

		public override void OnStartAction()
		{
			CarAnimation.RemoveSmallCar();
		}

		public override TaskStatus OnUpdateAction()
		{
			return TaskStatus.Success;
		}

		public override void OnEnd()
		{
		}

		public override void PreExport()
		{
		}
	}
}
