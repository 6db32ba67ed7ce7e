using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Content;

namespace fernEngine.physics.skinnedModel
{
    /// <summary>
    /// A single keyframe in an animation clip, storing the
    /// bone transform at a specific time.
    /// </summary>
    public class Keyframe
    {
        #region Bone index accessor

        int bone;

        /// <summary>
        /// Gets the index of the target bone that is animated by this keyframe.
        /// </summary>
        [ContentSerializerAttribute]
        public int Bone
        {
            get { return bone; }
            private set { bone = value; }
        }


        #endregion

        #region Time accessor

        TimeSpan time;

        /// <summary>
        /// Gets the time offset from the start of the animation to this keyframe.
        /// </summary>
        [ContentSerializerAttribute]
        public TimeSpan Time
        {
            get { return time; }
            private set { time = value; }
        }


        #endregion

        #region Transform accessor

        Matrix transform;

        /// <summary>
        /// Gets the bone transform for this keyframe.
        /// </summary>
        [ContentSerializerAttribute]
        public Matrix Transform
        {
            get { return transform; }
            private set { transform = value; }
        }


        #endregion

        /// <summary>
        /// Constructs a new keyframe object.
        /// </summary>
        public Keyframe(int bone, TimeSpan time, Matrix transform)
        {
            Bone = bone;
            Time = time;
            Transform = transform;
        }


        /// <summary>
        /// Private constructor for use by the XNB deserializer.
        /// </summary>
        private Keyframe()
        {
        }
    }
}
