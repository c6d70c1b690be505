using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace SkinnedModel
{
    /// <summary>
    /// Plays the clips of one skinned model and computes its bone, world and skin matrices.
    /// </summary>
    public class AnimationPlayer
    {
        AnimationClip currentClipValue;
        TimeSpan currentTimeValue;
        int currentKeyframe;

        // Set when a relative advance wrapped past the end of the clip, so that a OneUpdate in
        // the same frame still reports the end that UpdateBoneTransforms skipped over.
        bool crossedEnd;

        Matrix[] boneTransforms;
        Matrix[] worldTransforms;
        Matrix[] skinTransforms;

        SkinningData skinningDataValue;

        public AnimationPlayer(SkinningData skinningData)
        {
            if (skinningData == null)
                throw new ArgumentNullException("skinningData");

            skinningDataValue = skinningData;

            boneTransforms = new Matrix[skinningData.BindPose.Count];
            worldTransforms = new Matrix[skinningData.BindPose.Count];
            skinTransforms = new Matrix[skinningData.BindPose.Count];
        }

        /// <summary>
        /// Starts the clip from its beginning, even when it is already playing.
        /// </summary>
        public void StartClip(AnimationClip clip)
        {
            if (clip == null)
                throw new ArgumentNullException("clip");

            currentClipValue = clip;
            currentTimeValue = TimeSpan.Zero;
            currentKeyframe = 0;
            crossedEnd = false;

            skinningDataValue.BindPose.CopyTo(boneTransforms, 0);
        }

        /// <summary>
        /// Switches to the clip, but leaves it running when it is already the current one, so
        /// that it can be called every frame.
        /// </summary>
        public void StartClip2(AnimationClip clip)
        {
            if (clip == currentClipValue)
                return;

            StartClip(clip);
        }

        /// <summary>
        /// Advances the current clip, looping at its end, and updates all three sets of matrices.
        /// </summary>
        public void Update(TimeSpan time, bool relativeToCurrentTime, Matrix rootTransform)
        {
            UpdateBoneTransforms(time, relativeToCurrentTime);
            crossedEnd = false;
            UpdateWorldTransforms(rootTransform);
            UpdateSkinTransforms();
        }

        /// <summary>
        /// Advances the current clip once through: at its end the pose holds on the last keyframes
        /// and the call returns true.
        /// </summary>
        public bool OneUpdate(TimeSpan time, bool relativeToCurrentTime, Matrix rootTransform)
        {
            if (currentClipValue == null)
                throw new InvalidOperationException("AnimationPlayer.OneUpdate was called before StartClip");

            bool ended = crossedEnd;
            crossedEnd = false;

            if (relativeToCurrentTime)
                time += currentTimeValue;

            if (time >= currentClipValue.Duration)
            {
                ended = true;
                time = currentClipValue.Duration;
            }

            ApplyKeyframes(time);
            UpdateWorldTransforms(rootTransform);
            UpdateSkinTransforms();

            return ended;
        }

        /// <summary>
        /// Moves the clip to the given time, looping at its end, and updates the bone matrices.
        /// </summary>
        public void UpdateBoneTransforms(TimeSpan time, bool relativeToCurrentTime)
        {
            if (currentClipValue == null)
                throw new InvalidOperationException("AnimationPlayer.Update was called before StartClip");

            if (relativeToCurrentTime)
            {
                time += currentTimeValue;

                while (time >= currentClipValue.Duration)
                {
                    time -= currentClipValue.Duration;
                    crossedEnd = true;
                }
            }

            if ((time < TimeSpan.Zero) || (time >= currentClipValue.Duration))
                throw new ArgumentOutOfRangeException("time");

            ApplyKeyframes(time);
        }

        // Applies every keyframe up to the time; going back in time starts over from the bind pose.
        void ApplyKeyframes(TimeSpan time)
        {
            if (time < currentTimeValue)
            {
                currentKeyframe = 0;
                skinningDataValue.BindPose.CopyTo(boneTransforms, 0);
            }

            currentTimeValue = time;

            IList<Keyframe> keyframes = currentClipValue.Keyframes;

            while (currentKeyframe < keyframes.Count)
            {
                Keyframe keyframe = keyframes[currentKeyframe];

                if (keyframe.Time > currentTimeValue)
                    break;

                boneTransforms[keyframe.Bone] = keyframe.Transform;

                currentKeyframe++;
            }
        }

        /// <summary>
        /// Computes each bone's world matrix from the player's own bone matrices.
        /// </summary>
        public void UpdateWorldTransforms(Matrix rootTransform)
        {
            UpdateWorldTransforms(rootTransform, boneTransforms);
        }

        /// <summary>
        /// Computes each bone's world matrix from the caller's bone matrices, which may hold
        /// bones changed by hand and may be longer than the skeleton.
        /// </summary>
        public void UpdateWorldTransforms(Matrix rootTransform, Matrix[] boneTransforms)
        {
            worldTransforms[0] = boneTransforms[0] * rootTransform;

            for (int bone = 1; bone < worldTransforms.Length; bone++)
            {
                int parentBone = skinningDataValue.SkeletonHierarchy[bone];

                worldTransforms[bone] = boneTransforms[bone] * worldTransforms[parentBone];
            }
        }

        /// <summary>
        /// Computes the matrices the skinning shader takes.
        /// </summary>
        public void UpdateSkinTransforms()
        {
            for (int bone = 0; bone < skinTransforms.Length; bone++)
            {
                skinTransforms[bone] = skinningDataValue.InverseBindPose[bone] * worldTransforms[bone];
            }
        }

        public Matrix[] GetBoneTransforms()
        {
            return boneTransforms;
        }

        public Matrix[] GetWorldTransforms()
        {
            return worldTransforms;
        }

        public Matrix[] GetSkinTransforms()
        {
            return skinTransforms;
        }

        public AnimationClip CurrentClip
        {
            get { return currentClipValue; }
        }

        public TimeSpan CurrentTime
        {
            get { return currentTimeValue; }
        }
    }
}
