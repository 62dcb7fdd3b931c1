/*
 * Loads a sprite-effect definition from a ContentReader in one fixed order: the effect, the
 * textures, the parts, the frames and then the named sequences. Each section refers to entries of
 * the one before it by integer id, so parts look up textures, frames look up parts and sequence
 * items look up frames. An id missing from an earlier section throws KeyNotFoundException. Dispose
 * releases the loaded textures.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Collections.Generic;

namespace Hound.Graphics.SpriteEffect
{
    public class SpriteEffectData:IDisposable
    {
        /// <summary>
        /// Keyed by the id read with each entry; a repeated id replaces the earlier entry.
        /// </summary>
        Dictionary<int, Texture> textures = new Dictionary<int, Texture>();
        Dictionary<int, Parts> parts = new Dictionary<int, Parts>();
        Dictionary<int, Frame[]> frame = new Dictionary<int, Frame[]>();
        SequenceCollection sequence;
        Effect effect;
        /// <summary>
        /// The texture read last; SpriteTexture exposes only this one.
        /// </summary>
        Texture texture;

        public SequenceCollection Sequence
        {
            get { return sequence; }
        }

        public Effect SpriteEffect
        {
            get { return effect; }
        }

        public Texture SpriteTexture
        {
            get { return texture; }
        }

        public SpriteEffectData(ContentReader input)
        {
            // The read order below must match the data, since each ReadObject call consumes the
            // next value.
            effect = input.ReadObject<Effect>();
            int texturecount = input.ReadObject<int>();

            for (int i = 0; i < texturecount; ++i)
            {
                ReadTexture(input);
            }

            ReadParts(input);
            ReadFrame(input);
            ReadSequence(input);
        }

        private void ReadTexture(ContentReader input)
        {
           int id=input.ReadObject<int>();
           Texture texture = input.ReadObject<Texture>();
           textures[id] = texture;
           this.texture = texture;
        }

        private void ReadParts(ContentReader input)
        {
            int c = input.ReadObject<int>();
            for (int i = 0; i < c; ++i)
            {
                int id = input.ReadObject<int>();
                int textureid = input.ReadObject<int>();
                // The texture id must have appeared in the texture section, or the lookup throws.
                Parts part = new Parts(textures[textureid], input);
                parts[id] = part;
            }
        }

        private void ReadFrame(ContentReader input)
        {
            int c = input.ReadObject<int>();
            for (int i = 0; i < c; ++i)
            {
                int id = input.ReadObject<int>();
                List<Frame> list = new List<Frame>();
                //パーツフレーム
                int c2 = input.ReadObject<int>();
                // Each frame id's array holds its parts frames first, then its particle frames.
                for (int j = 0; j < c2; ++j)
                {
                    int partsid = input.ReadObject<int>();
                    Parts parts = this.parts[partsid];
                    Frame frame = new PartsFrame(parts, input);
                    list.Add(frame);
                }

                //パーティクル
                int count = input.ReadObject<int>();
                for (int j = 0; j < count; ++j)
                {
                    ParticleFrame frame = new ParticleFrame(input);
                    list.Add(frame);
                }

                // Copied to an array, so each id maps to one fixed set of frames shared by every
                // sequence item that refers to it.
                Frame[] array = new Frame[list.Count];
                list.CopyTo(array);
                this.frame[id] = array;
            }
        }

        private void ReadSequence(ContentReader input)
        {
            Dictionary<string, Sequence> list = new Dictionary<string, Sequence>();
            int c = input.ReadObject<int>();
            for(int i=0;i<c;++i)
            {
                string name = input.ReadObject<string>();
                bool loop = input.ReadObject<bool>();
                int c2 = input.ReadObject<int>();
                SequenceItem[] item = new SequenceItem[c2];
                //アイテム
                for (int j = 0; j < c2; ++j)
                {
                    int frameid = input.ReadObject<int>();
                    int time = input.ReadObject<int>();
                    // Items keep stream order with the time read for each, and SpriteEffect reads
                    // them as ascending by time.
                    Frame[] frame = this.frame[frameid];
                    item[j] = new SequenceItem(frame, time);
                }
                Sequence sequence = new Sequence(item, loop);
                // A repeated sequence name replaces the earlier one.
                list[name] = sequence;
            }

            this.sequence = new SequenceCollection(list);
        }

        public void Dispose()
        {
            // Only the textures are disposed; the effect is not released here.
            foreach (var tex in textures)
            {
                tex.Value.Dispose();
            }
        }
    }
}
