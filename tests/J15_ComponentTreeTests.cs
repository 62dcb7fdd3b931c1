/*
 * Checks the order in which a HierarchicalDrawableComponent tree initialises, loads, updates and
 * draws its children. It also covers changing the tree while that walk is running, and what the
 * component needs from the game's services.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hound.Utility;
using Microsoft.Xna.Framework;
using Xunit;

namespace Tests
{
    public class J15_ComponentTreeTests
    {
        /// <summary>
        /// Writes every lifecycle call to a shared log under its name, then calls base so the call
        /// reaches its children. OnInit and OnUpdate let a test change the tree in the middle of a
        /// walk.
        /// </summary>
        private class Logged : HierarchicalDrawableComponent
        {
            private readonly List<string> log;
            private readonly string name;
            public Action OnInit, OnUpdate;
            public Logged(Game game, string name, List<string> log) : base(game) { this.name = name; this.log = log; }
            /// <summary>
            /// The entry is logged before base.Initialize runs, so a parent's init always comes
            /// before its children's.
            /// </summary>
            public override void Initialize() { log.Add(name + ".init"); if (OnInit != null) OnInit(); base.Initialize(); }
            protected override void LoadContent() { log.Add(name + ".load"); }
            public override void Update(GameTime gameTime) { log.Add(name + ".update"); if (OnUpdate != null) OnUpdate(); base.Update(gameTime); }
            public override void Draw(GameTime gameTime) { log.Add(name + ".draw"); base.Draw(gameTime); }
        }

        [Fact]
        public void J15_ComponentTree()
        {
            using (TestGame game = new TestGame())
            {
                List<string> log = new List<string>();
                Logged parent = new Logged(game, "p", log);
                // a updates after b but draws before it, which shows that update order and draw
                // order are sorted separately.
                Logged a = new Logged(game, "a", log) { UpdateOrder = 2, DrawOrder = 1 };
                Logged b = new Logged(game, "b", log) { UpdateOrder = 1, DrawOrder = 2 };
                parent.Components.Add(a);
                parent.Components.Add(b);
                game.Components.Add(parent);
                game.Start();
                // Children initialise before their parent loads; content loads once the device exists.
                Assert.Equal(new[] { "p.init", "a.init", "a.load", "b.init", "b.load", "p.load" }, log);

                log.Clear();
                game.Frame();
                // The parent runs first, then its children in ascending order: b (1) then a (2)
                // for updates, and a (1) then b (2) for draws.
                Assert.Equal(new[] { "p.update", "b.update", "a.update", "p.draw", "a.draw", "b.draw" }, log);

                a.UpdateOrder = 0;
                b.DrawOrder = 0;
                b.Visible = false;
                log.Clear();
                game.Frame();
                // a's UpdateOrder of 0 now puts it before b. Hiding b removes b.draw entirely, so
                // b's new DrawOrder has no effect on the log.
                Assert.Equal(new[] { "p.update", "a.update", "b.update", "p.draw", "a.draw" }, log);

                // A child added after initialisation is initialised at once.
                log.Clear();
                parent.Components.Add(new Logged(game, "c", log));
                Assert.Equal(new[] { "c.init", "c.load" }, log);

                // Disposing the parent also takes it out of the game's component collection.
                parent.Dispose();
                Assert.DoesNotContain(parent, game.Components);
            }
        }

        [Fact]
        public void ChildrenMayAddAndRemoveComponentsWhileTheyInitializeAndUpdate()
        {
            using (TestGame game = new TestGame())
            {
                List<string> log = new List<string>();
                Logged parent = new Logged(game, "p", log), adder = new Logged(game, "adder", log), leaver = new Logged(game, "leaver", log);
                // Adding a child while a sibling is initialising must still leave that child
                // initialised exactly once.
                adder.OnInit = () => parent.Components.Add(new Logged(game, "late", log));
                // A child that removes itself during its own update must not break the walk over
                // its siblings. After two frames, leaver has updated once and late has updated
                // twice.
                leaver.OnUpdate = () => parent.Components.Remove(leaver);
                parent.Components.Add(adder);
                parent.Components.Add(leaver);
                game.Components.Add(parent);
                game.Start();
                Assert.Equal(1, log.Count(l => l == "late.init"));

                game.Frame(2);
                Assert.Equal(1, log.Count(l => l == "leaver.update"));
                Assert.Equal(2, log.Count(l => l == "late.update"));
            }
        }

        [Fact]
        public void WithoutTheDeviceServiceInitializeThrows()
        {
            // A plain Game has no graphics device service, so both Initialize and the
            // GraphicsDevice property throw.
            Game game = new Game();
            Logged alone = new Logged(game, "x", new List<string>());
            Assert.Throws<System.InvalidOperationException>(() => alone.Initialize());
            Assert.Throws<System.InvalidOperationException>(() => alone.GraphicsDevice);
        }
    }
}
