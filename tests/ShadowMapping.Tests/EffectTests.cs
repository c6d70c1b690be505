/*
 * Draws with the hand-written shaders through the classes that wrap them and checks the colours
 * read back. Each test makes its own DeviceGame and disposes it at the end. The skinned test feeds
 * a hand-built vertex layout to CustomSkinnedEffect through DrawUserPrimitives. The DrawModel test
 * renders a shadow map first and then draws with it. The bloom and particle tests drive their
 * components' Draw directly and count or sample the pixels afterwards.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using BloomPostprocess;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Particles3DSample;
using SkinnedEffectExtension;
using Xunit;

namespace ShadowMapping.Tests
{
    /// <summary>
    /// The hand-written effects in Content, drawn through the classes that use them.
    /// </summary>
    public class EffectTests
    {
        /// <summary>
        /// The vertex of a skinned model part as the ModelProcessor writes it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct SkinnedVertex : IVertexType
        {
            /// <summary>
            /// Sizes are 12 + 12 + 8 + 4 + 16 bytes, giving offsets 0, 12, 24, 32 and 36 and 52
            /// bytes in all. Pack = 1 keeps the fields at exactly those offsets.
            /// </summary>
            public Vector3 Position;
            public Vector3 Normal;
            public Vector2 TextureCoordinate;
            public Byte4 BlendIndices;
            public Vector4 BlendWeights;

            /// <summary>
            /// Each element's offset must equal its field's offset above. Otherwise the shader
            /// reads the wrong bytes for normals, texture coordinates or blend data.
            /// </summary>
            static readonly VertexDeclaration declaration = new VertexDeclaration(
                new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
                new VertexElement(12, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
                new VertexElement(24, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0),
                new VertexElement(32, VertexElementFormat.Byte4, VertexElementUsage.BlendIndices, 0),
                new VertexElement(36, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 0));

            /// <summary>
            /// DrawUserPrimitives takes the layout from this IVertexType member.
            /// </summary>
            VertexDeclaration IVertexType.VertexDeclaration
            {
                get { return declaration; }
            }
        }

        /// <summary>
        /// GetData fills rows top to bottom, so pixel (x, y) is at y * Width + x. For example, 32 *
        /// 64 + 32 is the centre of a 64-wide target.
        /// </summary>
        static Color[] Pixels(RenderTarget2D target)
        {
            Color[] pixels = new Color[target.Width * target.Height];
            target.GetData(pixels);
            return pixels;
        }

        [Fact]
        public void CustomSkinnedEffectKeepsTheChosenTechniqueAndSkins()
        {
            using (DeviceGame game = new DeviceGame())
            {
                GraphicsDevice device = game.GraphicsDevice;
                CustomSkinnedEffect effect = new CustomSkinnedEffect(game.Content.Load<Effect>("shaders/CustomSkinnedEffect"));
                // The source effect has no texture, so CopyFromSkinnedEffect turns texturing off
                // and the colour comes from the red diffuse alone.
                effect.CopyFromSkinnedEffect(new SkinnedEffect(device) { DiffuseColor = Color.Red.ToVector3() });

                // A triangle round the origin, bound wholly to bone 1, which moves it to x = 1.
                SkinnedVertex[] triangle = new SkinnedVertex[3];
                Vector3[] corners = { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(0, 0.5f, 0) };
                for (int i = 0; i < 3; i++)
                {
                    triangle[i].Position = corners[i];
                    triangle[i].Normal = Vector3.Backward;
                    // Index 1 with weight 1 and the other weights 0, so only bone 1 moves the
                    // vertex.
                    triangle[i].BlendIndices = new Byte4(1, 0, 0, 0);
                    triangle[i].BlendWeights = new Vector4(1, 0, 0, 0);
                }

                RenderTarget2D target = new RenderTarget2D(device, 64, 64, false, SurfaceFormat.Color, DepthFormat.Depth24);
                device.SetRenderTarget(target);
                device.Clear(Color.Black);
                // No culling, so the triangle draws whichever way it faces.
                device.RasterizerState = RasterizerState.CullNone;

                effect.CurrentTechnique = effect.Techniques["DrawSkinnedModel"];
                // Two bones: bone 0 is identity and bone 1 shifts by +1 on x. The length of 2 is
                // within MaxBones.
                effect.SetBoneTransforms(new[] { Matrix.Identity, Matrix.CreateTranslation(1, 0, 0) });
                // Seen from (1, 0, 5), the orthographic 4-unit width maps x from -1 to 3 onto 64
                // columns, 16 pixels per unit. The moved triangle's centre x = 1 lands on column
                // 32.
                effect.View = Matrix.CreateLookAt(new Vector3(1, 0, 5), new Vector3(1, 0, 0), Vector3.Up);
                // The near and far planes of 0.1 and 10 take in z = 0, which is 5 units from the
                // camera.
                effect.Projection = Matrix.CreateOrthographic(4, 4, 0.1f, 10);
                effect.EnableDefaultLighting();
                effect.SpecularColor = new Vector3(0.1f);
                effect.SpecularPower = 20f;
                // All setters run before Apply, because Apply runs OnApply. OnApply rebuilds
                // WorldViewProj, the eye position and the colours from the dirty flags set above.
                effect.CurrentTechnique.Passes[0].Apply();
                device.DrawUserPrimitives(PrimitiveType.TriangleList, triangle, 0, 1);
                device.SetRenderTarget(null);

                Assert.Equal("DrawSkinnedModel", effect.CurrentTechnique.Name);
                Color[] pixels = Pixels(target);
                Color centre = pixels[32 * 64 + 32];
                // Mostly red with little green means the triangle was lit with the red material.
                Assert.True(centre.R > 100 && centre.G < 30, "lit red at the moved triangle: " + centre);
                // Where the unskinned triangle would have been stays clear.
                Assert.Equal(Color.Black, pixels[32 * 64 + 12]);
            }
        }

        [Fact]
        public void DrawModelDarkensWhatTheShadowMapHides()
        {
            using (DeviceGame game = new DeviceGame())
            {
                GraphicsDevice device = game.GraphicsDevice;
                Effect effect = game.Content.Load<Effect>("DrawModel");
                VertexPositionNormalTexture[] ground =
                {
                    new VertexPositionNormalTexture(new Vector3(-1, 0, -1), Vector3.Up, Vector2.Zero),
                    new VertexPositionNormalTexture(new Vector3(1, 0, -1), Vector3.Up, Vector2.UnitX),
                    new VertexPositionNormalTexture(new Vector3(-1, 0, 1), Vector3.Up, Vector2.UnitY),
                    new VertexPositionNormalTexture(new Vector3(1, 0, 1), Vector3.Up, Vector2.One),
                };

                // Light and camera both look straight down on the 2 x 2 ground.
                Matrix down = Matrix.CreateLookAt(new Vector3(0, 5, 0), Vector3.Zero, Vector3.Forward) *
                              Matrix.CreateOrthographic(2, 2, 0, 10);
                // View stays Identity, because the matrix down already holds both the look-at and
                // the projection. Light and camera get the same matrix and both targets are 64 x
                // 64.
                effect.Parameters["View"].SetValue(Matrix.Identity);
                effect.Parameters["Projection"].SetValue(down);
                effect.Parameters["LightViewProj"].SetValue(down);
                effect.Parameters["LightDirection"].SetValue(Vector3.Down);
                effect.Parameters["handylight_on"].SetValue(false);
                device.RasterizerState = RasterizerState.CullNone;

                // The caster: a half-size copy of the ground lifted over its left half.
                RenderTarget2D shadowMap = new RenderTarget2D(device, 64, 64, false, SurfaceFormat.Single, DepthFormat.Depth24);
                device.SetRenderTarget(shadowMap);
                // Clearing to white sets the single-float map to 1 wherever the caster does not
                // draw.
                device.Clear(Color.White);
                effect.CurrentTechnique = effect.Techniques["CreateShadowMap"];
                // Scale 0.5 and then the shift give a square from x = -1 to 0 and z = -0.5 to 0.5,
                // at height 1. That is between the light at height 5 and the ground.
                effect.Parameters["World"].SetValue(Matrix.CreateScale(0.5f) * Matrix.CreateTranslation(-0.5f, 1, 0));
                effect.CurrentTechnique.Passes[0].Apply();
                device.DrawUserPrimitives(PrimitiveType.TriangleStrip, ground, 0, 2);

                RenderTarget2D target = new RenderTarget2D(device, 64, 64, false, SurfaceFormat.Color, DepthFormat.Depth24);
                device.SetRenderTarget(target);
                device.Clear(Color.Black);
                // The second pass draws the full ground with the shadow map just rendered. It only
                // works after SetRenderTarget has moved away from shadowMap.
                effect.CurrentTechnique = effect.Techniques["DrawWithShadowMap"];
                effect.Parameters["World"].SetValue(Matrix.Identity);
                effect.Parameters["ShadowMap"].SetValue(shadowMap);
                // Point sampling with clamping on sampler slot 1.
                device.SamplerStates[1] = SamplerState.PointClamp;
                effect.CurrentTechnique.Passes[0].Apply();
                device.DrawUserPrimitives(PrimitiveType.TriangleStrip, ground, 0, 2);
                device.SetRenderTarget(null);

                Color[] pixels = Pixels(target);
                // The 2-unit view spans 64 columns, 32 per unit. Column 16 is x = -0.5, under the
                // caster, and column 48 is x = 0.5, in the open; row 32 is z = 0.
                Color shadowed = pixels[32 * 64 + 16];
                Color lit = pixels[32 * 64 + 48];
                // The open ground must be bright, and the shadowed point must be at most 70% of
                // its red.
                Assert.True(lit.R > 150 && shadowed.R < lit.R * 0.7f, "shadowed " + shadowed + ", lit " + lit);
            }
        }

        [Fact]
        public void BloomGlowsOnlyInTheFinalResult()
        {
            using (DeviceGame game = new DeviceGame())
            {
                GraphicsDevice device = game.GraphicsDevice;
                BloomComponent bloom = new BloomComponent(game);
                game.Components.Add(bloom);
                SpriteBatch spriteBatch = new SpriteBatch(device);
                // A 1 x 1 white texture, stretched by the sprite batch to the 80 x 80 square.
                Texture2D white = new Texture2D(device, 1, 1);
                white.SetData(new[] { Color.White });

                // A white square on black; returns (inside, 20 pixels beside it) of the frame.
                Func<Color[]> frame = () =>
                {
                    // Each frame calls BeginDraw before drawing the scene and Draw after it, then
                    // reads the back buffer.
                    bloom.BeginDraw();
                    device.Clear(Color.Black);
                    spriteBatch.Begin();
                    spriteBatch.Draw(white, new Rectangle(600, 300, 80, 80), Color.White);
                    spriteBatch.End();
                    bloom.Draw(new GameTime());
                    Color[] back = new Color[1280 * 720];
                    device.GetBackBufferData(back);
                    // Indexes a 1280-wide buffer. Column 640 on row 340 is inside the square,
                    // which spans 600 to 680 and 300 to 380. Column 700 is 20 pixels right of its
                    // edge.
                    return new[] { back[340 * 1280 + 640], back[340 * 1280 + 700] };
                };

                // With preset 0 and the pre-bloom buffer shown, the square must come through
                // exactly, with no light beside it.
                bloom.Settings = BloomSettings.PresetSettings[0];
                bloom.ShowBuffer = BloomComponent.IntermediateBuffer.PreBloom;
                Assert.Equal(new[] { Color.White, Color.Black }, frame());

                // With preset 4 and the final result shown, the square stays white and light must
                // spread onto the black beside it.
                bloom.Settings = BloomSettings.PresetSettings[4];
                bloom.ShowBuffer = BloomComponent.IntermediateBuffer.FinalResult;
                Color[] bloomed = frame();
                Assert.Equal(Color.White, bloomed[0]);
                Assert.True(bloomed[1].R > 10, "glow beside the square: " + bloomed[1]);
            }
        }

        [Fact]
        public void ParticlesDrawOnlyOnceAdded()
        {
            using (DeviceGame game = new DeviceGame())
            {
                GraphicsDevice device = game.GraphicsDevice;
                ParticleSystem smoke = new SmokePlumeParticleSystem(game, game.Content);
                game.Components.Add(smoke);
                // Camera 60 units back on z, looking at the origin, with a 1-radian field of view,
                // square aspect and a 1 to 200 depth range.
                smoke.SetCamera(Matrix.CreateLookAt(new Vector3(0, 0, 60), Vector3.Zero, Vector3.Up),
                                Matrix.CreatePerspectiveFieldOfView(1, 1, 1, 200));
                RenderTarget2D target = new RenderTarget2D(device, 64, 64, false, SurfaceFormat.Color, DepthFormat.Depth24);

                Func<int> litPixels = () =>
                {
                    // Each call advances the system by 0.5 s of elapsed time before drawing.
                    smoke.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.5)));
                    device.SetRenderTarget(target);
                    device.Clear(Color.Black);
                    smoke.Draw(new GameTime());
                    device.SetRenderTarget(null);
                    // Counts every pixel the draw changed from the black clear colour.
                    return Pixels(target).Count(c => c != Color.Black);
                };

                // With no particle added yet, the draw leaves the target black.
                Assert.Equal(0, litPixels());
                // One particle at the origin with no velocity, which is the centre of the camera's
                // view.
                smoke.AddParticle(Vector3.Zero, Vector3.Zero);
                Assert.True(litPixels() > 0);
            }
        }
    }
}
