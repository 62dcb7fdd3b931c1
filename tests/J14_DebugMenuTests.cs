/*
 * Drives a DebugMenu with pad presses and checks three things: which entry a selection reaches,
 * how the entries and title are laid out in the recorded sprite draws, and what happens with an
 * empty menu or a removed entry. Every test builds the menu through one helper, which writes the
 * menu's font and then starts the game.
 */
using System;
using System.Linq;
using Hound.Debug;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tests
{
    public class J14_DebugMenuTests
    {
        /// <summary>
        /// The font must be written to the content root before Start, because the menu loads it
        /// then; its line spacing of 20 shows up later as the 20-pixel gap between entries.
        /// </summary>
        private static DebugMenu Menu(TestGame game, params MenuEntry[] entries)
        {
            Xnb.Write(game.ContentRoot, "Debug/PresentFont", x => x.Font(typeof(SpriteFontReader), "abcdefghijklmnopqrstuvwxyz ?", 20, 1f, '?'));
            DebugMenu menu = new DebugMenu(game);
            menu.Entries.AddRange(entries);
            game.Components.Add(menu);
            game.Start();
            return menu;
        }

        [Fact]
        public void J14_DebugMenu()
        {
            using (TestGame game = new TestGame())
            {
                int[] selected = new int[3];
                MenuEntry[] entries = Enumerable.Range(0, 3).Select(i => new MenuEntry("entry " + i)).ToArray();
                // Copying i into n gives each handler its own index; capturing the loop variable
                // would make every handler see 3 and index past the array.
                for (int i = 0; i < 3; i++) { int n = i; entries[i].Selected += delegate { selected[n]++; }; }
                DebugMenu menu = Menu(game, entries);
                menu.Title = "debug";

                // The empty Press() calls release the pad between presses, so each repeated
                // DPadDown counts as a new press. The cursor goes down to entry 1, down to 2 and
                // up to 1, so A selects entry 1 and the counts are {0, 1, 0}.
                game.Press(Buttons.DPadDown);
                game.Press();
                game.Press(Buttons.DPadDown);
                game.Press();
                game.Press(Buttons.DPadUp);
                game.Press();
                game.Press(Buttons.A);
                Assert.Equal(new[] { 0, 1, 0 }, selected);

                // Entries stack by the font's line spacing, the selected one in its own colour, under a centred title.
                SpriteBatch.DrawCall[] last = menu.SpriteBatch.Drawn.Skip(menu.SpriteBatch.Drawn.Count - 4).ToArray();
                // The last four draws are the three entries followed by the title. The entries sit
                // 150, 170 and 190 down, one line spacing apart; entry 1 is selected and is drawn
                // yellow.
                Assert.Equal(new[] { 150f, 170f, 190f }, last.Take(3).Select(d => d.Position.Y));
                Assert.Equal(new Color(255, 255, 0), last[1].Color);
                Assert.Equal(Color.White, last[0].Color);
                Assert.Equal("debug", last[3].Text);
                // The origin is half the measured title size, so the title is drawn centred on x
                // 400.
                Assert.Equal(new Vector2(400, 80), last[3].Position);
                Assert.Equal(menu.Font.MeasureString("debug") / 2, last[3].Origin);
            }
        }

        [Fact]
        public void UpFromTheFirstEntryWrapsToTheLastStartSelectsAndRemovingItReturnsToTheTop()
        {
            using (TestGame game = new TestGame())
            {
                MenuEntry first = new MenuEntry("first"), last = new MenuEntry("last");
                bool firstSelected = false, lastSelected = false;
                first.Selected += delegate { firstSelected = true; };
                last.Selected += delegate { lastSelected = true; };
                DebugMenu menu = Menu(game, first, new MenuEntry("middle"), last);

                // The cursor starts on the first entry, so up wraps to the last one; Start then
                // selects it as A would.
                game.Press(Buttons.DPadUp);
                game.Press(Buttons.Start);
                Assert.True(lastSelected);

                // Removing the entry the cursor is on sends the cursor back to the first entry, so
                // A selects first.
                menu.Entries.Remove(last);
                game.Press(Buttons.A);
                Assert.True(firstSelected);
            }
        }

        /// <summary>A child that counts its updates and draws.</summary>
        private class Counted : Hound.Utility.HierarchicalDrawableComponent
        {
            public int Updates, Draws;
            public Counted(Game game) : base(game) { }
            public override void Update(GameTime gameTime) { Updates++; }
            public override void Draw(GameTime gameTime) { Draws++; }
        }

        [Fact]
        public void SelectingWithNoEntriesDoesNothingAndChildrenUpdateAndDrawOnce()
        {
            using (TestGame game = new TestGame())
            {
                DebugMenu menu = Menu(game);
                Counted child = new Counted(game);
                menu.Components.Add(child);
                game.Press();
                game.Press(Buttons.A);
                // With no entries, OnSelectEntry throws, while pressing A on the menu does
                // nothing.
                Assert.Throws<InvalidOperationException>(() => menu.OnSelectEntry(0));
                // Two pressed frames give two updates and two draws, so the menu runs each child
                // exactly once a frame.
                Assert.Equal(2, child.Updates);
                Assert.Equal(2, child.Draws);
            }
        }
    }
}
