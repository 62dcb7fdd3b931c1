/*
 * Content reader that builds a Keyframe from three values read in a fixed order: bone index, then
 * time, then transform matrix. The order must match how the keyframe was written, and a new
 * Keyframe is made on every read.
 */
#region Using Statements
using System;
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
    #region KeyframeReader
    /// <summary>
    /// Custom content reader for loading a KeyFrame object.
    /// </summary>
    public class KeyframeReader : ContentTypeReader<Keyframe>
    {
        protected override Keyframe Read(ContentReader input, Keyframe existingInstance)
        {
            int bone = input.ReadObject<int>();
            TimeSpan time = input.ReadObject<TimeSpan>();
            Matrix transform = input.ReadObject<Matrix>();
            return new Keyframe(bone, time, transform);
        }
    }
    #endregion
}
