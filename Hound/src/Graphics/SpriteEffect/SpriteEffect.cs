/*
 * Plays one Sequence against a millisecond timer: Update advances the timer, CurrentFrame picks
 * the frames of the item the timer has reached, and IsEnable tells whether a non-looping sequence
 * has run past its last item. Position, angle and scale are only stored here.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Hound.Graphics.SpriteEffect
{
    public class SpriteEffect
    {
        int timer=0;
        Sequence sequence;
        Vector3 position;
        float angle;
        float scale=1;

        public Sequence Sequence
        {
            get { return sequence; }
            set { sequence = value; }
        }

        public bool IsEnable
        {
            get
            {
                if (sequence == null)
                {
                    return false;
                }
                // The last item's Time is the length; a sequence with no items throws here.
                float t = sequence.Items[sequence.Items.Length - 1].Time;
                if (timer > t && sequence.Loop == false)
                {
                    return false;
                }
                return true;
            }
        }
        
        public Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }

        public float Angle
        {
            get { return angle; }
            set { angle = value; }
        }

        public float Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        public int Timer
        {
            get{return timer;}
            set{timer=value;}
        }

        public Frame[] CurrentFrame
        {
            get
            {
                if (sequence == null)
                {
                    return null;
                }

                float time = sequence.Items[sequence.Items.Length - 1].Time;
                // A looping sequence takes timer modulo the length; a length of 0 gives NaN, which
                // matches no item and returns the first.
                float t = sequence.Loop ? timer % time : timer;

                if (timer > time && sequence.Loop == false)
                {
                    return null;
                }

                // A t of 0 returns the first item, which also covers a looping timer that lands
                // exactly on the length.
                if (t == 0)
                {
                    return sequence.Items[0].Frame;
                }

                int index = 0;
                // Picks the first item whose Time is at least t. With items at 0, 100 and 200 and
                // looping, timer 250 gives t 50 and item 1. Without looping, timer 250 has already
                // returned null, and exactly 200 gives item 2.
                for (int i = 0; i < sequence.Items.Length; ++i)
                {
                    float otime = sequence.Items[i].Time;
                    if (otime >= t)
                    {
                        index = i;
                        break;
                    }
                }
                return sequence.Items[index].Frame;
            }
        }

        public void Reset()
        {
            // Dropping the sequence makes IsEnable false and CurrentFrame null until a new one is
            // set.
            sequence = null;
            timer = 0;
        }

        public void Update(GameTime gametime)
        {
            // Whole milliseconds are added, as in Node.
            timer += (int)gametime.ElapsedGameTime.TotalMilliseconds;
        }

    }
}
