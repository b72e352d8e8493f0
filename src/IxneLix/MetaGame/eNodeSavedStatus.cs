/*
 * Three saved node statuses numbered 0 to 2, with InActive as the default zero value.
 */
namespace IxneLix.MetaGame
{
	public enum eNodeSavedStatus
	{
		InActive = 0,
		Running = 1,
		End = 2,
	}
}
