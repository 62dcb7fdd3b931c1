// Part of the XNA 3.1 stand-in (see README.md). Plain stand-ins for the audio engine: the engine and the
// banks open their file and parse nothing; a cue keeps its play state and variables and plays nothing.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions { AsAuthored, Immediate }

    public class AudioListener { }
    public class AudioEmitter { }

    public class AudioEngine : IDisposable
    {
        private readonly Dictionary<string, float> globals = new Dictionary<string, float>();

        public AudioEngine(string settingsFile)
        {
            using (File.OpenRead(settingsFile)) { }
        }

        public bool IsDisposed { get; private set; }
        public float GetGlobalVariable(string name) { float value; globals.TryGetValue(name, out value); return value; }
        public void SetGlobalVariable(string name, float value) { globals[name] = value; }
        public void Update() { if (IsDisposed) throw new ObjectDisposedException("AudioEngine"); }
        public void Dispose() { IsDisposed = true; }
    }

    public class WaveBank : IDisposable
    {
        /// <summary>
        /// Like the SoundBank constructor, this stub ignores audioEngine, so a null engine is
        /// accepted, while XNA throws ArgumentNullException for it.
        /// </summary>
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
        {
            using (File.OpenRead(nonStreamingWaveBankFilename)) { }
        }

        public bool IsDisposed { get; private set; }
        public void Dispose() { IsDisposed = true; }
    }

    public class SoundBank : IDisposable
    {
        public SoundBank(AudioEngine audioEngine, string filename)
        {
            using (File.OpenRead(filename)) { }
        }

        public bool IsDisposed { get; private set; }

        public Cue GetCue(string name) { return new Cue(name); }
        public void PlayCue(string name) { new Cue(name).Play(); }
        public void Dispose() { IsDisposed = true; }
    }

    public class Cue : IDisposable
    {
        private readonly Dictionary<string, float> variables = new Dictionary<string, float>();

        internal Cue(string name) { Name = name; }

        public string Name { get; private set; }
        public bool IsPlaying { get; private set; }
        public bool IsPaused { get; private set; }
        public bool IsDisposed { get; private set; }

        public void Play() { IsPlaying = true; IsPaused = false; }
        public void Pause() { if (IsPlaying) IsPaused = true; }
        public void Resume() { IsPaused = false; }
        public void Stop(AudioStopOptions options) { IsPlaying = false; IsPaused = false; }
        public void Apply3D(AudioListener listener, AudioEmitter emitter) { }
        public float GetVariable(string name) { float value; variables.TryGetValue(name, out value); return value; }
        public void SetVariable(string name, float value) { variables[name] = value; }
        public void Dispose() { IsDisposed = true; }
    }
}
