/*
 * Abstract base with only a protected parameterless constructor, so it is never created directly;
 * any sprite event data lives in subclasses.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace Hound.Graphics.Sprite
{
    //===================================================
    // [SpriteEventArgsクラス]
    //===================================================
    public abstract class SpriteEventArgs
    {
        protected SpriteEventArgs()
        {
        }
    }


}
