/*
 * Adapts an XNA Song to ISong by copying its name and duration at construction and keeping the
 * song itself for internal use. A null song throws.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Abi_2_Library.Media
{
    public sealed class Song_Ext : ISong
    {
        public TimeSpan Duration { get; private set; }
        public string Name { get; private set; }
        internal Song SongData { get; private set;}

        public Song_Ext(Song song)
        {
            if (song == null)
                throw new ArgumentNullException("song");
            Name = song.Name;
            Duration = song.Duration;
            SongData = song;
        }
    }
}
