using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace ShadowMapping.Tests
{
    public class PickingTests
    {
        // Calls the game's RayIntersectsModel: the distance, and the hit triangle's corners.
        static float? Cast(Model model, Ray ray, Matrix transform, out Vector3[] corners)
        {
            MethodInfo method = typeof(ShadowMappingGame).GetMethod("RayIntersectsModel", BindingFlags.NonPublic | BindingFlags.Static);
            // The four trailing nulls fill the out parameters. Invoke writes their results back
            // into this array, so the corners are read from args[4..6] after the call.
            object[] args = { ray, model, transform, null, null, null, null };
            float? distance = (float?)method.Invoke(null, args);
            corners = new[] { (Vector3)args[4], (Vector3)args[5], (Vector3)args[6] };
            return distance;
        }

        [Fact]
        public void ARayHitsTheNearestTriangleAndGivesItsCornersInWorldSpace()
        {
            using (DeviceGame game = new DeviceGame())
            {
                // Two floors under the ray, at heights 0 and 10, listed far one first.
                Vector3[] vertices =
                {
                    new Vector3(-50, 0, -50), new Vector3(50, 0, -50), new Vector3(0, 0, 50),
                    new Vector3(-50, 10, -50), new Vector3(0, 10, 50), new Vector3(50, 10, -50),
                };
                Model model = new Model(game.GraphicsDevice, new List<ModelBone>(), new List<ModelMesh>());
                model.Tag = new Dictionary<string, object>
                {
                    { "Vertices", vertices },
                    { "BoundingSphere", BoundingSphere.CreateFromPoints(vertices) },
                };
                Ray down = new Ray(new Vector3(0, 20, 0), Vector3.Down);

                Vector3[] corners;
                // From height 20, the floor at 10 is 10 away and the floor at 0 is 20 away. The
                // nearer one wins even though it is listed second, and its first corner is
                // vertices[3].
                Assert.Equal(10f, Cast(model, down, Matrix.Identity, out corners));
                Assert.Equal(vertices[3], corners[0]);

                // Moved 100 along X, the model is hit where it now stands, with moved corners.
                Matrix moved = Matrix.CreateTranslation(100, 0, 0);
                // Once moved, the triangles span X 50 to 150, so a ray at X 0 misses them.
                Assert.Null(Cast(model, down, moved, out corners));
                Assert.Equal(10f, Cast(model, new Ray(new Vector3(100, 20, 0), Vector3.Down), moved, out corners));
                Assert.Equal(vertices[3] + new Vector3(100, 0, 0), corners[0]);

                // Nothing behind the ray's start counts.
                Assert.Null(Cast(model, new Ray(new Vector3(0, 20, 0), Vector3.Up), Matrix.Identity, out corners));
            }
        }
    }
}
