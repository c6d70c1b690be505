using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace SkinnedModel
{
    /// <summary>
    /// What a skinned model carries in its Tag: its clips by name and its skeleton.
    /// </summary>
    public class SkinningData
    {
        public SkinningData(Dictionary<string, AnimationClip> animationClips, List<Matrix> bindPose,
            List<Matrix> inverseBindPose, List<int> skeletonHierarchy)
        {
            AnimationClips = animationClips;
            BindPose = bindPose;
            InverseBindPose = inverseBindPose;
            SkeletonHierarchy = skeletonHierarchy;
        }

        // Used by the content reader, which fills the properties afterwards.
        private SkinningData()
        {
        }

        [ContentSerializer]
        public Dictionary<string, AnimationClip> AnimationClips { get; private set; }

        /// <summary>
        /// Each bone's rest transform relative to its parent.
        /// </summary>
        [ContentSerializer]
        public List<Matrix> BindPose { get; private set; }

        /// <summary>
        /// Each bone's inverse rest transform in model space.
        /// </summary>
        [ContentSerializer]
        public List<Matrix> InverseBindPose { get; private set; }

        /// <summary>
        /// Each bone's parent index; a parent always comes before its children.
        /// </summary>
        [ContentSerializer]
        public List<int> SkeletonHierarchy { get; private set; }
    }
}
