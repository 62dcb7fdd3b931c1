/*
 * Gathers, as public mutable fields, the values that XNA's SpriteBatch.Draw overloads take:
 * position, source and destination rectangles, color, rotation, origin, scale, effects and layer
 * depth.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace Hound.UI
{
    //===================================================
    // [UICommandクラス]
    //===================================================
    public class UICommand
    {
        public Vector2 Position;
        public Rectangle SourceRectangle;
        public Rectangle DestinationRectangle;
        public Color Color;
        public float Rotation;
        public Vector2 Origin;
        /// <summary>
        /// If it is left unset, Scale is Vector2.Zero, not one.
        /// </summary>
        public Vector2 Scale;
        public SpriteEffects Effects;
        public float LayerDepth;
    }


}
