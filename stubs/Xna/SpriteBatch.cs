// Part of the XNA 3.1 stand-in (see README.md). A plain stand-in for the renderer's sprite batch: it draws
// nothing and keeps a record of each Draw call, for the host to read back. SpriteFont measures from its glyphs.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public class SpriteBatch : GraphicsResource
    {
        /// <summary>One Draw call: what was drawn where.</summary>
        public struct DrawCall
        {
            public Texture2D Texture;
            public string Text;
            public Vector2 Position;
            public Rectangle? Destination;
            public Rectangle? Source;
            public Color Color;
            public float Rotation;
            public Vector2 Origin;
            public Vector2 Scale;
            public SpriteEffects Effects;
            public float Depth;
        }

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            if (graphicsDevice == null) throw new ArgumentNullException("graphicsDevice");
            GraphicsDevice = graphicsDevice;
        }

        /// <summary>Every Draw call since the batch was made.</summary>
        public List<DrawCall> Drawn { get; } = new List<DrawCall>();
        private bool IsBegun;

        public void Begin() { Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None); }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
            if (IsBegun) throw new InvalidOperationException("Begin cannot be called again until End has been called.");
            IsBegun = true;
        }

        public void End()
        {
            if (!IsBegun) throw new InvalidOperationException("Begin must be called before End.");
            IsBegun = false;
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color,
            float rotation, Vector2 origin, SpriteEffects effects, float layerDepth)
        {
            // A null texture is recorded like any other, whereas XNA's Draw throws
            // ArgumentNullException for it.
            Add(new DrawCall { Texture = texture, Destination = destinationRectangle, Source = sourceRectangle, Color = color,
                Rotation = rotation, Origin = origin, Effects = effects, Depth = layerDepth });
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation,
            Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth)
        {
            Add(new DrawCall { Texture = texture, Position = position, Source = sourceRectangle, Color = color,
                Rotation = rotation, Origin = origin, Scale = scale, Effects = effects, Depth = layerDepth });
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation,
            Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            // The font is dropped and the text goes unchecked: a null font or text, or a character
            // the font lacks, is recorded here, whereas XNA's DrawString throws for each of these.
            Add(new DrawCall { Text = text, Position = position, Color = color, Rotation = rotation, Origin = origin,
                Scale = new Vector2(scale, scale), Effects = effects, Depth = layerDepth });
        }

        private void Add(DrawCall call)
        {
            if (!IsBegun) throw new InvalidOperationException("Begin must be called before Draw.");
            Drawn.Add(call);
        }
    }

    /// <summary>Measures from its glyphs' kerning: the space before, the width and the space after each one.</summary>
    public class SpriteFont
    {
        private readonly List<char> characters;
        private readonly List<Vector3> kerning;

        internal SpriteFont(List<char> characters, List<Vector3> kerning, int lineSpacing, float spacing, char? defaultCharacter)
        {
            this.characters = characters;
            this.kerning = kerning;
            LineSpacing = lineSpacing;
            Spacing = spacing;
            DefaultCharacter = defaultCharacter;
        }

        public int LineSpacing { get; set; }
        public float Spacing { get; set; }
        public char? DefaultCharacter { get; set; }

        public Vector2 MeasureString(string text)
        {
            // Null text fails here with NullReferenceException, whereas XNA throws
            // ArgumentNullException. A '\r' is measured as an ordinary character, and this throws
            // if the font lacks it, whereas XNA skips it.
            string[] lines = text.Split('\n');
            float width = 0f;
            foreach (string line in lines)
            {
                float lineWidth = 0f;
                for (int i = 0; i < line.Length; i++)
                {
                    int index = characters.IndexOf(line[i]);
                    if (index < 0 && DefaultCharacter.HasValue) index = characters.IndexOf(DefaultCharacter.Value);
                    if (index < 0) throw new ArgumentException("The font has no character " + line[i] + ".", "text");
                    Vector3 k = kerning[index];
                    lineWidth += k.X + k.Y + k.Z + (i > 0 ? Spacing : 0f);
                }
                width = Math.Max(width, lineWidth);
            }
            return new Vector2(width, lines.Length * LineSpacing);
        }
    }

    // Texture2D, List<char> characters, List<Rectangle> croppings, char? default character,
    // List<Rectangle> regions, List<Vector3> kerning, int line spacing, float spacing; each through ReadObject
    public class SpriteFontReader : Content.ContentTypeReader<SpriteFont>
    {
        protected override SpriteFont Read(Content.ContentReader input, SpriteFont existingInstance)
        {
            input.ReadObject<Texture2D>();
            List<char> characters = input.ReadObject<List<char>>();
            input.ReadObject<List<Rectangle>>();
            char? defaultCharacter = input.ReadObject<char?>();
            input.ReadObject<List<Rectangle>>();
            List<Vector3> kerning = input.ReadObject<List<Vector3>>();
            int lineSpacing = input.ReadObject<int>();
            return new SpriteFont(characters, kerning, lineSpacing, input.ReadObject<float>(), defaultCharacter);
        }
    }
}
