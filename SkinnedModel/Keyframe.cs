using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace SkinnedModel
{
    /// <summary>
    /// The pose of one bone at one moment of an animation clip.
    /// </summary>
    public class Keyframe
    {
        public Keyframe(int bone, TimeSpan time, Matrix transform)
        {
            Bone = bone;
            Time = time;
            Transform = transform;
        }

        // Used by the content reader, which fills the properties afterwards.
        private Keyframe()
        {
        }

        /// <summary>
        /// Index of the bone this keyframe moves.
        /// </summary>
        [ContentSerializer]
        public int Bone { get; private set; }

        /// <summary>
        /// Time from the start of the clip.
        /// </summary>
        [ContentSerializer]
        public TimeSpan Time { get; private set; }

        /// <summary>
        /// The bone's transform relative to its parent.
        /// </summary>
        [ContentSerializer]
        public Matrix Transform { get; private set; }
    }
}
