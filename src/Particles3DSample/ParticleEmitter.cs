/*
 * Spawns particles into a ParticleSystem at a steady rate while the emitter moves. Each Update
 * spreads the particles evenly in time along the path from the previous position to the new one,
 * and unspent time is carried into the next Update.
 */
using System;
using Microsoft.Xna.Framework;

namespace Particles3DSample
{
    /// <summary>
    /// 3Dパーティクルの連続エフェクト生成
    /// </summary>
    public class ParticleEmitter
    {
        #region Fields

        ParticleSystem particleSystem;
        float timeBetweenParticles;
        Vector3 previousPosition;
        /// <summary>
        /// Seconds from earlier frames not yet used for a particle; this keeps the rate independent
        /// of frame length.
        /// </summary>
        float timeLeftOver;

        #endregion


        /// <summary>
        /// ParticleEmitterを新規に生成
        /// </summary>
        public ParticleEmitter(ParticleSystem particleSystem, float particlesPerSecond, Vector3 initialPosition)
        {
            this.particleSystem = particleSystem;
            // A rate of 0 gives an infinite interval, so Update never adds a particle.
            this.timeBetweenParticles = 1.0f / particlesPerSecond;
            this.previousPosition = initialPosition;
        }

        /// <summary>
        /// エフェクト発生位置(XYZ)の更新
        /// </summary>
        public void Update(GameTime gameTime, Vector3 newPosition)
        {
            if (gameTime == null)
                throw new ArgumentNullException("gameTime");

            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // A zero-length frame emits nothing and leaves timeLeftOver unchanged, which also
            // avoids dividing by zero below.
            if (dt > 0)
            {
                // All particles from one frame share this average velocity over the frame.
                Vector3 velocity = (newPosition - previousPosition) / dt;

                float timeToSpend = timeLeftOver + dt;
                float currentTime = -timeLeftOver;

                // At 10 per second (interval 0.1) with dt 0.25 and nothing left over, particles
                // appear at 0.1 and 0.2 s (mu 0.4 and 0.8), and 0.05 s carries over. The next
                // frame starts currentTime at -0.05, so spacing stays 0.1 across frames. Because
                // the test is a strict >, a remainder exactly equal to the interval waits for the
                // next frame.
                while (timeToSpend > timeBetweenParticles)
                {
                    currentTime += timeBetweenParticles;
                    timeToSpend -= timeBetweenParticles;

                    float mu = currentTime / dt;

                    Vector3 position = Vector3.Lerp(previousPosition, newPosition, mu);

                    particleSystem.AddParticle(position, velocity);
                }

                timeLeftOver = timeToSpend;
            }

            // Updated even when dt is 0, so the next velocity and interpolation start from the
            // latest position.
            previousPosition = newPosition;
        }

    }
}
