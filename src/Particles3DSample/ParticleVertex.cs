using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Particles3DSample
{
    /// <summary>
    /// パーティクルの頂点
    /// One corner of a particle quad. The four corners of a particle share everything but Corner;
    /// the vertex shader works out the rest from the particle's age.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct ParticleVertex
    {
        /// <summary>
        /// Where the particle started.
        /// </summary>
        public Vector3 Position;

        /// <summary>
        /// Which corner of the quad: (-1, -1) to (1, 1).
        /// </summary>
        public Vector2 Corner;

        /// <summary>
        /// Start velocity in units per second.
        /// </summary>
        public Vector3 Velocity;

        /// <summary>
        /// Four random values (0..1 in the shader) that vary life, size, spin and colour.
        /// </summary>
        public Color Random;

        /// <summary>
        /// The system time at which the particle was born, in seconds.
        /// </summary>
        public float Time;

        public const int SizeInBytes = 40;

        public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration(
            new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
            new VertexElement(12, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0),
            new VertexElement(20, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
            new VertexElement(32, VertexElementFormat.Color, VertexElementUsage.Color, 0),
            new VertexElement(36, VertexElementFormat.Single, VertexElementUsage.TextureCoordinate, 1));
    }
}
