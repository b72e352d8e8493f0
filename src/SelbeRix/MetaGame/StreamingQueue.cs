/*
 * Declares an empty class with no fields or methods.
 */
namespace SelbeRix.MetaGame
{
	public class StreamingQueue
	{

	}
}
