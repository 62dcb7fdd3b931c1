/*
 * Adds SpriteBatch extension methods that draw text with a SpriteFontEx, from either a string or a
 * StringBuilder. Each overload rejects a null font or text with ArgumentNullException, wraps the
 * text in a SpriteFontEx.StringProxy and passes it to the font's InternalDraw, with the scale as a
 * Vector2 by ref; InternalDraw does the drawing. The short overloads supply fixed transform
 * values, and the float-scale overloads first turn the float into a uniform vector. The class
 * holds no fields, so calls share no state and can come in any order.
 */
using System;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace Hound.Graphics
{
    //===================================================
    // [SpriteBatchExクラス]
    //===================================================
    public static class SpriteBatchEx
    {
        /// <summary>
        /// Mirrors SpriteBatch.DrawString for SpriteFontEx. It uses no rotation, zero origin, unit
        /// scale, no effects and depth 0.
        /// </summary>
        public static void DrawString(this SpriteBatch spriteBatch,  SpriteFontEx spriteFont, string text, Vector2 position, Color color)
        {
            // The font is checked before the text, so when both are null the exception names
            // spriteFont.
            if(spriteFont == null)
                throw new ArgumentNullException("spriteFont");
            if(text == null)
                throw new ArgumentNullException("text");
            
            // The proxy wraps string or StringBuilder, so every overload shares one drawing path.
            SpriteFontEx.StringProxy proxy = new SpriteFontEx.StringProxy(text);
            // A local copy is needed because InternalDraw takes the scale by ref and Vector2.One
            // is a property.
            Vector2 one = Vector2.One;
            spriteFont.InternalDraw(ref proxy, spriteBatch, position, color, 0.0f, Vector2.Zero, ref one, SpriteEffects.None, 0.0f);

        }

        /// <summary>
        /// StringBuilder overload, so text that changes every frame can be drawn without first
        /// building a string.
        /// </summary>
        public static void DrawString(this SpriteBatch spriteBatch,SpriteFontEx spriteFont, StringBuilder text, Vector2 position, Color color)
        {
            if(spriteFont == null)
                throw new ArgumentNullException("spriteFont");
            if(text == null)
                throw new ArgumentNullException("text");
            
            SpriteFontEx.StringProxy proxy = new SpriteFontEx.StringProxy(text);
            // For the same reason as in the string overload, the scale must be a local variable to
            // be passed by ref.
            Vector2 one = Vector2.One;
            spriteFont.InternalDraw(ref proxy, spriteBatch, position, color, 0.0f, Vector2.Zero, ref one, SpriteEffects.None, 0.0f);
        }

        /// <summary>
        /// Null checks come first, so a bad argument fails before any drawing starts.
        /// </summary>
        public static void DrawString(this SpriteBatch spriteBatch,SpriteFontEx spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth)
        {
            if(spriteFont == null)
                throw new ArgumentNullException("spriteFont");
            if(text == null)
                throw new ArgumentNullException("text");
            SpriteFontEx.StringProxy proxy = new SpriteFontEx.StringProxy(text);
            // scale is this method's own copy of the caller's value, so anything InternalDraw
            // writes through the ref does not reach the caller.
            spriteFont.InternalDraw(ref proxy, spriteBatch, position, color, rotation, origin, ref scale, effects, layerDepth);
        }

        /// <summary>
        /// Same checks in the same order as the Vector2-scale overload; only the type of the scale
        /// argument differs.
        /// </summary>
        public static void DrawString(this SpriteBatch spriteBatch,SpriteFontEx spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            if (spriteFont == null)
                throw new ArgumentNullException("spriteFont");
            if (text == null)
                throw new ArgumentNullException("text");
            SpriteFontEx.StringProxy proxy = new SpriteFontEx.StringProxy(text);
            // A float scale becomes a uniform vector, e.g. 2 gives (2, 2).
            Vector2 vectorScale;
            // Both fields must be set before vectorScale can be passed by ref, because the
            // compiler requires a definitely assigned local.
            vectorScale.X = scale;
            vectorScale.Y = scale;
            spriteFont.InternalDraw(ref proxy, spriteBatch, position, color, rotation, origin, ref vectorScale, effects, layerDepth);
        }

        /// <summary>
        /// StringBuilder counterpart of the Vector2-scale string overload, with the same null
        /// checks in the same order.
        /// </summary>
        public static void DrawString(this SpriteBatch spriteBatch,SpriteFontEx spriteFont, StringBuilder text, Vector2 position, Color color, float rotation, Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth)
        {
            if(spriteFont == null)
                throw new ArgumentNullException("spriteFont");
            if(text == null)
                throw new ArgumentNullException("text");
            SpriteFontEx.StringProxy proxy = new SpriteFontEx.StringProxy(text);
            // As in the string version, scale is a parameter copy, so writes made through the ref
            // stay inside this call.
            spriteFont.InternalDraw(ref proxy, spriteBatch, position, color, rotation, origin, ref scale, effects, layerDepth);
        }
      
        /// <summary>
        /// StringBuilder counterpart of the float-scale overload.
        /// </summary>
        public static void DrawString(this SpriteBatch spriteBatch,SpriteFontEx spriteFont, StringBuilder text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            if (spriteFont == null)
                throw new ArgumentNullException("spriteFont");
            if (text == null)
                throw new ArgumentNullException("text");
            SpriteFontEx.StringProxy proxy = new SpriteFontEx.StringProxy(text);
            // Built the same way as in the string overload: a scale of 1.5 gives (1.5, 1.5).
            Vector2 vectorScale;
            vectorScale.X = scale;
            vectorScale.Y = scale;
            // No range check is made on scale here, so zero or negative values reach InternalDraw
            // as given.
            spriteFont.InternalDraw(ref proxy, spriteBatch, position, color, rotation, origin, ref vectorScale, effects, layerDepth);
        }



    }
}
