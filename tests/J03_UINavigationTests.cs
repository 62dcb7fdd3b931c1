/*
 * Checks pad navigation, button pushes and screen changes under a UIManager, using a three-button
 * menu loaded from a written UI file. Menu places buttons at x 100 and y 50, 100 and 150, linked
 * by Down and Left, plus a cursor offset 10 to the left. The skin and scene named frames time the
 * push and the change. The tests add a UISceneAdapter to the manager, drive it with game.Press and
 * game.Frame, and read the focus, the button state and which screens are enabled. Opener lets a
 * screen add another screen to the manager from its own update.
 */
using System.Threading;
using Hound.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tests
{
    public class J03_UINavigationTests
    {
        /// <summary>
        /// Fields are the Navigation type, a flag, A as the press key, the scene to go to, skin
        /// "btn" and no part. A null down leaves that link unset.
        /// </summary>
        private static UiNode Button(string name, float y, string down, string next)
        {
            return new UiNode
            {
                Name = name, Type = NodeType.Button, Position = new Vector2(100, y), Down = down,
                Fields = x => x.Enum(ButtonNodeType.Navigation).Bool(false).Enum(PadPressType.A).Str(next).Str("btn").Null(),
            };
        }

        /// <summary>
        /// A menu of three buttons, the second disabled, and a cursor; pushing a button plays 100 to 150 ms of
        /// its skin, and the menu's TransTo plays 300 to 350 ms of the scene.
        /// </summary>
        public static UIData Menu(TestGame game)
        {
            UiFile file = new UiFile();
            file.Skins.Add(new UiNode { Name = "btn", Frames = new[]
            {
                new object[] { "Focus", 50, NamedFrameType.Stop, null },
                new object[] { "Push", 100, NamedFrameType.Play, null },
                new object[] { "PushEnd", 150, NamedFrameType.Stop, null },
            } });
            // second links down to third and leads nowhere. third has no Down link and leads to
            // the scene "next".
            UiNode second = Button("second", 100, "third", null), third = Button("third", 150, null, "next");
            third.Left = "first";
            // Disabled, so navigation passes over it.
            second.Enable = false;
            file.Scenes.Add(new UiNode
            {
                Name = "menu", DefaultFocus = "first",
                Frames = new[]
                {
                    new object[] { "Normal", 0, NamedFrameType.Stop, null },
                    new object[] { "TransTo", 300, NamedFrameType.Play, null },
                    new object[] { "TransToEnd", 350, NamedFrameType.Stop, null },
                },
                Children = new[]
                {
                    Button("first", 50, "second", "next"), second, third,
                    new UiNode { Name = "cursor", Type = NodeType.Cursor, Fields = x => x.Vec2(-10, 0).Str("btn") },
                },
            });
            // An empty scene that serves as the target the buttons name as their next scene.
            file.Scenes.Add(new UiNode { Name = "next" });
            file.Write(game.ContentRoot, "ui/menu");
            return game.Content.Load<UIData>("ui/menu");
        }

        /// <summary>A screen that opens another on its first update.</summary>
        private class Opener : UISceneAdapter
        {
            /// <summary>
            /// Set by the test. On the next update it is added to the manager and cleared, so each
            /// assignment opens one screen.
            /// </summary>
            public UISceneAdapter Next;
            public Opener(NodeData data) : base(data) { }
            public override void Update(GameTime gametime)
            {
                base.Update(gametime);
                // base.Update runs first, so the opener finishes its own update before the new
                // screen is queued.
                if (Next != null) { UIManager.AddTask(Next); Next = null; }
            }
        }

        [Fact]
        public void J03_UINavigationAndButtons()
        {
            using (TestGame game = new TestGame())
            {
                UIManager manager = new UIManager(game);
                game.Components.Add(manager);
                game.Start();
                UIData data = Menu(game);
                UISceneAdapter menu = new UISceneAdapter(data.Scenes["menu"]);
                UISceneAdapter next = new UISceneAdapter(data.Scenes["next"]);
                // Makes next the link scene. After the push below, menu hands over to it.
                UISceneAdapter.SetLinkScene(next);

                manager.AddTask(menu);
                // Focus is set to DefaultFocus as soon as the screen is added, before any frame
                // runs.
                Assert.Same(menu.Adapters["first"], menu.Focus);
                game.Press();
                // The cursor eases half the way to the focused node each frame.
                UINodeAdapter cursor = menu.Adapters["cursor"];
                Vector2 before = cursor.Position;
                game.Frame();
                // The target is first's position (100, 50) plus the cursor offset (-10, 0), which
                // is (90, 50). Starting from (0, 0), one frame would reach (45, 25).
                Assert.Equal(before + (new Vector2(90, 50) - before) / 2, cursor.Position);

                // Down skips the disabled second button; left follows NaviLeft, right (unlinked here) stays.
                game.Press(Buttons.DPadDown);
                // first links down to second, which is disabled, so focus follows second's own
                // Down link to third.
                Assert.Same(menu.Adapters["third"], menu.Focus);
                game.Press(Buttons.DPadRight);
                // third has no Right link, so focus does not move.
                Assert.Same(menu.Adapters["third"], menu.Focus);
                game.Press(Buttons.DPadLeft);
                Assert.Same(menu.Adapters["first"], menu.Focus);

                game.Press();
                // A pushes the focused button. It enters Push and plays its skin from the Push
                // frame at 100 ms towards PushEnd at 150 ms.
                game.Press(Buttons.A);
                UIButtonNodeAdapter first = (UIButtonNodeAdapter)menu.Adapters["first"];
                Assert.Equal(UIStateType.Push, first.State);
                Assert.Equal("Push", first.ActiveNamedFrame.Name);

                game.Frame(4);
                // After four frames the menu has started changing scene but next is not enabled
                // yet. After six more frames menu is off and next is on and initialized.
                Assert.True(menu.isChangeScene);
                Assert.False(next.IsEnable);
                game.Frame(6);
                Assert.False(menu.IsEnable);
                Assert.True(next.IsEnable);
                Assert.True(next.IsInit);
            }
        }

        [Fact]
        public void DisabledButtonsTakeNoPushDisabledCyclesEndAndNewScreensMayOpenOthers()
        {
            using (TestGame game = new TestGame())
            {
                UIManager manager = new UIManager(game);
                game.Components.Add(manager);
                game.Start();
                UIData data = Menu(game);
                UISceneAdapter menu = new UISceneAdapter(data.Scenes["menu"]);
                manager.AddTask(menu);
                game.Press();

                // A focused button disabled under the pad passes focus on and takes no push.
                UIButtonNodeAdapter first = (UIButtonNodeAdapter)menu.Adapters["first"];
                int pushes = 0;
                // Counts pushes to show that a disabled button ignores A.
                first.PushEvent += (object sender, ref UIPushEventArg arg) => pushes++;
                // Disabling the focused button moves focus down, past the disabled second, to
                // third.
                first.Enable = false;
                game.Press(Buttons.A);
                Assert.Equal(0, pushes);
                Assert.Same(menu.Adapters["third"], menu.Focus);

                // Down links that loop through disabled nodes only leave the focus where it was.
                menu.Adapters["third"].NodeData.NaviDown = "second";
                menu.Adapters["third"].Enable = false;
                // Runs on a background thread joined with a five-second limit, so an endless
                // search fails the test instead of hanging it. IsBackground keeps a stuck thread
                // from holding the process open.
                Thread change = new Thread(() => menu.ChangeFocus("second", UINaviType.Down)) { IsBackground = true };
                change.Start();
                Assert.True(change.Join(5000));
                Assert.Same(menu.Adapters["third"], menu.Focus);

                // A screen opened into a slot before its opener's first updates as a new screen, and may open another then.
                Opener a = new Opener(data.Scenes["next"]), b = new Opener(data.Scenes["next"]);
                UISceneAdapter c = new UISceneAdapter(data.Scenes["next"]);
                manager.AddTask(a);
                game.Frame();
                menu.IsEnable = false;
                // a opens b on its next update, and b opens c on its own first update, so c is
                // added while b is itself new. Two frames are enough for both to be initialized.
                a.Next = b;
                b.Next = c;
                game.Frame(2);
                Assert.True(b.IsInit);
                Assert.True(c.IsInit);
            }
        }
    }
}
