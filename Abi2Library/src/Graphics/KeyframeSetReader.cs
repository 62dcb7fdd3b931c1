/*
 * Content reader that loads a KeyframeSet by reading a list of Keyframe objects from the stream
 * and handing it to the KeyframeSet constructor, without reusing existingInstance.
 */
#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Abi_2_Library.Graphics
{
    #region KeyframeSetReader
    /// <summary>
    /// Custom content reader for loading a KeyframeSet object.
    /// </summary>
    public class KeyframeSetReader : ContentTypeReader<KeyframeSet>
    {
        protected override KeyframeSet Read(ContentReader input, KeyframeSet existingInstance)
        {
            IList<Keyframe> keyframes = input.ReadObject<IList<Keyframe>>();
            return new KeyframeSet(keyframes);
        }
    }
    #endregion
}
