/*
 * Generic state with a value-type key, a CanEnter check, and Enter, Exit and Update calls.
 */
namespace SelbeRix.Match3
{
    public interface IState<T> where T : struct
    {
        T StateType { get; }
        bool CanEnter();
        void Enter();
        void Exit();
        void Update();
    }
}
