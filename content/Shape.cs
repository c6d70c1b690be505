using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace ContentBuilder
{
    /// <summary>
    /// A triangle list in model space. A triangle (a, b, c) faces the side of
    /// Cross(c - a, b - a): the game's own normal, the walkable side of a wall, the lit side, and
    /// the side XNA draws (clockwise on screen).
    /// </summary>
    class Shape
    {
        public readonly List<Vector3> Positions = new List<Vector3>();

        /// <summary>
        /// The bone each vertex is bound to (skinned figures only).
        /// </summary>
        public readonly List<int> Bones = new List<int>();

        public int TriangleCount
        {
            get { return Positions.Count / 3; }
        }

        public void Triangle(Vector3 a, Vector3 b, Vector3 c, int bone)
        {
            Positions.Add(a);
            Positions.Add(b);
            Positions.Add(c);
            Bones.Add(bone);
            Bones.Add(bone);
            Bones.Add(bone);
        }

        /// <summary>
        /// A rectangle centred on center, spanning ±u and ±v, facing normal.
        /// </summary>
        public void Face(Vector3 center, Vector3 normal, Vector3 u, Vector3 v, int bone)
        {
            Vector3 p0 = center - u - v;
            Vector3 p1 = center + u - v;
            Vector3 p2 = center + u + v;
            Vector3 p3 = center - u + v;
            if (Vector3.Dot(Vector3.Cross(p2 - p0, p1 - p0), normal) < 0)
            {
                Vector3 t = p1;
                p1 = p3;
                p3 = t;
            }
            Triangle(p0, p1, p2, bone);
            Triangle(p0, p2, p3, bone);
        }

        /// <summary>
        /// A horizontal rectangle at height y facing up.
        /// </summary>
        public void Floor(float minX, float minZ, float maxX, float maxZ, float y)
        {
            Vector3 center = new Vector3((minX + maxX) / 2, y, (minZ + maxZ) / 2);
            Face(center, Vector3.Up, new Vector3((maxX - minX) / 2, 0, 0), new Vector3(0, 0, (maxZ - minZ) / 2), 0);
        }

        /// <summary>
        /// An axis-aligned box, faces outwards (or inwards when insideOut).
        /// </summary>
        public void Box(Vector3 min, Vector3 max, int bone, bool insideOut)
        {
            Vector3 c = (min + max) / 2;
            Vector3 h = (max - min) / 2;
            Vector3 x = new Vector3(h.X, 0, 0);
            Vector3 y = new Vector3(0, h.Y, 0);
            Vector3 z = new Vector3(0, 0, h.Z);
            float s = insideOut ? -1 : 1;
            Face(c + x, Vector3.UnitX * s, y, z, bone);
            Face(c - x, -Vector3.UnitX * s, y, z, bone);
            Face(c + y, Vector3.UnitY * s, x, z, bone);
            Face(c - y, -Vector3.UnitY * s, x, z, bone);
            Face(c + z, Vector3.UnitZ * s, x, y, bone);
            Face(c - z, -Vector3.UnitZ * s, x, y, bone);
        }

        public void Append(Shape other)
        {
            Positions.AddRange(other.Positions);
            Bones.AddRange(other.Bones);
        }
    }
}
