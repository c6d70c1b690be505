/*
 * Builds an orthographic light view-projection that encloses the camera frustum, and renders
 * shadow casters into shadowRenderTarget. Static models go through DrawModel with its second
 * argument true. Skinned models instead switch each CustomSkinnedEffect to the "CreateShadowMap"
 * technique and pass the lightViewProjection field. CreateLightViewProjectionMatrix also writes
 * lightPosition as a side effect. Which casters are drawn depends on shared game state: stage, the
 * opening_demo timer, the ivtfg flags, handylight_on and camera pitch. The render target is reset
 * to the back buffer at the end.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using SkinnedModel;
using SkinnedEffectExtension;
#endregion

namespace ShadowMapping
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class ShadowMappingGame : Game
    {
        /// <summary>
        /// ライトのビュープロジェクション行列を作成します。
        /// </summary>
        /// <returns>ライトのビュープロジェクション行列</returns>
        Matrix CreateLightViewProjectionMatrix()
        {
            // The view sits at the origin, so it only rotates points: transformed corners keep
            // their shape and just take the light's orientation.
            Matrix lightView = Matrix.CreateLookAt(Vector3.Zero,
                              -lightDir, Vector3.Up);
            //カメラ視錐体の点をライトビューで座標変換し，境界値を取ります．
            Vector3[] frustumCorners = cameraFrustum.GetCorners();
            // GetCorners gives the eight frustum corners, and each one is rewritten in place into
            // light space.
            for (int i = 0; i < frustumCorners.Length; i++)
            {
                frustumCorners[i] =
                    Vector3.Transform(frustumCorners[i], lightView);
            }
            // This axis-aligned light-space box is what the orthographic volume must cover; its
            // extents become the projection's width, height and depth.
            BoundingBox lightBox =
              BoundingBox.CreateFromPoints(frustumCorners);

            //ライト視錐体の寸法
            Vector3 boxSize = lightBox.Max - lightBox.Min;
            // The light is centred on the box in X and Y but placed on its Min.Z face; in the
            // right-handed XNA view this is the face farthest along -lightDir.
            Vector3 halfBoxSize = boxSize * 0.5f;
            lightPosition = lightBox.Min + halfBoxSize;
            // Example: box Z from -50 to -10 gives boxSize.Z 40 and light Z -50. The near plane of
            // -40 (or -48 with the 1.2 factor) reaches back to Z -10 (or -2), and the far plane of
            // 40 lies past the box.
            lightPosition.Z = lightBox.Min.Z;
            // The inverse of lightView takes the chosen point back to world space, so the final
            // look-at can be built from a world position.
            lightPosition = Vector3.Transform(lightPosition,
                                 Matrix.Invert(lightView));
            //カメラビュー，プロジェクション
            Matrix lightViewProjection = 
                Matrix.CreateLookAt(lightPosition,
                 lightPosition - lightDir, Vector3.Up) *
                Matrix.CreateOrthographic(boxSize.X, boxSize.Y,-(handylight_on ? 1 : 1.2f) * boxSize.Z, boxSize.Z);
            // The negative near plane lets casters behind the light position still land in the
            // map. Without the hand light, the 1.2 factor extends that reach by 20 percent.
            return lightViewProjection;
        }

        /// <summary>
        /// Creates the shadow map for use in lighting and shadow mapping.
        /// </summary>
        void CreateShadowMap()
        {
            GraphicsDevice.SetRenderTarget(shadowRenderTarget);
            // Clearing to white sets every channel to 1, the value kept by texels that no caster
            // covers.
            GraphicsDevice.Clear(Color.White);
            if (main_screen) {
                if (stage == 1)
                { 
                    // During opening_demo 1 to 84999, one extra parts model is drawn at the (216,
                    // 126) corner, shifted by g_sagyovec.
                    if (opening_demo > 0 && opening_demo < 85000) {
                        world = Matrix.CreateScale(0.1f) * Matrix.CreateRotationX(0.8f)
                            * Matrix.CreateTranslation(new Vector3(216.0f, 130.0f, 126.0f) + g_sagyovec);
                        DrawModel(ufo_parts, true);
                    }
                    // The three fixed corner models mirror each other: the X rotation flips sign
                    // with the sign of Z, so each one tilts outward.
                    world = Matrix.CreateScale(0.1f) * Matrix.CreateRotationX(0.8f)
                        * Matrix.CreateTranslation(new Vector3(-4.0f, 130.0f, 126.0f));
                    DrawModel(ufo_parts, true);
                    world = Matrix.CreateScale(0.1f) * Matrix.CreateRotationX(-0.8f)
                        * Matrix.CreateTranslation(new Vector3(-4.0f, 130.0f, -126.0f));
                    DrawModel(ufo_parts, true);
                    world = Matrix.CreateScale(0.1f) * Matrix.CreateRotationX(-0.8f)
                        * Matrix.CreateTranslation(new Vector3(216.0f, 130.0f, -126.0f));
                    DrawModel(ufo_parts, true);
                    if (opening_demo > 0 && opening_demo < 85000)
                    {
                        // The cores follow the same corner layout as the parts, at a larger scale
                        // and slightly offset, and the g_sagyovec copy shares the same
                        // opening_demo window.
                        world = Matrix.CreateScale(0.22f)
                            * Matrix.CreateTranslation(new Vector3(216.0f, 136.0f, 130.0f) + g_sagyovec);
                        DrawModel(ufo_core, true);
                    }
                    world = Matrix.CreateScale(0.22f)
                        * Matrix.CreateTranslation(new Vector3(-4.0f, 136.0f, 130.0f));
                    DrawModel(ufo_core, true);
                    world = Matrix.CreateScale(0.22f)
                        * Matrix.CreateTranslation(new Vector3(-4.0f, 136.0f, -130.0f));
                    DrawModel(ufo_core, true);
                    world = Matrix.CreateScale(0.22f)
                        * Matrix.CreateTranslation(new Vector3(216.0f, 136.0f, -130.0f));
                    DrawModel(ufo_core, true);
                }
                if (stage < 4)
                {
                    // From opening_demo 85000 on, the moving corner pieces stop being drawn and
                    // this pair takes over. The pair is also drawn outside the opening when
                    // ivtfg[1] is set and ivtfg[59] is still 0.
                    if (opening_demo >= 85000 || (opening_demo == 0 && ivtfg[1] > 0 && ivtfg[59]==0))
                    {
                        Matrix[] boneTransforms = animationPlayer.GetWorldTransforms();
                        // The local offset is applied first, then bone 7's world transform, so
                        // both models follow that bone of the animated character.
                        world = Matrix.CreateScale(0.1f) * Matrix.CreateRotationX(-1.3f) *
                            Matrix.CreateTranslation(new Vector3(0.0f, 14.0f, -16.0f)) * boneTransforms[7];
                        DrawModel(ufo_parts, true);
                        world = Matrix.CreateScale(0.22f) *
                            Matrix.CreateTranslation(new Vector3(0.0f, 16.0f, -25.0f)) * boneTransforms[7];
                        DrawModel(ufo_core, true);
                    }
                }
                // When the hand light is on and the camera tilts upward (forward Y of 0.08 or
                // more), the chests cast no shadow.
                if (cameraForward.Y < 0.08f || !handylight_on)
                {
                    // The loop walks the current stage's row of takara_para, whose second
                    // dimension is the chest slot count.
                    for (int i = 0; i < takara_para.GetLength(1); i++)
                    {
                        world = Matrix.CreateRotationY(takara_angle[stage, i])
                            * Matrix.CreateTranslation(takara_pos[stage, i]);
                        // A state of 1 or 100 to 199 draws the closed chest and a state of 2 draws
                        // the open one; any other value draws nothing.
                        if (takara_para[stage,i]==1 || (
                                100 <= takara_para[stage,i] &&
                                          takara_para[stage,i] <= 199
                                                ))
                            DrawModel(takara_close, true);
                        if (takara_para[stage,i]==2)
                            DrawModel(takara_open, true);
                    }
                }
                if (stage == 20)
                {
                    // Both bounds are strict, so the player must be inside the open 40 by 40
                    // square from X -181 to -141 and Z 172 to 212, unless ivtfg[55] is above 1.
                    if (ivtfg[55] > 1 || (model_pos.X > -181 && model_pos.X < -141 &&
                              model_pos.Z > 172 && model_pos.Z < 212))
                    {
                        for (int i = 0; i < pzl_D_pos.Length; i++)
                        {
                            world = Matrix.CreateScale(0.1f) * Matrix.CreateRotationY(hanyou_rot)
                                * Matrix.CreateTranslation(pzl_D_pos[i]);
                            DrawModel(ufo_core, true);
                        }
                    }
                }
                // Each visible enemy projectile is drawn at its own position, with the shared
                // hanyou_rot spin.
                for (int i = 0; i < teki_tama_show.Length; i++)
                    if (teki_tama_show[i])
                    {
                        world = Matrix.CreateRotationY(hanyou_rot)
                            * Matrix.CreateTranslation(teki_tama_pos[i]);
                        DrawModel(testModel, true);
                    }
            }
            // Only an exact 0.0f counts as the logo having finished, so any leftover fraction
            // skips all casters below.
            if (maker_logo_life==0.0f)
            {
                // Sub screens contribute casters only while fadein is in the range 0 to 899.
                if (main_screen || (sub_screen != 0 && fadein >= 0 && fadein < 900)) {
                    if (!paused && main_screen && stage == 1 && opening_demo > 0) {
                        Matrix[] boneTransforms;
                        if (opening_demo < 66200)
                        {
                            // Each opening-scene model uses the enemy animation player at the same
                            // index, so teki_animationPlayer must be at least as long as giseisya.
                            for (int i = 0; i < giseisya.Length; i++)
                            {
                                boneTransforms = teki_animationPlayer[i].GetSkinTransforms();
                                foreach (ModelMesh mesh in giseisya[i].Meshes)
                                {
                                    // The foreach cast throws InvalidCastException if any mesh
                                    // effect is not a CustomSkinnedEffect.
                                    foreach (CustomSkinnedEffect effect in mesh.Effects)
                                    {
                                        // The technique is left set after the draw, so any later
                                        // pass needs to select its own technique.
                                        effect.CurrentTechnique
                                            = effect.Techniques["CreateShadowMap"];
                                        effect.SetBoneTransforms(boneTransforms);
                                        effect.Parameters["LightViewProj"].SetValue(lightViewProjection);
                                    }
                                    mesh.Draw();
                                }
                            }
                        }
                        // Between 88000 and 148800 only the first opening model is drawn, still
                        // driven by the first enemy animation player.
                        if (opening_demo > 88000 && opening_demo < 148800)
                        {
                            boneTransforms = teki_animationPlayer[0].GetSkinTransforms();
                            foreach (ModelMesh mesh in giseisya[0].Meshes)
                            {
                                foreach (CustomSkinnedEffect effect in mesh.Effects)
                                {
                                    effect.CurrentTechnique
                                        = effect.Techniques["CreateShadowMap"];
                                    effect.SetBoneTransforms(boneTransforms);
                                    effect.Parameters["LightViewProj"].SetValue(lightViewProjection);
                                }
                                mesh.Draw();
                            }
                        }
                        // Before 85000 the player model is drawn with the player's animation
                        // player as part of the opening.
                        if (opening_demo < 85000)
                        {
                            boneTransforms = animationPlayer.GetSkinTransforms();
                            // Render the skinned mesh.
                            foreach (ModelMesh mesh in currentModel.Meshes)
                            {
                                foreach (CustomSkinnedEffect effect in mesh.Effects)
                                {
                                    effect.CurrentTechnique
                                        = effect.Techniques["CreateShadowMap"];
                                    effect.SetBoneTransforms(boneTransforms);
                                    effect.Parameters["LightViewProj"].SetValue(lightViewProjection);
                                }

                                mesh.Draw();
                            }
                        }
                    }

                    // Enemies use a stricter pitch limit of 0.005 than the props' limit of 0.08.
                    if (cameraForward.Y < 0.005f || !handylight_on)
                        for (int i = 0; i < teki_show.Length; i++)
                        {
                            // Enemies of type 7 never cast shadows; the mesh comes from teki_model
                            // at index teki_modelno[i].
                            if (teki_show[i] && teki_no[i] != 7)
                            {
                                Matrix[] boneTrans = teki_animationPlayer[i].GetSkinTransforms();
                                foreach (ModelMesh mesh in teki_model[teki_modelno[i]].Meshes)
                                {
                                    foreach (CustomSkinnedEffect effect in mesh.Effects)
                                    {
                                        effect.CurrentTechnique
                                            = effect.Techniques["CreateShadowMap"];
                                        effect.SetBoneTransforms(boneTrans);
                                        effect.Parameters["LightViewProj"].SetValue(lightViewProjection);
                                    }
                                    mesh.Draw();
                                }
                            }
                        }
                    // Level geometry is drawn with an identity world, so its vertices are already
                    // in world space.
                    world = Matrix.Identity;
                    if (cameraForward.Y < 0.08f || !handylight_on)
                        if (boxModel != null)
                            DrawModel(boxModel, true);
                    if (shadowonly != null)
                        if (cameraForward.Y < 0.08f || !handylight_on)
                            DrawModel(shadowonly, true);
                }
            }
            {
                // This block sits outside the conditions above, so it runs on every call.
                Matrix[] boneTransforms;
                if (!handylight_on)
                {
                    boneTransforms = animationPlayer.GetSkinTransforms();
                    // Render the skinned mesh.
                    if ((sub_screen==0) && (camera_dis_ls == 1 && camera_dis_time>36.5 
                        && camera_dis_time <= 50 && !tsukamareta || camera_dis_ls == 2 
                        && camera_dis_time > 36.5 && camera_dis_time <= 50 && !tsukamareta))
                    { }//カメラが見えているときにいない
                    else
                    {
                        world = Matrix.CreateRotationY(model_Y_rot) * Matrix.CreateTranslation(model_pos);
                        foreach (ModelMesh mesh in currentModel.Meshes)
                        {
                            foreach (CustomSkinnedEffect effect in mesh.Effects)
                            {
                                effect.CurrentTechnique
                                    = effect.Techniques["CreateShadowMap"];
                                effect.SetBoneTransforms(boneTransforms);
                                effect.Parameters["LightViewProj"].SetValue(lightViewProjection);
                            }
                            mesh.Draw();
                        }
                    }
                }
                // Resetting to null restores the back buffer, so later drawing goes to the screen
                // and shadowRenderTarget is no longer bound as a target.
                GraphicsDevice.SetRenderTarget(null);//描画面を戻す
            }
        }
    }
}
