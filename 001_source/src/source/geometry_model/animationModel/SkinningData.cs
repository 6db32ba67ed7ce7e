using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace fernEngine.physics.skinnedModel
{
    /// <summary>
    /// Skeleton and clips of a skinned model, read from content as model.Tag.
    /// </summary>
    public class SkinningData
    {
        #region Accessors

        [ContentSerializer]
        public Dictionary<string, AnimationClip> AnimationClips { get; private set; }

        // bind pose of each bone, relative to its parent
        [ContentSerializer]
        public List<Matrix> BindPose { get; private set; }

        // from model space to each bone's space
        [ContentSerializer]
        public List<Matrix> InverseBindPose { get; private set; }

        // parent index of each bone (-1 for the root)
        [ContentSerializer]
        public List<int> SkeletonHierarchy { get; private set; }

        #endregion

        public SkinningData(Dictionary<string, AnimationClip> animationClips, List<Matrix> bindPose,
                            List<Matrix> inverseBindPose, List<int> skeletonHierarchy)
        {
            AnimationClips = animationClips;
            BindPose = bindPose;
            InverseBindPose = inverseBindPose;
            SkeletonHierarchy = skeletonHierarchy;
        }

        // for the content reader
        private SkinningData()
        {
        }
    }
}
