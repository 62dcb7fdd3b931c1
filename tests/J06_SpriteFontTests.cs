/*
 * Checks SpriteFontEx text layout. Each test writes a font content file with Font, loads it
 * through the content manager, then either measures strings or draws them into a SpriteBatch. The
 * batch's Drawn list records every glyph's position, source rectangle, scale and depth.
 */
using System;
using System.Linq;
using System.Text;
using Hound.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Tests
{
    public class J06_SpriteFontTests
    {
        // Glyphs are 8 wide with 1 before and 1 after, cropped 2 down in their cell; 2 between characters.
        private static SpriteFontEx Font(TestGame game, char? defaultCharacter)
        {
            // The font reuses the character set from J05_LocalizedTextTests, so each glyph's
            // source is an 8-wide column chosen by the character's index in that string.
            Xnb.Write(game.ContentRoot, "fonts/f", x => x.Font(typeof(SpriteFontExTypeReader), J05_LocalizedTextTests.Characters, 12, 2, defaultCharacter));
            return game.Content.Load<SpriteFontEx>("fonts/f");
        }

        [Fact]
        public void J06_SpriteFont()
        {
            using (TestGame game = new TestGame().Start())
            {
                SpriteFontEx font = Font(game, '?');
                // Each glyph advances 1 + 8 + 1 = 10, plus 2 between characters, so "abc" is 3 ×
                // 10 + 2 × 2 = 34 wide, and two lines of 12 give 24.
                Assert.Equal(new Vector2(34, 24), font.MeasureString("ab\nabc"));
                Assert.Equal(new Vector2(34, 24), font.MeasureString(new StringBuilder("ab\nabc")));

                SpriteBatch batch = new SpriteBatch(game.GraphicsDevice);
                batch.Begin();
                batch.DrawString(font, "ab\nc", new Vector2(100, 50), Color.White);
                batch.End();
                // "b" starts at 100 + 10 + 2 = 112, plus its 1 before, which gives 113. The 2-down
                // crop puts every glyph at y 52, and "c" after the newline lands at 50 + 12 + 2 =
                // 64.
                Assert.Equal(new[] { new Vector2(101, 52), new Vector2(113, 52), new Vector2(101, 64) }, batch.Drawn.Select(d => d.Position));
                // The second glyph, "b", takes the 8-wide column at x 8.
                Assert.Equal(new Rectangle(8, 0, 8, 12), batch.Drawn[1].Source);
            }
        }

        [Fact]
        public void MissingCharactersUseTheDefaultOrThrow()
        {
            using (TestGame game = new TestGame().Start())
            {
                SpriteFontEx font = Font(game, '?');
                SpriteBatch batch = new SpriteBatch(game.GraphicsDevice);
                batch.Begin();
                batch.DrawString(font, "Z", Vector2.Zero, Color.White);
                // "Z" is not in the character set, so the drawn glyph is the default "?", found at
                // its index times 8.
                Assert.Equal(new Rectangle(J05_LocalizedTextTests.Characters.IndexOf('?') * 8, 0, 8, 12), batch.Drawn[0].Source);

                font.DefaultCharacter = null;
                // With no default character, a missing character makes MeasureString throw instead
                // of skipping it.
                Assert.Throws<ArgumentException>(() => font.MeasureString("Z"));
            }
        }

        [Fact]
        public void ScaleOriginAndFlipApplyToTheWholeString()
        {
            using (TestGame game = new TestGame().Start())
            {
                SpriteFontEx font = Font(game, null);
                SpriteBatch batch = new SpriteBatch(game.GraphicsDevice);
                batch.Begin();
                batch.DrawString(font, "ab", new Vector2(100, 50), Color.White, 0f, new Vector2(1, 2), 2f, SpriteEffects.None, 0.5f);
                batch.DrawString(font, "ab", Vector2.Zero, Color.White, 0f, Vector2.Zero, Vector2.One, SpriteEffects.FlipHorizontally, 0f);
                batch.End();
                // The glyph offset (1, 2) minus the origin (1, 2) is zero, so "a" sits exactly at
                // the position. "b", at offset (13, 2), becomes (12, 0) × 2 = (24, 0).
                Assert.Equal(new Vector2(100, 50), batch.Drawn[0].Position);
                Assert.Equal(new Vector2(124, 50), batch.Drawn[1].Position);
                Assert.Equal(new Vector2(2, 2), batch.Drawn[1].Scale);
                Assert.Equal(0.5f, batch.Drawn[1].Depth);
                // Flipped, "a" takes the place that "b" had.
                Assert.Equal(new Vector2(13, 2), batch.Drawn[2].Position);
                // The flip mirrors glyphs within the string's width of 22: "a" goes to 22 − 1 − 8
                // = 13 and "b" to 22 − 13 − 8 = 1.
                Assert.Equal(new Vector2(1, 2), batch.Drawn[3].Position);
            }
        }
    }
}
