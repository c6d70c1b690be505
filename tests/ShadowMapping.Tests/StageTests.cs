using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace ShadowMapping.Tests
{
    /// <summary>
    /// The placeholder stages, probed by the game's own Update (UpdatePicking): where the code
    /// puts the player there is ground, and every exit panel can be walked into.
    /// </summary>
    [Collection("Game")]
    public class StageTests
    {
        static readonly TimeSpan Frame = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

        static readonly int[] AllStages = Enumerable.Range(1, 28).ToArray();

        readonly GameFixture f;
        readonly dynamic g;
        TimeSpan clock;

        public StageTests(GameFixture fixture)
        {
            f = fixture;
            g = fixture.G;
        }

        /// <summary>
        /// A new game past the opening with no story events in the way and, when storyDone, no
        /// shutters (puzzle C solved) and the bosses beaten (their arenas open).
        /// </summary>
        void Start(bool storyDone = true)
        {
            f.Play();
            if (storyDone)
            {
                int[] ivtfg = g.ivtfg;
                ivtfg[54] = 3;
                ivtfg[25] = ivtfg[26] = ivtfg[27] = 1;
            }
        }

        /// <summary>
        /// Loads the stage with every stage's enemies held back (MapDataSet turns 999999 into a
        /// minute's cooldown).
        /// </summary>
        void Enter(int stage)
        {
            float[] noencount = g.noencount;
            Array.Fill(noencount, 999999f);
            g.stage = stage;
            g.MapDataSet();
        }

        /// <summary>
        /// Runs the game's Update for count frames of 1/60 s without drawing.
        /// </summary>
        void Step(int count)
        {
            for (int i = 0; i < count; i++)
            {
                clock += Frame;
                g.Update(new GameTime(clock, Frame));
            }
        }

        /// <summary>
        /// Puts the player at p facing forward and lets a few frames run.
        /// </summary>
        void Put(Vector3 p, Vector3 forward)
        {
            g.model_pos = p;
            g.model_gravity = 0f;
            g.cameraForward = forward;
            Step(10);
        }

        void AssertStandsAt(Vector3 p, string what)
        {
            Vector3 at = g.model_pos;
            Assert.True(g.model_gravity == 0f && Math.Abs(at.Y - p.Y) < 1, $"stage {g.stage} {what} {p}: at {at}, falling {g.model_gravity}");
        }

        List<Vector3> Arrivals()
        {
            Vector3[] slots = g.map_startpos;
            return slots.Where(p => p != Vector3.Zero).ToList();
        }

        [Fact]
        public void ThePlayerStandsAtEveryArrivalBedChestTraderAndPuzzleSpot()
        {
            try
            {
                Start();
                foreach (int stage in AllStages)
                {
                    Enter(stage);
                    foreach (Vector3 p in Arrivals())
                    {
                        Put(p, Vector3.Forward);
                        AssertStandsAt(p, "arrival");
                    }
                    Vector2 near = g.bed_near;
                    if (near.X != 9999f)
                    {
                        // The stand point and the corners of the rectangle the bed check takes.
                        Vector2 far = g.bed_far;
                        Vector3 bed = g.map_bed_standpos;
                        Put(bed, g.map_bed_standrot);
                        AssertStandsAt(bed, "bed");
                        foreach (Vector2 corner in new[] { near, far, new Vector2(near.X, far.Y), new Vector2(far.X, near.Y) })
                        {
                            Vector2 inside = corner + Vector2.Normalize((near + far) / 2 - corner) * 3;
                            Put(new Vector3(inside.X, bed.Y, inside.Y), Vector3.Forward);
                            AssertStandsAt(bed, "bed corner");
                        }
                    }
                    int[,] chests = g.takara_para;
                    Vector3[,] chestPositions = g.takara_pos;
                    for (int j = 0; j < chests.GetLength(1); j++)
                    {
                        if (chests[stage, j] == 1 || (chests[stage, j] >= 100 && chests[stage, j] <= 199))
                        {
                            Put(chestPositions[stage, j], Vector3.Forward);
                            AssertStandsAt(chestPositions[stage, j], "chest");
                            Assert.Equal(j, g.takara_openable);
                        }
                    }
                    int[] goods = g.shohin;
                    if (goods[0] != 99)
                    {
                        Put(g.shonin_pos, Vector3.Forward);
                        AssertStandsAt(g.shonin_pos, "trader");
                        Assert.True(g.shonin_talkable);
                    }
                }

                // Where the new game and the opening put the player, where the shutters send
                // them back to, and the puzzle spots: the ground before stage 13's pillars, stage
                // 14's coloured pads, stage 20's standing square and the ground under its blocks.
                var spots = new[]
                {
                    (1, new Vector3(216, 16, 116)), (1, new Vector3(-158, 0, 18)), (1, new Vector3(172, -20, 55)),
                    (7, new Vector3(143, 0, 247)), (14, new Vector3(219, 0, -437)),
                    (13, new Vector3(-55.5f, 0, 740)), (13, new Vector3(-148.5f, 0, 740)),
                    (14, new Vector3(344, 0, -270)), (14, new Vector3(344, 0, 70)), (14, new Vector3(344, 0, 410)),
                    (20, new Vector3(-161, 127, 192)), (20, new Vector3(30, 131, 230)),
                };
                foreach ((int stage, Vector3 p) in spots)
                {
                    Enter(stage);
                    Put(p, Vector3.Forward);
                    AssertStandsAt(p, "puzzle spot");
                }
            }
            finally
            {
                f.ToTitle();
            }
        }

        [Fact]
        public void EveryExitStandsClearOfTheArrivalsAndTakesThePlayerWhereTheCodeSays()
        {
            try
            {
                Dictionary<string, Vector2> listed = ExitsInReadme();
                Start();
                foreach (int stage in AllStages)
                {
                    Model[] exits = g.map_exit;
                    for (int k = 0; k < exits.Length; k++)
                    {
                        Enter(stage);
                        if (exits[k] == null)
                        {
                            continue;
                        }
                        int to = g.map_exit_startstage[k];
                        Vector3 arrivalThere = GetStart(to, g.map_exit_startposno[k]);
                        Enter(stage);
                        Vector3[] panel = (Vector3[])((Dictionary<string, object>)exits[k].Tag)["Vertices"];
                        Vector3 center = panel.Aggregate(Vector3.Zero, (a, b) => a + b) / panel.Length;
                        string name = $"map{(stage == 26 || stage == 27 ? 25 : stage)}_exit{k}";
                        Assert.True(Vector2.Distance(listed[name], new Vector2(center.X, center.Z)) < 1, name + " is not where the README says");
                        foreach (Vector3 arrival in Arrivals())
                        {
                            // Arriving, even facing the panel, touches no exit.
                            Put(arrival, Flat(center - arrival));
                            Assert.False(g.open_wait || g.clear_screen != 0f, $"stage {stage} arrival {arrival} touches an exit");
                        }

                        // From the nearest arrival, walk into it; keys are not the point here.
                        Vector3 start = Arrivals().OrderBy(p => Vector2.Distance(new Vector2(p.X, p.Z), new Vector2(center.X, center.Z))).First();
                        int[] doors = g.map_exit_door;
                        doors[k] = 100;
                        Put(start, Flat(center - start));
                        Harness.Press(Keys.W);
                        for (int i = 0; i < 600 && !g.open_wait; i++)
                        {
                            Step(1);
                        }
                        Harness.Release();
                        Assert.True(g.open_wait, $"stage {stage} exit {k} not reached from {start}: at {g.model_pos}");
                        Assert.Equal(k, g.get_exit);

                        // Ok opens it, and the player arrives where the code says, standing.
                        Harness.Press(Keys.Z);
                        Step(1);
                        Harness.Release();
                        for (int i = 0; i < 600 && (g.stage != to || g.clear_screen != 0f); i++)
                        {
                            Step(1);
                        }
                        Step(10);
                        Assert.True(to == g.stage, $"stage {stage} exit {k}: still on {g.stage} at {g.model_pos}");
                        AssertStandsAt(arrivalThere, "arrival from stage " + stage);
                    }
                }
            }
            finally
            {
                Harness.Release();
                f.ToTitle();
            }
        }

        [Fact]
        public void EveryRampIsWalkedUpAndDownAndTheWallsHoldThePlayerIn()
        {
            try
            {
                Start();
                foreach (int stage in AllStages.Where(s => s != 26 && s != 27))
                {
                    Enter(stage);
                    Model ground = g.models[0];
                    Vector3[] vertices = (Vector3[])((Dictionary<string, object>)ground.Tag)["Vertices"];

                    // Every rectangle is two triangles in a row; a ramp is one with four corners
                    // at different places and heights.
                    for (int i = 0; i + 5 < vertices.Length; i += 6)
                    {
                        Vector3[] corners = vertices.Skip(i).Take(6).Distinct().OrderBy(v => v.Y).ToArray();
                        if (corners.Length != 4 || corners[3].Y - corners[0].Y < 1 || corners.Select(v => new Vector2(v.X, v.Z)).Distinct().Count() != 4)
                        {
                            continue;
                        }
                        Vector3 bottom = (corners[0] + corners[1]) / 2;
                        Vector3 top = (corners[2] + corners[3]) / 2;
                        Vector3 up = Flat(top - bottom);
                        Put(bottom - up * 10, up);
                        Walk(() => g.model_pos.Y >= top.Y - 0.5f, $"stage {stage} ramp up from {bottom} to {top}");
                        // Going down the player lags a little over the ground, then settles.
                        g.cameraForward = -up;
                        Walk(() => Vector3.Dot(g.model_pos - bottom, up) < -5, $"stage {stage} ramp down from {top} to {bottom}");
                        for (int j = 0; j < 300 && g.model_pos.Y > bottom.Y + 0.5f; j++)
                        {
                            Step(1);
                        }
                        AssertStandsAt(bottom, "ramp foot");
                    }

                    // Walking into the catch floor's edge stops at its wall.
                    float edge = vertices.Max(v => v.X);
                    Vector3 start = new Vector3(edge - 30, vertices.Min(v => v.Y), vertices.Average(v => v.Z));
                    Put(start, Vector3.Right);
                    Harness.Press(Keys.W);
                    Step(120);
                    Harness.Release();
                    Assert.True(g.model_pos.X < edge && g.model_gravity == 0f, $"stage {stage}: through the wall to {g.model_pos}");
                }
            }
            finally
            {
                Harness.Release();
                f.ToTitle();
            }
        }

        /// <summary>
        /// Holds W until reached, which must come within 2000 frames and without a wall hit.
        /// </summary>
        void Walk(Func<bool> reached, string what)
        {
            bool hit = false;
            Harness.Press(Keys.W);
            for (int i = 0; i < 2000 && !reached(); i++)
            {
                Step(1);
                hit |= g.syototsu_shita;
            }
            Harness.Release();
            Assert.True(reached() && !hit, $"{what}: at {g.model_pos}, wall hit {hit}");
        }

        [Fact]
        public void EnemiesThatFallIntoStageElevensPitsSolvePuzzleC()
        {
            try
            {
                Start(false);
                Enter(11);
                g.SetTekiModel();
                Put(new Vector3(-135, 0, 382), Vector3.Forward);
                AssertStandsAt(new Vector3(-135, 0, 382), "shutter return spot");

                // Put over the pits, they drop below Y -8 inside the two squares and stay there.
                g.SetTekiPara(1, new Vector3(-47, 0, 325));
                g.SetTekiPara(8, new Vector3(15, 0, 279));
                Step(120);
                Assert.Equal(3, g.ivtfg[54]);
            }
            finally
            {
                f.ToTitle();
            }
        }

        [Fact]
        public void StageSixsWavesAfterTheSecondBossComeDownOnItsGround()
        {
            try
            {
                Start();
                g.before_stage = 4;
                Enter(6);
                g.SetTekiModel();
                g.noencount[6] = 0f;
                g.encount_count = 0;

                // Going south past Z -152, then past -307, brings the two waves.
                Put(new Vector3(-226, 0, -296), Vector3.Forward);
                Put(new Vector3(-225, 0, -452), Vector3.Forward);
                Assert.Equal(3, g.encount_count);
                Step(120);
                bool[] shown = g.teki_show;
                Vector3[] at = g.teki_pos;
                for (int i = 0; i < shown.Length; i++)
                {
                    Assert.True(!shown[i] || at[i].Y > -170f, $"enemy {i} fell at {at[i]}");
                }
            }
            finally
            {
                f.ToTitle();
            }
        }

        /// <summary>
        /// Arrival slot slot of stage stage, as its MapDataSet writes it.
        /// </summary>
        Vector3 GetStart(int stage, int slot)
        {
            Enter(stage);
            return g.map_startpos[slot];
        }

        /// <summary>
        /// The panel positions the README's "Stage exits" table lists, by model.
        /// </summary>
        static Dictionary<string, Vector2> ExitsInReadme()
        {
            return Regex.Matches(File.ReadAllText(Path.Combine(Harness.RepoRoot, "README.md")), @"\| (map\d+_exit\d) \|.*?\| \((-?\d+), (-?\d+)\) \|")
                .ToDictionary(m => m.Groups[1].Value, m => new Vector2(int.Parse(m.Groups[2].Value), int.Parse(m.Groups[3].Value)));
        }

        static Vector3 Flat(Vector3 v)
        {
            v.Y = 0;
            return Vector3.Normalize(v);
        }
    }
}
