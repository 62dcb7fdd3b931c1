/*
 * Drives a SceneManager frame by frame through TestGame and checks the order of scene lifecycle
 * calls by reading a shared log. LogScene adds "name.init", "name.update", "name.draw" and
 * "name.dispose" to one list under a lock, because Initialize runs on a loading thread while the
 * test thread reads the list. Frame clears the log, runs one game frame and returns a copy of what
 * was written. FrameUntilLoaded keeps stepping frames until the manager stops loading. The tests
 * cover the loading screen, child order and enabling, background changes, removing children, and
 * the calls that throw InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Hound.Scene;
using Microsoft.Xna.Framework;
using Xunit;

namespace Tests
{
    public class J01_SceneFlowTests
    {
        /// <summary>A scene that logs what runs on it; Initialize waits for Gate.</summary>
        private class LogScene : Scene
        {
            /// <summary>
            /// Every scene in a test shares this list and locks it on each access, because
            /// Initialize runs on a loading thread while the test thread clears and copies it.
            /// </summary>
            public readonly List<string> Log;
            public readonly string Name;
            /// <summary>
            /// Starts set, so Initialize goes straight on unless a test swaps in an unset event.
            /// Wait(5000) gives up after five seconds, so a gate that is never set delays the load
            /// but does not hang it.
            /// </summary>
            public ManualResetEventSlim Gate = new ManualResetEventSlim(true);
            /// <summary>
            /// Hooks that let a test act from inside the scene. OnInit runs in Initialize before
            /// the init entry is logged, and OnUpdate runs on the next update.
            /// </summary>
            public Action OnUpdate, OnInit;
            /// <summary>
            /// Records which thread ran Initialize, so a test can check that loading happened off
            /// the test thread.
            /// </summary>
            public int InitThread;

            public LogScene(SceneManager manager, string name, List<string> log) : base(manager) { Name = name; Log = log; }

            protected override void Initialize()
            {
                Gate.Wait(5000);
                InitThread = Thread.CurrentThread.ManagedThreadId;
                if (OnInit != null) OnInit();
                lock (Log) Log.Add(Name + ".init");
            }

            protected override void Dispose() { lock (Log) Log.Add(Name + ".dispose"); }

            protected override void Update(GameTime gametime)
            {
                lock (Log) Log.Add(Name + ".update");
                // OnUpdate is cleared before it is called, so it fires once. An action that sets a
                // new OnUpdate keeps it for a later update.
                if (OnUpdate != null) { Action a = OnUpdate; OnUpdate = null; a(); }
            }

            protected override void Draw(GameTime gametime) { lock (Log) Log.Add(Name + ".draw"); }
        }

        private static void FrameUntilLoaded(TestGame game, SceneManager manager)
        {
            // The i == 0 test makes at least one frame run even if nothing is loading. After that
            // the loop stops when loading ends or after 500 frames, sleeping 2 ms each time to
            // give the loading thread time.
            for (int i = 0; i == 0 || (i < 500 && manager.IsLoadingScene); i++) { Thread.Sleep(2); game.Frame(); }
            Assert.False(manager.IsLoadingScene);
        }

        private static List<string> Frame(TestGame game, List<string> log)
        {
            // Cleared under the lock because the loading thread may still be adding entries.
            lock (log) log.Clear();
            game.Frame();
            // Returns a copy so that later frames do not change the list a test asserts on.
            lock (log) return new List<string>(log);
        }

        [Fact]
        public void J01_SceneFlow()
        {
            using (TestGame game = new TestGame())
            {
                List<string> log = new List<string>();
                SceneManager manager = new SceneManager(game);
                game.Components.Add(manager);
                game.Start();
                manager.LoadingScreen = new LogScene(manager, "loading", log);

                // Children added with priorities 2 then 1 in Initialize load with it and run in Priority order.
                LogScene a = new LogScene(manager, "a", log) { Gate = new ManualResetEventSlim(false) };
                // c1 has Priority 2 and c2 has Priority 1. The frame checked below runs c2 before
                // c1, so the lower value goes first, and both run after their parent a.
                LogScene c1 = new LogScene(manager, "c1", log) { Priority = 2 }, c2 = new LogScene(manager, "c2", log) { Priority = 1 };
                // The children are added from a's Initialize, on the loading thread, while the
                // load is still in progress.
                a.OnInit = () => { a.AddChildScene(c1); a.AddChildScene(c2); };
                manager.ChangeScene(a);
                // While a's gate is closed its Initialize is blocked, so only the loading screen
                // updates and draws.
                Assert.Equal(new[] { "loading.update", "loading.draw" }, Frame(game, log));
                Assert.True(manager.IsLoadingScene);
                a.Gate.Set();
                FrameUntilLoaded(game, manager);
                Assert.Same(a, manager.ActiveScene);
                // a was initialized on a thread other than the test thread.
                Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, a.InitThread);
                Assert.Equal(new[] { "a.update", "c2.update", "c1.update", "a.draw", "c2.draw", "c1.draw" }, Frame(game, log));

                // Disabling a child drops it from both update and draw, while a and c1 keep their
                // order.
                c2.IsEnable = false;
                Assert.Equal(new[] { "a.update", "c1.update", "a.draw", "c1.draw" }, Frame(game, log));

                // A background change keeps the loading screen hidden, exits the old scene and disposes it with its children.
                LogScene b = new LogScene(manager, "b", log) { Gate = new ManualResetEventSlim(false) };
                manager.ChangeScene(b, true);
                Assert.DoesNotContain("loading.update", Frame(game, log));
                // Any state from Exiting onward passes, which relies on SceneState declaring its
                // later states after Exiting.
                Assert.True(a.State >= SceneState.Exiting);
                b.Gate.Set();
                FrameUntilLoaded(game, manager);
                Assert.Same(b, manager.ActiveScene);
                Assert.True(a.IsExit);
                // The enabled child c1 is exited together with its parent.
                Assert.True(c1.IsExit);
                Assert.Contains("b.update", Frame(game, log));
            }
        }

        [Fact]
        public void RemovedChildExitsAndChangingTwiceThrows()
        {
            using (TestGame game = new TestGame())
            {
                List<string> log = new List<string>();
                SceneManager manager = new SceneManager(game);
                game.Components.Add(manager);
                game.Start();
                LogScene a = new LogScene(manager, "a", log), child = new LogScene(manager, "child", log);
                // Adding a child to a scene that the manager has not yet been asked to load
                // throws.
                Assert.Throws<InvalidOperationException>(() => a.AddChildScene(child));
                manager.ChangeScene(a);
                // While a is still loading, a second ChangeScene throws instead of replacing it.
                Assert.Throws<InvalidOperationException>(() => manager.ChangeScene(new LogScene(manager, "x", log)));
                FrameUntilLoaded(game, manager);

                // The child is added from a's update, so it takes effect during the next frames,
                // and the frames that follow let its load finish.
                a.OnUpdate = () => a.AddChildScene(child);
                game.Frame(2);
                FrameUntilLoaded(game, manager);
                // Removing the child marks it Exiting at once. It reaches IsExit and leaves
                // SubScenes only after further frames.
                a.RemoveChildScene(child);
                Assert.Equal(SceneState.Exiting, child.State);
                game.Frame(2);
                FrameUntilLoaded(game, manager);
                Assert.True(child.IsExit);
                Assert.Empty(a.SubScenes);
                // Removing a child that is no longer in SubScenes throws.
                Assert.Throws<InvalidOperationException>(() => a.RemoveChildScene(child));
            }
        }

        [Fact]
        public void AChildMayAddASiblingThatStartsDisabled()
        {
            using (TestGame game = new TestGame())
            {
                List<string> log = new List<string>();
                SceneManager manager = new SceneManager(game);
                game.Components.Add(manager);
                game.Start();
                LogScene a = new LogScene(manager, "a", log), first = new LogScene(manager, "first", log), second = new LogScene(manager, "second", log);
                a.OnInit = () => a.AddChildScene(first);
                // first adds a sibling from its own update, which runs inside a's child loop. The
                // two false arguments make second start disabled, as asserted below.
                first.OnUpdate = () => a.AddChildScene(second, false, false);
                manager.ChangeScene(a);
                FrameUntilLoaded(game, manager);
                game.Frame();
                FrameUntilLoaded(game, manager);
                // second is appended after first in SubScenes.
                Assert.Equal(new[] { first, second }, a.SubScenes);
                Assert.False(second.IsEnable);
                Assert.DoesNotContain("second.update", Frame(game, log));
            }
        }
    }
}
