// Part of the XNA 3.1 stand-in (see README.md). Plain stand-ins for the media device: the player changes
// its state and raises MediaStateChanged and keeps its settings, and plays nothing; the library lists the
// songs that the host added through MediaLibrary.AddSong.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.Content;

namespace Microsoft.Xna.Framework.Media
{
    public enum MediaState { Stopped, Playing, Paused }

    public sealed class Song
    {
        internal Song(string name, TimeSpan duration) { Name = name; Duration = duration; }

        public string Name { get; private set; }
        public TimeSpan Duration { get; private set; }
    }

    // string name, int32 duration in milliseconds
    public class SongReader : ContentTypeReader<Song>
    {
        protected override Song Read(ContentReader input, Song existingInstance)
        {
            string name = input.ReadString();
            return new Song(name, TimeSpan.FromMilliseconds(input.ReadInt32()));
        }
    }

    public sealed class SongCollection : ReadOnlyCollection<Song>
    {
        internal SongCollection(IList<Song> songs) : base(songs) { }
    }

    public sealed class MediaLibrary : IDisposable
    {
        private static readonly List<Song> added = new List<Song>();

        /// <summary>The host's hook: a song that the library lists from now on.</summary>
        public static Song AddSong(string name, TimeSpan duration)
        {
            Song song = new Song(name, duration);
            lock (added) added.Add(song);
            return song;
        }

        public SongCollection Songs
        {
            get { lock (added) return new SongCollection(added.ToArray()); }
        }

        public void Dispose() { }
    }

    public sealed class VisualizationData
    {
        private readonly float[] frequencies = new float[256];
        private readonly float[] samples = new float[256];

        public VisualizationData()
        {
            Frequencies = new ReadOnlyCollection<float>(frequencies);
            Samples = new ReadOnlyCollection<float>(samples);
        }

        public ReadOnlyCollection<float> Frequencies { get; private set; }
        public ReadOnlyCollection<float> Samples { get; private set; }
    }

    public static class MediaPlayer
    {
        private static MediaState state = MediaState.Stopped;

        static MediaPlayer()
        {
            GameHasControl = true;
            Volume = 1f;
        }

        public static event EventHandler MediaStateChanged;

        public static MediaState State { get { return state; } }
        public static float Volume { get; set; }
        public static bool IsMuted { get; set; }
        public static bool IsRepeating { get; set; }
        public static bool IsShuffled { get; set; }
        public static bool IsVisualizationEnabled { get; set; }
        /// <summary>
        /// This stays zero even while the state is Playing, whereas XNA reports how far the current
        /// song has played.
        /// </summary>
        public static TimeSpan PlayPosition { get { return TimeSpan.Zero; } }

        /// <summary>True unless the host takes the player away by setting it false.</summary>
        public static bool GameHasControl { get; set; }

        public static void Play(Song song)
        {
            if (song == null) throw new ArgumentNullException("song");
            SetState(MediaState.Playing);
        }

        public static void Pause() { if (state == MediaState.Playing) SetState(MediaState.Paused); }
        public static void Resume() { if (state == MediaState.Paused) SetState(MediaState.Playing); }
        public static void Stop() { SetState(MediaState.Stopped); }

        /// <summary>
        /// The data is left as it is, so its frequencies and samples stay all zero, whereas XNA
        /// fills them from the playing song when visualization is enabled.
        /// </summary>
        public static void GetVisualizationData(VisualizationData visualizationData)
        {
            if (visualizationData == null) throw new ArgumentNullException("visualizationData");
        }

        private static void SetState(MediaState value)
        {
            if (state == value) return;
            state = value;
            if (MediaStateChanged != null) MediaStateChanged(null, EventArgs.Empty);
        }
    }
}
