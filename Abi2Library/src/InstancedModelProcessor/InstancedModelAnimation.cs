/*
 * Pairs a dictionary of instanced animation clips keyed by name with a texture, and supplies the
 * content reader that loads them. The reader reads the clip dictionary first and the texture
 * second, matching the written order, and builds a new InstancedModelAnimation from both. The
 * fields are public, so callers can replace either one after loading.
 */
#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Abi_2_Library.InstancedModelProcessor
{
    public class InstancedModelAnimation
    {
        public IDictionary<string, InstancedModelAnimationClip> AnimationClips;
        public Texture2D AnimationTexture;

        public InstancedModelAnimation(IDictionary<string, InstancedModelAnimationClip> animationClips, Texture2D animationTexture)
        {
            this.AnimationClips = animationClips;
            this.AnimationTexture = animationTexture;
        }
    }


    #region Content Reader
    /// <summary>
    /// Custom content reader for loading an InstancedModelAnimation object.
    /// </summary>
    public class InstancedModelAnimationReader : ContentTypeReader<InstancedModelAnimation>
    {
        protected override InstancedModelAnimation Read(ContentReader input,
            InstancedModelAnimation existingInstance)
        {
            IDictionary<string, InstancedModelAnimationClip> animationClips = input.ReadObject<IDictionary<string, InstancedModelAnimationClip>>();
            Texture2D animationTexture = input.ReadObject<Texture2D>();
            
            return new InstancedModelAnimation(animationClips, animationTexture);
        }
    }
    #endregion
}
