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
        public bool IsBegun { get; private set; }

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
            Add(new DrawCall { Texture = texture, Destination = destinationRectangle, Source = sourceRectangle, Color = color,
                Rotation = rotation, Origin = origin, Effects = effects, Depth = layerDepth });
        }

        private void Add(DrawCall call)
        {
            if (!IsBegun) throw new InvalidOperationException("Begin must be called before Draw.");
            Drawn.Add(call);
        }
    }

    public class SpriteFont
    {
        private readonly Dictionary<char, int> indices = new Dictionary<char, int>();
        private readonly List<Rectangle> croppings;
        private readonly List<Vector3> kerning;

        internal SpriteFont(List<char> characters, List<Rectangle> croppings, List<Vector3> kerning, int lineSpacing, float spacing, char? defaultCharacter)
        {
            for (int i = 0; i < characters.Count; i++) indices[characters[i]] = i;
            this.croppings = croppings;
            this.kerning = kerning;
            LineSpacing = lineSpacing;
            Spacing = spacing;
            DefaultCharacter = defaultCharacter;
        }

        public int LineSpacing { get; set; }
        public float Spacing { get; set; }
        public char? DefaultCharacter { get; set; }
    }
}
