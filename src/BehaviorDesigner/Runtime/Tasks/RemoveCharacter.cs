/*
 * Action that removes the character with the given id and succeeds on its first update.
 * IsSaveOnFinish stays false, so finishing does not save it as End.
 */
using BehaviorDesigner.Runtime.Tasks;
using SelbeRix.Common;
using SelbeRix.Config;

namespace BehaviorDesigner.Runtime.Tasks
{
	[global::BehaviorDesigner.Runtime.Tasks.TaskCategory("--Aniland--")]
	public class RemoveCharacter : PersistentAction
	{
		[global::BehaviorDesigner.Runtime.Tasks.Tooltip("角色ID")]
		public SharedInt _characterId;

		public override void OnAwake()
		{
		}

		public override void OnStartAction()
		{
			MonoBehaviourSingleton<CharacterManager>.instance.RemoveCharacter(this._characterId.Value);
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
