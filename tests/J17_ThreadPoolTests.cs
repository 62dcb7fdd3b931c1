/*
 * Checks the Hound ThreadPool: jobs run inline on the game thread when there are no workers, or on
 * worker threads that Start can wait for. It also covers how Stop behaves when a job outlasts it,
 * and that only one pool can be registered per game.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework;
using Xunit;
using ThreadPool = Hound.Utility.ThreadPool;

namespace Tests
{
    public class J17_ThreadPoolTests
    {
        [Fact]
        public void J17_ThreadPool()
        {
            using (TestGame game = new TestGame())
            {
                int main = Thread.CurrentThread.ManagedThreadId;
                List<int> inline = new List<int>();
                ThreadPool pool = new ThreadPool(game);
                game.Components.Add(pool);
                game.Start();
                // With no workers set yet, queued jobs run on the game thread during the frame, in
                // the order they were queued.
                pool.AddQueue(t => inline.Add(1));
                pool.AddQueue(t => inline.Add(2));
                game.Frame();
                Assert.Equal(new[] { 1, 2 }, inline);

                // With workers, Start with wait returns once its group is done, off the game thread.
                pool.MaxThreads = 2;
                int done = 0, onMain = 0;
                for (int i = 0; i < 3; i++)
                {
                    // The jobs may run at the same time on different workers, so both counters use
                    // Interlocked. onMain counts any job that ran on the test thread.
                    pool.AddQueue(t => { Thread.Sleep(20); if (Thread.CurrentThread.ManagedThreadId == main) Interlocked.Increment(ref onMain); Interlocked.Increment(ref done); });
                }
                pool.Start(new GameTime(), true);
                // Volatile.Read is used to see the count that the workers wrote.
                Assert.Equal(3, Volatile.Read(ref done));
                Assert.Equal(0, onMain);
            }
        }

        [Fact]
        public void AJobOutlastingStopFinishesOnItsWorker()
        {
            using (TestGame game = new TestGame())
            {
                ThreadPool pool = new ThreadPool(game, 1);
                ManualResetEventSlim started = new ManualResetEventSlim(), done = new ManualResetEventSlim();
                // The job sleeps for 1.2 s, which is longer than Stop is willing to wait.
                pool.AddQueue(t => { started.Set(); Thread.Sleep(1200); done.Set(); });
                pool.Start(new GameTime(), false);
                Assert.True(started.Wait(5000));
                // Stop gives up waiting after a second; the worker then ends on its own.
                pool.Stop();
                Assert.True(done.Wait(5000));
                Thread.Sleep(200);
                pool.Dispose();
            }
        }

        [Fact]
        public void PoolLimits()
        {
            using (TestGame game = new TestGame())
            {
                new ThreadPool(game);
                // The first pool registers itself as a game service, so constructing a second pool
                // for the same game throws.
                Assert.Throws<ArgumentException>(() => new ThreadPool(game));
                ThreadPool pool = (ThreadPool)game.Services.GetService(typeof(ThreadPool));
                // Five threads is outside the range MaxThreads accepts.
                Assert.Throws<ArgumentOutOfRangeException>(() => pool.MaxThreads = 5);
                pool.Dispose();
            }
        }
    }
}
