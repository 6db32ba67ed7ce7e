using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;

namespace fernEngine.physics.skinnedModel
{
    /// <summary>
    /// An animation: its length and all bones' keyframes, sorted by time.
    /// </summary>
    public class AnimationClip
    {
        [ContentSerializer]
        public TimeSpan Duration { get; private set; }

        [ContentSerializer]
        public List<Keyframe> Keyframes { get; private set; }

        public AnimationClip(TimeSpan duration, List<Keyframe> keyframes)
        {
            Duration = duration;
            Keyframes = keyframes;
        }

        // for the content reader
        private AnimationClip()
        {
        }
    }
}
