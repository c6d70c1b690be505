using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;

namespace ContentBuilder
{
    /// <summary>
    /// Placeholder stage geometry from the Stages table, in world coordinates (the game draws and
    /// picks it untransformed). Each stage gets a walled catch floor at its lowest point under
    /// everything, a level floor (pad) at the height of every other point the player is put at
    /// or must reach, the table's areas and pits, and ramps or bridges that join every floor to
    /// the catch floor. Each exit is an upright panel on a landing 90 out from the arrival point
    /// it belongs to.
    /// </summary>
    static class Maps
    {
        /// <summary>Largest half-width of a pad.</summary>
        const float PadHalf = 50;

        /// <summary>Largest half-width of the landing an exit panel stands on.</summary>
        const float LandingHalf = 35;

        /// <summary>How far out from its arrival point an exit panel stands.</summary>
        const float ExitDistance = 90;

        /// <summary>
        /// Least distance from a panel's centre to any point the player is placed at. The touch
        /// rays reach about 30 ahead and 44 to the left, and the panel is 40 wide.
        /// </summary>
        const float ExitClearance = 80;

        const float ExitHalfWidth = 20;

        /// <summary>How far the catch floor reaches past everything else.</summary>
        const float Margin = 100;

        /// <summary>
        /// Rise of a ramp per unit run. The forward wall probe (15 above the feet, from 20 behind
        /// to 20 ahead) takes ground that rises 15 within 20 for a wall: a slope of 0.75 or more.
        /// </summary>
        const float Slope = 0.5f;

        /// <summary>Half-width of a ramp or bridge.</summary>
        const float PathHalf = 20;

        const float WallHeight = 60;

        /// <summary>Heights closer than this are one level.</summary>
        const float Level = 0.5f;

        /// <summary>
        /// Ground at least this far above or below a path does not get in its way (the probes
        /// reach 25 above the feet, the floor probe 20).
        /// </summary>
        const float Headroom = 45;

        /// <summary>A ramp or bridge: a strip 2 × PathHalf wide from From to To.</summary>
        class Path
        {
            public Vector3 From;
            public Vector3 To;
        }

        /// <summary>One collision model's geometry.</summary>
        class Layout
        {
            public float Low;
            public Area Catch;
            public readonly List<Area> Floors = new List<Area>();
            public readonly List<Area> Areas = new List<Area>();
            public readonly List<Path> Paths = new List<Path>();
            public readonly List<Pit> Pits = new List<Pit>();
            public readonly List<Vector3> Spots = new List<Vector3>();
            public readonly List<Vector2> ExitSpots = new List<Vector2>();
            public readonly Dictionary<string, Shape> Exits = new Dictionary<string, Shape>();

            /// <summary>The catch floor and the floors, with the pits cut out.</summary>
            public List<Area> Cut()
            {
                List<Area> rects = new[] { Catch }.Concat(Floors).ToList();
                foreach (Pit pit in Pits)
                {
                    rects = rects.SelectMany(r => Maps.Cut(r, pit.Hole)).ToList();
                }
                return rects;
            }

            /// <summary>
            /// What is walked and drawn: floors, paths, the catch floor's walls and the pits.
            /// </summary>
            public Shape Ground()
            {
                Shape shape = new Shape();
                foreach (Area r in Cut())
                {
                    shape.Floor(r.MinX, r.MinZ, r.MaxX, r.MaxZ, r.Y);
                }
                foreach (Path path in Paths)
                {
                    Strip(shape, path.From, path.To, 0, Vector3.Up);
                }
                // Walls face inwards, the side the game pushes the player to.
                Walls(shape, Catch, Low, Low + WallHeight);
                foreach (Pit pit in Pits)
                {
                    shape.Floor(pit.Hole.MinX, pit.Hole.MinZ, pit.Hole.MaxX, pit.Hole.MaxZ, pit.Bottom);
                    Walls(shape, pit.Hole, pit.Bottom, pit.Hole.Y);
                }
                return shape;
            }

            /// <summary>
            /// Thin slabs hanging under every floor and path, for the box and shadow-only models.
            /// </summary>
            public Shape Slabs()
            {
                Shape shape = new Shape();
                foreach (Area r in Cut())
                {
                    shape.Box(new Vector3(r.MinX, r.Y - 3.5f, r.MinZ), new Vector3(r.MaxX, r.Y - 0.5f, r.MaxZ), 0, false);
                }
                foreach (Path path in Paths)
                {
                    Strip(shape, path.From, path.To, -0.5f, Vector3.Up);
                    Strip(shape, path.From, path.To, -3.5f, Vector3.Down);
                }
                return shape;
            }
        }

        /// <summary>
        /// Writes every stage model: tripic and tripicN (picking, BasicEffect), noshadowN, boxN
        /// and shadowonlyN (DrawModel effect) and mapN_exitK (picking and drawn, BasicEffect).
        /// </summary>
        public static void Build(Output output, MaterialContent drawModel)
        {
            Vector3 groundColor = new Vector3(0.6f, 0.6f, 0.55f);
            Vector3 exitColor = new Vector3(0.2f, 0.5f, 1.0f);
            foreach (IGrouping<string, Stage> group in Stages.All.GroupBy(s => s.Collision))
            {
                Stage first = group.First();
                Layout layout = Lay(group.ToList());
                Shape ground = layout.Ground();
                WritePicking(output, first.Collision, ground, Models.Basic(groundColor));
                if (first.Number == 1)
                {
                    WritePicking(output, "tripic", ground, Models.Basic(groundColor));
                }
                output.Write(first.Ground, Models.Build(first.Ground, ground, drawModel));
                if (first.Box != null)
                {
                    output.Write(first.Box, Models.Build(first.Box, layout.Slabs(), drawModel));
                }
                if (first.ShadowOnly != null)
                {
                    output.Write(first.ShadowOnly, Models.Build(first.ShadowOnly, layout.Slabs(), drawModel));
                }
                foreach (KeyValuePair<string, Shape> exit in layout.Exits)
                {
                    WritePicking(output, exit.Key, exit.Value, Models.Basic(exitColor));
                }
            }
        }

        static void WritePicking(Output output, string name, Shape shape, MaterialContent material)
        {
            ModelContent model = Models.Build(name, shape, material);
            model.Tag = Models.PickingTag(shape);
            output.Write(name, model);
        }

        /// <summary>
        /// Lays out the stages that share one collision model (25, 26 and 27 share tripic25).
        /// </summary>
        static Layout Lay(List<Stage> stages)
        {
            Layout layout = new Layout();
            List<Vector3> points = stages.SelectMany(s => s.PlayerPoints()).Distinct().ToList();
            List<Area> areas = stages.SelectMany(s => s.AllAreas()).Distinct().ToList();
            layout.Areas.AddRange(areas);
            List<Vector3> enemies = stages.SelectMany(s => s.Enemies).ToList();
            layout.Pits.AddRange(stages.SelectMany(s => s.Pits).Distinct());
            float low = layout.Low = points.Concat(enemies).Select(p => p.Y).Concat(areas.Select(a => a.Y)).Min();
            layout.Spots.AddRange(points);

            // Exits: out from the arrival point they belong to, away from the middle of the
            // stage, turned until clear of every point, area, pit and other exit. A landing at
            // the arrival's height carries the panel.
            Vector2 middle = new Vector2(points.Average(p => p.X), points.Average(p => p.Z));
            float reach = points.Max(p => Vector2.Distance(Flat(p), middle));
            float high = points.Max(p => p.Y);
            List<Vector3> landings = new List<Vector3>();
            foreach (Stage stage in stages)
            {
                foreach (StageExit exit in stage.Exits)
                {
                    if (layout.Exits.ContainsKey(exit.Model))
                    {
                        continue;
                    }
                    Vector2 anchor = middle;
                    float distance = reach + ExitDistance;
                    float y = low;
                    float top = high + 60;
                    if (exit.FromSlot >= 0)
                    {
                        Vector3 arrival = stage.Arrivals[exit.FromSlot];
                        anchor = Flat(arrival);
                        distance = ExitDistance;
                        y = arrival.Y;
                        top = arrival.Y + 60;
                    }
                    Vector2 away = anchor - middle;
                    if (away.LengthSquared() < 1)
                    {
                        float angle = layout.ExitSpots.Count * MathHelper.PiOver2;
                        away = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
                    }
                    away.Normalize();
                    Vector2 at = Clear(anchor, away, distance, spot =>
                        points.All(p => Vector2.Distance(Flat(p), spot) >= ExitClearance)
                        && layout.ExitSpots.All(e => Vector2.Distance(e, spot) >= ExitClearance)
                        && areas.All(a => Math.Abs(a.Y - y) < Level || a.Gap(spot.X, spot.Y) >= LandingHalf + 4)
                        && layout.Pits.All(p => p.Hole.Gap(spot.X, spot.Y) >= LandingHalf + 4));
                    layout.ExitSpots.Add(at);
                    layout.Exits.Add(exit.Model, Panel(at, anchor, low - 5, top));
                    if (y - low >= Level)
                    {
                        landings.Add(new Vector3(at.X, y, at.Y));
                    }
                }
            }
            layout.Spots.AddRange(landings);

            // A floor under every point and landing above the catch floor that no area at its
            // height covers, no wider than keeps it clear of ground at other heights.
            List<Area> nodes = areas.Where(a => a.Y - low >= Level).ToList();
            foreach (Vector3 p in points.Concat(landings))
            {
                if (p.Y - low < Level || areas.Any(a => Math.Abs(a.Y - p.Y) < Level && a.Gap(p.X, p.Z) < -10))
                {
                    continue;
                }
                float half = landings.Contains(p) ? LandingHalf : PadHalf;
                foreach (Vector3 q in layout.Spots.Where(q => Math.Abs(q.Y - p.Y) >= Level))
                {
                    half = Math.Min(half, (Math.Max(Math.Abs(q.X - p.X), Math.Abs(q.Z - p.Z)) - 4) / 2);
                }
                foreach (Area a in areas.Where(a => Math.Abs(a.Y - p.Y) >= Level))
                {
                    half = Math.Min(half, a.Gap(p.X, p.Z) - 4);
                }
                nodes.Add(Area.Around(p.X, p.Z, Math.Max(half, 4), p.Y));
            }

            // Join the floors to the catch floor, cheapest first (Prim): each either by a ramp
            // straight down to the catch floor or by a bridge or ramp to a floor already joined.
            layout.Floors.AddRange(nodes);
            List<Area> joined = new List<Area>();
            while (joined.Count < nodes.Count)
            {
                float best = float.MaxValue;
                Area next = null;
                Path path = null;
                foreach (Area node in nodes.Except(joined))
                {
                    float cost;
                    Path ramp = RampDown(layout, node, middle, out cost);
                    if (cost < best)
                    {
                        best = cost;
                        next = node;
                        path = ramp;
                    }
                    foreach (Area other in joined)
                    {
                        Path bridge;
                        if (Bridge(layout, node, other, out bridge, out cost) && cost < best)
                        {
                            best = cost;
                            next = node;
                            path = bridge;
                        }
                    }
                }
                if (best >= 1e5f)
                {
                    Console.WriteLine("warning: the floor at {0} height {1} has no clear way down", next.Center, next.Y);
                }
                joined.Add(next);
                if (path != null)
                {
                    layout.Paths.Add(path);
                }
            }

            // The catch floor under everything.
            IEnumerable<Vector2> all = points.Concat(enemies).Select(Flat)
                .Concat(layout.ExitSpots)
                .Concat(layout.Paths.SelectMany(p => new[] { Flat(p.From), Flat(p.To) }))
                .Concat(areas.Concat(nodes).SelectMany(a => new[] { new Vector2(a.MinX, a.MinZ), new Vector2(a.MaxX, a.MaxZ) }));
            layout.Catch = new Area(all.Min(v => v.X) - Margin, all.Min(v => v.Y) - Margin,
                all.Max(v => v.X) + Margin, all.Max(v => v.Y) + Margin, low);
            return layout;
        }

        /// <summary>
        /// The ramp from the floor's edge down to the catch floor in the clearest of 16
        /// directions (preferring outwards from the middle); cost is its length, far more when
        /// nothing is clear.
        /// </summary>
        static Path RampDown(Layout layout, Area node, Vector2 middle, out float cost)
        {
            Vector2 center = node.Center;
            Vector2 outwards = center - middle;
            if (outwards.LengthSquared() > 1)
            {
                outwards.Normalize();
            }
            float run = (node.Y - layout.Low) / Slope;
            Path best = null;
            float bestScore = float.MaxValue;
            for (int i = 0; i < 16; i++)
            {
                Vector2 d = new Vector2((float)Math.Cos(i * MathHelper.Pi / 8), (float)Math.Sin(i * MathHelper.Pi / 8));
                Vector2 from = center + d * Edge(node, d);
                Vector2 to = from + d * run;
                Path path = new Path { From = new Vector3(from.X, node.Y, from.Y), To = new Vector3(to.X, layout.Low, to.Y) };
                float score = Blocked(layout, path, node, null) * 10 - Vector2.Dot(d, outwards);
                if (score < bestScore)
                {
                    bestScore = score;
                    best = path;
                }
            }
            cost = run + (bestScore > 5 ? 1e5f : 0);
            return best;
        }

        /// <summary>
        /// A level bridge or a ramp between two floors along the line between their centres,
        /// if it is gentle enough and clear. Floors that touch at one height need none.
        /// </summary>
        static bool Bridge(Layout layout, Area a, Area b, out Path path, out float cost)
        {
            path = null;
            cost = 0;
            float rise = Math.Abs(a.Y - b.Y);
            if (a.Overlaps(b))
            {
                return rise < Level;
            }
            Vector2 d = b.Center - a.Center;
            float length = d.Length();
            d /= length;
            Vector2 from = a.Center + d * Edge(a, d);
            Vector2 to = b.Center - d * Edge(b, -d);
            cost = length - Edge(a, d) - Edge(b, -d);
            path = new Path { From = new Vector3(from.X, a.Y, from.Y), To = new Vector3(to.X, b.Y, to.Y) };
            return rise <= cost * Slope && Blocked(layout, path, a, b) == 0;
        }

        /// <summary>How far from the centre of the rectangle its edge lies along d.</summary>
        static float Edge(Area area, Vector2 d)
        {
            float x = Math.Abs(d.X) < 1e-4f ? float.MaxValue : (area.MaxX - area.MinX) / 2 / Math.Abs(d.X);
            float z = Math.Abs(d.Y) < 1e-4f ? float.MaxValue : (area.MaxZ - area.MinZ) / 2 / Math.Abs(d.Y);
            return Math.Min(x, z);
        }

        /// <summary>
        /// How many points along the path, every 10 or so, run into floors, areas, points, exits,
        /// pits or paths at nearly their height, other than the floors it joins and what is on
        /// them.
        /// </summary>
        static int Blocked(Layout layout, Path path, Area from, Area to)
        {
            Func<Vector2, bool> joined = v => from.Gap(v.X, v.Y) < 1 || (to != null && to.Gap(v.X, v.Y) < 1);
            int steps = (int)Math.Ceiling(Vector2.Distance(Flat(path.From), Flat(path.To)) / 10);
            int count = 0;
            for (int i = 0; i <= steps; i++)
            {
                Vector3 s = Vector3.Lerp(path.From, path.To, (float)i / steps);
                Vector2 flat = Flat(s);
                bool blocked = layout.Floors.Concat(layout.Areas).Any(n => n != from && n != to && Math.Abs(n.Y - s.Y) < Headroom && n.Gap(s.X, s.Z) < PathHalf)
                    || layout.Spots.Any(p => Math.Abs(p.Y - s.Y) < Headroom && Vector2.Distance(Flat(p), flat) < PathHalf + 15 && !joined(Flat(p)))
                    || layout.ExitSpots.Any(e => Vector2.Distance(e, flat) < 60 && !joined(e))
                    || layout.Pits.Any(p => p.Hole.Gap(s.X, s.Z) < PathHalf)
                    || layout.Paths.Any(p => Crosses(p, s));
                if (blocked)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Whether the path passes within a path's width of s at a height that differs enough to
        /// get in the way but not enough to clear it.
        /// </summary>
        static bool Crosses(Path path, Vector3 s)
        {
            Vector2 a = Flat(path.From);
            Vector2 ab = Flat(path.To) - a;
            float t = MathHelper.Clamp(Vector2.Dot(Flat(s) - a, ab) / ab.LengthSquared(), 0, 1);
            Vector3 nearest = Vector3.Lerp(path.From, path.To, t);
            float dy = Math.Abs(nearest.Y - s.Y);
            return Vector2.Distance(Flat(nearest), Flat(s)) < 2 * PathHalf && dy >= Level && dy < Headroom;
        }

        /// <summary>
        /// The rectangle without the hole: up to four pieces around it when at its height.
        /// </summary>
        static IEnumerable<Area> Cut(Area r, Area hole)
        {
            if (Math.Abs(r.Y - hole.Y) >= Level || !r.Overlaps(hole))
            {
                return new[] { r };
            }
            float minX = Math.Max(r.MinX, hole.MinX);
            float maxX = Math.Min(r.MaxX, hole.MaxX);
            return new[]
            {
                new Area(r.MinX, r.MinZ, minX, r.MaxZ, r.Y),
                new Area(maxX, r.MinZ, r.MaxX, r.MaxZ, r.Y),
                new Area(minX, r.MinZ, maxX, Math.Max(r.MinZ, hole.MinZ), r.Y),
                new Area(minX, Math.Min(r.MaxZ, hole.MaxZ), maxX, r.MaxZ, r.Y),
            }.Where(a => a.MaxX - a.MinX > 0.01f && a.MaxZ - a.MinZ > 0.01f);
        }

        /// <summary>A strip along the path, lowered by drop, facing up or down.</summary>
        static void Strip(Shape shape, Vector3 from, Vector3 to, float drop, Vector3 facing)
        {
            Vector3 along = (to - from) / 2;
            Vector3 across = Vector3.Normalize(Vector3.Cross(along, Vector3.Up)) * PathHalf;
            shape.Face((from + to) / 2 + new Vector3(0, drop, 0), facing, across, along, 0);
        }

        /// <summary>Four upright walls round the rectangle from bottom to top, facing in.</summary>
        static void Walls(Shape shape, Area r, float bottom, float top)
        {
            Vector3 up = new Vector3(0, (top - bottom) / 2, 0);
            float y = (top + bottom) / 2;
            Vector2 c = r.Center;
            Vector3 alongX = new Vector3((r.MaxX - r.MinX) / 2, 0, 0);
            Vector3 alongZ = new Vector3(0, 0, (r.MaxZ - r.MinZ) / 2);
            shape.Face(new Vector3(r.MinX, y, c.Y), Vector3.UnitX, alongZ, up, 0);
            shape.Face(new Vector3(r.MaxX, y, c.Y), -Vector3.UnitX, alongZ, up, 0);
            shape.Face(new Vector3(c.X, y, r.MinZ), Vector3.UnitZ, alongX, up, 0);
            shape.Face(new Vector3(c.X, y, r.MaxZ), -Vector3.UnitZ, alongX, up, 0);
        }

        static Vector2 Flat(Vector3 p)
        {
            return new Vector2(p.X, p.Z);
        }

        /// <summary>
        /// The first spot at distance from anchor, turning from the away direction in 30° steps
        /// either way, that is free.
        /// </summary>
        static Vector2 Clear(Vector2 anchor, Vector2 away, float distance, Func<Vector2, bool> free)
        {
            for (int step = 0; step <= 12; step++)
            {
                float angle = (step % 2 == 0 ? 1 : -1) * ((step + 1) / 2) * MathHelper.Pi / 6;
                Vector2 at = anchor + Vector2.Transform(away, Matrix.CreateRotationZ(angle)) * distance;
                if (free(at))
                {
                    return at;
                }
            }
            Console.WriteLine("warning: no clear spot for an exit near {0}", anchor);
            return anchor + away * distance;
        }

        /// <summary>
        /// An upright panel at spot, facing the anchor on its front and away on its back, from
        /// height bottom to top.
        /// </summary>
        static Shape Panel(Vector2 at, Vector2 anchor, float bottom, float top)
        {
            Vector2 facing = Vector2.Normalize(anchor - at);
            Vector3 normal = new Vector3(facing.X, 0, facing.Y);
            Vector3 across = new Vector3(-facing.Y, 0, facing.X) * ExitHalfWidth;
            Vector3 up = new Vector3(0, (top - bottom) / 2, 0);
            Vector3 center = new Vector3(at.X, (top + bottom) / 2, at.Y);
            Shape shape = new Shape();
            shape.Face(center, normal, across, up, 0);
            shape.Face(center, -normal, across, up, 0);
            return shape;
        }
    }
}
