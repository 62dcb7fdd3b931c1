/*
 * Frame types read from a ContentReader stream: a parts frame places one Parts with a position,
 * scale and angle, and a particle frame holds a set of particle parameters. Each constructor reads
 * its values in a fixed order, so the data must be laid out in that same order.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
namespace Hound.Graphics.SpriteEffect
{
    public class Frame
    {
        /// <summary>
        /// Set by each derived constructor; the base type leaves it at the enum's default.
        /// </summary>
        protected FrameType type;

        public FrameType Type
        {
            get { return type; }
        }
    }

    public class PartsFrame : Frame
    {
        Parts parts;
        Vector3 position;
        Vector2 scale;
        float angle;

        public Parts Parts
        {
            get { return parts; }
        }

        public Vector3 Position
        {
            get { return position; }
        }

        public Vector2 Scale
        {
            get { return scale; }
        }

        public float Angle
        {
            get { return angle; }
        }

        public PartsFrame(Parts parts, ContentReader input)
        {
            this.parts = parts;
            type = FrameType.Parts;
            // Reads a Vector3 position, a Vector2 scale and a float angle, in this order.
            position = input.ReadObject<Vector3>();
            scale = input.ReadObject<Vector2>();
            angle = input.ReadObject<float>();
        }
    }

    public class ParticleFrame : Frame
    {
        Particle_Parameters particle = new Particle_Parameters();

        public Particle_Parameters Particle
        {
            get { return particle; }
        }

        public ParticleFrame(ContentReader input)
        {
            type = FrameType.Particle;
            // Eleven values are read in a fixed order, from count through scale; any change here
            // must match the layout of the data.
            particle.count = input.ReadObject<int>();
            particle.position = input.ReadObject<Vector3>();
            particle.life = input.ReadObject<float>();
            particle.randomrot = input.ReadObject<bool>();
            particle.speedmin = input.ReadObject<float>();
            particle.speedmax = input.ReadObject<float>();
            particle.anglemin = input.ReadObject<Vector2>();
            particle.anglemax = input.ReadObject<Vector2>();
            particle.cut = input.ReadObject<Vector2>();
            particle.cutsize = input.ReadObject<float>();
            particle.scale = input.ReadObject<float>();
        }
    }
}
