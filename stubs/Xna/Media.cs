// Stand-in for XNA 3.1 (see README): MediaPlayer keeps its state (song, playing/paused/stopped, volume, muted, repeating); no sound.
using Microsoft.Xna.Framework.Content;

namespace Microsoft.Xna.Framework.Media
{
    /// <summary>
    /// Play, Stop, Pause and Resume only change the stored fields, and they raise neither of XNA's
    /// ActiveSongChanged and MediaStateChanged events.
    /// </summary>
    public enum MediaState { Stopped, Playing, Paused }

    // Content placeholder: <Name>Menu</Name>.
    public sealed class Song
    {
        Song() { }

        [ContentSerializer] public string Name { get; private set; }
    }

    public sealed class MediaQueue
    {
        internal MediaQueue() { }

        public Song ActiveSong { get; internal set; }
    }

    public static class MediaPlayer
    {
        static readonly object sync = new object();

        public static MediaQueue Queue { get; } = new MediaQueue();
        public static MediaState State { get; private set; }
        public static bool IsRepeating { get; set; }
        public static bool IsMuted { get; set; }
        public static float Volume { get; set; } = 1f;

        public static void Play(Song song)
        {
            lock (sync)
            {
                Queue.ActiveSong = song;
                State = MediaState.Playing;
            }
        }

        public static void Stop()
        {
            lock (sync) State = MediaState.Stopped;
        }

        public static void Pause()
        {
            lock (sync) if (State == MediaState.Playing) State = MediaState.Paused;
        }

        public static void Resume()
        {
            lock (sync) if (State == MediaState.Paused) State = MediaState.Playing;
        }
    }
}
