/*
 * Drives the `FrameSchedule` singleton through headless frames and checks which registered actions
 * run on which frame, and in what order. Repeating actions run at their interval in priority
 * order, and delayed actions run once. Actions can be removed through their returned index, either
 * from outside or from inside the action itself. `StartClock` must come first in every test so
 * that the clock is reset and running before anything is registered.
 */
using System.Collections.Generic;
using SelbeRix.Match3;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FrameScheduleTests
    {
        private static FrameSchedule StartClock()
        {
            Headless.Reset();
            FrameSchedule schedule = FrameSchedule.Inst;
            schedule.Start();
            return schedule;
        }

        private static void RunTo(FrameSchedule schedule, int frame)
        {
            // Fails the test if `FrameCount` has not reached the target within 100 headless
            // iterations.
            Assert.True(Headless.RunUntil(() => schedule.FrameCount >= frame, 100));
        }

        [Fact]
        public void ActionsRunInPriorityOrderAtTheirInterval()
        {
            FrameSchedule schedule = StartClock();
            var log = new List<string>();
            schedule.RegisterAction(eFrameActionPriority.Other, () => log.Add("other" + schedule.FrameCount), 2);
            schedule.RegisterAction(eFrameActionPriority.BirthPoint, () => log.Add("birth" + schedule.FrameCount));
            schedule.RegisterAction(eFrameActionPriority.CellEndFrame, () => log.Add("end" + schedule.FrameCount), 2, 3);
            RunTo(schedule, 7);
            // Within each frame, `BirthPoint` runs before `CellEndFrame`, which runs before
            // `Other`. Only the first 12 entries are compared, because the run may pass frame 7
            // and log more.
            Assert.Equal(new[] { "birth1", "birth2", "other2", "birth3", "end3", "birth4", "other4",
                "birth5", "birth6", "end6", "other6", "birth7" }, log.GetRange(0, 12));
        }

        [Fact]
        public void DelayedActionsRunOnceAfterTheirFramesUnlessRemoved()
        {
            FrameSchedule schedule = StartClock();
            var log = new List<string>();
            schedule.RegisterDelayAction(eFrameActionPriority.Other, x => log.Add(x + "@" + schedule.FrameCount), 3, "late");
            IFrameActionIndex removed = schedule.RegisterDelayAction(eFrameActionPriority.Other, () => log.Add("removed"), 1);
            // Declared before the lambda so the lambda can capture it and remove its own action on
            // its first run, which leaves a single "poll1".
            IFrameActionIndex poll = null;
            poll = schedule.RegisterAction(eFrameActionPriority.Replay, () =>
            {
                log.Add("poll" + schedule.FrameCount);
                poll.Remove();
            });
            // Removed before any frame runs, so "removed" never appears in the log.
            schedule.RemoveAction(removed);
            RunTo(schedule, 5);
            Assert.Equal(new[] { "poll1", "late@3" }, log);
        }
    }
}
