/*
 * Content reader that loads AnimationData by reading one dictionary of AnimationClips keyed by
 * name from the stream and wrapping it in a new AnimationData; existingInstance is not used.
 */
#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
#endregion

namespace Abi_2_Library.Graphics
{
    #region AnimationDataReader

    public class AnimationDataReader : ContentTypeReader<AnimationData>
    {
        protected override AnimationData Read(ContentReader input,
                                                    AnimationData existingInstance)
        {
            // Read the dictionary of AnimationClips from the .xnb file
            IDictionary<string, AnimationClip> clips =
                input.ReadObject<IDictionary<string, AnimationClip>>();

            return new AnimationData(clips);
        }
    }

    #endregion
}
