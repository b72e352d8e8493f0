/*
 * Tests of the client event bus: listeners registered under several ID types receive events pushed
 * by `GameEventID`. The events are either delivered at once or queued and delivered as
 * `Headless.Step` advances time. Each test starts with `Headless.Reset` so that the singleton bus
 * holds no earlier listeners.
 */
using System.Collections.Generic;
using NetManagertoLua;
using SelbeRix.Common.ClientEvents;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class EventBusTests
    {
        [Fact]
        public void PushNowOrDelayedReachesListenerUntilUnregistered()
        {
            Headless.Reset();
            var bus = ClientEventManager.GetInstance();
            var got = new List<int>();
            // Parameter 1 is the second value after the delay, so the pushes below deliver 7, 8
            // and 9.
            ClientEventManager.EventDelegate handler = e => got.Add(e.GetParameter<int>(1));
            bus.RegisterEvent(4001, handler);
            // The duplicate registration is deliberate: the single 7 asserted next shows a
            // repeated handler is called only once.
            bus.RegisterEvent(4001, handler);

            bus.PushEvent(GameEventID.E_Task_Finish, true, 0f, 10, 7);
            Assert.Equal(new[] { 7 }, got);

            bus.PushEvent(GameEventID.E_Task_SubTaskFinished, false, 0.5f, 10, 8);
            // After three steps the half-second delay has not yet passed, so only 7 has arrived.
            Headless.Step(3);
            Assert.Single(got);
            Headless.Step(20);
            Assert.Equal(new[] { 7, 8 }, got);

            // After unregistering, the push of 9 reaches nobody and the count stays at 2.
            bus.UnRegisterEvent(4001, handler, true);
            bus.PushEvent(GameEventID.E_Task_Finish, true, 0f, 10, 9);
            Assert.Equal(2, got.Count);
        }

        [Fact]
        public void ListenerNamesMeetPusherNames()
        {
            Headless.Reset();
            var bus = ClientEventManager.GetInstance();
            var got = new List<string>();
            // Each listener uses a different ID type: an event-type constant, another enum, an
            // enum cast to ushort and a raw number. All four must meet the matching `GameEventID`
            // pushes.
            bus.RegisterEvent(ClientEventType.COMPLETE_TASK, e => got.Add("complete" + e.GetParameter<int>(0)));
            bus.RegisterEvent(eClientEventType.E_SenceLoaded, e => got.Add("loaded"));
            bus.RegisterEvent((ushort)SelbeRix.EClientEventID.FinishPermit, e => got.Add("permit"));
            bus.RegisterEvent(4103, e => got.Add("enter"));

            bus.PushEvent(GameEventID.E_Task_Interrupt, true, 0f, 3);
            bus.PushEvent(GameEventID.E_Map_LoadFinished);
            bus.PushEvent(GameEventID.E_Permit_Finish, false);
            bus.PushEvent(GameEventID.E_Map_EnterGame);
            Headless.Step(1);
            // The permit event, pushed with false, is expected last, after the step, although
            // `E_Map_EnterGame` was pushed after it.
            Assert.Equal(new[] { "complete3", "loaded", "enter", "permit" }, got);
        }
    }
}
