/*
 * Rebuilds a SpriteFontEx from a compiled content stream when the content manager loads that asset
 * type. It reads eight values in a fixed order and hands them to the font's constructor.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Hound.Graphics
{
    /// <summary>
    /// <seealso cref="SpriteFontEx"/>のコンテンツマネージャ読み込み処理。 
    /// </summary>
    public class SpriteFontExTypeReader : ContentTypeReader<SpriteFontEx>
    {
        /// <summary>コンテンツマネージャの読み込み処理。</summary>
        /// <param name="input"><seealso cref="ContentReader"/>。</param>
        /// <param name="existingInstance">読み込み済の<seealso cref="SpriteFontEx"/>。</param>
        /// <returns><seealso cref="SpriteFontEx"/>。</returns>
        protected override SpriteFontEx Read(ContentReader input, SpriteFontEx existingInstance)
        {
            // When an instance is passed in, nothing is read from the stream and that same object
            // is returned unchanged.
            SpriteFontEx fontEx = existingInstance;
            if (fontEx == null)
            {
                // These eight reads must follow the order in which the data was written. The
                // constructor below takes the values in a different order, so each local is passed
                // to its matching parameter.
                var texture = input.ReadObject<Texture2D>();
                var glyphs = input.ReadObject<System.Collections.Generic.List<char>>();
                var croppings = input.ReadObject<System.Collections.Generic.List<Rectangle>>();
                var defaultCharacter = input.ReadObject<Nullable<char>>();
                var regions = input.ReadObject<System.Collections.Generic.List<Rectangle>>();
                var kerning = input.ReadObject<System.Collections.Generic.List<Vector3>>();
                var lineSpacing = input.ReadObject<int>();
                var spacing = input.ReadObject<float>();
                fontEx = new SpriteFontEx(texture, regions, croppings, glyphs, lineSpacing, spacing, kerning, defaultCharacter);
            }
            return fontEx;
        }
    }
}
