/*
 * A rectangle of a texture, read from content data and converted from pixels to fractions of the
 * texture size, with an origin given as a fraction of the rectangle's own size.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Hound.Graphics.SpriteEffect
{
    public class Parts
    {
        Texture texture;
        float x;
        float y;
        float width;
        float height;
        Vector2 origin;

        public Texture Texture
        {
            get { return texture; }
        }
        public float X
        {
            get { return x; }
        }

        public float Y
        {
            get { return y; }
        }

        public float Width
        {
            get { return width; }
        }

        public float Height
        {
            get { return height; }
        }

        public Vector2 Origin
        {
            get { return origin; }
        }

        public Parts(Texture texture,ContentReader input)
        {
            this.texture = texture;

            // The texture must be a Texture2D to supply its pixel size; another texture type makes
            // this cast throw.
            Texture2D tex = (Texture2D)this.texture;
            

            x = input.ReadObject<float>();
            y = input.ReadObject<float>();
            width = input.ReadObject<float>();
            height = input.ReadObject<float>();
            origin = input.ReadObject<Vector2>();
            // The origin is divided while width and height are still in pixels, which makes it
            // relative to the part: a 32-pixel-wide part with origin X 16 gets 0.5. A zero width
            // or height gives an infinite or NaN origin.
            origin.X = origin.X / width;
            origin.Y = origin.Y / height;
            // Example: in a 256-pixel-wide texture, x 64 and width 32 become 0.25 and 0.125.
            x /= tex.Width;
            y /= tex.Height;
            width /= tex.Width;
            height /= tex.Height;
        }

    }
}
