// Stand-in for XNA 3.1 (see README): XACT without sound. Bank files must exist; a sound bank file lists its cue names,
// one a line. A played cue holds no sound, so the next AudioEngine.Update() stops it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Content;

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions { AsAuthored, Immediate }

    public class AudioEngine : IDisposable
    {
        internal readonly List<Cue> cues = new List<Cue>();

        public AudioEngine(string settingsFile) { ContentPath.Require(settingsFile); }

        public bool IsDisposed { get; private set; }

        public void Update()
        {
            lock (cues) cues.RemoveAll(cue => cue.Update());
        }

        public void Dispose() => IsDisposed = true;
    }

    public class WaveBank : IDisposable
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename) { ContentPath.Require(nonStreamingWaveBankFilename); }

        public bool IsDisposed { get; private set; }
        public void Dispose() => IsDisposed = true;
    }

    public class SoundBank : IDisposable
    {
        readonly AudioEngine engine;
        readonly HashSet<string> cueNames;

        public SoundBank(AudioEngine audioEngine, string filename)
        {
            engine = audioEngine;
            cueNames = new HashSet<string>(File.ReadAllLines(ContentPath.Require(filename)).Select(l => l.Trim()).Where(l => l.Length > 0));
        }

        public bool IsDisposed { get; private set; }

        public Cue GetCue(string name)
        {
            if (!cueNames.Contains(name)) throw new ArgumentException("The sound bank has no cue named '" + name + "'.", nameof(name));
            var cue = new Cue(engine, name);
            lock (engine.cues) engine.cues.Add(cue);
            return cue;
        }

        public void PlayCue(string name) => GetCue(name).Play();
        public void Dispose() => IsDisposed = true;
    }

    public sealed class Cue : IDisposable
    {
        enum CueState { Prepared, Playing, Stopped, Disposed }

        readonly AudioEngine engine;
        CueState state;

        internal Cue(AudioEngine engine, string name)
        {
            this.engine = engine;
            Name = name;
        }

        public string Name { get; }
        public bool IsStopped => Is(CueState.Stopped);
        public bool IsDisposed => Is(CueState.Disposed);

        public void Play()
        {
            lock (engine.cues)
            {
                if (state == CueState.Disposed) throw new ObjectDisposedException("Cue " + Name);
                if (state != CueState.Prepared) throw new InvalidOperationException("Cue " + Name + " has already been played.");
                state = CueState.Playing;
            }
        }

        public void Stop(AudioStopOptions options)
        {
            lock (engine.cues) if (state != CueState.Disposed) state = CueState.Stopped;
        }

        public void Dispose()
        {
            lock (engine.cues) state = CueState.Disposed;
        }

        public void Apply3D(AudioListener listener, AudioEmitter emitter) { }

        bool Is(CueState s)
        {
            lock (engine.cues) return state == s;
        }

        // Called under the engine's lock; true once the cue is done with.
        internal bool Update()
        {
            if (state == CueState.Playing) state = CueState.Stopped;
            return state != CueState.Prepared;
        }
    }

    public class AudioListener
    {
        public Vector3 Position { get; set; }
        public Vector3 Forward { get; set; } = Vector3.Forward;
        public Vector3 Up { get; set; } = Vector3.Up;
        public Vector3 Velocity { get; set; }
    }

    public class AudioEmitter
    {
        public Vector3 Position { get; set; }
        public Vector3 Forward { get; set; } = Vector3.Forward;
        public Vector3 Up { get; set; } = Vector3.Up;
        public Vector3 Velocity { get; set; }
    }
}
