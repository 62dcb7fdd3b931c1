/*
 * Pairs a Texture2D with a Rectangle in public fields and has no logic, so what the rectangle
 * selects is up to the code that reads it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace Hound.Graphics.Sprite
{
    //===================================================
    // [SpritePartsクラス]
    //===================================================
    public class SpriteParts
    {
        public Texture2D Texture;
        public Rectangle Rectangle;
    }


}
