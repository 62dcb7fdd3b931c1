/*
 * Checks AudioManager, which wraps XNA audio cues. Audio writes empty settings, wave bank and
 * sound bank files under Content/Audio and builds the manager on the settings file, and AddBankSet
 * registers a bank pair by name. Play keeps each started cue in a private dictionary keyed by cue
 * name, which Cues reads by reflection. The tests follow one cue through pause, resume, variables,
 * replay and stop, then check the errors for bad arguments, missing banks and use after disposal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Hound.Audio;
using Microsoft.Xna.Framework.Audio;
using Xunit;

namespace Tests
{
    public class J12_AudioTests
    {
        private static AudioManager Audio(TestGame game)
        {
            string folder = Path.Combine(game.ContentRoot, "Audio");
            Directory.CreateDirectory(folder);
            // The bank set "bgm" used below is the .xwb and .xsb pair of that name.
            foreach (string file in new[] { "game.xgs", "bgm.xwb", "bgm.xsb" }) File.WriteAllBytes(Path.Combine(folder, file), new byte[0]);
            AudioManager audio = new AudioManager(game, "Content/Audio/game.xgs");
            game.Components.Add(audio);
            return audio;
        }

        // The cues that Play started, by name.
        private static Dictionary<string, Cue> Cues(AudioManager audio)
        {
            return (Dictionary<string, Cue>)typeof(AudioManager).GetField("cuelist", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(audio);
        }

        [Fact]
        public void J12_Audio()
        {
            using (TestGame game = new TestGame())
            {
                AudioManager audio = Audio(game);
                game.Start();
                audio.AddBankSet("bgm");
                audio.Play("bgm", "theme");
                Cue theme = Cues(audio)["theme"];
                Assert.True(theme.IsPlaying);
                audio.Pause("theme");
                Assert.True(theme.IsPaused);
                audio.Resume("theme");
                Assert.False(theme.IsPaused);

                audio.SetSoundVariable("theme", "Volume", 0.25f);
                // Per-cue variables are read back from the tracked cue by its name.
                Assert.Equal(0.25f, audio.GetSoundVariable("theme", "Volume"));
                audio.SetGlobalVariable("Speed", 2f);
                Assert.Equal(2f, audio.GetGlobalVariable("Speed"));

                // Playing the same name again stops the old cue; Stop stops the tracked one and forgets it.
                audio.Play("bgm", "theme");
                // Playing "theme" again stops the earlier cue and tracks a new one under the same
                // name.
                Assert.False(theme.IsPlaying);
                Cue again = Cues(audio)["theme"];
                audio.Stop("theme");
                Assert.False(again.IsPlaying);
                // Once stopped, the name is no longer tracked, so reading its variable throws.
                Assert.Throws<InvalidOperationException>(() => audio.GetSoundVariable("theme", "Volume"));

                audio.PlaySE("bgm", "click");
                // A frame after PlaySE runs the manager's Update while the sound effect, which is
                // not tracked by name, is playing.
                game.Frame();
            }
        }

        [Fact]
        public void BadArgumentsAndMissingBanksThrow()
        {
            using (TestGame game = new TestGame())
            {
                AudioManager audio = Audio(game);
                // An empty settings path is rejected as if it were null.
                Assert.Throws<ArgumentNullException>(() => new AudioManager(game, ""));
                Assert.Throws<FileNotFoundException>(() => audio.AddSoundBank("missing"));
                // PlaySE throws before any bank set has been added.
                Assert.Throws<InvalidOperationException>(() => audio.PlaySE("bgm", "click"));
                Assert.Throws<ArgumentNullException>(() => audio.Play("bgm", null));
                // An empty variable name is rejected like a null one.
                Assert.Throws<ArgumentNullException>(() => audio.SetSoundVariable("theme", "", 1f));

                // A cue of an unregistered bank is not tracked; after Dispose, Update throws.
                audio.Play("other", "theme");
                // Playing from the unregistered "other" bank leaves nothing tracked.
                Assert.Empty(Cues(audio));
                audio.Dispose();
                // Update is called directly here, with a null GameTime.
                Assert.Throws<InvalidOperationException>(() => audio.Update(null));
            }
        }
    }
}
