using System.Threading;
using Microsoft.Xna.Framework.Audio;
using Xunit;

namespace ShadowMapping.Tests
{
    public class XactTests
    {
        /// <summary>
        /// Every cue that UpdateBGM plays (2.cs:416-476).
        /// </summary>
        static readonly string[] bgmCues =
        {
            "bgm_title2", "bgm_safe", "bgm1", "bgm2", "bgm3", "bgm4", "bgm5",
            "bgm6", "bgm7", "bgm8", "bgm9", "bgm10", "bgm_asa",
        };

        /// <summary>
        /// Loads the built XACT files through the game's Player and plays, loops, pauses, resumes
        /// and stops each BGM cue in the "Music" category.
        /// </summary>
        [Fact]
        public void PlayerPlaysEveryBgmCue()
        {
            ShadowMappingGame.Player player = new ShadowMappingGame.Player("ShadowMapping");
            dynamic p = new Privates(player);

            foreach (string name in bgmCues)
            {
                player.PlayBGM(name);
                Cue bgm = p.bgm;
                Assert.Equal(name, bgm.Name);

                // The placeholder wave lasts 0.1 s, so the cue still plays only if it loops.
                for (int i = 0; i < 5; i++)
                {
                    Thread.Sleep(50);
                    player.Update();
                }
                Assert.True(bgm.IsPlaying, name);

                player.Pause();
                Assert.True(bgm.IsPaused, name);
                player.Resume();
                Assert.True(bgm.IsPlaying && !bgm.IsPaused, name);

                // Minimized and back: the same cue goes on.
                player.PauseBGM();
                Assert.True(bgm.IsPaused, name);
                player.ResumeBGM();
                Assert.True(bgm.IsPlaying && !bgm.IsPaused, name);

                player.StopBGM();
                player.Update();
                Assert.True(bgm.IsStopped, name);
                Assert.Null((object)p.bgm);
            }

            // A track change pauses the track, then plays the next in its place.
            player.PlayBGM("bgm1");
            Cue last = p.bgm;
            player.PauseBGM();
            player.PlayBGM("bgm2");
            Assert.True(last.IsStopped);
            last = p.bgm;
            player.Stop();
            Assert.True(last.IsStopped);

            // StopSE stops the effect that PlaySE started under the name.
            Cue se = player.PlaySE("bgm3");
            player.StopSE("bgm3");
            Assert.True(se.IsStopped);
        }
    }
}
