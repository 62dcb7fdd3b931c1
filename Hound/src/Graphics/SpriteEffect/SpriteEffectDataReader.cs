/*
 * Builds a SpriteEffectData asset while content loads by handing the reader to its constructor,
 * ignoring any existing instance.
 */
using Microsoft.Xna.Framework.Content;

namespace Hound.Graphics.SpriteEffect
{
    public class SpriteEffectDataReader : ContentTypeReader<SpriteEffectData>
    {
        protected override SpriteEffectData Read(ContentReader input, SpriteEffectData existingInstance)
        {
            return new SpriteEffectData(input);
        }
    }
}
