/*
 * Repeating-job contract extending IJob, with repeat counters; the callback and lifecycle
 * registrations return the job itself, so calls can be chained.
 */
using System;
using UnityEngine;

namespace JacobGames.SuperInvoke
{
    public interface IJobRepeat : IJob
    {
        IJobRepeat OnComplete(Action action);

        IJobRepeat OnRepeatComplete(Action action);

        int GetCompletedRepeats();

        int GetRemainingRepeats();

        int GetTotalRepeats();

        IJobRepeat KillOnDetroy(GameObject gameObject);

        IJobRepeat PauseOnDisable(GameObject gameObject, bool autoResumeOnEnable = true);
    }
}
