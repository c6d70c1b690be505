using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Particles3DSample
{
    /// <summary>
    /// パーティクルの設定
    /// How the particles of one system look and move. Each value with a Min and a Max is picked
    /// at random per particle between the two.
    /// </summary>
    public class ParticleSettings
    {
        /// <summary>
        /// The texture asset drawn on each particle.
        /// </summary>
        public string TextureName = null;

        /// <summary>
        /// How many particles can be alive at once; more are dropped.
        /// </summary>
        public int MaxParticles = 100;

        /// <summary>
        /// Longest life of a particle. DurationRandomness (0..) shortens it at random.
        /// </summary>
        public TimeSpan Duration = TimeSpan.FromSeconds(1);
        public float DurationRandomness = 0;

        /// <summary>
        /// Share of the velocity given to AddParticle that the particle keeps.
        /// </summary>
        public float EmitterVelocitySensitivity = 1;

        /// <summary>
        /// Random velocity added to every particle: horizontal in a random direction, then
        /// vertical.
        /// </summary>
        public float MinHorizontalVelocity = 0;
        public float MaxHorizontalVelocity = 0;
        public float MinVerticalVelocity = 0;
        public float MaxVerticalVelocity = 0;

        /// <summary>
        /// Constant acceleration, e.g. rising heat or wind.
        /// </summary>
        public Vector3 Gravity = Vector3.Zero;

        /// <summary>
        /// Speed at the end of the life as a share of the start speed (1 = constant, 0 = stops).
        /// </summary>
        public float EndVelocity = 1;

        public Color MinColor = Color.White;
        public Color MaxColor = Color.White;

        /// <summary>
        /// Spin in radians per second.
        /// </summary>
        public float MinRotateSpeed = 0;
        public float MaxRotateSpeed = 0;

        /// <summary>
        /// Width in world units at birth and at the end of the life.
        /// </summary>
        public float MinStartSize = 10;
        public float MaxStartSize = 10;
        public float MinEndSize = 10;
        public float MaxEndSize = 10;

        public BlendState BlendState = BlendState.NonPremultiplied;
    }
}
