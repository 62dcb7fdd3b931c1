/*
 * Checks that a pad trigger reports buttons and left-stick directions only on the frame they first
 * appear, and that a pad for an unconnected player reports nothing at all. Each test sets pad
 * state through the GamePad test double, advances frames on a TestGame, and reads what the
 * PadTrigger component collected.
 */
using Hound.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tests
{
    public class J13_PadInputTests
    {
        [Fact]
        public void J13_PadInput()
        {
            using (TestGame game = new TestGame())
            {
                PadTrigger pad = new PadTrigger(game, PlayerIndex.One);
                game.Components.Add(pad);
                game.Start();
                game.Press(Buttons.A);
                Assert.True(pad.IsPress(Buttons.A));
                Assert.True(pad.IsChange);
                // On the following frame A is no longer new, so IsPress and IsChange both go back
                // to false.
                game.Frame();
                Assert.False(pad.IsPress(Buttons.A));
                Assert.False(pad.IsChange);

                GamePad.SetState(PlayerIndex.One, new GamePadState(new Vector2(0, 0.3f), Vector2.Zero, 0, 0));
                game.Frame();
                // A stick value of 0.3 upward is already enough to count as up.
                Assert.True(pad.IsLeftStickUp());
                Assert.False(pad.IsLeftStickDown());
                GamePad.SetState(PlayerIndex.One, new GamePadState(new Vector2(-0.5f, 0.8f), Vector2.Zero, 0, 0));
                game.Frame();
                // Up was already held on the frame before, so it is not reported again, while left
                // is new and is reported.
                Assert.False(pad.IsLeftStickUp());
                Assert.True(pad.IsLeftStickLeft());
            }
        }

        [Fact]
        public void ADisconnectedPadNeverPresses()
        {
            using (TestGame game = new TestGame())
            {
                PadTrigger pad = new PadTrigger(game, PlayerIndex.Two);
                game.Components.Add(pad);
                game.Start();
                // The asserts expect no press of B and no stick direction from player two, even
                // after a frame that read B held and the stick fully right.
                GamePad.SetState(PlayerIndex.Two, new GamePadState(new Vector2(1, 0), Vector2.Zero, 0, 0, Buttons.B));
                game.Frame();
                GamePad.SetState(PlayerIndex.Two, new GamePadState());
                Assert.False(pad.IsPress(Buttons.B));
                Assert.False(pad.IsLeftStickRight());
            }
        }
    }
}
