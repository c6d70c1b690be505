using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace ShadowMapping.Tests
{
    /// <summary>
    /// Play as a player does it: keys through Harness.Press, the mouse buttons through
    /// the X server (xdotool) and the game's Update, with Draw where a test needs it.
    /// </summary>
    [Collection("Game")]
    public class PlayTests
    {
        static readonly TimeSpan Frame = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
        const int Left = 1, Right = 3;

        readonly GameFixture f;
        readonly dynamic g;
        readonly Action pumpEvents;
        TimeSpan clock;

        public PlayTests(GameFixture fixture)
        {
            f = fixture;
            g = fixture.G;
            // The game's own run loop reads SDL's events before every frame; RunOneFrame does not,
            // and SDL only learns of the mouse buttons from them.
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            object platform = typeof(Game).GetField("Platform", all)?.GetValue(f.Game) ?? typeof(Game).GetProperty("Platform", all).GetValue(f.Game);
            MethodInfo loop = platform.GetType().GetMethod("SdlRunLoop", all);
            pumpEvents = () => loop.Invoke(platform, null);
        }

        /// <summary>
        /// Plays the given moves in a new game past the opening, with the early story done and every
        /// stage's enemies held back, then goes back to the title.
        /// </summary>
        void Run(Action play)
        {
            object random = g.random;
            try
            {
                f.Play();
                g.ivtfg[54] = 3;            // puzzle C solved: no shutters
                g.random = new Random(5);   // the same rolls every run
                Array.Fill((float[])g.noencount, 999999f);
                play();
            }
            finally
            {
                Harness.Release();
                Mouse(Right, false);
                Mouse(Left, false);
                Step(2);
                g.random = random;
                f.ToTitle();
            }
        }

        /// <summary>
        /// Arrives on the stage the way an exit's transition sets it up.
        /// </summary>
        void Enter(int stage)
        {
            g.before_stage = g.stage;
            g.stage = stage;
            g.HensuSyokika(2);
            g.MapDataSet();
            g.SetTekiModel();
            g.encount_count = 0;
        }

        /// <summary>
        /// count frames of 1/60 s; with drawEvery, also a Draw after every drawEvery updates, as a
        /// slow machine's fixed-step loop does.
        /// </summary>
        void Step(int count, int drawEvery = 0)
        {
            for (int i = 1; i <= count; i++)
            {
                pumpEvents();
                clock += Frame;
                g.Update(new GameTime(clock, Frame));
                if (drawEvery > 0 && i % drawEvery == 0)
                {
                    g.Draw(new GameTime(clock, Frame * drawEvery));
                }
            }
        }

        bool StepUntil(Func<bool> done, int limit, int drawEvery = 0)
        {
            for (int i = 0; i < limit && !done(); i += Math.Max(drawEvery, 1))
            {
                Step(Math.Max(drawEvery, 1), drawEvery);
            }
            return done();
        }

        void Hold(int frames, params Keys[] keys)
        {
            Harness.Press(keys);
            Step(frames);
            Harness.Release();
        }

        void Tap(params Keys[] keys)
        {
            Hold(1, keys);
            Step(30);
        }

        void Put(Vector3 p, Vector3 forward)
        {
            g.model_pos = p;
            g.model_gravity = 0f;
            // The pointer settles at the window's centre, where the game parks it.
            Step(12);
            g.cameraForward = Vector3.Normalize(forward);
            Step(1);
        }

        static void Mouse(int button, bool down)
        {
            using Process p = Process.Start("xdotool", (down ? "mousedown " : "mouseup ") + button);
            p.WaitForExit();
        }

        /// <summary>
        /// Turns the camera (what the mouse does) so that the next ki shot flies at the target:
        /// shots leave 40 above the feet, bent right by 0.08 and up by 0.03 unless the camera is
        /// pulled in to the model.
        /// </summary>
        void AimAt(Vector3 target)
        {
            Vector3 want = Vector3.Normalize(target - ((Vector3)g.model_pos + new Vector3(0, 40, 0)));
            bool straight = g.camera_dis_time >= 50f && g.camera_dis_ls == 2;
            Vector3 forward = want;
            for (int i = 0; i < 20; i++)
            {
                Vector3 shot = forward + new Vector3(0, 0.03f, 0) + (straight ? Vector3.Zero : Vector3.Cross(Vector3.Up, forward) * -0.08f);
                forward = Vector3.Normalize(forward + want - Vector3.Normalize(shot));
            }
            g.cameraForward = forward;
        }

        /// <summary>
        /// Aims and fires at what target gives (from the shots fired so far), holding the right
        /// button while there is a target, until done; false if not done within limit frames.
        /// </summary>
        bool Shoot(Func<int, Vector3?> target, Func<bool> done, int limit, int drawEvery = 0)
        {
            int ki = g.ki;
            bool firing = false;
            // The left button held, the draw code raises the gun.
            Mouse(Left, true);
            Assert.True(StepUntil(() => g.AIM_mode, 300, 6), "never aimed");
            bool ok = StepUntil(() =>
            {
                Vector3? at = target(ki - (int)g.ki);
                if (at != null)
                {
                    AimAt(at.Value);
                }
                if (firing != (at != null))
                {
                    firing = !firing;
                    Mouse(Right, firing);
                }
                return done();
            }, limit, drawEvery);
            Mouse(Right, false);
            Mouse(Left, false);
            return ok;
        }

        static float Flat(Vector3 a, Vector3 b) => Vector2.Distance(new Vector2(a.X, a.Z), new Vector2(b.X, b.Z));

        /// <summary>
        /// Walks from the arrival point of the same number towards the exit's panel until its
        /// door waits for Ok.
        /// </summary>
        void WalkToExit(int exit, Vector3 panel)
        {
            Vector3 arrival = g.map_startpos[exit];
            Put(arrival, panel - arrival);
            Harness.Press(Keys.W);
            Assert.True(StepUntil(() => g.open_wait, 300), $"exit not reached from {arrival}: at {g.model_pos}");
            Harness.Release();
            Assert.Equal(exit, g.get_exit);
        }

        /// <summary>
        /// Presses Ok at the waiting door and checks that the player comes out on stage at the point.
        /// </summary>
        void GoThrough(int stage, Vector3 at)
        {
            Tap(Keys.Z);
            Assert.True(StepUntil(() => g.stage == stage && g.clear_screen == 0f, 120), $"still on stage {g.stage}");
            Assert.True(Flat(g.model_pos, at) < 1f, $"arrived at {g.model_pos}");
        }

        [Fact]
        public void WWalksAlongTheCameraAndSpaceJumpsAndLandsAgain() => Run(() =>
        {
            Enter(2);
            Vector3 forward = Vector3.Normalize(new Vector3(1, 0, -1));
            Put(Vector3.Zero, forward);
            Hold(60, Keys.W);
            Vector3 moved = g.model_pos;
            // A second at 0.09 per ms, along the camera, on the ground.
            Assert.InRange(moved.Length(), 85f, 95f);
            Assert.True(Vector3.Dot(Vector3.Normalize(moved), forward) > 0.999f, $"moved {moved}");
            Assert.Equal(0f, g.model_gravity);

            Hold(1, Keys.Space);
            Assert.True(g.jump_fg);
            float top = 0;
            Assert.True(StepUntil(() =>
            {
                top = Math.Max(top, g.model_pos.Y);
                return !g.jump_fg && g.model_gravity == 0f && g.model_pos.Y < 0.5f;
            }, 300), $"still in the air at {g.model_pos}");
            Assert.InRange(top, 60f, 90f);
        });

        [Fact]
        public void AimedKiShotsKillAnEnemyForExpAndALevelAndItsCorpseIsLootedForMoney() => Run(() =>
        {
            Enter(2);
            Put(Vector3.Zero, Vector3.Right);
            g.atk = 8;              // a few levels of strength: two shots to a kind-1 enemy
            g.exp = g.nextlv[1] - 3;  // the level is three exp away
            g.SetTekiPara(1, new Vector3(90, 0, 0));
            int enemy = Array.IndexOf((bool[])g.teki_show, true);
            int ki = g.ki, money = g.money, exp = g.exp;

            int lowered = 10;
            bool fireClip = false;
            Assert.True(Shoot(n =>
            {
                fireClip |= g.animationPlayer.CurrentClip == g.clip16;
                lowered = g.teki_life[enemy] > 0 ? Math.Min(lowered, g.teki_life[enemy]) : lowered;
                return g.teki_life[enemy] > 0 ? (Vector3)g.teki_pos[enemy] + new Vector3(0, 29, 0) : null;
            }, () => g.teki_life[enemy] < 1, 600), $"enemy {g.teki_life[enemy]} of 10 left, ki {g.ki}");
            Assert.InRange(lowered, 1, 9);
            Assert.True(g.ki < ki);
            Assert.True(fireClip, "a shot never started the fire clip");

            // It falls, then lies as a corpse; its exp raises the level.
            Assert.True(StepUntil(() => g.teki_shitai_time[enemy] > 0f, 120));
            Assert.Equal(exp + 6, g.exp);
            Assert.Equal(2, g.lv);
            int gold = g.teki_shitai_gold[enemy];
            Assert.True(gold > 0, "no gold rolled");

            // Walk onto it and take it with Ok.
            Harness.Press(Keys.W);
            Assert.True(StepUntil(() => g.shitai_fg == enemy, 120), $"corpse not in reach from {g.model_pos}");
            Harness.Release();
            Tap(Keys.Z);
            Assert.Equal(money + gold, g.money);
            Assert.Equal(0, g.teki_shitai_gold[enemy]);
        });

        [Fact]
        public void AnEnemyAlongsideHitsThePlayerAndAGrabIsShakenOffWithAAndD() => Run(() =>
        {
            Enter(2);
            Put(Vector3.Zero, Vector3.Right);
            g.hpmax = g.hp = 999;   // sturdy enough to wait for a grab
            g.SetTekiPara(1, new Vector3(20, 0, 0));
            int enemy = Array.IndexOf((bool[])g.teki_show, true);

            // Its attack clip runs in the draw code; the hit lands inside its window.
            Assert.True(StepUntil(() => g.hp < 999, 600, 6), "never hit");
            Assert.Contains(999 - (int)g.hp, (int[])g.my_dmg);   // its pop-up

            // A third of its attacks grab; the player snaps to it and stays put.
            Assert.True(StepUntil(() => g.tsukamareta, 3600, 6), "never grabbed");
            Vector3 held = g.model_pos;
            Harness.Press(Keys.W);
            Step(60, 6);
            Harness.Release();
            Assert.True(g.tsukamareta);
            Assert.True(Flat(held, g.model_pos) < 1f, $"walked from {held} to {g.model_pos} while held");

            // Left, right, left, right, left, right: free, with the enemy still there.
            for (int i = 0; i < 20 && g.tsukamareta; i++)
            {
                Harness.Press(i % 2 == 0 ? Keys.A : Keys.D);
                Step(6, 6);
                Harness.Release();
            }
            Assert.False(g.tsukamareta);
            Assert.False(g.teki_tsukamu[enemy]);
            Assert.True(g.teki_life[enemy] > 0);
        });

        [Fact]
        public void DyingReturnsToThePressStartScreenASecondLaterWithAFreshGame() => Run(() =>
        {
            Enter(2);
            Put(Vector3.Zero, Vector3.Right);
            g.lv = 6;
            g.money = 5000;
            g.hp = 1;
            g.ijo = 1;   // poisoned: every 3 s takes hpmax / 14
            Assert.True(StepUntil(() => g.hp < 1, 200), "poison never struck");
            Assert.True(g.gameover_time > 0f);
            Step(50);
            Assert.Equal(0, g.title_screen);
            Step(20);

            Assert.Equal((1, false), ((int)g.title_screen, (bool)g.main_screen));
            // stage, level, money, hp and ailment as a new game has them
            Assert.Equal((1, 1, 180, 50, 0), ((int)g.stage, (int)g.lv, (int)g.money, (int)g.hp, (int)g.ijo));
        });

        [Fact]
        public void OkOnTheBedSavesToTheChosenSlotAndThePlayerSleepsAndWakes() => Run(() =>
        {
            Enter(4);
            DateTime before = DateTime.UtcNow;
            Vector3 bed = g.map_bed_standpos;
            Put(bed, Vector3.Forward);
            g.hp = 7;
            g.lv = 3;
            Assert.True(g.save_able);

            Tap(Keys.Z);
            Assert.Equal(1, g.save_screen);
            Assert.Equal(g.hpmax, g.hp);
            for (int i = 0; i < 3; i++)
            {
                Tap(Keys.W);
            }
            Assert.Equal(0, g.title_yubi_y);
            Hold(1, Keys.Z);
            if (g.save_screen == 2)
            {
                Step(30);
                Tap(Keys.Z);   // the slot was used: overwrite it
            }
            Assert.True(StepUntil(() => g.bed_ivt, 60), "never saved");

            string file = Directory.GetFiles(Harness.StorageRoot, "savedata_1", SearchOption.AllDirectories).Single();
            Assert.True(File.GetLastWriteTimeUtc(file) >= before.AddSeconds(-1));
            Assert.Equal((3, 0), ((int)g.s_lv[0], (int)g.save_screen));
            // asleep on the bed for 3 s
            Assert.Equal(bed, g.model_pos);
            Assert.True(g.ivt_time > 2000f);

            Assert.True(StepUntil(() => !g.bed_ivt, 200), "never woke");
            Assert.Equal(0f, g.ivt_time);
        });

        [Fact]
        public void ALockedDoorRefusesOkWithoutItsKeyAndOpensWithIt() => Run(() =>
        {
            Enter(6);
            int[] doors = g.map_exit_door;
            Assert.Equal(17, doors[1]);
            Assert.Equal(11, g.map_exit_startstage[1]);
            WalkToExit(1, new Vector3(-594, 0, 19));

            Tap(Keys.Z);
            Assert.Equal((6, 17, true), ((int)g.stage, doors[1], (bool)g.open_wait));
            Assert.True(g.dame_msg_timer2 > 0f);   // the refusal

            // Found the key: Ok opens the door and the player goes through.
            int[] items = g.shozihin;
            items[Array.IndexOf(items, 99)] = 17;
            GoThrough(11, new Vector3(50, 0, 320));
        });

        [Fact]
        public void PuzzleAShootingTheThreePillarsDownTogetherSolvesIt() => Run(() =>
        {
            Enter(13);
            Put(new Vector3(-102, 0, 690), Vector3.Backward);
            g.kimax = g.ki = 60;
            // Round the three, a shot each every 300 ms, so each keeps sinking until it sits.
            Assert.True(Shoot(n => ((Vector3[])g.pzl_A_pos)[n % 3], () => g.ivtfg[50] == 1, 900),
                $"pillars at {string.Join(", ", ((Vector3[])g.pzl_A_pos).Take(3).Select(p => p.Y))}");
            Assert.All(((Vector3[])g.pzl_A_pos).Take(3), p => Assert.Equal(10f, p.Y));
        });

        [Fact]
        public void PuzzleBCarryingColoursBetweenThePadsAtADashSolvesIt() => Run(() =>
        {
            Enter(14);
            int[] ivtfg = g.ivtfg;
            Assert.Equal(new[] { 3, 2, 1 }, ivtfg.Skip(51).Take(3));
            // Red from the last pad onto the middle one, then blue from the first onto it.
            Put(new Vector3(344, 0, 410), Vector3.Forward);
            Assert.Equal(53, g.pzl_B_ger_panel);
            Harness.Press(Keys.LeftShift, Keys.W);
            Assert.True(StepUntil(() => g.pzl_B_ger_panel == 51, 300), $"at {g.model_pos}");
            Harness.Release();
            Assert.Equal(new[] { 3, 1, 2 }, ivtfg.Skip(51).Take(3));
            Harness.Press(Keys.LeftShift, Keys.S);
            Assert.True(StepUntil(() => ivtfg[52] == 3, 300), $"at {g.model_pos}");
            Harness.Release();
            Assert.Equal(new[] { 1, 3, 2 }, ivtfg.Skip(51).Take(3));

            // Solved, the pads take no more colours.
            Put(new Vector3(344, 0, 410), Vector3.Forward);
            Assert.Equal(0, g.pzl_B_ger_panel);

            // Ok then opens exit 2, door 98, to stage 15's arrival slot 0.
            Assert.Equal(98, g.map_exit_door[2]);
            WalkToExit(2, new Vector3(-212, 0, 449));
            GoThrough(15, new Vector3(243, 0, 69));
        });

        [Fact]
        public void PuzzleDShootingTheBlocksIntoPlaceWhileStandingInTheSquareSolvesIt() => Run(() =>
        {
            Enter(20);
            Put(new Vector3(-161, 127, 192), Vector3.Right);
            g.kimax = g.ki = 60;
            float[] goal = { 230, 200, 170 };
            Func<int, bool> placed = i => Math.Abs(((Vector3[])g.pzl_D_pos)[i].Z - goal[i]) < 5;
            // Each shot slides a still block 10 along Z, bouncing at 170 and 290; a moving
            // block lets shots through, so the farthest is shot first.
            Assert.True(Shoot(n =>
            {
                float[] moving = g.pzl_D_time;
                int next = new[] { 2, 1, 0 }.FirstOrDefault(i => moving[i] == 0f && !placed(i), -1);
                return next < 0 ? null : ((Vector3[])g.pzl_D_pos)[next];
            }, () => g.ivtfg[55] == 2, 2400),
                $"blocks at {string.Join(", ", ((Vector3[])g.pzl_D_pos).Take(3).Select(p => p.Z))}, ki {g.ki}");
            Assert.True(Enumerable.Range(0, 3).All(placed));
        });

        [Fact]
        public void TheBossFallsToItsEyeAndNoseThenItsMouthAndItsStageIsCleared() => Run(() =>
        {
            g.noencount[26] = 0f;   // the boss waits on the first visit
            Enter(26);
            Put(new Vector3(250, -143, -143), Vector3.Right);
            Assert.Equal(1, g.teki_total);
            int boss = Array.IndexOf((int[])g.teki_no, 12);
            int[] lives = g.boss_life;
            Assert.Equal(new[] { 7, 7 }, lives.Take(2));
            // A late-game player: sturdy, strong, and in the helmet against paralysis.
            g.hpmax = g.hp = 9999;
            g.kimax = g.ki = 99;
            g.atk = 60;
            int slot = Array.IndexOf((int[])g.shozihin, 99);
            g.shozihin[slot] = g.body_set_head = 32;
            g.shozihin_soubi[slot] = 0;
            g.ItemSPAbilities();

            // The eye (bone 9) while it lasts, the nose (12), then the mouth (7), each once
            // the boss is out of its hit-stun.
            int lifeAtMouth = 0;
            Assert.True(Shoot(n =>
            {
                if (g.teki_damage[boss] != 0f || g.teki_life[boss] < 1)
                {
                    return null;
                }
                Matrix[] bones = g.teki_animationPlayer[boss].GetWorldTransforms();
                if (lives[0] > 0 || lives[1] > 0)
                {
                    return bones[lives[0] > 0 ? 9 : 12].Translation;
                }
                lifeAtMouth = lifeAtMouth > 0 ? lifeAtMouth : g.teki_life[boss];
                return (Matrix.CreateTranslation(0, 15, 2) * bones[7]).Translation;
            }, () => g.teki_life[boss] < 1, 3600, 6),
                $"boss life {g.teki_life[boss]}, eye {lives[0]}, nose {lives[1]}");
            // Each eye and nose hit takes one point; body hits none.
            Assert.Equal(160 - 14, lifeAtMouth);
            Step(2);
            Assert.Equal(0, g.teki_total);
            Assert.Equal(1, g.ivtfg[26]);
        });
    }
}
