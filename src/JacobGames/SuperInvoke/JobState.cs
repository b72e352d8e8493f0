/*
 * Job lifecycle states 0 to 3, with Scheduled as the default zero value.
 */
namespace JacobGames.SuperInvoke
{
    public enum JobState
    {
        Scheduled = 0,
        Paused = 1,
        Killed = 2,
        Completed = 3,
    }
}
