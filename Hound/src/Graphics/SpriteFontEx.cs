using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Hound.Graphics
{
    /// <summary>
    /// A bitmap font read by <seealso cref="SpriteFontExTypeReader"/>. Glyph i is region i of the
    /// texture, placed at cropping i inside its cell; kerning i is the space before the glyph (X),
    /// its width (Y) and the space after it (Z).
    /// </summary>
    public class SpriteFontEx
    {
        /// <summary>
        /// A string or a StringBuilder, read the same way.
        /// </summary>
        public struct StringProxy
        {
            private string text;
            private StringBuilder builder;

            public StringProxy(string text)
            {
                this.text = text;
                this.builder = null;
            }

            public StringProxy(StringBuilder builder)
            {
                this.text = null;
                this.builder = builder;
            }

            public int Length
            {
                get { return text != null ? text.Length : builder.Length; }
            }

            public char this[int index]
            {
                get { return text != null ? text[index] : builder[index]; }
            }
        }

        private Texture2D texture;
        private List<Rectangle> regions;
        private List<Rectangle> croppings;
        private List<Vector3> kerning;
        private Dictionary<char, int> characterIndex = new Dictionary<char, int>();

        /// <summary>1行の高さ</summary>
        public int LineSpacing { get; set; }
        /// <summary>文字間隔</summary>
        public float Spacing { get; set; }
        /// <summary>フォントにない文字の代わりに使う文字</summary>
        public char? DefaultCharacter { get; set; }

        public SpriteFontEx(Texture2D texture, List<Rectangle> regions, List<Rectangle> croppings, List<char> characters,
            int lineSpacing, float spacing, List<Vector3> kerning, char? defaultCharacter)
        {
            this.texture = texture;
            this.regions = regions;
            this.croppings = croppings;
            this.kerning = kerning;
            for (int i = 0; i < characters.Count; i++)
            {
                characterIndex[characters[i]] = i;
            }
            LineSpacing = lineSpacing;
            Spacing = spacing;
            DefaultCharacter = defaultCharacter;
        }

        public Vector2 MeasureString(string text)
        {
            if (text == null) throw new ArgumentNullException("text");
            StringProxy proxy = new StringProxy(text);
            return InternalMeasure(ref proxy);
        }

        public Vector2 MeasureString(StringBuilder text)
        {
            if (text == null) throw new ArgumentNullException("text");
            StringProxy proxy = new StringProxy(text);
            return InternalMeasure(ref proxy);
        }

        /// <summary>
        /// The width of the widest line and the height of all lines.
        /// </summary>
        private Vector2 InternalMeasure(ref StringProxy text)
        {
            Vector2 size = new Vector2(0, LineSpacing);
            ForEachGlyph(ref text, delegate(int glyph, Vector2 cell, float right)
            {
                size.X = Math.Max(size.X, right);
                size.Y = cell.Y + LineSpacing;
            });
            return size;
        }

        /// <summary>
        /// Walks the text, giving each glyph's index, the top left of its cell and the end of its
        /// line so far. '\n' starts a new line LineSpacing lower. An unescaped &lt;...&gt; is markup
        /// that takes no width, and a backslash makes the next character literal; neither is drawn.
        /// </summary>
        private void ForEachGlyph(ref StringProxy text, Action<int, Vector2, float> glyphAction)
        {
            Vector2 offset = Vector2.Zero;
            bool firstOnLine = true;
            bool escape = false;
            bool inTag = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (inTag)
                {
                    inTag = c != '>';
                    continue;
                }
                if (!escape && (c == '\\' || c == '<'))
                {
                    escape = c == '\\';
                    inTag = c == '<';
                    continue;
                }
                escape = false;
                if (c == '\r')
                {
                    continue;
                }
                if (c == '\n')
                {
                    offset.X = 0;
                    offset.Y += LineSpacing;
                    firstOnLine = true;
                    continue;
                }
                int glyph = GetIndex(c);
                if (!firstOnLine)
                {
                    offset.X += Spacing;
                }
                firstOnLine = false;
                Vector3 k = kerning[glyph];
                offset.X += k.X;
                Vector2 cell = offset;
                offset.X += k.Y + k.Z;
                glyphAction(glyph, cell, offset.X);
            }
        }

        private int GetIndex(char c)
        {
            int index;
            if (characterIndex.TryGetValue(c, out index))
            {
                return index;
            }
            if (DefaultCharacter.HasValue && characterIndex.TryGetValue(DefaultCharacter.Value, out index))
            {
                return index;
            }
            throw new ArgumentException("文字 '" + c + "' はフォントにありません。");
        }

        /// <summary>
        /// Draws each glyph through SpriteBatch.Draw; position, rotation, origin, scale, flip and
        /// depth apply to the string as a whole.
        /// </summary>
        public void InternalDraw(ref StringProxy text, SpriteBatch spriteBatch, Vector2 position, Color color,
            float rotation, Vector2 origin, ref Vector2 scale, SpriteEffects effects, float depth)
        {
            Vector2 size = InternalMeasure(ref text);
            Matrix transform = Matrix.CreateTranslation(-origin.X, -origin.Y, 0)
                * Matrix.CreateScale(scale.X, scale.Y, 1)
                * Matrix.CreateRotationZ(rotation)
                * Matrix.CreateTranslation(position.X, position.Y, 0);
            Vector2 drawScale = scale;
            ForEachGlyph(ref text, delegate(int glyph, Vector2 cell, float right)
            {
                Rectangle region = regions[glyph];
                Vector2 place = cell + new Vector2(croppings[glyph].X, croppings[glyph].Y);
                // A flip mirrors each glyph's place across the whole string.
                if ((effects & SpriteEffects.FlipHorizontally) != 0)
                {
                    place.X = size.X - place.X - region.Width;
                }
                if ((effects & SpriteEffects.FlipVertically) != 0)
                {
                    place.Y = size.Y - place.Y - region.Height;
                }
                spriteBatch.Draw(texture, Vector2.Transform(place, transform), region, color, rotation, Vector2.Zero, drawScale, effects, depth);
            });
        }
    }
}
