using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Particles3DSample
{
    /// <summary>
    /// 爆発の炎
    /// Explosion flash: one particle per frame for about 150 ms per explosion, given an upward
    /// velocity of 30 by the game. Large, fast and additive.
    /// </summary>
    public class ExplosionParticleSystem : ParticleSystem
    {
        public ExplosionParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "explosion";
            settings.MaxParticles = 200;
            settings.Duration = TimeSpan.FromSeconds(1.5);
            settings.DurationRandomness = 1;
            settings.MinHorizontalVelocity = 20;
            settings.MaxHorizontalVelocity = 40;
            settings.MinVerticalVelocity = -20;
            settings.MaxVerticalVelocity = 20;
            settings.EndVelocity = 0;
            settings.MinColor = Color.DarkGray;
            settings.MaxColor = Color.Gray;
            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;
            settings.MinStartSize = 10;
            settings.MaxStartSize = 15;
            settings.MinEndSize = 60;
            settings.MaxEndSize = 100;
            settings.BlendState = BlendState.Additive;
        }
    }

    /// <summary>
    /// 爆発の煙 (not used by the game).
    /// Smoke thrown outwards by an explosion, falling back a little.
    /// </summary>
    public class ExplosionSmokeParticleSystem : ParticleSystem
    {
        public ExplosionSmokeParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";
            settings.MaxParticles = 200;
            settings.Duration = TimeSpan.FromSeconds(4);
            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 50;
            settings.MinVerticalVelocity = -20;
            settings.MaxVerticalVelocity = 20;
            settings.Gravity = new Vector3(0, -10, 0);
            settings.EndVelocity = 0;
            settings.MinColor = Color.LightGray;
            settings.MaxColor = Color.White;
            settings.MinRotateSpeed = -2;
            settings.MaxRotateSpeed = 2;
            settings.MinStartSize = 10;
            settings.MaxStartSize = 10;
            settings.MinEndSize = 60;
            settings.MaxEndSize = 120;
        }
    }

    /// <summary>
    /// 弾の軌跡 (not used by the game).
    /// A thin trail left behind a moving emitter.
    /// </summary>
    public class ProjectileTrailParticleSystem : ParticleSystem
    {
        public ProjectileTrailParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";
            settings.MaxParticles = 1000;
            settings.Duration = TimeSpan.FromSeconds(3);
            settings.DurationRandomness = 1.5f;
            settings.EmitterVelocitySensitivity = 0.1f;
            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 1;
            settings.MinVerticalVelocity = -1;
            settings.MaxVerticalVelocity = 1;
            settings.MinColor = new Color(64, 96, 128, 255);
            settings.MaxColor = new Color(255, 255, 255, 128);
            settings.MinRotateSpeed = -4;
            settings.MaxRotateSpeed = 4;
            settings.MinStartSize = 1;
            settings.MaxStartSize = 3;
            settings.MinEndSize = 4;
            settings.MaxEndSize = 11;
        }
    }

    /// <summary>
    /// 煙
    /// Smoke after explosions and whirlwinds, and the gas behind the shutters (one or two
    /// particles per frame, some with an upward velocity of 20).
    /// </summary>
    public class SmokePlumeParticleSystem : ParticleSystem
    {
        public SmokePlumeParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";
            settings.MaxParticles = 1000;
            settings.Duration = TimeSpan.FromSeconds(4);
            settings.DurationRandomness = 0.5f;
            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 10;
            settings.MinVerticalVelocity = 5;
            settings.MaxVerticalVelocity = 15;
            settings.EndVelocity = 0.75f;
            settings.MinColor = new Color(160, 160, 160, 200);
            settings.MaxColor = new Color(230, 230, 230, 255);
            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;
            settings.MinStartSize = 5;
            settings.MaxStartSize = 10;
            settings.MinEndSize = 40;
            settings.MaxEndSize = 80;
        }
    }

    /// <summary>
    /// 前方の霧
    /// Thin fog puffs: three every two seconds just ahead of the camera. Big, faint and slow.
    /// </summary>
    public class SmokePlume2ParticleSystem : ParticleSystem
    {
        public SmokePlume2ParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";
            settings.MaxParticles = 100;
            settings.Duration = TimeSpan.FromSeconds(8);
            settings.DurationRandomness = 0.5f;
            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 5;
            settings.MinVerticalVelocity = 0;
            settings.MaxVerticalVelocity = 3;
            settings.MinColor = new Color(200, 200, 200, 40);
            settings.MaxColor = new Color(255, 255, 255, 80);
            settings.MinRotateSpeed = -0.3f;
            settings.MaxRotateSpeed = 0.3f;
            settings.MinStartSize = 30;
            settings.MaxStartSize = 50;
            settings.MinEndSize = 150;
            settings.MaxEndSize = 250;
        }
    }

    /// <summary>
    /// 気弾のエフェクト
    /// Glow of the player's and enemies' shots: a trail every frame per shot, the charge that
    /// gathers towards a point and the puzzle sparks. Small, short and additive; keeps the
    /// velocity it is given.
    /// </summary>
    public class ShootSmokeParticleSystem : ParticleSystem
    {
        public ShootSmokeParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "fire";
            settings.MaxParticles = 2000;
            settings.Duration = TimeSpan.FromSeconds(1);
            settings.DurationRandomness = 0.5f;
            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 2;
            settings.MinVerticalVelocity = -2;
            settings.MaxVerticalVelocity = 2;
            settings.MinColor = new Color(120, 180, 255, 160);
            settings.MaxColor = new Color(200, 230, 255, 255);
            settings.MinRotateSpeed = -3;
            settings.MaxRotateSpeed = 3;
            settings.MinStartSize = 4;
            settings.MaxStartSize = 6;
            settings.MinEndSize = 8;
            settings.MaxEndSize = 14;
            settings.BlendState = BlendState.Additive;
        }
    }

    /// <summary>
    /// 気の光
    /// Ki light: the aiming glow at the hand, enemies about to shoot, the boss's weak points and
    /// the two streams (twenty particles a frame) of the ki restore. Small, short and additive.
    /// </summary>
    public class ShootSmoke2ParticleSystem : ParticleSystem
    {
        public ShootSmoke2ParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "fire";
            settings.MaxParticles = 2000;
            settings.Duration = TimeSpan.FromSeconds(0.8);
            settings.DurationRandomness = 0.5f;
            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 3;
            settings.MinVerticalVelocity = -3;
            settings.MaxVerticalVelocity = 3;
            settings.MinColor = new Color(255, 220, 120, 160);
            settings.MaxColor = new Color(255, 255, 200, 255);
            settings.MinRotateSpeed = -3;
            settings.MaxRotateSpeed = 3;
            settings.MinStartSize = 3;
            settings.MaxStartSize = 5;
            settings.MinEndSize = 1;
            settings.MaxEndSize = 3;
            settings.BlendState = BlendState.Additive;
        }
    }

    /// <summary>
    /// 炎
    /// The trader's fire: seven particles a frame with velocities of 10 to 20. Rises a little.
    /// </summary>
    public class FireParticleSystem : ParticleSystem
    {
        public FireParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "fire";
            settings.MaxParticles = 1000;
            settings.Duration = TimeSpan.FromSeconds(1.2);
            settings.DurationRandomness = 1;
            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 5;
            settings.MinVerticalVelocity = -5;
            settings.MaxVerticalVelocity = 5;
            settings.Gravity = new Vector3(0, 15, 0);
            settings.MinColor = new Color(255, 255, 255, 60);
            settings.MaxColor = new Color(255, 255, 255, 120);
            settings.MinStartSize = 5;
            settings.MaxStartSize = 10;
            settings.MinEndSize = 10;
            settings.MaxEndSize = 25;
            settings.BlendState = BlendState.Additive;
        }
    }
}
