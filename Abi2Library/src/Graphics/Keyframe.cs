/*
 * Holds one animation keyframe: an int bone index, its time and a transform matrix. Decompose
 * splits the transform into scale, rotation and translation on its first call only, and caches
 * them for Position, Scale and Rotation, which read as zero values until then. Setting Transform
 * after that first call leaves the cached parts unchanged.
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
    public class Keyframe
    {
        public int Bone { get { return boneValue; } set { boneValue = value; } }
        public TimeSpan Time { get { return timeValue; } set { timeValue = value; } }
        public Matrix Transform { get { return transformValue; } set { transformValue = value; } }


        private bool decompose;
        private int boneValue;
        private TimeSpan timeValue;
        private Matrix transformValue;

        public Vector3 Position { get { return position; } }
        public Vector3 Scale { get { return scale; } }
        public Quaternion Rotation { get { return rotation; } }
        private Vector3 position;
        private Vector3 scale;
        private Quaternion rotation;

        public Keyframe() { }

        public Keyframe(int bone, TimeSpan time, Matrix transform)
        {
            boneValue = bone;
            timeValue = time;
            transformValue = transform;
        }



        public void Decompose()
        {
            if (!decompose)
            {
                decompose = true;
                // Matrix.Decompose fills its out parameters in the order scale, rotation,
                // translation, so the fields are named to match that order.
                Transform.Decompose(out scale, out rotation, out position);
            }
        }
    }
}
