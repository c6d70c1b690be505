using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ShadowMapping
{
    public partial class ShadowMappingGame : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// 当たり判定: the distance along the ray to the nearest triangle of the model that it
        /// hits, or null. The model's Tag holds "Vertices" (three per triangle, in model space)
        /// and "BoundingSphere"; vertex1..3 return the hit triangle's corners in world space.
        /// </summary>
        static float? RayIntersectsModel(Ray ray, Model model, Matrix modelTransform,
            out bool insideBoundingSphere, out Vector3 vertex1, out Vector3 vertex2, out Vector3 vertex3)
        {
            vertex1 = vertex2 = vertex3 = Vector3.Zero;

            // The ray is moved into model space, so the triangles need not be transformed.
            Matrix inverseTransform = Matrix.Invert(modelTransform);
            ray.Position = Vector3.Transform(ray.Position, inverseTransform);
            ray.Direction = Vector3.TransformNormal(ray.Direction, inverseTransform);

            Dictionary<string, object> tagData = (Dictionary<string, object>)model.Tag;
            BoundingSphere boundingSphere = (BoundingSphere)tagData["BoundingSphere"];
            insideBoundingSphere = ray.Intersects(boundingSphere) != null;
            if (!insideBoundingSphere)
            {
                return null;
            }

            Vector3[] vertices = (Vector3[])tagData["Vertices"];
            float? closest = null;
            for (int i = 0; i + 2 < vertices.Length; i += 3)
            {
                float? hit = RayIntersectsTriangle(ray, vertices[i], vertices[i + 1], vertices[i + 2]);
                if (hit != null && (closest == null || hit < closest))
                {
                    closest = hit;
                    vertex1 = Vector3.Transform(vertices[i], modelTransform);
                    vertex2 = Vector3.Transform(vertices[i + 1], modelTransform);
                    vertex3 = Vector3.Transform(vertices[i + 2], modelTransform);
                }
            }
            return closest;
        }

        /// <summary>
        /// The distance along the ray to the triangle, from either side, or null when it misses
        /// or the triangle lies behind the ray's start.
        /// </summary>
        static float? RayIntersectsTriangle(Ray ray, Vector3 a, Vector3 b, Vector3 c)
        {
            Vector3 edge1 = b - a;
            Vector3 edge2 = c - a;
            Vector3 p = Vector3.Cross(ray.Direction, edge2);
            float determinant = Vector3.Dot(edge1, p);
            // A ray parallel to the triangle's plane cannot hit it.
            if (determinant > -1e-6f && determinant < 1e-6f)
            {
                return null;
            }
            float inverse = 1f / determinant;

            Vector3 s = ray.Position - a;
            float u = Vector3.Dot(s, p) * inverse;
            if (u < 0f || u > 1f)
            {
                return null;
            }
            Vector3 q = Vector3.Cross(s, edge1);
            float v = Vector3.Dot(ray.Direction, q) * inverse;
            if (v < 0f || u + v > 1f)
            {
                return null;
            }
            float distance = Vector3.Dot(edge2, q) * inverse;
            if (distance < 0f)
            {
                return null;
            }
            return distance;
        }
    }
}
