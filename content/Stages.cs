/*
 * Holds the fixed layout of every stage: which models it loads and where the player, chests,
 * trader and enemies stand, all in world coordinates. Each Stage is built in the All table with an
 * object initializer, using the short factories P, X and E, and its point arrays default to empty
 * so that enumerating them is always safe. Area and Pit describe level rectangles and holes, and
 * StageExit ties stages together through slot indices into the Arrivals arrays. Callers read All
 * and walk a stage's points through PlayerPoints and its rectangles through AllAreas.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace ContentBuilder
{
    /// <summary>
    /// One stage as the code sets it up: MapDataSet (5.cs) for the models, arrival points
    /// (map_startpos by slot), exits, bed and trader; HensuSyokika (16.cs) for the chests
    /// (takara_pos); the encounter code (12.cs) for the enemy spawn points (SetTekiPara).
    /// World coordinates; Y is the height of the feet.
    /// </summary>
    class Stage
    {
        /// <summary>
        /// In All the stages are listed with Number running from 1 to 28 in order, so a stage sits
        /// at index Number - 1.
        /// </summary>
        public readonly int Number;
        /// <summary>
        /// Model names for the stage; several stages can share the same names, as stages 25 to 27
        /// do.
        /// </summary>
        public readonly string Collision;
        public readonly string Ground;
        /// <summary>
        /// Box is null for stages 15, 17, 21 and 23, and ShadowOnly is null for stages 1, 2, 3 and
        /// 28, so readers of these two fields must allow for null.
        /// </summary>
        public readonly string Box;
        public readonly string ShadowOnly;

        /// <summary>
        /// Indexed by arrival slot, and StageExit.ToSlot and FromSlot are indices into this array.
        /// For example, stage 3's exit leads to stage 2 slot 1, which is P(400, 0, -549).
        /// </summary>
        public Vector3[] Arrivals = new Vector3[0];
        /// <summary>
        /// Position i holds the exit whose model name ends in exit i, so an exit's index and its
        /// model agree.
        /// </summary>
        public StageExit[] Exits = new StageExit[0];

        /// <summary>
        /// Where the player stands to sleep and save (map_bed_standpos), if the stage has a bed.
        /// </summary>
        public Vector3? Bed;

        /// <summary>
        /// bed_near.X, bed_near.Y, bed_far.X, bed_far.Y as written (Y of the corners is Z).
        /// </summary>
        public float[] BedArea;

        /// <summary>
        /// Unlike Bed and Trader, chests and enemies are plain arrays; a stage without them keeps
        /// the empty default instead of null.
        /// </summary>
        public Vector3[] Chests = new Vector3[0];
        public Vector3? Trader;

        /// <summary>
        /// Other places the code puts the player (stage 1: the opening).
        /// </summary>
        public Vector3[] Extra = new Vector3[0];

        /// <summary>
        /// Filled through E, which takes flat x, y, z triples. PlayerPoints does not include these
        /// points.
        /// </summary>
        public Vector3[] Enemies = new Vector3[0];

        /// <summary>
        /// Level ground the code asks for beyond single points (puzzle spots).
        /// </summary>
        public Area[] Areas = new Area[0];

        /// <summary>
        /// Holes in the ground with a walled floor below (stage 11's puzzle).
        /// </summary>
        public Pit[] Pits = new Pit[0];

        /// <summary>
        /// The name fields are readonly and set only here. Every point array, exit list and
        /// optional field is assigned afterwards by the object initializers in All.
        /// </summary>
        public Stage(int number, string collision, string ground, string box, string shadowOnly)
        {
            Number = number;
            Collision = collision;
            Ground = ground;
            Box = box;
            ShadowOnly = shadowOnly;
        }

        /// <summary>
        /// The areas and, with a bed, the rectangle the bed check takes (the corners pushed 20
        /// apart, as MapDataSet does) at the bed's height.
        /// </summary>
        public IEnumerable<Area> AllAreas()
        {
            // Explicit areas come first and the bed rectangle, if any, comes last.
            foreach (Area area in Areas)
            {
                yield return area;
            }
            // Bed.Value is read here, so a stage with BedArea must also set Bed, or this throws
            // InvalidOperationException. Stages 4, 9, 16 and 18 set both. Stage 1 has a Bed but no
            // BedArea, so it yields no bed rectangle.
            if (BedArea != null)
            {
                // Min and Max put the corners in order whichever way they were written. Stage 4:
                // BedArea {323.69, 232.4, 230.76, 185.67} gives X 210.76..343.69 and Z
                // 165.67..252.4, at Y -28 from Bed.
                yield return new Area(Math.Min(BedArea[0], BedArea[2]) - 20, Math.Min(BedArea[1], BedArea[3]) - 20,
                    Math.Max(BedArea[0], BedArea[2]) + 20, Math.Max(BedArea[1], BedArea[3]) + 20, Bed.Value.Y);
            }
        }

        /// <summary>
        /// Every point the player stands on: arrivals, bed, chests, trader and extras.
        /// </summary>
        public IEnumerable<Vector3> PlayerPoints()
        {
            // This is a lazy iterator, so it reads the arrays again on each enumeration and sees
            // any later reassignment. The order is arrivals, bed, chests, trader, extras.
            foreach (Vector3 p in Arrivals)
            {
                yield return p;
            }
            // A missing bed or trader is skipped rather than yielded as a default vector.
            if (Bed.HasValue)
            {
                yield return Bed.Value;
            }
            foreach (Vector3 p in Chests)
            {
                yield return p;
            }
            if (Trader.HasValue)
            {
                yield return Trader.Value;
            }
            foreach (Vector3 p in Extra)
            {
                yield return p;
            }
        }
    }

    /// <summary>
    /// A level rectangle at height Y (X and Z in world coordinates).
    /// </summary>
    class Area
    {
        /// <summary>
        /// Nothing here enforces MinX &lt;= MaxX or MinZ &lt;= MaxZ. Around and AllAreas always
        /// produce ordered bounds, and Gap and Overlaps rely on that order.
        /// </summary>
        public readonly float MinX;
        public readonly float MinZ;
        public readonly float MaxX;
        public readonly float MaxZ;
        /// <summary>
        /// One height for the whole rectangle, because an area is level.
        /// </summary>
        public readonly float Y;

        public Area(float minX, float minZ, float maxX, float maxZ, float y)
        {
            MinX = minX;
            MinZ = minZ;
            MaxX = maxX;
            MaxZ = maxZ;
            Y = y;
        }

        /// <summary>
        /// A square of half-width half around (x, z).
        /// </summary>
        public static Area Around(float x, float z, float half, float y)
        {
            // For example, Around(10, 20, 5, 0) spans X 5..15 and Z 15..25 at height 0.
            return new Area(x - half, z - half, x + half, z + half, y);
        }

        public Vector2 Center
        {
            // The Vector2's X is world X and its Y is world Z.
            get { return new Vector2((MinX + MaxX) / 2, (MinZ + MaxZ) / 2); }
        }

        /// <summary>
        /// How far (x, z) lies outside the rectangle along X or Z, whichever is more; negative
        /// inside.
        /// </summary>
        public float Gap(float x, float z)
        {
            // This measures along the larger axis, not the straight-line distance, and a point on
            // the border gives 0. For stage 11's first hole (X -74..-20, Z 298..352): the point
            // (-10, 300) gives max(-64, 10, -2, -52) = 10, and the centre (-47, 325) gives -27,
            // which is the distance to the nearest edge.
            return Math.Max(Math.Max(MinX - x, x - MaxX), Math.Max(MinZ - z, z - MaxZ));
        }

        public bool Overlaps(Area other)
        {
            // The test is inclusive, so rectangles that only share an edge count as overlapping,
            // and Y is ignored, so areas at different heights can still overlap.
            return MinX <= other.MaxX && other.MinX <= MaxX && MinZ <= other.MaxZ && other.MinZ <= MaxZ;
        }
    }

    /// <summary>
    /// A hole cut into the ground at Hole.Y, walled down to a floor at Bottom.
    /// </summary>
    class Pit
    {
        /// <summary>
        /// Hole.Y is the ground height the hole is cut from. In stage 11 both holes are 54 by 54 at
        /// Y 0, with their floor 24 lower.
        /// </summary>
        public readonly Area Hole;
        public readonly float Bottom;

        /// <summary>
        /// Nothing checks that bottom is lower than hole.Y.
        /// </summary>
        public Pit(Area hole, float bottom)
        {
            Hole = hole;
            Bottom = bottom;
        }
    }

    /// <summary>
    /// Exit model map_exit[Index] leads to stage ToStage, arrival slot ToSlot. FromSlot is this
    /// stage's arrival slot that the destination's way back leads to, so the door belongs next
    /// to it; -1 when no exit leads back.
    /// </summary>
    class StageExit
    {
        /// <summary>
        /// The exit model's name; see the note on Stage.Exits about indices.
        /// </summary>
        public readonly string Model;
        public readonly int ToStage;
        public readonly int ToSlot;
        /// <summary>
        /// Example of -1: stage 23's second exit leads to stage 2 slot 2, but none of stage 2's
        /// exits lead to stage 23, so this door has no arrival slot of its own to stand beside.
        /// </summary>
        public readonly int FromSlot;

        /// <summary>
        /// Neither the stage number nor the slots are checked here; they are used only as indices
        /// into the table and into Arrivals.
        /// </summary>
        public StageExit(string model, int toStage, int toSlot, int fromSlot)
        {
            Model = model;
            ToStage = toStage;
            ToSlot = toSlot;
            FromSlot = fromSlot;
        }
    }

    /// <summary>
    /// The table of all stages. Stages 26 and 27 reuse stage 25's models (tripic25,
    /// noshadow25, box25, shadowonly25, map25_exit0). Stage 1 also stands for "tripic", the
    /// collision model loaded at start-up.
    /// </summary>
    static class Stages
    {
        /// <summary>
        /// Shorthand that keeps the table below readable.
        /// </summary>
        static Vector3 P(float x, float y, float z)
        {
            return new Vector3(x, y, z);
        }

        /// <summary>
        /// Argument order matches the StageExit constructor: model, destination stage, destination
        /// slot, then the slot the way back arrives at.
        /// </summary>
        static StageExit X(string model, int toStage, int toSlot, int fromSlot)
        {
            return new StageExit(model, toStage, toSlot, fromSlot);
        }

        /// <summary>
        /// Groups a flat list into points three values at a time: E(1, 2, 3, 4, 5, 6) gives (1, 2,
        /// 3) and (4, 5, 6).
        /// </summary>
        static Vector3[] E(params float[] xyz)
        {
            // Integer division, so if the count is not a multiple of three the trailing one or two
            // values are dropped without error.
            Vector3[] points = new Vector3[xyz.Length / 3];
            for (int i = 0; i < points.Length; i++)
            {
                // Element i takes values 3i, 3i + 1 and 3i + 2 as X, Y and Z.
                points[i] = new Vector3(xyz[i * 3], xyz[i * 3 + 1], xyz[i * 3 + 2]);
            }
            return points;
        }

        /// <summary>
        /// Exits are paired across stages by slot. For example, stage 10's exit 1 leads to stage 26
        /// slot 0, and stage 26's only exit leads back to stage 10 slot 1, which is that exit's
        /// FromSlot. Stages 26 and 27 share stage 25's models but not its destinations.
        /// </summary>
        public static readonly Stage[] All =
        {
            new Stage(1, "tripic1", "noshadow1", "box1", null)
            {
                // Stage 1's one exit and stage 2's exit 0 form a pair: each leads to the other's
                // slot 0, which is also its own FromSlot.
                Arrivals = new[] { P(250, 0, 0) },
                Exits = new[] { X("map1_exit0", 2, 0, 0) },
                Bed = P(216, 16, 116),
                Extra = new[] { P(-158, 0, 18), P(172, -20, 43), P(172, -20, 55) },
            },
            new Stage(2, "tripic2", "noshadow2", "box2", null)
            {
                Arrivals = new[] { P(-28, 0, 0), P(400, 0, -549), P(400, 0, 550) },
                Exits = new[] { X("map2_exit0", 1, 0, 0), X("map2_exit1", 3, 0, 1) },
            },
            new Stage(3, "tripic3", "noshadow3", "box3", null)
            {
                Arrivals = new[] { P(-33, 0, 0) },
                Exits = new[] { X("map3_exit0", 2, 1, 0) },
            },
            new Stage(4, "tripic4", "noshadow4", "box4", "shadowonly4")
            {
                Arrivals = new[] { P(-300, -24, 180), P(-350, -189, 0), P(-66, -40, -163) },
                Exits = new[] { X("map4_exit0", 6, 0, 0), X("map4_exit1", 5, 0, 1) },
                Bed = P(276.76f, -28, 171.67f),
                BedArea = new[] { 323.69f, 232.4f, 230.76f, 185.67f },
                Chests = new[] { P(-365, -30, -214), P(311, -30, -214) },
            },
            new Stage(5, "tripic5", "noshadow5", "box5", "shadowonly5")
            {
                Arrivals = new[] { P(465, 0, -21), P(-124, 0, 46), P(-124, 0, 142) },
                Exits = new[] { X("map5_exit0", 4, 1, 0), X("map5_exit1", 7, 0, 1), X("map5_exit2", 13, 0, 2) },
                Chests = new[] { P(-72, 0, -278), P(3, 0, 4) },
                Enemies = E(48, 9, -253, -145, 0, -242, 104, 0, -8, 64, 0, -145,
                    62, 0, 25, 187, 0, -50, 187, 92, -50, 63, 0, 47,
                    325, 0, 26, -78, 0, -108, -75, 0, 0, 64, 0, 71,
                    -75, 0, 43, -75, 0, -49, 51, 0, -160, 62, 0, 126,
                    -45, 0, 141, 67, 11, -244, -11, 0, -41, -94, 0, -101,
                    104, 93, 25, 104, 93, -56, -22, 0, 122, -6, 0, -176,
                    338, 0, -66, 166, 0, 28, 298, 0, 31, -17, 0, -185,
                    170, 0, 30, 140, 0, 30, 4, 92, -179, 4, 92, -122,
                    4, 0, -69, -99, 92, 44, -37, 0, -98, -68, 0, -132,
                    162, 0, 28, 77, 0, -160, 71, 0, 153, 303, 0, 25,
                    -74, 92, -152, -74, 92, -15, -8, 0, -71),
            },
            new Stage(6, "tripic6", "noshadow6", "box6", "shadowonly6")
            {
                Arrivals = new[] { P(-61, 0, 0), P(-514, 0, 60), P(-514, 0, 213), P(-60, 0, 303) },
                Exits = new[] { X("map6_exit0", 4, 0, 0), X("map6_exit1", 11, 0, 1), X("map6_exit2", 12, 0, 2), X("map6_exit3", 28, 0, 3) },
                Chests = new[] { P(-198, 0, 86), P(8, -160, 315), P(-533, 0, 321) },
                Enemies = E(-226, 0, -296, -225, 0, -452, -449, 0, -298, -510, 0, -447,
                    -486, 0, 254, -283, 92, 252, -507, 0, -472, -260, 0, -472,
                    -219, 0, -361, -219, 0, -108, -219, 0, -190, -239, 0, 198,
                    -285, 0, 293, -83, 92, 98, -309, 92, 7, -198, 116, -243,
                    -198, 116, -405, -73, 0, -5, -521, 0, -423, -306, 116, -405,
                    -306, 116, -153, -201, 116, -153, -459, 0, -37, -384, 0, -77,
                    -142, 0, -1, -189, 137, -405, -247, 137, -405, -459, 0, -490,
                    -464, 0, -189, -423, 0, -189, -390, 0, -322, -523, 0, -322),
            },
            new Stage(7, "tripic7", "noshadow7", "box7", "shadowonly7")
            {
                Arrivals = new[] { P(166, 0, -53), P(-285, 0, 37), P(-325, 0, 244) },
                Exits = new[] { X("map7_exit0", 5, 1, 0), X("map7_exit1", 8, 0, 1), X("map7_exit2", 8, 1, 2) },
                Chests = new[] { P(171, 0, 215), P(-30, 0, -32), P(-174, 0, 22) },
                // Where the smoking shutter sends the player back to (UpdateFire, 4.cs).
                Extra = new[] { P(143, 0, 247) },
                Enemies = E(-101, 0, -170, 85, 0, 226, -42, 0, 90, -41, 0, -34,
                    -174, 0, -93, 166, 0, 49, 97, 0, 195, -160, 0, 134,
                    -52, 0, -167, -173, 0, -103, 142, 0, 163, -42, 0, -35,
                    162, 92, 241, 65, 0, 152, -154, 0, 152, -109, 0, 173,
                    -99, 92, 93, -35, 0, -105, 107, 0, 147, 23, 0, 161,
                    -167, 0, -32),
            },
            new Stage(8, "tripic8", "noshadow8", "box8", "shadowonly8")
            {
                Arrivals = new[] { P(243, 0, 301), P(123, 0, 595), P(-284, 56, -729), P(269, 12, -359) },
                Exits = new[] { X("map8_exit0", 7, 1, 0), X("map8_exit1", 7, 2, 1), X("map8_exit2", 9, 0, 2), X("map8_exit3", 11, 2, 3) },
                Chests = new[] { P(-271, 12, 329), P(281, -138, -262), P(-211, -138, -220) },
                Enemies = E(78, 93, -367, -275, 93, -46, -225, -128, 58, -214, -138, -105,
                    47, -138, -104, -292, 93, 420, -265, 93, 239, -257, 72, 45,
                    -204, 72, -46, 37, 88, -519, 268, 85, 277, -55, 74, 419,
                    -214, -138, -155, -285, 52, -725, -192, 52, -672, -279, 52, -765,
                    -265, 12, 328, 121, 0, 589),
            },
            new Stage(9, "tripic9", "noshadow9", "box9", "shadowonly9")
            {
                Arrivals = new[] { P(119, 0, 87), P(6, 0, -144) },
                Exits = new[] { X("map9_exit0", 8, 2, 0), X("map9_exit1", 10, 0, 1) },
                Bed = P(-72.27f, 0, 82.92f),
                BedArea = new[] { -25.34f, 143.66f, -118.27f, 96.92f },
                Chests = new[] { P(-116, 0, -14) },
            },
            new Stage(10, "tripic10", "noshadow10", "box10", "shadowonly10")
            {
                Arrivals = new[] { P(-53, -139, 281), P(696, 244, -236) },
                Exits = new[] { X("map10_exit0", 9, 1, 0), X("map10_exit1", 26, 0, 1) },
                Chests = new[] { P(747, -48, -479), P(556, -143, 188), P(106, 237, -278) },
                Enemies = E(-57, -48, -423, 325, 47, -437, 506, -143, 125, 101, 237, -140,
                    320, 237, -272, 224, 237, -272, 732, -48, -483, 465, 167, -276,
                    687, 167, -21, -78, 237, 353, 133, 207, 132, 133, 349, -36,
                    333, 349, -240, 151, 349, -240, 261, 349, -176, 737, 237, -231),
            },
            new Stage(11, "tripic11", "noshadow11", "box11", "shadowonly11")
            {
                Arrivals = new[] { P(50, 0, 320), P(-28, 0, -616), P(-523, -123, -616) },
                Exits = new[] { X("map11_exit0", 6, 1, 0), X("map11_exit1", 17, 0, 1), X("map11_exit2", 8, 3, 2) },
                Chests = new[] { P(0, 0, -323), P(-158, 0, 20) },
                // The shutter's return spot (4.cs). Puzzle C (3.cs): the enemy waves start at
                // (-133, 0, 384) and (-47, 0, 151) (12.cs) and must be got below Y -8 inside the
                // two squares; the light columns stand at Y -24.
                Extra = new[] { P(-135, 0, 382) },
                Areas = new[] { new Area(-280, -660, 100, 420, 0) },
                Pits = new[] { new Pit(new Area(-74, 298, -20, 352, 0), -24), new Pit(new Area(-12, 252, 42, 306, 0), -24) },
                Enemies = E(-122, 0, 43, -146, 0, -252, -47, 0, 51, -17, 0, -252,
                    -35, 86, -619, -251, 0, -495, -134, 0, 158, -134, 86, 158,
                    -133, 0, 384, -47, 0, 151),
            },
            new Stage(12, "tripic12", "noshadow12", "box12", "shadowonly12")
            {
                Arrivals = new[] { P(59, 0, -31), P(-133, 0, 555) },
                Exits = new[] { X("map12_exit0", 6, 2, 0), X("map12_exit1", 14, 1, 1) },
                Chests = new[] { P(-334, 0, 307), P(67, 0, 309), P(-546, 0, 137) },
                Enemies = E(-231, 0, 545, -303, 0, 431, -58, 0, 532, -472, 92, 381,
                    167, 0, 358, 42, 0, 393, 209, 92, 502, -9, 92, 518,
                    -43, 0, 500, 168, 85, 352, 247, 85, 280, 0, 57, 219,
                    116, 0, 155, 205, 92, 360, 205, 92, 454, -291, 0, 153,
                    -291, 92, 219, 48, 0, 408, -131, 0, 171, -298, 92, 171,
                    -298, 92, 236, 73, 0, 147, 164, 92, 302, 229, 92, 411,
                    166, 0, 489, 2, 92, 552, 28, 0, 459, 62, 0, 362,
                    52, 0, 436, 69, 0, 225, -168, 85, 186, 149, 0, 351,
                    -34, 0, 52, -45, 0, -7),
            },
            new Stage(13, "tripic13", "noshadow13", "box13", "shadowonly13")
            {
                Arrivals = new[] { P(242, 0, 184), P(604, 0, 371) },
                Exits = new[] { X("map13_exit0", 5, 2, 0), X("map13_exit1", 14, 0, 1) },
                Chests = new[] { P(441, 0, 258), P(-100, 0, 328), P(646, 0, 746) },
                Trader = P(372, 0, 139),
                // Puzzle A: the ground before and under the three pillars at X -55.5, -102 and
                // -148.5, Z 760 (5.cs), which shots must reach.
                Areas = new[] { new Area(-190, 680, -10, 800, 0) },
            },
            new Stage(14, "tripic14", "noshadow14", "box14", "shadowonly14")
            {
                Arrivals = new[] { P(217, 0, -396), P(-264, 140, 67), P(-175, 0, 367) },
                Exits = new[] { X("map14_exit0", 13, 1, 0), X("map14_exit1", 12, 1, 1), X("map14_exit2", 15, 0, 2) },
                Chests = new[] { P(338, 0, -454) },
                // The right shutter's return spot (4.cs). Puzzle B: the three coloured pads, X
                // 332..356 at Z -270, 70 and 410, in the lane the code clears its flag outside
                // (X 320..368, Z -294..434, 3.cs), which also takes the X = 347 push.
                Extra = new[] { P(219, 0, -437) },
                Areas = new[] { new Area(320, -294, 368, 434, 0) },
                Enemies = E(221, 0, -101, 343, 0, 52, 334, 0, 243, 215, 0, 139,
                    212, 0, -84, 295, 86, -127, 134, 96, 115, 105, 0, 67,
                    331, 0, -114, 226, 0, 316, 209, 0, -158, 327, 0, 256,
                    344, 96, -213, 347, 90, 248),
            },
            new Stage(15, "tripic15", "noshadow15", null, "shadowonly15")
            {
                Arrivals = new[] { P(243, 0, 69), P(418, 477, 202) },
                Exits = new[] { X("map15_exit0", 14, 2, 0), X("map15_exit1", 16, 0, 1) },
                Chests = new[] { P(41, 0, -157), P(252, 0, 213) },
                Enemies = E(-36, 295, 77, -36, 295, -232, -160, 239, -244, -158, 345, 207,
                    0, 477, 202, -75, 97, -129, 35, 0, -140, -101, 389, 205,
                    -161, 239, 44, 129, 109, -245, -18, 0, -24, 223, 430, 195),
            },
            new Stage(16, "tripic16", "noshadow16", "box16", "shadowonly16")
            {
                Arrivals = new[] { P(-295, 0, 64), P(7, 0, -146) },
                Exits = new[] { X("map16_exit0", 15, 1, 0), X("map16_exit1", 24, 0, 1) },
                Bed = P(-67.59f, 0, -116.87f),
                BedArea = new[] { -128.33f, -69.94f, -81.59f, -162.87f },
            },
            new Stage(17, "tripic17", "noshadow17", null, "shadowonly17")
            {
                Arrivals = new[] { P(-562, 0, -614), P(272, 127, -994) },
                Exits = new[] { X("map17_exit0", 11, 1, 0), X("map17_exit1", 18, 0, 1) },
                Chests = new[] { P(140, 127, -344), P(28, 127, -618), P(-123, 127, -485) },
                Enemies = E(18, 209, -617, 0, 127, -365, 145, 127, -378, -105, 209, -1132,
                    16, 127, -1132, -169, 127, -985, -125, 127, -610, -248, 209, -464,
                    -248, 127, -464, -258, 127, -982, -8, 127, -848, -258, 209, -982,
                    -56, 127, -1105, 130, 209, -1105, 130, 209, -987, 265, 127, -987),
            },
            new Stage(18, "tripic18", "noshadow18", "box18", "shadowonly18")
            {
                Arrivals = new[] { P(-570, 0, -113), P(48, 128, 108), P(49, 128, -118) },
                Exits = new[] { X("map18_exit0", 17, 1, 0), X("map18_exit1", 20, 0, 1), X("map18_exit2", 19, 0, 2) },
                Bed = P(-236.27f, 127, 75.2f),
                BedArea = new[] { -188.67f, 136, -282.27f, 89.2f },
            },
            new Stage(19, "tripic19", "noshadow19", "box19", "shadowonly19")
            {
                Arrivals = new[] { P(-448, -139, -232), P(881, 54, 434) },
                Exits = new[] { X("map19_exit0", 18, 2, 0), X("map19_exit1", 27, 0, 1) },
                Chests = new[] { P(833, 47, -800), P(890, 47, 53), P(-404, 237, 386) },
                Enemies = E(-40, -48, -445, -42, 70, -427, 298, 47, -362, -26, 239, -824,
                    -151, 410, 197, 252, 304, 290, 327, -48, 139, -437, 308, -427),
            },
            new Stage(20, "tripic20", "noshadow20", "box20", "shadowonly20")
            {
                Arrivals = new[] { P(44, 131, 183), P(-292, 270, 1146) },
                Exits = new[] { X("map20_exit0", 18, 1, 0), X("map20_exit1", 21, 0, 1) },
                Chests = new[] { P(-264, 266, 698), P(-265, 127, 177), P(-265, 127, 501) },
                // Puzzle D: the standing square X -181..-141, Z 172..212 (light column at Y 128,
                // 3.cs), and the ground under the three floating blocks, which slide along Z
                // 170..290 at X 0..60 (5.cs, 3.cs), level with arrival 0.
                Areas = new[] { new Area(-191, 162, -131, 222, 127), new Area(-20, 150, 80, 310, 131) },
                Enemies = E(-259, 127, 369, -248, 127, 245, -248, 127, 199, -202, 216, 444,
                    -289, 266, 738, 40, 266, 925, -114, 266, 925, 49, 350, 660,
                    -43, 266, 925, 23, 127, 245, -96, 127, 245, -186, 266, 929,
                    -293, 266, 1155, -163, 354, 938),
            },
            new Stage(21, "tripic21", "noshadow21", null, "shadowonly21")
            {
                Arrivals = new[] { P(-293, 270, 208), P(-7, 270, 1139), P(45, 270, 853) },
                Exits = new[] { X("map21_exit0", 20, 1, 0), X("map21_exit1", 22, 0, 1), X("map21_exit2", 23, 0, 2) },
                Chests = new[] { P(-196, 127, 1154), P(-62, 127, 511), P(68, 127, 969) },
                Enemies = E(-190, 127, 802, -112, 127, 609, -124, 266, 425, -295, 266, 840,
                    -169, 127, 1003, -125, 344, 424, 28, 344, 424, -291, 344, 699,
                    -223, 266, 421, -151, 266, 421, -105, 266, 421, -293, 266, 280,
                    -295, 266, 819),
            },
            new Stage(22, "tripic22", "noshadow22", "box22", "shadowonly22")
            {
                Arrivals = new[] { P(17, 1, -50) },
                Exits = new[] { X("map22_exit0", 21, 1, 0) },
                Chests = new[] { P(-187, 0, -41), P(87, 0, 189) },
                Trader = P(-145, 0, 62),
            },
            new Stage(23, "tripic23", "noshadow23", null, "shadowonly23")
            {
                Arrivals = new[] { P(-355, -189, 25), P(296, -21, 27) },
                Exits = new[] { X("map23_exit0", 21, 2, 0), X("map23_exit1", 2, 2, -1) },
            },
            new Stage(24, "tripic24", "noshadow24", "box24", "shadowonly24")
            {
                Arrivals = new[] { P(323, -139, 498), P(690, -43, -427) },
                Exits = new[] { X("map24_exit0", 16, 1, 0), X("map24_exit1", 25, 0, 1) },
                Chests = new[] { P(754, -143, -678), P(327, -143, -291) },
                Enemies = E(516, -48, -332, 129, -48, -332, 419, -48, -431, 516, -143, 48,
                    129, -143, 48, 320, -143, -112, -62, -143, -330, 691, -143, 49,
                    709, -143, 230, 38, -143, 230, 706, 237, -377, 611, 237, -377,
                    505, 237, -377, 411, 237, -377, 312, 237, -377, 220, 237, -377,
                    128, 237, -377),
            },
            new Stage(25, "tripic25", "noshadow25", "box25", "shadowonly25")
            {
                Arrivals = new[] { P(-232, -44, -140) },
                Exits = new[] { X("map25_exit0", 24, 1, 0) },
                Chests = new[] { P(743, -143, -141), P(743, -143, -241), P(743, -143, -41) },
                Enemies = E(520, -143, -143),
            },
            new Stage(26, "tripic25", "noshadow25", "box25", "shadowonly25")
            {
                Arrivals = new[] { P(-232, -44, -140) },
                Exits = new[] { X("map25_exit0", 10, 1, 0) },
                Chests = new[] { P(743, -143, -141), P(743, -143, -241), P(743, -143, -41) },
                Enemies = E(520, -143, -143),
            },
            new Stage(27, "tripic25", "noshadow25", "box25", "shadowonly25")
            {
                Arrivals = new[] { P(-232, -44, -140) },
                Exits = new[] { X("map25_exit0", 19, 1, 0) },
                Chests = new[] { P(743, -143, -141) },
                Enemies = E(520, -143, -143),
            },
            new Stage(28, "tripic28", "noshadow28", "box28", null)
            {
                Arrivals = new[] { P(-259, 0, 196) },
                Exits = new[] { X("map28_exit0", 6, 3, 0) },
                Trader = P(-353, 0, 296),
            },
        };
    }
}
