/*
 * Renders one frame into the bloom component. It first chooses the bloom preset and shown buffer
 * from the current game mode, calls bloom.BeginDraw, and clears to a mode-dependent colour. Unless
 * ALL_STOP is nonzero, it then draws stage props, translucent messages and effects, the skinned
 * player, opening-demo characters, the title background, enemies, takara models and fade
 * billboards. Almost every choice reads shared fields such as stage, opening_demo, main_screen,
 * sub_screen, map_exit_show and various timers. The method also steps animation players while
 * drawing, so each skinned pose advances one ElapsedGameTime step per call, before its meshes are
 * drawn.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

using Microsoft.Xna.Framework.Design;
using NAudio;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;



using SkinnedEffectExtension;

#region

using System;
using System.Collections.Generic;

#endregion

namespace ShadowMapping
{
	public partial class ShadowMappingGame : Microsoft.Xna.Framework.Game
	{
    /// <summary>
    /// Only ElapsedGameTime is read from gameTime. It is the step each animation player advances by
    /// in this call.
    /// </summary>
    private void DrawWithShadowMap(GameTime gameTime)
    {
        // Bloom is hidden while maker_logo_life is positive and shown otherwise. This is
        // reassigned every frame, so nothing else needs to restore it.
        if (maker_logo_life > 0f)
        {
            this.bloom.Visible = false;
        }
        else
        {
            this.bloom.Visible = true;
        }

        // The preset and shown buffer come from the first matching mode in this chain: title
        // screen, then ivtfg[3] == 1, then highspeed, then an exit gate, then openeyes_time, and
        // otherwise the default. A later mode applies only when every earlier test fails.
        if (title_screen > 0)
        {
            // The title screen uses preset 4 in both halves. Only the shown buffer changes:
            // FinalResult before titleBacktime reaches 120, and PreBloom from then on.
            if (titleBacktime < 120f)
            {
                this.bloom.Settings =
                    BloomPostprocess.BloomSettings.PresetSettings[
                        4];
                this.bloom.ShowBuffer =
                    BloomPostprocess.BloomComponent.IntermediateBuffer.
                        FinalResult;
            }
            else
            {
                this.bloom.Settings =
                    BloomPostprocess.BloomSettings.PresetSettings[
                        4];
                this.bloom.ShowBuffer =
                    BloomPostprocess.BloomComponent.IntermediateBuffer.
                        PreBloom;
            }
        }
        else if (ivtfg[3] == 1)
        {
            // The two tests split realtoNM at 1000. Below it preset 0 is used, and at or above it
            // preset 2; both show BlurredBothWays.
            if (realtoNM < 1000f)
            {
                bloom.Settings =
                    BloomPostprocess.BloomSettings.PresetSettings[0];
                bloom.ShowBuffer =
                    BloomPostprocess.BloomComponent.
                        IntermediateBuffer.BlurredBothWays;
            }
            else if (realtoNM >= 1000f)
            {
                bloom.Settings =
                    BloomPostprocess.BloomSettings.PresetSettings[2];
                bloom.ShowBuffer =
                    BloomPostprocess.BloomComponent.
                        IntermediateBuffer.BlurredBothWays;
            }
        }
        else if (highspeed > 0f)
        {
            // Any positive highspeed uses preset 1 with FinalResult, but only when neither the
            // title nor ivtfg[3] == 1 matched first.
            bloom.Settings =
                BloomPostprocess.BloomSettings.PresetSettings[1];
            bloom.ShowBuffer =
                BloomPostprocess.BloomComponent.IntermediateBuffer.
                    FinalResult;
        }
        else if (map_exit_show == true)
        {
            // While the exit gate shows, preset 1 is used until map_exit_time reaches 400, then
            // preset 3.
            if (map_exit_time < 400f)
            {
                bloom.Settings = BloomPostprocess.BloomSettings.PresetSettings[1];
                bloom.ShowBuffer = BloomPostprocess.BloomComponent.IntermediateBuffer.FinalResult;
            }
            else
            {
                bloom.Settings = BloomPostprocess.BloomSettings.PresetSettings[3];
                bloom.ShowBuffer = BloomPostprocess.BloomComponent.IntermediateBuffer.FinalResult;
            }
        }
        else if (map_exit_show == false && openeyes_time > 0f)
        {
            // This is the same split as for the exit gate, with the switch from preset 1 to preset
            // 3 at openeyes_time 200.
            if (openeyes_time < 200f)
            {
                bloom.Settings = BloomPostprocess.BloomSettings.PresetSettings[1];
                bloom.ShowBuffer = BloomPostprocess.BloomComponent.IntermediateBuffer.FinalResult;
            }
            else
            {
                bloom.Settings = BloomPostprocess.BloomSettings.PresetSettings[3];
                bloom.ShowBuffer = BloomPostprocess.BloomComponent.IntermediateBuffer.FinalResult;
            }
        }
        else
        {
            // This is the default when no mode above matched: preset 0, showing PreBloom.
            bloom.Settings =
                BloomPostprocess.BloomSettings.PresetSettings[0];
            bloom.ShowBuffer =
                BloomPostprocess.BloomComponent.IntermediateBuffer.
                    PreBloom;
        }

        // Every bloom setting above is fixed before BeginDraw, and the clear and all drawing below
        // come after it.
        bloom.BeginDraw();

        // The title range 5 to 9 is tested before the logo, so an olive clear wins over the white
        // logo clear. Every other state clears to black.
        if (title_screen >= 5 && title_screen <= 9)
        {
            graphics.GraphicsDevice.Clear(Color.Olive);
        }
        else if (maker_logo_life > 0f)
        {
            graphics.GraphicsDevice.Clear(Color.White);
        }
        else
        {
            graphics.GraphicsDevice.Clear(Color.Black);
        }

        // Sampler slot 1 is set to point filtering with clamped addressing for every draw that
        // follows in this frame.
        this.GraphicsDevice.SamplerStates[1] = SamplerState.PointClamp;

        // While ALL_STOP is nonzero, all drawing below is skipped and the frame holds only the
        // clear colour.
        if (ALL_STOP == 0)
        {
            if (sub_screen == 0)
            {
                // sora1 is drawn only on the main view of stages 2 and 3. Like the grid and box
                // below, it disappears once an exit gate has been showing for 200 or more.
                if (stage == 2 || stage == 3)
                {
                    if (map_exit_show == false ||
                        (map_exit_show == true && map_exit_time < 200f))
                    {
                        world = Matrix.Identity;
                        this.BasicDrawSora(sora1,world,false);
                    }
                }
            }

            if (stage == 1)
            {
                // During the first 85000 of the opening demo, a fourth ufo_parts copy sits at
                // (216, 130, 126) shifted by g_sagyovec. The three copies below stay fixed on
                // stage 1.
                if (opening_demo > 0f && opening_demo < 85000f)
                {
                    // With row-vector order, scale 0.1 is applied first, then the 0.8 radian tilt
                    // about X, then the translation.
                    world =
                        Matrix.CreateScale(0.1f) *
                        Matrix.CreateRotationX(0.8f) *
                        Matrix.CreateTranslation(new Vector3(216f, 130f, 126f) +
                                                 g_sagyovec);
                    DrawModel(this.ufo_parts,false);
                }
            }
            
            // The other three corners are always drawn on stage 1, at (-4, 130, 126), (-4, 130,
            // -126) and (216, 130, -126). The two with negative Z use the opposite tilt of -0.8
            // radians, mirroring the tilt of the two with positive Z.
            if (stage == 1)
            {
                world =
                    Matrix.CreateScale(0.1f) *
                    Matrix.CreateRotationX(0.8f) *
                    Matrix.CreateTranslation(-4f, 130f, 126f);
                DrawModel(this.ufo_parts, false);

                world =
                    Matrix.CreateScale(0.1f) *
                    Matrix.CreateRotationX(-0.8f) *
                    Matrix.CreateTranslation(-4f, 130f, -126f);
                DrawModel(this.ufo_parts, false);

                world =
                    Matrix.CreateScale(0.1f) *
                    Matrix.CreateRotationX(-0.8f) *
                    Matrix.CreateTranslation(216f, 130f, -126f);
                DrawModel(this.ufo_parts, false);
            }

            if (stage == 1)
            {
                // The moving ufo_core follows the same g_sagyovec offset, but only until 75000.
                // From 75000 to 85000 the same transform is drawn translucent as ufo_core_alpha
                // further down, and after that a core rides on the player's bone 7.
                if (opening_demo > 0f && opening_demo < 75000f)
                {
                    world =
                        Matrix.CreateScale(0.22f) *
                        Matrix.CreateTranslation(new Vector3(216f, 136f, 130f) +
                                                 g_sagyovec);
                    DrawModel(ufo_core,false);
                }
                world =
                    Matrix.CreateScale(0.22f) *
                    Matrix.CreateTranslation(-4f, 136f, 130f);
                DrawModel(ufo_core, false);

                world =
                    Matrix.CreateScale(0.22f) *
                    Matrix.CreateTranslation(-4f, 136f, -130f);
                DrawModel(ufo_core, false);

                world =
                    Matrix.CreateScale(0.22f) *
                    Matrix.CreateTranslation(216f, 136f, -130f);
                DrawModel(this.ufo_core, false);
            }

            if (stage == 3)
            {
                // On stage 3 the body spins by hanyo360, while its core at the same point is drawn
                // unrotated.
                world = Matrix.CreateRotationY(hanyo360) * Matrix.CreateTranslation(new Vector3(-160f, 50f, -420f));
                DrawModel(this.ufo_body, false);

                world = Matrix.CreateTranslation(new Vector3(-160f, 50f, -420f));
                DrawModel(this.ufo_core, false);
            }
            if (stage == 13)
            {
                // Exactly three puzzle cores are drawn, whatever the length of pzl_A_pos.
                for (int i = 0; i < 3; i++)
                {
                    // A core spins with hanyou_rot while pzl_A_nextY[i] is nonzero or its Y is
                    // exactly 10. Otherwise it is drawn without rotation at the same scale 0.2.
                    if (pzl_A_nextY[i] != 0f || pzl_A_pos[i].Y == 10f)
                    {
                        world =
                            Matrix.CreateScale(0.2f) *
                            Matrix.CreateRotationY(this.hanyou_rot) *
                            Matrix.CreateTranslation(pzl_A_pos[i]);

                    }
                    else
                    {
                        world =
                            Matrix.CreateScale(0.2f) *
                            Matrix.CreateTranslation(pzl_A_pos[i]);

                    }
                    DrawModel(this.ufo_core, false);

                }
            }
            if (stage == 20)
            {
                // Every entry of pzl_D_pos gets a core at scale 0.1, all spinning together by
                // hanyou_rot.
                for (int i = 0; i < this.pzl_D_pos.Length; i++)
                {
                    world=
                        Matrix.CreateScale(0.1f) *
                        Matrix.CreateRotationY(this.hanyou_rot) * 
                        Matrix.CreateTranslation(this.pzl_D_pos[i]);
                    DrawModel(this.ufo_core, false);
                }
            }
            if (this.gridModel != null)
            {
                // The grid and the box below share one visibility rule. The exit gate must be
                // hidden or shown for under 200, the logo must be finished, and the view must be
                // either the main view or a sub screen whose fadein is in [0, 900).
                if (this.map_exit_show == false ||
                    (this.map_exit_show == true && this.map_exit_time < 200f))
                {
                    if (this.maker_logo_life == 0f)
                    {
                        if (this.main_screen == true ||
                            (this.sub_screen != 0 &&
                             this.fadein >= 0f && this.fadein < 900f))
                        {
                            world = Matrix.Identity;
                            DrawModel(this.gridModel, false);
                        }
                    }
                }
            }

            if (this.map_exit_show == false ||
                (this.map_exit_show == true && this.map_exit_time < 200f))
            {
                if (this.maker_logo_life == 0f)
                {
                    if (this.main_screen == true ||
                        (this.sub_screen != 0 && this.fadein >= 0f && this.fadein < 900f))
                    {
                        world = Matrix.Identity;
                        world = Matrix.Identity;
                        if (this.boxModel != null)
                        {
                            DrawModel(this.boxModel, false);

                        }
                    }
                }
            }

            // Alpha blending is switched on here for the gates, messages and effects. It is set
            // back to Opaque before the takara and teki_tama models.
            GraphicsDevice.BlendState = BlendState.AlphaBlend;

            //ゴール及び脱出ゲート
            if (map_exit_show == true)
            {
                // Null entries in map_exit are skipped, and each other gate is placed at the
                // map_exit_pos entry with the same index.
                for (int i = 0; i < map_exit.Length; i++)
                {
                    if (this.map_exit[i] != null)
                    {
                        this.BasicDrawMap(map_exit[i], Matrix.CreateTranslation(map_exit_pos[i]), false);
                    }
                }
            }

            // msgAlpha is only assigned inside the branch past 50500. Messages 2 and 3 are drawn only
            // past 55000 and 72000, so they always get a value set there.
            float msgAlpha;
            // The opening text pass covers stage 1 while opening_demo is in (0, 140500). msgAlpha
            // starts at 0 and is shared by every message drawn in the pass.
            if (stage == 1 && opening_demo > 0f && opening_demo < 140500f)
            {
                msgAlpha = 0f;
                // Past 50500 the first message is drawn. Hide overlays for messages 2 and 3 are
                // drawn with it until those messages appear at 55000 and 72000.
                if (opening_demo > 50500f)
                {
                    if (opening_demo < 51000f)
                    {
                        // This branch is only reached for opening_demo in (50500, 51000). There
                        // msgAlpha ramps from 0.25 to 0.5, and the next branch then holds it at 0.7.
                        msgAlpha = (opening_demo - 50000f) * 0.0005f;
                    }
                    else if (opening_demo >= 51000f && opening_demo < 69000f)
                    {
                        msgAlpha = 0.7f;
                    }
                    else if (opening_demo >= 69000f)
                    {
                        // From 69000 to the end of this pass the alpha rises slightly, from 0.7 to
                        // 0.75.
                        msgAlpha = 0.75f;
                    }
                    world = Matrix.CreateTranslation(new Vector3(0f, 0f, 0f));
                    DrawFade(qsys_msg1, world, msgAlpha);

                    // The hide overlay for message 2 stops at 55000, and message 2 itself is drawn
                    // only past 55000, so the two never show in the same frame. Message 3 and its
                    // overlay split the same way at 72000.
                    if (opening_demo <= 55000f)
                    {
                        DrawFade(qsys_msg2_hide, world, msgAlpha);
                    }
                    if (opening_demo <= 72000f)
                    {
                        DrawFade(qsys_msg3_hide, world, msgAlpha);
                    }
                }

                if (opening_demo > 55000f)
                {
                    world = Matrix.CreateTranslation(new Vector3(0f, 0f, 0f));
                    DrawFade(qsys_msg2, world, msgAlpha);
                }
                if (opening_demo > 72000f)
                {
                    world = Matrix.CreateTranslation(new Vector3(0f, 0f, 0f));
                    DrawFade(qsys_msg3, world, msgAlpha);
                }
            }
            // After the opening text, the closing message holds at alpha 0.7 until 141500 and then
            // fades linearly. At 142000 the alpha is 0.7 - 0.5 = 0.2, it reaches 0 at 142200, and
            // after that the message is not drawn.
            if (stage == 1 && opening_demo >= 140500f)
            {
                world = Matrix.CreateTranslation(new Vector3(0f, 0f, 0f));
                if (opening_demo < 141500f)
                {
                    DrawFade(qsys_msg_r, world, 0.7f);
                }
                else if (opening_demo >= 141500f && opening_demo < 142200f)
                {
                    DrawFade(qsys_msg_r, world, 0.7f - (opening_demo * 0.001f - 141.5f));
                }
            }
            // The stage 2 ending messages stack up. Message 0 shows whenever ivtfg[59] is
            // positive. Message 1 is added once ivt_time is positive and g_sagyo passes 2500, or
            // when ivtfg[5] is 99. Message 2 is added only when ivtfg[5] is 99.
            if (stage == 2 && ivtfg[59] > 0)
            {
                world = Matrix.CreateTranslation(new Vector3(0f, 0f, 0f));
                DrawFade(ending_msg_0, world, 1f);
                if ((ivt_time > 0f && g_sagyo > 2500f) || ivtfg[5] == 99)
                {
                    DrawFade(ending_msg_1, world, 1f);
                }
                if (ivtfg[5] == 99)
                {
                    DrawFade(ending_msg_2, world, 1f);
                }
            }
            if (stage == 21)
            {
                world = Matrix.CreateTranslation(new Vector3(0f, 0f, 0f));
                DrawFade(ending_msg_here, world, 1f);
            }
            if (stage == 14)
            {
                // Three colour slots sit at Z -270, 70 and 410, driven by ivtfg[51], [52] and
                // [53]. Each shows pzl_B_red for 1, pzl_B_green for 2 and pzl_B_blue for 3, and
                // nothing for any other value. These draws use the two-argument DrawFade.
                world = Matrix.CreateTranslation(new Vector3(344f, -2f, -270f));
                if (ivtfg[51] == 1)
                {
                    DrawFade(pzl_B_red, world);
                }
                if (ivtfg[51] == 2)
                {
                    DrawFade(pzl_B_green, world);
                }
                if (ivtfg[51] == 3)
                {
                    DrawFade(pzl_B_blue, world);
                }

                world = Matrix.CreateTranslation(new Vector3(344f, -2f, 70f));
                if (ivtfg[52] == 1)
                {
                    DrawFade(pzl_B_red, world);
                }
                if (ivtfg[52] == 2)
                {
                    DrawFade(pzl_B_green, world);
                }
                if (ivtfg[52] == 3)
                {
                    DrawFade(pzl_B_blue, world);
                }

                world = Matrix.CreateTranslation(new Vector3(344f, -2f, 410f));
                if (ivtfg[53] == 1)
                {
                    DrawFade(pzl_B_red, world);
                }
                if (ivtfg[53] == 2)
                {
                    DrawFade(pzl_B_green, world);
                }
                if (ivtfg[53] == 3)
                {
                    DrawFade(pzl_B_blue, world);
                }
            }
            if(stage==14)
            {
                // msg5 stays up unless the slots read 1, 3, 2, which by the mapping above is red,
                // blue, green from low Z to high Z. Its alpha follows hanyou_zoroone, as for msg6
                // on stage 12.
                if (ivtfg[51] != 1 || ivtfg[52] !=3 || ivtfg[53] !=2)
                {
                    world = Matrix.CreateTranslation(Vector3.Zero);
                    DrawFade(msg5, world, this.hanyou_zoroone);
                }
            }
            if (stage == 12)
            {
                world = Matrix.CreateTranslation(Vector3.Zero);
                DrawFade(msg6, world, this.hanyou_zoroone);
            }
            // Each nonzero lightcylinder_time draws three copies at lightcylinder_pos[i], all with
            // alpha 1 - time * 0.001. At time 500, the layers spin 1.0, 0.5 and -0.5 rad at scales
            // 1.5, 5 and 6, each at alpha 0.5. At 1000 every layer reaches alpha 0.
            for (int i = 0; i < lightcylinder_time.Length; i++)
            {
                if (lightcylinder_time[i] != 0f)
                {
                    world =
                        Matrix.CreateRotationY(lightcylinder_time[i] *
                                               0.002f) *
                        Matrix.CreateScale(1f + lightcylinder_time[i] * 0.001f) *
                        Matrix.CreateTranslation(lightcylinder_pos[i]);
                    DrawFade(lightcylinder, world,
                             1f - lightcylinder_time[i] * 0.001f);
                    world =
                        Matrix.CreateRotationY(lightcylinder_time[i] * 0.001f) *
                        Matrix.CreateScale(lightcylinder_time[i] * 0.01f) *
                        Matrix.CreateTranslation(lightcylinder_pos[i]);
                    DrawFade(lightcylinder, world,
                             1f - lightcylinder_time[i] * 0.001f);
                    world =
                        Matrix.CreateRotationY(lightcylinder_time[i] * -0.001f) *
                        Matrix.CreateScale(lightcylinder_time[i] * 0.012f) *
                        Matrix.CreateTranslation(lightcylinder_pos[i]);
                    DrawFade(lightcylinder, world,
                             1f - lightcylinder_time[i] * 0.001f);
                }
            }

            // This is the same three-layer effect centred on model_pos, but the outer layers grow
            // more slowly: at time 500 the scales are 1.5, 2 and 3.
            if (pzl_b_lightcylinder_time != 0f)
            {
                world =
                    Matrix.CreateRotationY(pzl_b_lightcylinder_time * 0.002f) *
                    Matrix.CreateScale(1f + pzl_b_lightcylinder_time * 0.001f) *
                    Matrix.CreateTranslation(model_pos);
                DrawFade(lightcylinder, world,
                         1f - pzl_b_lightcylinder_time * 0.001f);
                world =
                    Matrix.CreateRotationY(pzl_b_lightcylinder_time * 0.001f) *
                    Matrix.CreateScale(pzl_b_lightcylinder_time * 0.004f) *
                    Matrix.CreateTranslation(model_pos);
                DrawFade(lightcylinder, world,
                         1f - pzl_b_lightcylinder_time * 0.001f);
                world =
                    Matrix.CreateRotationY(pzl_b_lightcylinder_time * -0.001f) *
                    Matrix.CreateScale(pzl_b_lightcylinder_time * 0.006f) *
                    Matrix.CreateTranslation(model_pos);
                DrawFade(lightcylinder, world,
                         1f - pzl_b_lightcylinder_time * 0.001f);

            }

            //リアルタイム・コマンド入力時
            if (paused == false)
            {
                // The player is posed and drawn on the main view, or on sub screen 1 once fadein
                // passes 900 while showbody is false.
                if (main_screen == true ||
                    (sub_screen == 1 && fadein > 900f && (showbody == false)))
                {
                    // While Ki_X_time is positive, two effect_ki_rcv copies move toward each
                    // other. One starts 100 above model_pos and descends 0.15 per unit, the other
                    // rises from model_pos, and at about 333 both are 50 up. Three boss_effect
                    // copies, each turned a quarter turn about X, grow at 0.06, 0.02 and 0.04 per
                    // unit at heights 10, 14 and 18.
                    if (Ki_X_time > 0f)
                    {

                        this.DrawFade(effect_ki_rcv,
                            Matrix.CreateRotationY(model_Y_rot) * Matrix.CreateTranslation(model_pos + new Vector3(0f, 100f - (Ki_X_time * 0.15f), 0f)));
                        this.DrawFade(effect_ki_rcv,
                            Matrix.CreateRotationY(model_Y_rot) * Matrix.CreateTranslation(model_pos + new Vector3(0f, (Ki_X_time * 0.15f), 0f)));

                        this.DrawFade(boss_effect, Matrix.CreateScale(0.1f + this.Ki_X_time * 0.06f) *
                                                   Matrix.CreateRotationX((float)Math.PI * 0.5f) *
                                                   Matrix.CreateTranslation(this.model_pos + new Vector3(0f, 10f, 0f)));
                        this.DrawFade(boss_effect, Matrix.CreateScale(0.1f + this.Ki_X_time * 0.02f) *
                                                   Matrix.CreateRotationX((float)Math.PI * 0.5f) *
                                                   Matrix.CreateTranslation(this.model_pos + new Vector3(0f, 14f, 0f)));
                        this.DrawFade(boss_effect, Matrix.CreateScale(0.1f + this.Ki_X_time * 0.04f) *
                                                   Matrix.CreateRotationX((float)Math.PI * 0.5f) *
                                                   Matrix.CreateTranslation(this.model_pos + new Vector3(0f, 18f, 0f)));
                    }

                    // This local boneTransforms is the array handed to the player's skinned
                    // effects below. this.boneTransforms is the separate field that the update
                    // branches copy bone transforms into. The skin transforms are read here,
                    // before any update call in this frame.
                    Matrix[] boneTransforms = this.animationPlayer.GetSkinTransforms();

                    // On a sub screen the player stands at model_pos with a fixed yaw of -0.14 rad
                    // instead of model_Y_rot.
                    if (sub_screen > 0)
                    {
                        // A stop clip plays once. When OneUpdate reports it finished, stopanim_ptn
                        // is cleared, stopanim_time becomes 0.001, and the next clip follows
                        // AIM_mode: clip4 when it is off, clip14 when it is on.
                        if (stopanim_ptn > 0)
                        {
                            bool anifin = false;
                            anifin = this.animationPlayer.OneUpdate(gameTime.ElapsedGameTime, true,
                                Matrix.CreateRotationY(-0.14f) * Matrix.CreateTranslation(model_pos));

                            if (anifin == true)
                            {
                                stopanim_ptn = 0;
                                stopanim_time = 0.001f;
                                if (this.AIM_mode == false)
                                {
                                    this.animationPlayer.StartClip(this.clip4);
                                }
                                else
                                {
                                    this.animationPlayer.StartClip(this.clip14);
                                }
                            }
                        }
                        else
                        {
                            this.animationPlayer.Update(
                                gameTime.ElapsedGameTime, true,
                                Matrix.CreateRotationY(-0.14f) *
                                Matrix.CreateTranslation(this.model_pos));
                        }
                    }
                    else
                    {
                        // On the main view the first matching state picks the animation: stop
                        // clip, clip16 while aiming, clip18 after damage, aim switching, then
                        // ordinary playback outside the opening demo. In the first four states the
                        // pose advances only while main_msg_time is 0, so a shown message freezes
                        // the player.
                        if (AIM_kirikae == false && anim_ptn == 4 && stopanim_ptn > 0 && opening_demo == 0f)
                        {
                            /////////////////ショットガン停止アニメ再生中

                            bool anifin = false;
                            if (main_msg_time == 0f)
                            {
                                this.animationPlayer.GetBoneTransforms().
                                CopyTo(this.boneTransforms, 0);

                                anifin = this.animationPlayer.OneUpdate(gameTime.ElapsedGameTime, true,
                                Matrix.CreateRotationY(model_Y_rot)
                                * Matrix.CreateTranslation(model_pos));
                            }
                            if (anifin == true)
                            {
                                stopanim_ptn = 0;
                                stopanim_time = 0.001f;
                                if (this.AIM_mode == false)
                                {
                                    this.animationPlayer.StartClip(this.clip4);
                                }
                                else
                                {
                                    this.animationPlayer.StartClip(this.clip14);
                                }
                            }
                        }
                        else if (AIM_mode == true && animationPlayer.CurrentClip == clip16)
                        {
                            bool anifin = false;
                            if (main_msg_time == 0f)
                            {
                                // UpdateBoneTransforms runs before the copy into
                                // this.boneTransforms, and OneUpdate then reports whether clip16
                                // has ended.
                                this.animationPlayer.UpdateBoneTransforms(gameTime.ElapsedGameTime, true);

                                this.animationPlayer.GetBoneTransforms().
                                    CopyTo(this.boneTransforms, 0);

                                anifin = this.animationPlayer.OneUpdate(gameTime.ElapsedGameTime, true,
                                    Matrix.CreateRotationY(model_Y_rot) * Matrix.CreateTranslation(this.model_pos));
                            }
                            if (anifin == true)
                            {
                                // When clip16 ends, the next clip depends on whether aim is still
                                // held. It is clip14 when the pad's right trigger is at or below
                                // 0.4, or when the right mouse button is released in key mode.
                                // Otherwise it is clip17.
                                if ((keyctrl == false && gpState.Triggers.Right <= 0.4) ||
                                    (keyctrl == true && mouseState.RightButton == ButtonState.Released))
                                {
                                    this.animationPlayer.StartClip(this.clip14);
                                }
                                else
                                {
                                    this.animationPlayer.StartClip(this.clip17);
                                }
                            }
                        }
                        else if (dmgtime > 0f && anim_ptn == 4 && hp > 0 && animationPlayer.CurrentClip == clip18)
                        {
                            ////////////////ダメージ初動アニメ再生中
                            bool anifin = false;
                            if (main_msg_time == 0f)
                            {
                                this.animationPlayer.UpdateBoneTransforms(gameTime.ElapsedGameTime, true);

                                this.animationPlayer.GetBoneTransforms().
                                    CopyTo(this.boneTransforms, 0);

                                anifin = this.animationPlayer.OneUpdate(gameTime.ElapsedGameTime, true,
                                    Matrix.CreateRotationY(model_Y_rot) * Matrix.CreateTranslation(this.model_pos));
                            }

                            // The damage clip ends when OneUpdate finishes it or once dmgtime
                            // passes 550, whichever comes first. If tsukamareta is true and hp is
                            // positive, clip22 starts through StartClip2 and anim_ptn becomes 22.
                            // Otherwise clip4 resumes.
                            if (anifin == true || dmgtime > 550f)
                            {
                                if (tsukamareta == true && this.hp > 0)
                                {
                                    this.animationPlayer.StartClip2(this.clip22);
                                    anim_ptn = 22;
                                }
                                else
                                {
                                    this.animationPlayer.StartClip(this.clip4);
                                }
                            }

                        }
                        else if (AIM_kirikae == true && AIM_mode == false)
                        {
                            /////////ショットガン構えアニメ開始
                            bool anifin=false;
                            if (this.main_msg_time == 0f)
                            {
                                this.animationPlayer.UpdateBoneTransforms(gameTime.ElapsedGameTime, true);

                                this.animationPlayer.GetBoneTransforms().
                                    CopyTo(this.boneTransforms, 0);

                                anifin = this.animationPlayer.OneUpdate(gameTime.ElapsedGameTime, true,
                                    Matrix.CreateRotationY(model_Y_rot) * Matrix.CreateTranslation(this.model_pos));
                            }

                            // The aim switch completes when the clip finishes or when
                            // CurrentTime.Milliseconds exceeds 700. Aiming is then on, AIM_sound
                            // is reset, clip14 starts and anim_ptn returns to 4.
                            if (anifin == true
                                || animationPlayer.CurrentTime.Milliseconds > 700f)
                            {
                                AIM_kirikae = false;
                                AIM_mode = true;
                                AIM_sound = false;
                                animationPlayer.StartClip(clip14);
                                anim_ptn = 4;
                            }
                        }
                        else if ((opening_demo > 0f  && opening_demo < 85000f) == false)
                        {
                            // Once opening_demo has reached 85000, a shown message no longer
                            // freezes the pose.
                            if (main_msg_time == 0f || opening_demo >= 85000f)
                            {
                                this.animationPlayer.UpdateBoneTransforms(gameTime.ElapsedGameTime, true);

                                this.animationPlayer.GetBoneTransforms().
                                    CopyTo(this.boneTransforms, 0);
                                this.animationPlayer.UpdateWorldTransforms(
                                    Matrix.CreateRotationY(model_Y_rot) *
                                    Matrix.CreateTranslation(this.model_pos),
                                    this.boneTransforms);
                                this.animationPlayer.UpdateSkinTransforms();
                            }
                        }
                    }

                    //カメラ固定時、一定時間は、モデルは表示しない
                    if (sub_screen == 0 &&
                        ((camera_dis_ls == 1 && camera_dis_time > 42f &&
                          camera_dis_time <= 50f && tsukamareta == false) ||
                         (camera_dis_ls == 2 && camera_dis_time > 42f &&
                          camera_dis_time <= 50f && tsukamareta == false)))
                    {}
                    else
                    {
                        // Inside the opening-demo window (0, 85000), the player meshes are drawn
                        // by the demo block below, at the demo position, instead of here.
                        if ((opening_demo > 0f && opening_demo < 85000f)==false)
                        {
                            foreach (var mesh in currentModel.Meshes)
                            {
                                foreach (CustomSkinnedEffect effect in mesh.Effects)
                                {
                                    effect.CurrentTechnique =
                                        effect.Techniques["DrawSkinnedModel"];

                                    effect.SetBoneTransforms(boneTransforms);

                                    effect.View = view;

                                    // projection_sub is used while tsukamareta is true, on any sub
                                    // screen, during game over or while bed_ivt is set. Enemies
                                    // below use the same test, so the player and enemies always
                                    // share one projection.
                                    if (tsukamareta == true || sub_screen > 0 || gameover_time > 0f || bed_ivt)
                                    {
                                        effect.Projection = projection_sub;
                                    }
                                    else
                                    {
                                        effect.Projection = projection;
                                    }


                                    // Default lighting, per-pixel lighting and a specular colour
                                    // of 0.1 at power 20 are set on every effect each frame. The
                                    // giseisya, title and enemy draws repeat the same values.
                                    effect.EnableDefaultLighting();
                                    effect.PreferPerPixelLighting = true;

                                    effect.SpecularColor = new Vector3(0.1f);
                                    effect.SpecularPower = 20f;
                                }
                                mesh.Draw();

                            }
                        }
                    }
                }
                {
                    // Opening-demo characters run on the main view of stage 1 while opening_demo
                    // is positive. This is still inside the unpaused branch, but it does not
                    // depend on the player-view test above.
                    if (this.main_screen == true && this.stage == 1 && this.opening_demo > 0f)
                    {
                        // Until 66200 the three giseisya models stand at fixed points: index 0
                        // turned by pi at (-4, 73, 113), index 1 at (216, 73, -114) and index 2 at
                        // (-4, 72, -116).
                        if (this.opening_demo < 66200f)
                        {
                            for (int i = 0; i < this.giseisya.Length; i++)
                            {
                                Matrix[] boneTransforms =
                                    this.teki_animationPlayer[i].GetSkinTransforms();
                                if (i == 0)
                                {
                                    this.teki_animationPlayer[0].Update(
                                        gameTime.ElapsedGameTime, true,
                                        Matrix.CreateRotationY((float)Math.PI) *
                                        Matrix.CreateTranslation(new Vector3(-4f, 73f, 113f)));
                                }
                                if (i == 1)
                                {
                                    this.teki_animationPlayer[1].Update(
                                        gameTime.ElapsedGameTime, true,
                                        Matrix.CreateTranslation(new Vector3(216f, 73f, -114f)));
                                }
                                if (i == 2)
                                {
                                    this.teki_animationPlayer[2].Update(
                                        gameTime.ElapsedGameTime, true,
                                        Matrix.CreateTranslation(new Vector3(-4f, 72f, -116f)));
                                }

                                foreach (var mesh in this.giseisya[i].Meshes)
                                {
                                    foreach (CustomSkinnedEffect effect in mesh.Effects)
                                    {
                                        effect.CurrentTechnique =
                                            effect.Techniques["DrawSkinnedModel"];

                                        effect.SetBoneTransforms(boneTransforms);

                                        effect.View = view;
                                        effect.Projection = projection;

                                        effect.EnableDefaultLighting();
                                        effect.PreferPerPixelLighting = true;

                                        effect.SpecularColor = new Vector3(0.1f);
                                        effect.SpecularPower = 20f;
                                    }
                                    mesh.Draw();
                                }
                            }
                        }
                        // From 88000, giseisya 0 follows a scripted path built from xpos, zpos and
                        // rotate. zpos is passed as the second component of the translation, and
                        // the third stays 0.
                        if (this.opening_demo > 88000f)
                        {
                            Matrix[] boneTransforms =
                                this.teki_animationPlayer[0].GetSkinTransforms();

                            float xpos=0f, zpos=0f, rotate=0f;
                            // The position runs in segments. x holds at 276 until 94000. From
                            // 94000 to 95500, x falls 0.03 and zpos 0.015 per unit, so at 95000 x
                            // is 246 and zpos is -15. The point then holds at (231, -21), and from
                            // 126000 x falls to 126 at 129500 and holds. From 142700, x = 20 +
                            // (0.03 * opening_demo - 4230), which is 71 at 142700.
                            if (this.opening_demo < 94000f)
                            {
                                xpos = 276f;
                            }
                            else if (this.opening_demo >= 94000f && this.opening_demo < 95500f)
                            {
                                xpos = 276f - (this.opening_demo * 0.03f - 2820f);
                                zpos = 0f - (this.opening_demo * 0.015f - 1410f);
                            }
                            else if (this.opening_demo >= 95500f && this.opening_demo < 126000f)
                            {
                                xpos = 231f;
                                zpos = -21f;
                            }
                            else if (this.opening_demo >= 126000f && this.opening_demo < 129500f)
                            {
                                xpos = 231f - (this.opening_demo * 0.03f - 3780f);
                                zpos = -21f;
                            }
                            else if (this.opening_demo >= 129500f && this.opening_demo < 142700f)
                            {
                                xpos = 126f;
                                zpos = -21f;
                            }
                            else if (this.opening_demo >= 142700f)
                            {
                                xpos = 20f + (this.opening_demo * 0.03f - 4230f);
                                zpos = -21f;
                            }
                            // Facing is 5.50 rad while holding at (231, -21) and 3π/2 during the
                            // walk to 126. It then turns from 4.712388 to about 7.112 over 129500
                            // to 129800 (4.712388 + 1.2 at 129650) and holds 7.112 until 141700.
                            // From 142700 it is π/2. Any other time, including before 95500 and
                            // from 141700 to 142700, falls to 5.20.
                            if (this.opening_demo >= 95500f && this.opening_demo < 126000f)
                            {
                                rotate = 5.50f;
                            }
                            else if (this.opening_demo >= 126000f && this.opening_demo < 129500f)
                            {
                                rotate = 4.712388f;
                            }
                            else if (this.opening_demo >= 129500f && this.opening_demo < 129800f)
                            {
                                rotate = 4.712388f + (this.opening_demo * 0.008f - 1036f);
                            }
                            else if (this.opening_demo >= 129800f && this.opening_demo < 141700f)
                            {
                                rotate = 7.112f;
                            }
                            else if (this.opening_demo >= 142700f)
                            {
                                rotate = 1.570796f;
                            }
                            else
                            {
                                rotate = 5.20f;
                            }

                            // teki_animationPlayer[0] is also the player used by the title
                            // background and by enemy slot 0, so each of those blocks that runs
                            // steps the same clip.
                            this.teki_animationPlayer[0].Update(
                                gameTime.ElapsedGameTime, true,
                                Matrix.CreateRotationY(rotate) *
                                Matrix.CreateTranslation(new Vector3(xpos, zpos, 0f))
                                );

                            foreach (var mesh in this.giseisya[0].Meshes)
                            {
                                foreach (CustomSkinnedEffect effect in mesh.Effects)
                                {
                                    effect.CurrentTechnique =
                                        effect.Techniques["DrawSkinnedModel"];

                                    effect.SetBoneTransforms(boneTransforms);

                                    effect.View = view;
                                    effect.Projection = projection;

                                    effect.EnableDefaultLighting();
                                    effect.PreferPerPixelLighting = true;

                                    effect.SpecularColor = new Vector3(0.1f);
                                    effect.SpecularPower = 20f;
                                }
                                mesh.Draw();

                            }
                        }
                        // Before 85000 the player model stands in the demo at (216, 75, 115) plus
                        // g_sagyovec, turned by pi. It uses the same four-step update as ordinary
                        // playback, here without the main_msg_time check.
                        if (this.opening_demo < 85000f)
                        {
                            Matrix[] boneTransforms =
                                this.animationPlayer.GetSkinTransforms();

                            this.animationPlayer.UpdateBoneTransforms(gameTime.ElapsedGameTime, true);

                            this.animationPlayer.GetBoneTransforms().CopyTo(
                                this.boneTransforms, 0);
                            this.animationPlayer.UpdateWorldTransforms(
                                Matrix.CreateRotationY((float)Math.PI) *
                                Matrix.CreateTranslation(new Vector3(216f, 75f, 115f) + g_sagyovec),
                                this.boneTransforms);
                            this.animationPlayer.UpdateSkinTransforms();

                            foreach (var mesh in this.currentModel.Meshes)
                            {
                                foreach (CustomSkinnedEffect effect in mesh.Effects)
                                {
                                    effect.CurrentTechnique =
                                        effect.Techniques["DrawSkinnedModel"];

                                    effect.SetBoneTransforms(boneTransforms);

                                    effect.View = view;
                                    effect.Projection = projection;

                                    effect.EnableDefaultLighting();
                                    effect.PreferPerPixelLighting = true;

                                    effect.SpecularColor = new Vector3(0.1f);
                                    effect.SpecularPower = 20f;
                                }
                                mesh.Draw();

                            }
                        }
                    }
                }
            }

            // The title background draws enemy model 0 while titleBacktime is under 400. Its
            // animation advances only under 120, so from 120 to 400 it holds its last pose.
            if (this.title_screen > 0 && titleBacktime < 400f)
            {
                Matrix[] boneTransforms =
                    this.teki_animationPlayer[0].GetSkinTransforms();

                if (titleBacktime < 120f)
                {
                    // The step used for the last animated title frame is kept in
                    // titleBackUpdateTime.
                    titleBackUpdateTime = gameTime.ElapsedGameTime;
                    this.teki_animationPlayer[0].Update(
                        titleBackUpdateTime, true,
                        Matrix.CreateRotationX(0.4f) *
                        Matrix.CreateTranslation(
                            new Vector3(0.5f, 7f, -9f)));
                }


                foreach (var mesh in this.teki_model[0].Meshes)
                {
                    foreach (CustomSkinnedEffect effect in mesh.Effects)
                    {
                        effect.CurrentTechnique =
                            effect.Techniques["DrawSkinnedModel"];

                        effect.SetBoneTransforms(boneTransforms);

                        effect.View = view;

                        effect.Projection = projection;


                        effect.EnableDefaultLighting();
                        effect.PreferPerPixelLighting = true;

                        effect.SpecularColor = new Vector3(0.1f);
                        effect.SpecularPower = 20f;
                    }
                    mesh.Draw();

                }

            }

            if (this.paused == false && this.main_screen == true)
            {
                if (this.map_exit_show == false ||
                    (this.map_exit_show == true && this.map_exit_time < 200f))
                {
                    if (this.maker_logo_life == 0f)
                    {
                        // Every shown enemy is drawn here. teki_no 7 is drawn with ufo_core and
                        // ufo_parts in the else branch instead of a skinned model.
                        for (int i = 0; i < this.teki_show.Length; i++)
                        {
                            if (this.teki_show[i] == true && this.teki_no[i] != 7)
                            {
                                Matrix[] boneTransforms =
                                    this.teki_animationPlayer[i].GetSkinTransforms();

                                ///////////////敵死体処理
                                if (this.teki_shitai_time[i] >= 8000f && this.teki_shitai_time[i] < 19500f)
                                {
                                    float sc = (this.teki_shitai_time[i] - 7999f) * 0.008f;

                                    world =
                                            Matrix.CreateScale(sc) *
                                            Matrix.CreateRotationY(sc * 0.10f) *
                                            Matrix.CreateTranslation(this.teki_pos[i]);
                                    this.DrawModel(black_sphere, false);
                                }
                                if (this.teki_shitai_time[i] >= 19500f)
                                {
                                    float teki_sc;
                                    // teki_sc runs from 1 at 19500 down to 0 at 20500, and is held
                                    // at 0.001 from then on. At 20000 it is 0.5, so the sphere
                                    // scale is 10 and the model is half size and turned an extra 3
                                    // rad.
                                    teki_sc = ((20500f - this.teki_shitai_time[i]) * 0.001f);
                                    if (teki_sc <= 0f)
                                    {
                                        teki_sc = 0.001f;
                                    }
                                    world =
                                        Matrix.CreateScale(teki_sc *20) *
                                        Matrix.CreateTranslation(this.teki_pos[i]);
                                    this.DrawModel(black_sphere, false);

                                    this.teki_animationPlayer[i].Update(
                                        gameTime.ElapsedGameTime, true,
                                        Matrix.CreateScale(teki_sc) *
                                        Matrix.CreateRotationY(
                                            this.teki_Y_rot[i] +
                                            (1f - teki_sc) * 6f) *
                                        Matrix.CreateTranslation(
                                            this.teki_pos[i]));
                                }
                                else
                                {
                                    // Below 19500 an enemy animates only while main_msg_time is 0.
                                    // The shrinking branch above keeps animating during messages.
                                    if (this.main_msg_time == 0f)
                                    {
                                        // Enemy 12 with life left builds its pose step by step so
                                        // that two bones can be overridden. Bone 9 is replaced
                                        // when boss_life[0] is 0, and bone 12 when boss_life[1] is
                                        // 0, each with a fixed rotation, before the world and skin
                                        // transforms are computed.
                                        if (this.teki_no[i] == 12 && teki_life[i] > 0)
                                        {
                                            this.teki_animationPlayer[i].UpdateBoneTransforms(gameTime.ElapsedGameTime, true);

                                            this.teki_animationPlayer[i].GetBoneTransforms().
                                                CopyTo(this.teki_boneTransforms, 0);

                                            if (boss_life[0] == 0)
                                            {
                                                this.teki_boneTransforms[9] =
                                                    Matrix.CreateRotationX(2f) *
                                                    Matrix.CreateRotationZ(-0.4f);
                                            }
                                            if (boss_life[1] == 0)
                                            {
                                                this.teki_boneTransforms[12] =
                                                    Matrix.CreateRotationX(2f) *
                                                    Matrix.CreateRotationZ(0.4f);
                                            }


                                            this.teki_animationPlayer[i].UpdateWorldTransforms(Matrix.CreateRotationY(this.teki_Y_rot[i]) * Matrix.CreateTranslation(this.teki_pos[i]), this.teki_boneTransforms);

                                            this.teki_animationPlayer[i].UpdateSkinTransforms();
                                        }
                                        else
                                        {
                                            // Every other enemy uses the single Update call with
                                            // yaw teki_Y_rot[i] at teki_pos[i].
                                            this.teki_animationPlayer[i].Update(gameTime.ElapsedGameTime, true, Matrix.CreateRotationY(this.teki_Y_rot[i]) * Matrix.CreateTranslation(this.teki_pos[i]));
                                        }
                                    }
                                }

                                // The meshes come from teki_model[teki_modelno[i]], while the pose
                                // comes from teki_animationPlayer[i]. Several enemies can
                                // therefore share one model with separate poses.
                                foreach (
                                    var mesh in
                                        this.teki_model[
                                            teki_modelno[i]
                                            ].Meshes)
                                {
                                    foreach (CustomSkinnedEffect effect in mesh.Effects)
                                    {
                                        effect.CurrentTechnique =
                                            effect.Techniques[
                                                "DrawSkinnedModel"];

                                        effect.SetBoneTransforms(
                                            boneTransforms);

                                        effect.View = view;

                                        if (tsukamareta == true || this.sub_screen > 0 || this.gameover_time > 0f ||
                                            this.bed_ivt
                                            )
                                        {
                                            effect.Projection =
                                                projection_sub;
                                        }
                                        else
                                        {
                                            effect.Projection =
                                                projection;
                                        }


                                        effect.EnableDefaultLighting();
                                        effect
                                            .PreferPerPixelLighting =
                                            true;
                                        effect.SpecularColor =
                                            new Vector3(0.1f);
                                        effect.SpecularPower = 20f;
                                    }
                                    mesh.Draw();
                                }
                            }
                            else if (this.teki_show[i] == true && this.teki_no[i] == 7)
                            {
                                // For enemy 7, ufo_core spins by hanyo360 and ufo_parts is tilted
                                // -1 rad about X and then yawed by teki_Y_rot[i], both at scale
                                // 0.14.
                                world =
                                    Matrix.CreateRotationY(hanyo360) *
                                    Matrix.CreateScale(0.14f) *
                                    Matrix.CreateTranslation(
                                        this.teki_pos[i]);
                                DrawModel(this.ufo_core, false);
                                world =
                                    Matrix.CreateRotationX(-1.0f) *
                                    Matrix.CreateRotationY(
                                        this.teki_Y_rot[i]) *
                                    Matrix.CreateScale(0.14f) *
                                    Matrix.CreateTranslation(
                                        this.teki_pos[i]);
                                DrawModel(this.ufo_parts, false);
                                
                            }
                        }
                    }
                }
            }

            // Each positive ring_effect_time draws the same three boss_effect layers as the Ki
            // effect, centred on ring_effect_pos[i].
            for (int i = 0; i < this.ring_effect_time.Length; i++)
            {
                if (this.ring_effect_time[i] > 0f)
                {
                    this.DrawFade(boss_effect, Matrix.CreateScale(0.1f + this.ring_effect_time[i] * 0.06f) *
                                               Matrix.CreateRotationX((float)Math.PI * 0.5f) *
                                               Matrix.CreateTranslation(this.ring_effect_pos[i] + new Vector3(0f, 10f, 0f)));
                    this.DrawFade(boss_effect, Matrix.CreateScale(0.1f + this.ring_effect_time[i] * 0.02f) *
                                               Matrix.CreateRotationX((float)Math.PI * 0.5f) *
                                               Matrix.CreateTranslation(this.ring_effect_pos[i] + new Vector3(0f, 14f, 0f)));
                    this.DrawFade(boss_effect, Matrix.CreateScale(0.1f + this.ring_effect_time[i] * 0.04f) *
                                               Matrix.CreateRotationX((float)Math.PI * 0.5f) *
                                               Matrix.CreateTranslation(this.ring_effect_pos[i] + new Vector3(0f, 18f, 0f)));
                }                   
            }

            for (int i = 0; i < this.bossshot_effect_time.Length; i++)
            {
                if (this.bossshot_effect_time[i] > 0f)
                {
                    // Boss shot effects are billboards 10 below bossshot_effect_pos, facing a
                    // point 50 above model_pos. With camera_dis_ls 2, camera_dis_time at least 50
                    // and fadein 0, that point moves 11 along cameraForward. Otherwise it shifts
                    // along cameraRight by -20 * (50 - camera_dis_time) / 50, which is -20 at 0,
                    // -10 at 25 and 0 at 50.
                    if (this.camera_dis_time >= 50f && this.camera_dis_ls == 2 &&
                        this.fadein == 0f)
                    {
                        this.DrawFade(boss_effect, Matrix.CreateScale(this.boss_effect_scale[i]) *
                                                   Matrix.CreateRotationZ(this.boss_effect_rot[i]) *
                                                   Matrix.CreateBillboard(this.bossshot_effect_pos[i] + new Vector3(0f, -10f, 0f),
                                                                    new Vector3(0f, 50f, 0f) + this.model_pos + this.cameraForward * 11f, Vector3.Up,null));
                        // A second copy at 0.9 of the scale and rotation is layered over the
                        // first.
                        this.DrawFade(boss_effect, Matrix.CreateScale(this.boss_effect_scale[i] * 0.9f) *
                                                   Matrix.CreateRotationZ(this.boss_effect_rot[i] * 0.9f) *
                                                   Matrix.CreateBillboard(this.bossshot_effect_pos[i] + new Vector3(0f, -10f, 0f),
                                                                    new Vector3(0f, 50f, 0f) + this.model_pos + this.cameraForward * 11f, Vector3.Up, null));
                    }
                    else
                    {
                        this.DrawFade(boss_effect, Matrix.CreateScale(this.boss_effect_scale[i]) *
                                                   Matrix.CreateRotationZ(this.boss_effect_rot[i]) *
                                                   Matrix.CreateBillboard(this.bossshot_effect_pos[i] + new Vector3(0f, -10f, 0f),
                                                                   this.cameraRight *
                                                                   -(20f * ((50f - this.camera_dis_time) / 50f)) + new Vector3(0f, 50f, 0f) + this.model_pos, Vector3.Up, null));
                        this.DrawFade(boss_effect, Matrix.CreateScale(this.boss_effect_scale[i]*0.9f) *
                                                   Matrix.CreateRotationZ(this.boss_effect_rot[i] * 0.9f) *
                                                   Matrix.CreateBillboard(this.bossshot_effect_pos[i] + new Vector3(0f, -10f, 0f),
                                                                   this.cameraRight *
                                                                   -(20f * ((50f - this.camera_dis_time) / 50f)) + new Vector3(0f, 50f, 0f) + this.model_pos, Vector3.Up, null));
                    }
                }
            }

            // Stage hint messages: msg1 on stage 13 through the two-argument DrawFade, msg2 on
            // stage 11 while ivtfg[54] is below 3 and teki_total is 0, msg3 on stage 15 while
            // speedup is 0, and msg4 on stage 20. The last three fade by hanyou_zoroone.
            if (stage == 13)
            {
                world = Matrix.CreateTranslation(Vector3.Zero);
                DrawFade(msg1, world);
            }
            if (stage == 11 && ivtfg[54] < 3 && teki_total == 0)//ステージ科学II
            {
                world = Matrix.CreateTranslation(Vector3.Zero);
                DrawFade(msg2, world,this.hanyou_zoroone);
            }
            if(stage==15 && speedup==0)//ステージサイバー
            {
                world = Matrix.CreateTranslation(Vector3.Zero);
                DrawFade(msg3, world,this.hanyou_zoroone);
            }
            if(stage==20)//ステージ3番目科学
            {
                world = Matrix.CreateTranslation(Vector3.Zero);
                DrawFade(msg4, world,this.hanyou_zoroone);
            }


            for (int i = 0; i < storm_show.Length; i++)
            {
                if (storm_show[i] == true)
                {
                    // Storm alpha falls as life grows. col = storm_life * 0.001 is capped at 1, so
                    // life 250 gives alpha 0.75 and life 1000 or more gives 0, while the scale
                    // keeps growing at 0.03 per unit.
                    float col = storm_life[i];
                    col *= 0.001f;
                    if (col > 1f)
                    {
                        col = 1f;
                    }
                    DrawFade(storm, Matrix.CreateScale(this.storm_life[i] * 0.03f) *
                        Matrix.CreateTranslation(this.storm_pos[i]), 1f - col);
                }
            }

            // bloom_ls is hanyou_zoroone clamped to [0.4, 0.7] before each translucent core draw,
            // so 0.9 becomes 0.7 and 0.1 becomes 0.4.
            float bloom_ls;

            //プレイヤーのターゲットマーカー

            if (main_screen == true && map_exit_show == false)
            {
                // Between 75000 and 85000 the moving core reappears translucent at the transform
                // the opaque draw used before 75000.
                if (opening_demo >= 75000f && opening_demo < 85000f)
                {
                    world =
                                        Matrix.CreateScale(0.22f) *
                                        Matrix.CreateTranslation(new Vector3(216f, 136f, 130f) + g_sagyovec);
                    bloom_ls = this.hanyou_zoroone;
                    if (bloom_ls < 0.4f)
                    {
                        bloom_ls = 0.4f;
                    }
                    if (bloom_ls > 0.7f)
                    {
                        bloom_ls = 0.7f;
                    }
                    DrawFade(this.ufo_core_alpha, world, bloom_ls);

                }

                if(stage<4)
                {
                    // On stages below 4, ufo_parts and a translucent core are attached to the
                    // player. This happens once the demo reaches 85000, or outside the demo when
                    // ivtfg[1] is positive and ivtfg[59] is 0. The local offsets are multiplied by
                    // bone 7's world transform, so both follow that bone.
                    if (opening_demo >= 85000f || (opening_demo==0f && ivtfg[1]>0 && ivtfg[59]==0))
                    {
                        Matrix[] teki_m;
                        teki_m = animationPlayer.GetWorldTransforms();
                        world = Matrix.CreateScale(0.1f) *
                            Matrix.CreateRotationX(-1.3f) *
                            Matrix.CreateTranslation(new Vector3(0f, 14f, -16f)) * teki_m[7];
                        this.DrawModel(this.ufo_parts, false);
                        world =
                            Matrix.CreateScale(0.22f) *
                            Matrix.CreateTranslation(new Vector3(0f, 16f, -25f)) * teki_m[7];
                        bloom_ls = this.hanyou_zoroone;
                        if (bloom_ls < 0.4f)
                        {
                            bloom_ls = 0.4f;
                        }
                        if (bloom_ls > 0.7f)
                        {
                            bloom_ls = 0.7f;
                        }
                        DrawFade(this.ufo_core_alpha, world, bloom_ls);
                    }
                }
            }

            // Blending returns to Opaque for the takara and teki_tama models.
            GraphicsDevice.BlendState = BlendState.Opaque;

            if (main_screen == true && this.map_exit_show == false)
            {
                if (opening_demo == 0f)
                {
                    // The takara slots for the current stage run along the second dimension of
                    // takara_para. A value of 1 or 100 to 199 draws takara_close, 2 draws
                    // takara_open, and any other value draws nothing.
                    for (int i = 0; i < this.takara_para.GetLength(1); i++)
                    {
                        world =
                             Matrix.CreateRotationY(this.takara_angle[stage, i]) *
                             Matrix.CreateTranslation(this.takara_pos[stage, i]);
                        if (this.takara_para[stage, i] == 1 || (this.takara_para[stage, i] >= 100 && this.takara_para[stage, i] <= 199))
                        {
                            DrawModel(this.takara_close, false);
                        }
                        if (this.takara_para[stage, i] == 2)
                        {
                            DrawModel(this.takara_open, false);
                        }
                    }
                }
                // Every shown teki_tama entry draws testModel spinning by hanyou_rot at its
                // teki_tama_pos.
                for (int i = 0; i < this.teki_tama_show.Length; i++)
                {
                    if (this.teki_tama_show[i] == true)
                    {
                        world =
                            Matrix.CreateRotationY(this.hanyou_rot) *
                            Matrix.CreateTranslation(this.teki_tama_pos[i]);
                        DrawModel(this.testModel, false);
                    }
                }
            }

            if (this.paused == false)
            {
                if (this.main_screen == true)
                {
                    for (int i = 0; i < this.teki_show.Length; i++)
                    {
                        // For enemy 12, points 3 units along Z in bone 9 and bone 12 space emit
                        // shootsmoke2 particles while the matching boss_life is positive. M41 to
                        // M43 is the translation row of the combined matrix. The bone world
                        // transforms are those from the enemy's last update.
                        if (this.teki_show[i] == true && this.teki_no[i] == 12)
                        {
                            Matrix[] teki_m;
                            teki_m = this.teki_animationPlayer[i].GetWorldTransforms();

                            if (boss_life[0] > 0)
                            {
                                world =
                                    Matrix.CreateTranslation(new Vector3(0f, 0f, 3f)) *
                                    teki_m[9];

                                this.shootsmoke2Particles.AddParticle(
                                    new Vector3(world.M41, world.M42, world.M43),
                                    Vector3.Zero);
                            }
                            if (boss_life[1] > 0)
                            {
                                world =
                                    Matrix.CreateTranslation(new Vector3(0f, 0f, 3f)) *
                                    teki_m[12];

                                this.shootsmoke2Particles.AddParticle(
                                    new Vector3(world.M41, world.M42, world.M43),
                                    Vector3.Zero);
                            }

                            // Once both boss_life values are below 1, teki12face is drawn 15 up
                            // and 5 forward in bone 7 space.
                            if (boss_life[0] < 1 && boss_life[1] < 1)
                            {
                                world =
                                    Matrix.CreateTranslation(new Vector3(0f,
                                                                  15f, 5f)) *
                                    teki_m[7];

                                this.BasicDrawMap(this.teki12face,world, false);
                            }
                        }
                    }
                }
            }

            // In testmode1, every non-null exit gate is drawn again with BasicDrawMap's last
            // argument set to true.
            if (testmode1 == true)
            {
                for (int i = 0; i < this.map_exit.Length; i++)
                {
                    if (this.map_exit[i] != null)
                    {
                        this.BasicDrawMap(map_exit[i], Matrix.CreateTranslation(map_exit_pos[i]), true);
                    }
                }
            }

            // Fade billboards stack once fadein passes 300. The loop compares i with (int)(fadein
            // - 300) / 150 as a float, so fadein 600 gives 2 layers and 700 gives 3, since 400 /
            // 150 is about 2.67.
            if (this.fadein > 300f)
            {
                this.GraphicsDevice.BlendState = BlendState.AlphaBlend;
                for (int i = 0;
                     i < (int) (this.fadein - 300f) / 150f;
                     i++)
                {
                    // On a sub screen past 900, the billboard sits at model_pos + (-24, 90, 0)
                    // facing model_pos + (0, 65, 35). Otherwise it sits 10 along cameraForward and
                    // 40 up from model_pos, facing the point 40 above model_pos.
                    if (this.sub_screen > 0 && this.fadein > 900f)
                    {
                        DrawFade(this.fade, Matrix.CreateBillboard(this.model_pos + new Vector3(-12f, 45f, 0) * 2f, this.model_pos + new Vector3(0f, 0f, 1f) * 35f + new Vector3(0f, 65f, 0f), Vector3.Up, null));
                    }
                    else
                    {
                        DrawFade(this.fade, Matrix.CreateBillboard(this.model_pos + this.cameraForward * 10f + new Vector3(0f, 40f, 0), this.model_pos + new Vector3(0f, 40f, 0f), Vector3.Up, null));
                    }

                }
                // Opaque blending is restored after the fade layers so the next frame starts from
                // the same state.
                this.GraphicsDevice.BlendState = BlendState.Opaque;
            }
        }
    }
}
}
