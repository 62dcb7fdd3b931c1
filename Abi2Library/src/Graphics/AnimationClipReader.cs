/*
 * Content reader that rebuilds an AnimationClip. It reads the clip's duration and then a
 * dictionary of keyframe sets keyed by name, in that order, and passes both to a new
 * AnimationClip. The read order has to match the order in which the content was written, and
 * existingInstance is never reused.
 */
#region Using Statements
using System;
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
    #region AnimationClipReader
    /// <summary>
    /// Custom content reader for loading an AnimationClip object.
    /// </summary>
    public class AnimationClipReader : ContentTypeReader<AnimationClip>
    {
        protected override AnimationClip Read(ContentReader input, AnimationClip existingInstance)
        {
            TimeSpan duration = input.ReadObject<TimeSpan>();
            IDictionary<string, KeyframeSet> keyframeSets = input.ReadObject<IDictionary<string, KeyframeSet>>();
            
            return new AnimationClip(duration, keyframeSets);
        }
    }
    #endregion
}
