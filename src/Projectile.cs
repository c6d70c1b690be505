using Microsoft.Xna.Framework;

namespace ShadowMapping
{
    /// <summary>
    /// A projectile in flight. UpdateProjectiles advances each one every frame and drops it once
    /// Update returns false.
    /// </summary>
    public class Projectile
    {
        // Seconds a projectile stays in flight.
        const float projectileLifespan = 1.5f;

        float age;

        /// <summary>
        /// Ages the projectile; returns false once its life is over.
        /// </summary>
        public bool Update(GameTime gameTime)
        {
            age += (float)gameTime.ElapsedGameTime.TotalSeconds;

            return age < projectileLifespan;
        }
    }
}
