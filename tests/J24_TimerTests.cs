/*
 * Checks Timer's counting: each tick adds the frame's elapsed time, Tick reports when the period
 * ends, and time past the end is kept apart. A timer that is not started, or has been cleared,
 * does not count.
 */
using System;
using Abi_2_Library.Utility;
using Microsoft.Xna.Framework;
using Xunit;

namespace Tests
{
    public class J24_TimerTests
    {
        private static GameTime Step(double milliseconds)
        {
            TimeSpan step = TimeSpan.FromMilliseconds(milliseconds);
            // All four spans are set to the step, so whichever elapsed time Timer reads is the
            // same.
            return new GameTime(step, step, step, step);
        }

        [Fact]
        public void J24_Timer()
        {
            Timer timer = new Timer(100f);
            timer.Start();
            Assert.False(timer.Tick(Step(60)));
            Assert.True(timer.Tick(Step(56)));
            Assert.Equal(100f, timer.NowTime);
            // Worked: 60 + 56 = 116 ms against a 100 ms period, so NowTime stops at 100 and the
            // extra 16 goes to OverEndTime.
            Assert.Equal(16f, timer.OverEndTime, 3);
            Assert.True(timer.CheckTicked());

            timer.ResetOver();
            // ResetOver carries the 16 ms overshoot into the next period.
            Assert.Equal(16f, timer.NowTime, 3);
            Assert.Equal(0f, timer.OverEndTime);
        }

        [Fact]
        public void StoppedTimerDoesNotCountAndClearStopsIt()
        {
            Timer timer = new Timer(100f);
            Assert.False(timer.Tick(Step(500)));
            Assert.Equal(0f, timer.NowTime);

            timer.Start();
            timer.Clear();
            Assert.False(timer.CheckEnable());
            Assert.Equal(0f, timer.EndTime);

            // Reset keeps the timer running; with EndTime 0 the first tick ends the period.
            timer.Start();
            timer.Reset();
            Assert.True(timer.Tick(Step(1)));
        }
    }
}
