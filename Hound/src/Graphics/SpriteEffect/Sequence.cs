/*
 * Holds the timed data of a sprite effect: a sequence is an array of items, each pairing a set of
 * frames with a time in milliseconds, plus a loop flag, and sequences are looked up by name.
 * SpriteEffect treats the last item's Time as the length and picks the first item whose Time
 * reaches the timer, so items are read as ascending by Time.
 */
namespace Hound.Graphics.SpriteEffect
{
    public class Sequence
    {
        SequenceItem[] item;
        bool loop;

        public SequenceItem[] Items
        {
            get { return item; }
        }

        public bool Loop
        {
            get { return loop; }
        }

        public Sequence(SequenceItem[] item, bool loop)
        {
            this.item = item;
            this.loop = loop;
        }
    }

    public class SequenceItem
    {
        Frame[] frame;
        int time;

        public Frame[] Frame
        {
            get { return frame; }
        }
        public int Time
        {
            get { return time; }
        }

        public SequenceItem(Frame[] frame, int time)
        {
            this.frame = frame;
            this.time = time;
        }
    }

    public class SequenceCollection
    {
        System.Collections.Generic.Dictionary<string, Sequence> dic;

        public Sequence this[string name]
        {
            // An unknown name throws KeyNotFoundException from the dictionary.
            get { return dic[name]; }
        }

        public SequenceCollection(System.Collections.Generic.Dictionary<string, Sequence> dic)
        {
            this.dic = dic;
        }
    }
}
