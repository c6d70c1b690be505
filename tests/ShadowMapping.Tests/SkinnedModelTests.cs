/*
 * Tests AnimationPlayer against a three-bone skeleton that Skeleton builds, stepping it by fixed
 * time spans and checking clip time, end reporting and bone transforms. Each test makes a fresh
 * player, starts a clip with StartClip, and advances it with Update, UpdateBoneTransforms or
 * OneUpdate. Transforms are then read back through GetWorldTransforms and GetSkinTransforms.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using SkinnedModel;
using Xunit;

namespace ShadowMapping.Tests
{
    public class SkinnedModelTests
    {
        static readonly TimeSpan Frame = TimeSpan.FromMilliseconds(100);

        // Three bones in a chain; the clip moves bone 1 up by 10 at 500 ms.
        static SkinningData Skeleton(out AnimationClip clip, out AnimationClip other)
        {
            // Bind pose and inverse bind pose are both identity, so each bone's skin transform
            // equals its world transform. The last test relies on this.
            List<Matrix> identity = new List<Matrix> { Matrix.Identity, Matrix.Identity, Matrix.Identity };
            clip = new AnimationClip(TimeSpan.FromMilliseconds(950), new List<Keyframe>
            {
                new Keyframe(1, TimeSpan.Zero, Matrix.Identity),
                new Keyframe(1, TimeSpan.FromMilliseconds(500), Matrix.CreateTranslation(0, 10, 0)),
            });
            // An empty clip of the same length, used only to check switching clips.
            other = new AnimationClip(TimeSpan.FromMilliseconds(950), new List<Keyframe>());
            return new SkinningData(new Dictionary<string, AnimationClip> { { "motion_01", clip }, { "motion_02", other } },
                identity, identity, new List<int> { -1, 0, 1 });
        }

        [Fact]
        public void OneUpdatePlaysOnceAndReportsTheEndLikeTheEnemyDeathWaits()
        {
            AnimationClip clip, other;
            AnimationPlayer player = new AnimationPlayer(Skeleton(out clip, out other));
            player.StartClip(clip);

            int frames = 0;
            while (!player.OneUpdate(Frame, true, Matrix.Identity))
            {
                frames++;
            }

            // With 100 ms steps, the calls at 100 to 900 ms return false, nine in all. The tenth
            // call passes 950 ms, returns true and holds the time at the duration.
            Assert.Equal(9, frames);
            Assert.Equal(clip.Duration, player.CurrentTime);
            // Bone 2 inherits bone 1's upward translation of 10 through the chain, since bone 2
            // has no keyframes of its own.
            Assert.Equal(10f, player.GetWorldTransforms()[2].Translation.Y);
            // It holds at the end instead of looping.
            Assert.True(player.OneUpdate(Frame, true, Matrix.Identity));
            Assert.Equal(clip.Duration, player.CurrentTime);
        }

        [Fact]
        public void OneUpdateReportsAnEndThatUpdateBoneTransformsCrossedInTheSameFrame()
        {
            AnimationClip clip, other;
            AnimationPlayer player = new AnimationPlayer(Skeleton(out clip, out other));
            player.StartClip(clip);
            // The clip now stands at 900 of its 950 ms.
            player.Update(TimeSpan.FromMilliseconds(900), true, Matrix.Identity);

            // The player's aim clips advance twice a frame: the first call wraps past the end.
            player.UpdateBoneTransforms(Frame, true);
            // OneUpdate with zero elapsed time still returns true, so an end crossed by the
            // earlier call is reported too.
            Assert.True(player.OneUpdate(TimeSpan.Zero, true, Matrix.Identity));

            // A looping Update that wraps does not leave the end behind for a later OneUpdate.
            player.StartClip(clip);
            // Looping 1000 ms wraps the time to 50 ms, so the next 100 ms only reaches 150 ms and
            // reports no end.
            player.Update(TimeSpan.FromMilliseconds(1000), true, Matrix.Identity);
            Assert.False(player.OneUpdate(Frame, true, Matrix.Identity));
        }

        [Fact]
        public void StartClip2KeepsTheCurrentClipRunningAndStartClipRestartsIt()
        {
            AnimationClip clip, other;
            AnimationPlayer player = new AnimationPlayer(Skeleton(out clip, out other));
            player.StartClip(clip);
            player.Update(TimeSpan.FromMilliseconds(600), true, Matrix.Identity);

            player.StartClip2(clip);
            // Milliseconds is the millisecond component of the time, which equals the whole time
            // here because it is under a second.
            Assert.Equal(600, player.CurrentTime.Milliseconds);

            player.StartClip2(other);
            Assert.Same(other, player.CurrentClip);
            Assert.Equal(TimeSpan.Zero, player.CurrentTime);

            player.StartClip(other);
            player.Update(Frame, true, Matrix.Identity);
            // After 100 ms of other, StartClip on the same clip resets the time to zero, unlike
            // StartClip2.
            player.StartClip(other);
            Assert.Equal(TimeSpan.Zero, player.CurrentTime);
        }

        [Fact]
        public void WorldTransformsReadTheCallersBonesOverTheSkeletonOnly()
        {
            AnimationClip clip, other;
            AnimationPlayer player = new AnimationPlayer(Skeleton(out clip, out other));
            player.StartClip(clip);
            player.Update(Frame, true, Matrix.Identity);

            // Like the boss's teki_boneTransforms: longer than the skeleton, one bone changed.
            Matrix[] bones = new Matrix[14];
            player.GetBoneTransforms().CopyTo(bones, 0);
            // Bone 1's local transform becomes a move of 5 along Z in place of the clip's pose.
            bones[1] = Matrix.CreateTranslation(0, 0, 5);
            player.UpdateWorldTransforms(Matrix.CreateTranslation(100, 0, 0), bones);
            player.UpdateSkinTransforms();

            // Bones 0 and 2 stay identity, so bone 2's world transform is bone 1's Z move of 5
            // combined with the root's X move of 100.
            Assert.Equal(new Vector3(100, 0, 5), player.GetWorldTransforms()[2].Translation);
            Assert.Equal(new Vector3(100, 0, 5), player.GetSkinTransforms()[2].Translation);
        }
    }
}
