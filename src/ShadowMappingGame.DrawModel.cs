/*
 * Sets the per-frame matrices, fog, lighting and shadow inputs on each mesh's effects and then
 * draws the models, all inside the game class. BasicDrawMap and BasicDrawSora use BasicEffect, the
 * two DrawFade overloads use AlphaTestEffect, and DrawModel and DrawModelKai drive a custom effect
 * that switches between a CreateShadowMap technique and a DrawWithShadowMap technique. Every
 * routine picks projection_sub over its usual projection when tsukamareta, sub_screen,
 * gameover_time or bed_ivt is active. A draw with createShadowMap false samples shadowRenderTarget
 * as it stands, so the shadow-map pass has to come earlier in the frame for its shadows to be
 * current.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics.PackedVector;

namespace ShadowMapping
{
    public partial class ShadowMappingGame : Microsoft.Xna.Framework.Game
    {
        #region DrawModel



        /// <summary>
        /// Draws a model whose effects are all BasicEffect, using the shared view and the
        /// projection chosen by the game's screen state.
        /// </summary>
        void BasicDrawMap(Model model, Matrix world, bool fogset)
        {
            foreach (ModelMesh mesh in model.Meshes)
            {
                // The foreach casts each effect to BasicEffect, so a mesh that carries any other
                // effect type throws InvalidCastException here.
                foreach (BasicEffect effect in mesh.Effects)
                {
                    // Fog is only switched on here, never off. When fogset is false, the effect
                    // keeps whatever fog settings an earlier call left on it.
                    if (fogset)
                    {
                        effect.FogEnabled = true;
                        effect.FogColor = new Vector3(1f, 1f, 1f);
                        // Linear fog to white: a point 7000 units from the camera gets no fog, one
                        // at 38500 is about half fogged, and one at 70000 or beyond is fully
                        // white.
                        effect.FogStart = 7000f;
                        effect.FogEnd = 70000f;
                    }
                    effect.EnableDefaultLighting();
                    effect.World = world;
                    effect.View = view;
                    // projection_sub takes priority whenever any of these four states is active.
                    // The same test appears in every draw routine here, so a change to it has to
                    // be made in all of them.
                    if (tsukamareta || sub_screen > 0 || gameover_time > 0f || bed_ivt)
                    {
                        effect.Projection = projection_sub;
                    }
                    else
                    {
                        effect.Projection = projection;
                    }
                }
                // Draw runs once per mesh, after every effect of that mesh has its parameters, so
                // all parts of the mesh share the same matrices.
                mesh.Draw();
            }
        }

        /// <summary>
        /// This overload leaves Alpha untouched, so the meshes draw with whatever alpha the
        /// three-argument overload last set, or the effect's default.
        /// </summary>
        void DrawFade(Model model, Matrix world)
        {

            AlphaTestEffect effect;
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect currenteffect in mesh.Effects)
                {
                    // The explicit cast throws InvalidCastException if the model was not given
                    // AlphaTestEffect materials.
                    effect = (AlphaTestEffect)currenteffect;

                    

                    effect.World = world;
                    effect.View = view;
                    if (tsukamareta || sub_screen > 0 || gameover_time > 0f || bed_ivt)
                    {
                        effect.Projection = projection_sub;
                    }
                    else
                    {
                        effect.Projection = projection;
                    }
                    
                    
                }
                mesh.Draw();
            }
        }

        void DrawFade(Model model, Matrix world, float alpha)
        {
            AlphaTestEffect effect;


            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect currenteffect in mesh.Effects)
                {
                    effect = (AlphaTestEffect)currenteffect;

                    effect.World = world;
                    effect.View = view;

                    // The alpha is stored on the shared effect instance and stays in force for
                    // later draws of the same model, including draws through the two-argument
                    // overload.
                    effect.Alpha = alpha;

                    if (tsukamareta || sub_screen > 0 || gameover_time > 0f || bed_ivt)
                    {
                        effect.Projection = projection_sub;
                    }
                    else
                    {
                        effect.Projection = projection;
                    }
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// モデルを描画する。
        /// 影マップを作成するときは、影マップ作成用のテクニックに切り替える。
        /// </summary>
        void DrawModel(Model model, bool createShadowMap)
        {
            // Picks one of two techniques by name, so the effect file must define both, spelled
            // exactly like this.
            string techniqueName = createShadowMap ? "CreateShadowMap" : "DrawWithShadowMap";

            // モデルのすべてのメッシュについて、
            Matrix[] bones = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(bones);

            foreach (ModelMesh mesh in model.Meshes)
            {
                // モデルのすべてのエフェクトについて、
                foreach (Effect effect in mesh.Effects)
                {
                    // テクニックを切り替える。
                    effect.CurrentTechnique = effect.Techniques[techniqueName];

                    // エフェクトのパラメータを適切に設定し、メッシュを描画する。
                    effect.Parameters["World"].SetValue(world);
                    // The effect must declare every parameter named in this block. A missing name
                    // leaves nothing to call SetValue on.
                    effect.Parameters["View"].SetValue(view);
                    if (tsukamareta || sub_screen > 0 || gameover_time > 0f || bed_ivt)
                    {
                        effect.Parameters["Projection"].SetValue(projection_sub);
                    }
                    else
                    {
                        effect.Parameters["Projection"].SetValue(projection);
                    }
                    effect.Parameters["LightDirection"].SetValue(lightDir);
                    effect.Parameters["LightViewProj"].SetValue(lightViewProjection);
                    // Example: with model_pos at (100, 0, 50) and cameraRight at (1, 0, 0), the
                    // light sits at (80, 30, 50), that is 20 units against cameraRight and 30
                    // units up from model_pos.
                    effect.Parameters["modelPosition"].SetValue(model_pos + cameraRight * -20f + new Vector3(0, 30f, 0f));   // 点光源の位置をセット
                    effect.Parameters["cameraForward"].SetValue(cameraForward);   // カメラの前方向
                    effect.Parameters["diffuseLightColor"].SetValue(new Vector4(0.9f, 0.9f, 0.9f, 1));   // 拡散反射光の色
                    effect.Parameters["specularLightColor"].SetValue(Color.White.ToVector4());  // 鏡面反射光の色
                    // In the tsukamareta and sub_screen states the handylight is forced off for
                    // this model, whatever handylight_on holds. DrawModelKai does not apply this
                    // override.
                    if (tsukamareta || sub_screen > 0)
                    {
                        effect.Parameters["handylight_on"].SetValue(false);
                    }
                    else
                    {            
                            effect.Parameters["handylight_on"].SetValue(handylight_on);      
                    }

                    if (!createShadowMap)
                    {
                        // 影マップを描くときに、影マップ上のモデルに影をつける意味はない。
                        // なので、影マップを描くとき以外は、影マップを効果に割り当てる。
                        effect.Parameters["ShadowMap"].SetValue(shadowRenderTarget);    // 影マップをセット
                    }
                }
                mesh.Draw();
            }
        }


        /// <summary>
        /// Same as BasicDrawMap, except that outside the four sub-projection states it builds its
        /// own perspective matrix on every call instead of using projection.
        /// </summary>
        void BasicDrawSora(Model model, Matrix world, bool fogset)
        {
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    if (fogset)
                    {
                        effect.FogEnabled = true;
                        effect.FogColor = new Vector3(1f, 1f, 1f);
                        effect.FogStart = 7000f;
                        effect.FogEnd = 70000f;
                    }
                    effect.EnableDefaultLighting();
                    effect.World = world;
                    effect.View = view;
                    if (tsukamareta || sub_screen > 0 || gameover_time > 0f || bed_ivt)
                    {
                        effect.Projection = projection_sub;
                    }
                    else
                    {
                        // A field of view of 1.19 radians (about 68 degrees), an aspect ratio of
                        // 800/450 (16:9, about 1.78), and a depth range of 1 to 6000.
                        Matrix sora_projection = Matrix.CreatePerspectiveFieldOfView(
                            1.19f,
                            800f / 450f,
                            1f, 6000f);
                        effect.Projection = sora_projection;
                    }
                }
                mesh.Draw();
            }
        }


        //===================================================
        //怪人
        void DrawModelKai(Model model, bool createShadowMap)
        {
            // Same sequence as DrawModel, but with a slightly brighter diffuse colour, and
            // handylight_on is passed through without the tsukamareta or sub_screen override.
            string techniqueName = createShadowMap ? "CreateShadowMap" : "DrawWithShadowMap";

            // モデルのすべてのメッシュについて、
            Matrix[] bones = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(bones);

            foreach (ModelMesh mesh in model.Meshes)
            {
                // モデルのすべてのエフェクトについて、
                foreach (Effect effect in mesh.Effects)
                {
                    // テクニックを切り替える。
                    effect.CurrentTechnique = effect.Techniques[techniqueName];

                    // エフェクトのパラメータを適切に設定し、メッシュを描画する。
                    effect.Parameters["World"].SetValue(world);
                    effect.Parameters["View"].SetValue(view);
                    if (tsukamareta || sub_screen > 0 || gameover_time > 0f || bed_ivt)
                    {
                        effect.Parameters["Projection"].SetValue(projection_sub);
                    }
                    else
                    {
                        effect.Parameters["Projection"].SetValue(projection);
                    }
                    effect.Parameters["LightDirection"].SetValue(lightDir);
                    effect.Parameters["LightViewProj"].SetValue(lightViewProjection);
                    effect.Parameters["modelPosition"].SetValue(model_pos + cameraRight * -20f + new Vector3(0, 30f, 0f));   // 点光源の位置をセット
                    effect.Parameters["cameraForward"].SetValue(cameraForward);   // カメラの前方向
                    effect.Parameters["diffuseLightColor"].SetValue(new Vector4(0.99f, 0.99f, 0.99f, 1));   // 拡散反射光の色
                    effect.Parameters["specularLightColor"].SetValue(Color.White.ToVector4());  // 鏡面反射光の色
                    // Unlike DrawModel, this copies the flag directly, so the light stays on in
                    // the sub_screen and tsukamareta states.
                    effect.Parameters["handylight_on"].SetValue(handylight_on);       
                    if (!createShadowMap)
                    {
                        // 影マップを描くときに、影マップ上のモデルに影をつける意味はない。
                        // なので、影マップを描くとき以外は、影マップを効果に割り当てる。
                        effect.Parameters["ShadowMap"].SetValue(shadowRenderTarget);    // 影マップをセット
                    }
                }
                mesh.Draw();
            }
        }
        #endregion
        /// <summary>
        /// デバッグ用。影マップの中身を2Dで画面に描く。
        /// </summary>
        void DrawShadowMapToScreen()
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque, SamplerState.PointClamp, null, null);
            // Opaque blending with point sampling shows the stored shadow-map values unblended and
            // unfiltered, scaled into a 512 by 512 square at the top-left of the screen.
            spriteBatch.Draw(shadowRenderTarget, new Rectangle(0, 0, 512, 512), Color.White);
            spriteBatch.End();
            // SpriteBatch.DrawのあとはGPUのレンダーステートが変更されてしまってるので手動で戻す
            // Dispose禁止
            GraphicsDevice.Textures[0] = null;
            // Clearing slot 0 unbinds shadowRenderTarget as a texture, so it can be set as a
            // render target again. LinearWrap restores the sampler that the 3D draws expect.
            GraphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;
        }
    }
}
