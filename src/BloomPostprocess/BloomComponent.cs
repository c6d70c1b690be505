using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BloomPostprocess
{
    /// <summary>
    /// ブルームのポストエフェクト
    /// Draws the scene into its own render target (BeginDraw) and, in Draw, extracts the bright
    /// parts, blurs them horizontally and vertically at half size and adds them back onto the
    /// scene in the back buffer. ShowBuffer stops the chain early and shows that stage instead.
    /// Its DrawOrder is high so that other drawable components (the particles) draw into the
    /// scene target first.
    /// </summary>
    public class BloomComponent : DrawableGameComponent
    {
        /// <summary>
        /// The stages of the post-process, in order; ShowBuffer picks the one to show.
        /// </summary>
        public enum IntermediateBuffer
        {
            PreBloom,
            BlurredHorizontally,
            BlurredBothWays,
            FinalResult,
        }

        SpriteBatch spriteBatch;

        Effect bloomExtractEffect;
        Effect bloomCombineEffect;
        Effect gaussianBlurEffect;

        RenderTarget2D sceneRenderTarget;
        RenderTarget2D renderTarget1;
        RenderTarget2D renderTarget2;

        BloomSettings settings = BloomSettings.PresetSettings[0];
        IntermediateBuffer showBuffer = IntermediateBuffer.FinalResult;

        public BloomComponent(Game game)
            : base(game)
        {
            DrawOrder = 1000;
        }

        public BloomSettings Settings
        {
            get { return settings; }
            set { settings = value; }
        }

        public IntermediateBuffer ShowBuffer
        {
            get { return showBuffer; }
            set { showBuffer = value; }
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            bloomExtractEffect = Game.Content.Load<Effect>("BloomExtract");
            bloomCombineEffect = Game.Content.Load<Effect>("BloomCombine");
            gaussianBlurEffect = Game.Content.Load<Effect>("GaussianBlur");

            PresentationParameters pp = GraphicsDevice.PresentationParameters;
            int width = pp.BackBufferWidth;
            int height = pp.BackBufferHeight;

            // The scene target needs a depth buffer: the whole 3D scene is drawn into it.
            sceneRenderTarget = new RenderTarget2D(GraphicsDevice, width, height, false,
                pp.BackBufferFormat, pp.DepthStencilFormat, pp.MultiSampleCount,
                RenderTargetUsage.DiscardContents);

            // The blur works at half size, which is cheaper and spreads further.
            width /= 2;
            height /= 2;
            renderTarget1 = new RenderTarget2D(GraphicsDevice, width, height, false,
                pp.BackBufferFormat, DepthFormat.None);
            renderTarget2 = new RenderTarget2D(GraphicsDevice, width, height, false,
                pp.BackBufferFormat, DepthFormat.None);
        }

        protected override void UnloadContent()
        {
            sceneRenderTarget.Dispose();
            renderTarget1.Dispose();
            renderTarget2.Dispose();
            spriteBatch.Dispose();
        }

        /// <summary>
        /// Call before drawing the scene: while the component is visible, the scene goes into
        /// its render target instead of the back buffer.
        /// </summary>
        public void BeginDraw()
        {
            if (Visible)
            {
                GraphicsDevice.SetRenderTarget(sceneRenderTarget);
            }
        }

        /// <summary>
        /// Runs the stages up to ShowBuffer; the last one draws to the back buffer.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // The combine reads the scene through slot 1, where the game leaves PointClamp.
            GraphicsDevice.SamplerStates[1] = SamplerState.LinearClamp;

            bloomExtractEffect.Parameters["BloomThreshold"].SetValue(Settings.BloomThreshold);
            if (ShowBuffer == IntermediateBuffer.PreBloom)
            {
                DrawFullscreenQuad(sceneRenderTarget, null, bloomExtractEffect);
                return;
            }
            DrawFullscreenQuad(sceneRenderTarget, renderTarget1, bloomExtractEffect);

            SetBlurEffectParameters(1.0f / renderTarget1.Width, 0);
            if (ShowBuffer == IntermediateBuffer.BlurredHorizontally)
            {
                DrawFullscreenQuad(renderTarget1, null, gaussianBlurEffect);
                return;
            }
            DrawFullscreenQuad(renderTarget1, renderTarget2, gaussianBlurEffect);

            SetBlurEffectParameters(0, 1.0f / renderTarget1.Height);
            if (ShowBuffer == IntermediateBuffer.BlurredBothWays)
            {
                DrawFullscreenQuad(renderTarget2, null, gaussianBlurEffect);
                return;
            }
            DrawFullscreenQuad(renderTarget2, renderTarget1, gaussianBlurEffect);

            EffectParameterCollection parameters = bloomCombineEffect.Parameters;
            parameters["BloomIntensity"].SetValue(Settings.BloomIntensity);
            parameters["BaseIntensity"].SetValue(Settings.BaseIntensity);
            parameters["BloomSaturation"].SetValue(Settings.BloomSaturation);
            parameters["BaseSaturation"].SetValue(Settings.BaseSaturation);
            parameters["BaseTexture"].SetValue(sceneRenderTarget);
            DrawFullscreenQuad(renderTarget1, null, bloomCombineEffect);
        }

        /// <summary>
        /// Draws the texture over the whole target (null = back buffer) through the effect.
        /// </summary>
        void DrawFullscreenQuad(Texture2D texture, RenderTarget2D target, Effect effect)
        {
            GraphicsDevice.SetRenderTarget(target);
            Viewport viewport = GraphicsDevice.Viewport;
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque, SamplerState.LinearClamp,
                DepthStencilState.None, RasterizerState.CullNone, effect);
            spriteBatch.Draw(texture, new Rectangle(0, 0, viewport.Width, viewport.Height), Color.White);
            spriteBatch.End();
        }

        /// <summary>
        /// Gaussian weights and offsets of the 15 taps along (dx, dy). The taps beside the centre
        /// come in pairs that each read between two texels, so that the bilinear filter averages
        /// two texels per tap.
        /// </summary>
        void SetBlurEffectParameters(float dx, float dy)
        {
            EffectParameter weightsParameter = gaussianBlurEffect.Parameters["SampleWeights"];
            EffectParameter offsetsParameter = gaussianBlurEffect.Parameters["SampleOffsets"];
            int count = weightsParameter.Elements.Count;

            float[] weights = new float[count];
            Vector2[] offsets = new Vector2[count];
            float sigma = Settings.BlurAmount;

            weights[0] = Gaussian(0, sigma);
            float total = weights[0];
            for (int i = 0; i < count / 2; i++)
            {
                float weight = Gaussian(i + 1, sigma);
                weights[i * 2 + 1] = weight;
                weights[i * 2 + 2] = weight;
                total += weight * 2;

                Vector2 offset = new Vector2(dx, dy) * (i * 2 + 1.5f);
                offsets[i * 2 + 1] = offset;
                offsets[i * 2 + 2] = -offset;
            }

            for (int i = 0; i < count; i++)
            {
                weights[i] /= total;
            }

            weightsParameter.SetValue(weights);
            offsetsParameter.SetValue(offsets);
        }

        static float Gaussian(float x, float sigma)
        {
            return (float)(Math.Exp(-(x * x) / (2 * sigma * sigma)) / Math.Sqrt(2 * Math.PI * sigma * sigma));
        }
    }
}
