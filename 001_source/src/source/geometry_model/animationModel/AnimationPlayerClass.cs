using System;
using Microsoft.Xna.Framework;

namespace fernEngine.physics.skinnedModel
{
    /// <summary>
    /// Plays a clip, or a local part of it (keyframe indexes startKey..endKey),
    /// and turns the pose into skin transforms.
    /// </summary>
    public class AnimationPlayer
    {
        #region Fields

        SkinningData skinningData;
        AnimationClip currentClip;
        TimeSpan currentTime;
        int currentKeyframe;

        // local clip: keyframe range, its time span, loop or hold the last pose
        int startKey, endKey;
        TimeSpan startTime, endTime;
        bool isLooping;

        Matrix[] boneTransforms;
        Matrix[] worldTransforms;
        Matrix[] skinTransforms;

        #endregion

        public AnimationPlayer(SkinningData skinningData)
        {
            this.skinningData = skinningData;
            boneTransforms = new Matrix[skinningData.BindPose.Count];
            worldTransforms = new Matrix[skinningData.BindPose.Count];
            skinTransforms = new Matrix[skinningData.BindPose.Count];
        }

        #region Clip Control

        // the whole clip, looping over its duration
        public void StartClip(AnimationClip clip)
        {
            currentClip = clip;
            SetRange(0, clip.Keyframes.Count - 1, TimeSpan.Zero, clip.Duration, true);
        }

        /// <summary>
        /// Plays only keyframes startKey..endKey (indexes into the clip's Keyframes),
        /// from the first one's time to the last one's; loops or holds the last pose.
        /// </summary>
        public void LoadLocalClip(int startKey, int endKey, bool isLooping)
        {
            SetRange(startKey, endKey, currentClip.Keyframes[startKey].Time, currentClip.Keyframes[endKey].Time, isLooping);
        }

        void SetRange(int startKey, int endKey, TimeSpan startTime, TimeSpan endTime, bool isLooping)
        {
            this.startKey = startKey;
            this.endKey = endKey;
            this.startTime = startTime;
            this.endTime = endTime;
            this.isLooping = isLooping;
            Rewind();
        }

        // back to the bind pose at the range's start
        void Rewind()
        {
            currentTime = startTime;
            currentKeyframe = startKey;
            skinningData.BindPose.CopyTo(boneTransforms, 0);
        }

        #endregion

        #region Update

        public void Update(TimeSpan time, bool relativeToCurrentTime, Matrix rootTransform)
        {
            if (relativeToCurrentTime)
                time += currentTime;

            if (time > endTime)
            {
                long span = (endTime - startTime).Ticks;
                if (isLooping && span > 0)
                {
                    time = startTime + TimeSpan.FromTicks((time - startTime).Ticks % span);
                    Rewind();
                }
                else
                    time = endTime;
            }

            if (time < currentTime)
                Rewind();
            currentTime = time;

            // bone transforms: apply the range's keyframes up to now
            while (currentKeyframe <= endKey && currentClip.Keyframes[currentKeyframe].Time <= currentTime)
            {
                Keyframe keyframe = currentClip.Keyframes[currentKeyframe];
                boneTransforms[keyframe.Bone] = keyframe.Transform;
                currentKeyframe++;
            }

            // world transforms: down the hierarchy (parents come first)
            worldTransforms[0] = boneTransforms[0] * rootTransform;
            for (int bone = 1; bone < worldTransforms.Length; bone++)
            {
                int parentBone = skinningData.SkeletonHierarchy[bone];
                worldTransforms[bone] = boneTransforms[bone] * worldTransforms[parentBone];
            }

            // skin transforms
            for (int bone = 0; bone < skinTransforms.Length; bone++)
                skinTransforms[bone] = skinningData.InverseBindPose[bone] * worldTransforms[bone];
        }

        public Matrix[] GetSkinTransforms()
        {
            return skinTransforms;
        }

        #endregion
    }
}
