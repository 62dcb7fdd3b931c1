/*
 * Checks the library MediaPlayer over an AudioManager: finding local and library songs, and moving
 * a song's backing cue through play, pause, resume and stop. It also covers per-track volume,
 * visualisation data, losing control of the system player, and replacing a song that is playing.
 * The static XNA player is shared state, so each test resets it before and after.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Abi_2_Library.Media;
using Hound.Audio;
using Microsoft.Xna.Framework.Audio;
using Xunit;
using MediaPlayer = Abi_2_Library.Media.MediaPlayer;
using MediaState = Abi_2_Library.Media.MediaState;
using VisualizationData = Abi_2_Library.Media.VisualizationData;
using XnaPlayer = Microsoft.Xna.Framework.Media.MediaPlayer;

namespace Tests
{
    public class J19_MusicPlaybackTests
    {
        /// <summary>
        /// Builds the content one player needs: empty audio-engine and bank files, and for each
        /// song a local song entry together with the Music asset that entry points to. Only then
        /// does it start the game with the audio manager and the player attached.
        /// </summary>
        private static MediaPlayer Player(TestGame game, out AudioManager audio)
        {
            XnaPlayer.Stop();
            XnaPlayer.GameHasControl = true;
            string folder = Path.Combine(game.ContentRoot, "Audio");
            Directory.CreateDirectory(folder);
            foreach (string file in new[] { "game.xgs", "bgm.xwb", "bgm.xsb" }) File.WriteAllBytes(Path.Combine(folder, file), new byte[0]);
            foreach (string name in new[] { "first", "second" })
            {
                Xnb.Write(game.ContentRoot, "Song/" + name, x => x.Obj<Song_localTypeReader>(y =>
                {
                    // The entry's 90000 shows up later as a 90-second Duration, its "bgm" matches
                    // the bank files, and its name plus "_sound" is the cue name that Backing
                    // looks up.
                    y.W.Write(name == "first" ? "First" : "Second"); y.W.Write(90000); y.W.Write("Music/" + name); y.W.Write("bgm"); y.W.Write(name + "_sound");
                }));
                Xnb.Write(game.ContentRoot, "Music/" + name, x => x.Obj<Microsoft.Xna.Framework.Media.SongReader>(y => { y.W.Write(name); y.W.Write(90000); }));
            }
            audio = new AudioManager(game, "Content/Audio/game.xgs");
            MediaPlayer player = new MediaPlayer(game, audio);
            game.Components.Add(audio);
            game.Components.Add(player);
            game.Start();
            return player;
        }

        /// <summary>
        /// Reads the audio manager's private cue dictionary to get the cue currently held for a
        /// sound, or null once that cue is gone.
        /// </summary>
        private static Cue Backing(AudioManager audio, string sound = "first_sound")
        {
            var cues = (Dictionary<string, Cue>)typeof(AudioManager).GetField("cuelist", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(audio);
            Cue cue;
            return cues.TryGetValue(sound, out cue) ? cue : null;
        }

        [Fact]
        public void J19_MusicPlayback()
        {
            using (TestGame game = new TestGame())
            {
                AudioManager audio;
                MediaPlayer player = Player(game, out audio);
                Microsoft.Xna.Framework.Media.MediaLibrary.AddSong("Library", TimeSpan.FromMinutes(1));
                // Local lists only the content songs, Extention lists songs from the media
                // library, and All contains both, indexed by name.
                Assert.Equal(new[] { "First", "Second" }, player.FindSongs(FindTargetType.Local).Select(s => s.Name));
                Assert.Contains("Library", player.FindSongs(FindTargetType.Extention).Select(s => s.Name));
                SongCollection all = player.FindSongs(FindTargetType.All);
                Assert.Equal(TimeSpan.FromSeconds(90), all["First"].Duration);
                Assert.IsType<Song_Ext>(all["Library"]);

                player.Load(all["First"]);
                player.Play();
                Assert.Equal(MediaState.Playing, player.State);
                Cue cue = Backing(audio);
                Assert.True(cue.IsPlaying);
                player.Pause();
                Assert.Equal(MediaState.Paused, player.State);
                Assert.True(cue.IsPaused);
                player.Resume();
                Assert.False(cue.IsPaused);

                player.SetVolume(0, 0.5f);
                player.SetVolume(1, 0.75f);
                player.SetVolume(2, 0.25f);
                Assert.Equal(0.5f, player.GetVolume(0));
                Assert.Equal(0.75f, player.GetVolume(1));
                Assert.Equal(0.25f, player.GetVolume(2));
                // Track 2's volume is also written to the cue's "Volume2" variable.
                Assert.Equal(0.25f, cue.GetVariable("Volume2"));

                VisualizationData data = new VisualizationData();
                player.GetVisualizationData(data);
                // Both the frequency list and the sample list hold 256 values.
                Assert.Equal(256, data.Frequencies.Count);
                Assert.Equal(256, data.Samples.Count);

                player.Stop();
                Assert.Equal(MediaState.Stopped, player.State);
                Assert.False(cue.IsPlaying);
                // Stop also drops the cue from the audio manager, so it is no longer found.
                Assert.Null(Backing(audio));
            }
        }

        [Fact]
        public void LosingThePlayerStopsTheSongUntilControlReturns()
        {
            using (TestGame game = new TestGame())
            {
                AudioManager audio;
                MediaPlayer player = Player(game, out audio);
                // Play without a loaded song throws, and so do null arguments.
                Assert.Throws<InvalidOperationException>(() => player.Play());
                Assert.Throws<ArgumentNullException>(() => player.Load(null));
                Assert.Throws<ArgumentNullException>(() => player.GetVisualizationData(null));

                player.Load(player.FindSongs(FindTargetType.Local)["First"]);
                player.Play();
                Cue cue = Backing(audio);
                XnaPlayer.GameHasControl = false;
                // The loss of control is only noticed on the next frame. The player then flags an
                // error, stops, stops the cue and refuses Pause.
                game.Frame();
                Assert.True(player.IsError);
                Assert.Equal(MediaState.Stopped, player.State);
                Assert.False(cue.IsPlaying);
                Assert.Throws<InvalidOperationException>(() => player.Pause());

                XnaPlayer.GameHasControl = true;
                // Once control returns, the error clears and no song is left loaded.
                game.Frame();
                Assert.False(player.IsError);
                Assert.Null(player.ActiveSong);
                XnaPlayer.Stop();
            }
        }

        [Fact]
        public void LoadingASongWhileOnePlaysStopsTheOldBackingSound()
        {
            using (TestGame game = new TestGame())
            {
                AudioManager audio;
                MediaPlayer player = Player(game, out audio);
                SongCollection songs = player.FindSongs(FindTargetType.Local);
                player.Load(songs["First"]);
                player.Play();
                Cue first = Backing(audio);

                // Loading and playing the second song stops the first song's cue and starts a cue
                // of its own.
                player.Load(songs["Second"]);
                player.Play();
                Assert.False(first.IsPlaying);
                Assert.True(Backing(audio, "second_sound").IsPlaying);
                Assert.Equal(MediaState.Playing, player.State);

                // A library song has no backing sound, so its track volumes name none.
                Microsoft.Xna.Framework.Media.MediaLibrary.AddSong("Library", TimeSpan.FromMinutes(1));
                player.Load(player.FindSongs(FindTargetType.Extention)["Library"]);
                // A library song has no backing cue, so asking for its track 2 volume throws.
                Assert.Throws<ArgumentNullException>(() => player.GetVolume(2));
                XnaPlayer.Stop();
            }
        }
    }
}
