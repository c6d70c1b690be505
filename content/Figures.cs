using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;
using SkinnedModel;

namespace ContentBuilder
{
    /// <summary>
    /// Skinned placeholder figures: a box body about 39 units tall on a fixed skeleton, with
    /// clips that hold the rest pose and sway the spine once half-way through.
    /// </summary>
    static class Figures
    {
        /// <summary>
        /// The skeleton, parent before child and in the depth-first order the ModelProcessor
        /// numbers bones in, so these indices are the ones the game reads: 7 chest (player
        /// attachment, boss mouth), 9 head (boss eye), 12 nose (boss nose, mons_i weak point),
        /// 14 crown (mons_a/g/h weak point). Offsets are from the parent.
        /// </summary>
        static readonly string[] boneNames =
        {
            "root", "hips", "leg_l", "leg_r", "arm_l", "arm_r", "spine", "chest",
            "neck", "head", "eye_l", "eye_r", "nose", "brow", "crown",
        };

        static readonly int[] boneParents = { -1, 0, 1, 1, 1, 1, 1, 6, 7, 8, 9, 9, 9, 9, 9 };

        static readonly Vector3[] boneOffsets =
        {
            new Vector3(0, 0, 0),
            new Vector3(0, 14, 0),
            new Vector3(3, 0, 0),
            new Vector3(-3, 0, 0),
            new Vector3(7, 11, 0),
            new Vector3(-7, 11, 0),
            new Vector3(0, 7, 0),
            new Vector3(0, 6, 0),
            new Vector3(0, 4, 0),
            new Vector3(0, 4, 0),
            new Vector3(2, 1, 3),
            new Vector3(-2, 1, 3),
            new Vector3(0, 0, 4),
            new Vector3(0, 2, 3),
            new Vector3(0, 4, 0),
        };

        /// <summary>
        /// Builds one figure; its Tag is the SkinningData.
        /// </summary>
        public static ModelContent Build(Assets.FigureSpec spec)
        {
            int count = spec.Bones;
            float s = spec.Scale;

            // The skeleton as BoneContent nodes; each node's transform is its rest pose.
            BoneContent[] nodes = new BoneContent[count];
            List<Matrix> bindPose = new List<Matrix>();
            List<Matrix> inverseBindPose = new List<Matrix>();
            List<int> hierarchy = new List<int>();
            Matrix[] absolute = new Matrix[count];
            for (int i = 0; i < count; i++)
            {
                Matrix local = Matrix.CreateTranslation(boneOffsets[i] * s);
                nodes[i] = new BoneContent { Name = boneNames[i], Transform = local };
                int parent = boneParents[i];
                absolute[i] = parent < 0 ? local : local * absolute[parent];
                if (parent >= 0)
                {
                    nodes[parent].Children.Add(nodes[i]);
                }
                bindPose.Add(local);
                inverseBindPose.Add(Matrix.Invert(absolute[i]));
                hierarchy.Add(parent);
            }
            IList<BoneContent> flat = MeshHelper.FlattenSkeleton(nodes[0]);
            for (int i = 0; i < count; i++)
            {
                if (flat[i] != nodes[i])
                {
                    throw new InvalidOperationException("Bone order differs from the processor's.");
                }
            }

            Shape body = new Shape();
            Part(body, absolute, 2, new Vector3(-1.5f, -14, -2), new Vector3(1.5f, 0, 2), s);   // legs
            Part(body, absolute, 3, new Vector3(-1.5f, -14, -2), new Vector3(1.5f, 0, 2), s);
            Part(body, absolute, 1, new Vector3(-5, 0, -3), new Vector3(5, 7, 3), s);           // hips to waist
            Part(body, absolute, 7, new Vector3(-5, -6, -3), new Vector3(5, 4, 3), s);          // chest
            Part(body, absolute, 4, new Vector3(-1.5f, -12, -1.5f), new Vector3(1.5f, 0, 1.5f), s);
            Part(body, absolute, 5, new Vector3(-1.5f, -12, -1.5f), new Vector3(1.5f, 0, 1.5f), s);
            Part(body, absolute, 9, new Vector3(-3.5f, -1, -3.5f), new Vector3(3.5f, 6, 3.5f), s);

            Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
            for (int c = 1; c <= spec.Clips; c++)
            {
                // motion_02 (the enemies' attack) is timed by the code up to 900 ms.
                float seconds = c == 2 ? 0.96f : 0.8f;
                clips.Add(string.Format("motion_{0:00}", c), Clip(bindPose, seconds, 0.03f * (c % 5 + 1)));
            }

            ModelContent model = Models.BuildSkinned(spec.Name, body, Models.Skinned(spec.Color), nodes[0], flat);
            model.Tag = new SkinningData(clips, bindPose, inverseBindPose, hierarchy);
            return model;
        }

        /// <summary>
        /// A box around a bone, given in the bone's space at rest, bound to that bone.
        /// </summary>
        static void Part(Shape shape, Matrix[] absolute, int bone, Vector3 min, Vector3 max, float s)
        {
            Vector3 at = absolute[bone].Translation;
            shape.Box(at + min * s, at + max * s, bone, false);
        }

        /// <summary>
        /// Every bone at rest at time 0; at half time the spine turns by sway radians.
        /// </summary>
        static AnimationClip Clip(List<Matrix> bindPose, float seconds, float sway)
        {
            List<Keyframe> keyframes = new List<Keyframe>();
            for (int b = 0; b < bindPose.Count; b++)
            {
                keyframes.Add(new Keyframe(b, TimeSpan.Zero, bindPose[b]));
            }
            TimeSpan half = TimeSpan.FromSeconds(seconds / 2);
            keyframes.Add(new Keyframe(6, half, Matrix.CreateRotationY(sway) * bindPose[6]));
            return new AnimationClip(TimeSpan.FromSeconds(seconds), keyframes);
        }
    }
}
