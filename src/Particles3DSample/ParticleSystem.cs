using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Particles3DSample
{
    /// <summary>
    /// 3Dパーティクルシステムの基本クラス
    /// A set of particles that the GPU animates from their age (ParticleEffect). The CPU only
    /// writes a particle once, when it is added, into a circular vertex buffer, and forgets it
    /// when its life is over. Subclasses choose the look in InitializeSettings. Call SetCamera
    /// every frame before the component draws.
    /// </summary>
    public abstract class ParticleSystem : DrawableGameComponent
    {
        ParticleSettings settings = new ParticleSettings();
        ContentManager content;

        Effect particleEffect;
        EffectParameter effectViewParameter;
        EffectParameter effectProjectionParameter;
        EffectParameter effectViewportScaleParameter;
        EffectParameter effectTimeParameter;

        // Four vertices per particle, kept in the same order as in the vertex buffer.
        ParticleVertex[] particles;
        DynamicVertexBuffer vertexBuffer;
        IndexBuffer indexBuffer;

        // The ring of particle slots: [firstActive, firstNew) is alive in the vertex buffer,
        // [firstNew, firstFree) was added since the last Draw and is still to be uploaded.
        int firstActive;
        int firstNew;
        int firstFree;

        // Seconds since the system was last empty; particles store their birth time in it.
        float currentTime;

        static Random random = new Random();

        protected ParticleSystem(Game game, ContentManager content)
            : base(game)
        {
            this.content = content;
        }

        /// <summary>
        /// Fills in the settings of the concrete system.
        /// </summary>
        protected abstract void InitializeSettings(ParticleSettings settings);

        public override void Initialize()
        {
            InitializeSettings(settings);

            particles = new ParticleVertex[settings.MaxParticles * 4];
            for (int i = 0; i < settings.MaxParticles; i++)
            {
                particles[i * 4 + 0].Corner = new Vector2(-1, -1);
                particles[i * 4 + 1].Corner = new Vector2(1, -1);
                particles[i * 4 + 2].Corner = new Vector2(1, 1);
                particles[i * 4 + 3].Corner = new Vector2(-1, 1);
            }

            base.Initialize();
        }

        protected override void LoadContent()
        {
            // A clone, because every system sets its own parameters.
            particleEffect = content.Load<Effect>("ParticleEffect").Clone();

            EffectParameterCollection parameters = particleEffect.Parameters;
            effectViewParameter = parameters["View"];
            effectProjectionParameter = parameters["Projection"];
            effectViewportScaleParameter = parameters["ViewportScale"];
            effectTimeParameter = parameters["CurrentTime"];

            parameters["Duration"].SetValue((float)settings.Duration.TotalSeconds);
            parameters["DurationRandomness"].SetValue(settings.DurationRandomness);
            parameters["Gravity"].SetValue(settings.Gravity);
            parameters["EndVelocity"].SetValue(settings.EndVelocity);
            parameters["MinColor"].SetValue(settings.MinColor.ToVector4());
            parameters["MaxColor"].SetValue(settings.MaxColor.ToVector4());
            parameters["RotateSpeed"].SetValue(new Vector2(settings.MinRotateSpeed, settings.MaxRotateSpeed));
            parameters["StartSize"].SetValue(new Vector2(settings.MinStartSize, settings.MaxStartSize));
            parameters["EndSize"].SetValue(new Vector2(settings.MinEndSize, settings.MaxEndSize));
            parameters["Texture"].SetValue(content.Load<Texture2D>(settings.TextureName));

            vertexBuffer = new DynamicVertexBuffer(GraphicsDevice, ParticleVertex.VertexDeclaration,
                                                   settings.MaxParticles * 4, BufferUsage.WriteOnly);

            // Two triangles per particle: corners 0-1-2 and 0-2-3 (16-bit: at most 16384 particles).
            ushort[] indices = new ushort[settings.MaxParticles * 6];
            for (int i = 0; i < settings.MaxParticles; i++)
            {
                indices[i * 6 + 0] = (ushort)(i * 4 + 0);
                indices[i * 6 + 1] = (ushort)(i * 4 + 1);
                indices[i * 6 + 2] = (ushort)(i * 4 + 2);
                indices[i * 6 + 3] = (ushort)(i * 4 + 0);
                indices[i * 6 + 4] = (ushort)(i * 4 + 2);
                indices[i * 6 + 5] = (ushort)(i * 4 + 3);
            }
            indexBuffer = new IndexBuffer(GraphicsDevice, IndexElementSize.SixteenBits, indices.Length, BufferUsage.WriteOnly);
            indexBuffer.SetData(indices);
        }

        /// <summary>
        /// Advances the clock and drops the particles whose life is over.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            currentTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

            float duration = (float)settings.Duration.TotalSeconds;
            while (firstActive != firstNew && currentTime - particles[firstActive * 4].Time >= duration)
            {
                firstActive = (firstActive + 1) % settings.MaxParticles;
            }

            // Restarting the clock while nothing is alive keeps the float times precise.
            if (firstActive == firstFree)
            {
                currentTime = 0;
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            if (firstNew != firstFree)
            {
                UploadNewParticles();
            }

            if (firstActive != firstFree)
            {
                GraphicsDevice device = GraphicsDevice;
                BlendState blendState = device.BlendState;
                DepthStencilState depthStencilState = device.DepthStencilState;
                RasterizerState rasterizerState = device.RasterizerState;

                // Particles are tested against the scene's depth but do not write it.
                device.BlendState = settings.BlendState;
                device.DepthStencilState = DepthStencilState.DepthRead;
                device.RasterizerState = RasterizerState.CullNone;

                effectViewportScaleParameter.SetValue(new Vector2(0.5f / device.Viewport.AspectRatio, 0.5f));
                effectTimeParameter.SetValue(currentTime);

                device.SetVertexBuffer(vertexBuffer);
                device.Indices = indexBuffer;

                foreach (EffectPass pass in particleEffect.CurrentTechnique.Passes)
                {
                    pass.Apply();

                    if (firstActive < firstFree)
                    {
                        DrawParticles(firstActive, firstFree - firstActive);
                    }
                    else
                    {
                        // The live range wraps round the end of the buffer.
                        DrawParticles(firstActive, settings.MaxParticles - firstActive);
                        if (firstFree > 0)
                        {
                            DrawParticles(0, firstFree);
                        }
                    }
                }

                device.BlendState = blendState;
                device.DepthStencilState = depthStencilState;
                device.RasterizerState = rasterizerState;
            }

            base.Draw(gameTime);
        }

        void DrawParticles(int first, int count)
        {
            GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, first * 6, count * 2);
        }

        /// <summary>
        /// Copies the particles added since the last Draw into the vertex buffer.
        /// </summary>
        void UploadNewParticles()
        {
            if (firstNew < firstFree)
            {
                UploadParticles(firstNew, firstFree - firstNew);
            }
            else
            {
                UploadParticles(firstNew, settings.MaxParticles - firstNew);
                if (firstFree > 0)
                {
                    UploadParticles(0, firstFree);
                }
            }

            firstNew = firstFree;
        }

        void UploadParticles(int first, int count)
        {
            vertexBuffer.SetData(first * 4 * ParticleVertex.SizeInBytes, particles, first * 4, count * 4,
                                 ParticleVertex.SizeInBytes, SetDataOptions.NoOverwrite);
        }

        /// <summary>
        /// Sets the camera matrices used by the next Draw.
        /// </summary>
        public void SetCamera(Matrix view, Matrix projection)
        {
            effectViewParameter.SetValue(view);
            effectProjectionParameter.SetValue(projection);
        }

        /// <summary>
        /// 新しいパーティクルを追加
        /// Adds a particle at position. It keeps EmitterVelocitySensitivity of velocity plus the
        /// random velocity of the settings. When the ring is full the particle is dropped.
        /// </summary>
        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            int nextFree = (firstFree + 1) % settings.MaxParticles;
            if (nextFree == firstActive)
                return;

            velocity *= settings.EmitterVelocitySensitivity;

            float horizontal = MathHelper.Lerp(settings.MinHorizontalVelocity, settings.MaxHorizontalVelocity,
                                               (float)random.NextDouble());
            double angle = random.NextDouble() * MathHelper.TwoPi;
            velocity.X += horizontal * (float)Math.Cos(angle);
            velocity.Z += horizontal * (float)Math.Sin(angle);
            velocity.Y += MathHelper.Lerp(settings.MinVerticalVelocity, settings.MaxVerticalVelocity,
                                          (float)random.NextDouble());

            Color randomValues = new Color(random.Next(256), random.Next(256), random.Next(256), random.Next(256));

            for (int i = 0; i < 4; i++)
            {
                particles[firstFree * 4 + i].Position = position;
                particles[firstFree * 4 + i].Velocity = velocity;
                particles[firstFree * 4 + i].Random = randomValues;
                particles[firstFree * 4 + i].Time = currentTime;
            }

            firstFree = nextFree;
        }
    }
}
