/*
 * Checks a StateComponent keyed by int: immediate and timed state changes, running the current
 * state's function on each update, and the errors raised for bad registrations and calls.
 */
using System;
using System.Collections.Generic;
using Hound.Utility;
using Microsoft.Xna.Framework;
using Xunit;

namespace Tests
{
    public class J16_StateMachineTests
    {
        [Fact]
        public void J16_StateMachine()
        {
            using (TestGame game = new TestGame())
            {
                List<int> ran = new List<int>();
                StateComponent<int> states = new StateComponent<int>(game) { CompareFunc = (x, y) => x.CompareTo(y) };
                states.AddStateFunction(1, t => ran.Add(1));
                states.AddStateFunction(2, t => ran.Add(2));
                game.Components.Add(states);
                game.Start();

                // A zero-delay change is applied at once, so State already reads 1 before any
                // frame has run.
                states.ChangeState(1, 0);
                Assert.Equal(1, states.State);
                game.Frame();
                Assert.Equal(new[] { 1 }, ran);

                // 100 ms at 16 ms a frame: 100, 84, ... 4, -12, then the switch on the eighth update.
                states.ChangeState(2, 100);
                ran.Clear();
                // During the wait, each of the seven frames still runs state 1's function.
                game.Frame(7);
                Assert.Equal(1, states.State);
                game.Frame();
                Assert.Equal(2, states.State);
                // On the eighth update the switch happens and state 2's function runs in that same
                // update.
                Assert.Equal(new[] { 1, 1, 1, 1, 1, 1, 1, 2 }, ran);

                // A timed change to the running state ends at once, so the next change goes through.
                states.ChangeState(2, 50);
                game.Frame();
                states.ChangeState(1, 0);
                Assert.Equal(1, states.State);
            }
        }

        [Fact]
        public void StateErrors()
        {
            using (TestGame game = new TestGame())
            {
                StateComponent<int> states = new StateComponent<int>(game);
                // Updating before any state function is registered throws.
                Assert.Throws<InvalidOperationException>(() => states.Update(new GameTime()));
                Assert.Throws<InvalidOperationException>(() => states.ChangeState(1, -1));
                // A null function, a key registered twice, and removing a key that was never added
                // all throw.
                Assert.Throws<ArgumentNullException>(() => states.AddStateFunction(1, null));
                states.AddStateFunction(1, t => { });
                Assert.Throws<InvalidOperationException>(() => states.AddStateFunction(1, t => { }));
                Assert.Throws<InvalidOperationException>(() => states.RemoveStateFunction(2));

                // A change requested while a timed one is pending is ignored.
                states.CompareFunc = (x, y) => x.CompareTo(y);
                states.ChangeState(3, 50);
                states.ChangeState(4, 0);
                // The immediate change to 4 is ignored behind the pending change to 3, so State
                // stays at its default of 0.
                Assert.Equal(0, states.State);
            }
        }
    }
}
