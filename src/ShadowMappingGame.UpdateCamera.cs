/*
 * Advances one frame of player control and camera: it reads gpState, keyState and mouseState, and
 * from them starts jumps, dash, aiming, the highspeed state and bullets in the tama_* slot arrays.
 * It then turns the input into pitch and turn angles that rotate cameraForward. The rotated
 * cameraForward and the cameraRight derived from it drive horizontal movement of model_pos, the
 * choice of animation clip, lightDir, the eye position and finally the view matrix and
 * cameraFrustum. While stage 1's opening_demo runs, a millisecond timeline replaces the player
 * camera with scripted look-at shots and steps ivtfg[1] and ivtfg[2] through message and sound
 * stages, holding the timeline until each message clears. The call ends by ageing teki_shitai
 * timers and setting shitai_fg, all through fields shared with the rest of the partial class.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SkinnedModel;
using System;

namespace ShadowMapping
{

    public partial class ShadowMappingGame : Game
    {
        /// <summary>
        /// Runs once per frame. Every timer and speed in the method is scaled by the elapsed
        /// milliseconds of gameTime, so behaviour stays the same at any frame rate. The order of
        /// the blocks matters: input flags such as dash are set before the movement code reads
        /// them, cameraRight is rebuilt before movement uses it, and eyePos is taken from the moved
        /// model_pos before the view matrix is built.
        /// </summary>
        private void UpdateCamera(GameTime gameTime)
        {
            // Frame time in milliseconds, the unit for every timer and speed below. At 60 frames
            // per second this is about 16.67, so a speed of 0.14 per millisecond moves the model
            // about 2.33 units in one frame.
            float elapsedMilliseconds = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            // Cleared at the start of every call, so a nonzero value set elsewhere lasts until the
            // next call at most.
            mada_dame_time = 0.0f;
            // The explosion, smoke and fire updates run only while ALL_STOP is exactly zero; any
            // nonzero value freezes them for the frame.
            if (ALL_STOP == 0.0)
            {
                UpdateExplosions(gameTime);
                UpdateSmokePlume(gameTime);
                UpdateShootSmoke();
                UpdateShootSmoke2();
                UpdateFire();
            }
            // jump_press is a latch, cleared only once the jump input is let go. The jump start
            // below requires it to be false, so holding the button after landing does not start a
            // second jump. Because && binds tighter than ||, the gamepad Y button is tested when
            // keyctrl is false and keyJump when keyctrl is true.
            if (!keyctrl && gpState.Buttons.Y == ButtonState.Released || keyctrl && !keyState.IsKeyDown(keyJump))
            {
                jump_press = false;
            }
            // A jump starts only when every condition holds: gameplay screen with no shop, save,
            // pause, event, demo or tsukamareta state; highspeed off and hp above zero; not aiming
            // or switching to aim; model_gravity in the range [0, 0.8); no jump already running or
            // latched; jump input down; ijo and ijo2 not 2 or 3; no main message showing. The
            // gamepad Y button is accepted even when keyctrl is true.
            if (main_screen && shop_screen == 0 && (save_screen == 0 && !paused) && (ALL_STOP == 0.0 && ivt_time == 0.0 && (opening_demo == 0.0 && !tsukamareta)) && (highspeed == 0.0 && hp > 0 && (!AIM_kirikae && !AIM_mode) && (model_gravity >= 0.0 && model_gravity < 0.8f && (!jump_fg && !jump_press)) && (gpState.Buttons.Y == ButtonState.Pressed || keyctrl && keyState.IsKeyDown(keyJump)) && (ijo != 2 && ijo != 3 && ijo2 != 2 && (ijo2 != 3 && main_msg_time == 0.0))))
            {
                jump_press = true;
                jump_fg = true;
                // jump_time starts at a small nonzero value. As with the other timers in this
                // method, zero is the idle value, so a nonzero start marks the timer as running.
                jump_time = 0.001f;
                jump_rakka_fg = false;
                // The anim_ptn check keeps clip6 from restarting on a frame where it is already
                // the active pattern.
                if (anim_ptn != 6)
                {
                    animationPlayer.StartClip(clip6);
                    anim_ptn = 6;
                }
            }
            // Shot cooldown. A shot sets shoot_waittime to 0.01, and it counts up only while above
            // zero and only while gameplay is not frozen. Once it passes shoot_waittimeMax it
            // returns to 0, which is the state the firing code requires. With 300 and 16.67 ms
            // frames: 0.01 + 18 × 16.67 ≈ 300.07, so the next shot is allowed 18 frames later.
            if (main_screen && shop_screen == 0 && (save_screen == 0 && !paused) && ALL_STOP == 0.0 && (ivt_time == 0.0 && opening_demo == 0.0) && shoot_waittime > 0.0)
            {
                shoot_waittime += elapsedMilliseconds;
                if (shoot_waittime > shoot_waittimeMax)
                    shoot_waittime = 0.0f;
            }
            // dash is rebuilt each frame and becomes true only while the left shoulder button or
            // keyLB is held. The movement and clip code later in this call reads it, so it must be
            // set before that code runs.
            dash = false;
            // All dash, aim, highspeed and shooting input needs ivtfg[59] > 0 in addition to the
            // usual gameplay conditions.
            if (main_screen && shop_screen == 0 && (save_screen == 0 && !paused) && ALL_STOP == 0.0 && (ivt_time == 0.0 && !tsukamareta && (ivtfg[59] > 0 && opening_demo == 0.0)))
            {
                // This is stricter than the jump check: ijo2 must be exactly 0 here, whereas the
                // jump only excludes ijo2 values 2 and 3.
                if (hp > 0 && ijo != 2 && (ijo != 3 && ijo2 == 0 && main_msg_time == 0.0))
                {
                    // Dash is refused while aiming or switching to aim. Holding the button also
                    // clears the stop animation timer and pattern.
                    if ((gpState.Buttons.LeftShoulder == ButtonState.Pressed || keyctrl && keyState.IsKeyDown(keyLB)) && (!AIM_kirikae && !AIM_mode))
                    {
                        dash = true;
                        stopanim_time = 0.0f;
                        stopanim_ptn = 0;
                    }
                    // Entering aim needs the left trigger past 0.4 (or the mouse left button with
                    // keyctrl) and ki above zero. The code only sets AIM_kirikae and starts
                    // clip10; AIM_mode itself is not set in this method. The switch is refused
                    // during highspeed and while clip18 is the current clip.
                    if ((gpState.Triggers.Left > 0.4 || keyctrl && mouseState.LeftButton == ButtonState.Pressed) && !AIM_kirikae && !AIM_mode && ki > 0)
                    {
                        if (highspeed == 0.0 && animationPlayer.CurrentClip != clip18)
                        {
                            return_AIM_anim = 0.0f;
                            AIM_kirikae = true;
                            AIM_sound = false;
                            animationPlayer.StartClip(clip10);
                            stopanim_time = 0.0f;
                            stopanim_ptn = 0;
                        }
                    }
                    else if ((!keyctrl && gpState.Triggers.Left <= 0.4 || keyctrl && mouseState.LeftButton != ButtonState.Pressed) &&
                        (AIM_mode || AIM_kirikae))
                    {
                        // Leaving aim happens only when the aim input is released. If ki is zero
                        // while the trigger is still held, the branch above fails on ki > 0 and
                        // this one fails because nothing was released, so an aim already in
                        // progress stays on.
                        return_AIM_anim = 0.0f;
                        AIM_kirikae = false;
                        AIM_mode = false;
                        AIM_sound = false;
                        animationPlayer.StartClip(clip4);
                        anim_ptn = 4;
                    }
                    // Highspeed starts on the right trigger (or the mouse right button) only
                    // outside aim, with the shot cooldown, dmgtime, collision and wall-sound
                    // timers all at zero, no jump or fall running, and RT_press false. The same
                    // trigger fires bullets while AIM_mode is on, and AIM_mode blocks this branch,
                    // so the trigger never does both on one frame.
                    if (ki > 0 && (gpState.Triggers.Right > 0.4 || keyctrl && mouseState.RightButton == ButtonState.Pressed) &&
                        (!AIM_kirikae && !AIM_mode && highspeed == 0.0 && (shoot_waittime == 0.0 && dmgtime == 0.0 && !tsukamareta) && (!jump_fg && !jump_rakka_fg && !syototsu_shita) && (syototsu_shita_time == 0.0 && se_kabe_time == 0.0 && (!RT_press && ivtfg[59] > 0))))
                    {
                        // A small nonzero start marks highspeed as running. Later in this call,
                        // highspeed > 0 doubles the turn rate and forces forward movement.
                        // RT_press latches so a held trigger does not restart it.
                        highspeed = 0.001f;
                        RT_press = true;
                        if (animationPlayer.CurrentClip != clip)
                            animationPlayer.StartClip2(clip);
                    }
                    else if (!keyctrl && gpState.Triggers.Right <= 0.4 || keyctrl && mouseState.RightButton != ButtonState.Pressed || ki < 1)
                    {
                        // The end sound plays only if highspeed was running, so it plays once per
                        // release. Running out of ki (ki < 1) also ends highspeed.
                        if (highspeed > 0.0)
                        {
                            se_highspeed_end.Play(option_vol * 0.1f, 0.0f, 0.0f);
                            highspeed = 0.0f;
                        }
                    }
                    // Firing needs ki > 0, the right trigger or mouse right button, a finished
                    // cooldown, AIM_mode on, and clip18 not current.
                    if (ki > 0)
                    {
                        if (gpState.Triggers.Right > 0.4 || keyctrl && mouseState.RightButton == ButtonState.Pressed)
                        {
                            if (shoot_waittime == 0.0 && AIM_mode && animationPlayer.CurrentClip != clip18)
                            {
                                // shotCount counts bullets spawned during this trigger pull. The
                                // loop goes through the tama_show slots and fills free ones until
                                // the power-up's bullet limit is reached. If every slot is in use,
                                // nothing is fired and no ki is spent.
                                int shotCount = 0;
                                for (int index = 0; index < tama_show.Length; ++index)
                                {
                                    // Power-up 0: one bullet in the first free slot, costing 1 ki.
                                    // The shot sound plays with it, and the empty sound plays if
                                    // ki reaches zero.
                                    if (shot_powerup == 0)
                                    {
                                        if (!tama_show[index] && shotCount == 0)
                                        {
                                            shotCount = 1;
                                            se_shot.Play(option_vol * 0.1f, 0.0f, 0.0f);
                                            tama_show[index] = true;
                                            --ki;
                                            if (ki == 0)
                                                se_ki_zero.Play(option_vol * 0.1f, 0.0f, 0.0f);
                                            // When camera_dis_time ≥ 50 and camera_dis_ls == 2
                                            // (the close view chosen when the view matrix is
                                            // built), the bullet follows cameraForward directly.
                                            // Otherwise it is bent by −0.08 × cameraRight, the
                                            // same side the shoulder-view eye is moved to. Both
                                            // cases add a 0.03 upward tilt before normalising. The
                                            // bullet spawns 40 units above model_pos.
                                            if (camera_dis_time >= 50.0 && camera_dis_ls == 2)
                                            {
                                                // cameraRight is Cross(Up, cameraForward). In XNA's
                                                // right-handed space that vector points to the
                                                // viewer's left, so the −0.08 factor bends the shot
                                                // toward the screen's right.
                                                tama_muki[index] = cameraForward + new Vector3(0.0f, 0.03f, 0.0f);
                                                tama_pos[index] = model_pos + new Vector3(0.0f, 40f, 0.0f);
                                            }
                                            else
                                            {
                                                tama_muki[index] = cameraForward + cameraRight * -0.08f + new Vector3(0.0f, 0.03f, 0.0f);
                                                tama_pos[index] = model_pos + new Vector3(0.0f, 40f, 0.0f);
                                            }
                                            tama_muki[index].Normalize();
                                            tama_life[index] = 0.0f;
                                            // Each newly used slot gets a far-away distance and a
                                            // cleared check flag, so values left from the slot's
                                            // previous bullet do not carry over. tama_life
                                            // restarts at zero for the same reason.
                                            tama_dis[index] = new Vector3(99999f, 99999f, 99999f);
                                            tama_dis_check[index] = false;
                                            tama_type[index] = 1;
                                            // 0.01 starts the cooldown counter above. On this
                                            // frame only, it is also the exact value the clip16
                                            // test below looks for.
                                            shoot_waittime = 0.01f;
                                            shoot_waittimeMax = 300f;
                                        }
                                    }
                                    else if (shot_powerup == 1)
                                    {
                                        // Power-up 1: up to two bullets, each costing 2 ki,
                                        // clamped at zero. ki > 0 is checked again before each
                                        // bullet. With ki = 3 the first bullet leaves 1 and the
                                        // second drives it to −1, clamped to 0 with the empty
                                        // sound. With ki = 2 the first bullet already reaches 0,
                                        // so only one bullet is fired.
                                        if (!tama_show[index] && shotCount < 2 && ki > 0)
                                        {
                                            ++shotCount;
                                            tama_show[index] = true;
                                            ki -= 2;
                                            if (ki < 0)
                                                ki = 0;
                                            if (ki == 0)
                                            {
                                                ki = 0;
                                                se_ki_zero.Play(option_vol * 0.1f, 0.0f, 0.0f);
                                            }
                                            // The pair is spawned 10 units to either side along
                                            // cameraRight while sharing one direction. The shot
                                            // sound plays only with the first bullet.
                                            if (shotCount == 1)
                                            {
                                                se_shot.Play(option_vol * 0.1f, 0.0f, 0.0f);
                                                if (camera_dis_time >= 50.0 && camera_dis_ls == 2)
                                                {
                                                    tama_muki[index] = cameraForward + new Vector3(0.0f, 0.03f, 0.0f);
                                                    tama_pos[index] = model_pos + cameraRight * -10f + new Vector3(0.0f, 40f, 0.0f);
                                                }
                                                else
                                                {
                                                    tama_muki[index] = cameraForward + cameraRight * -0.08f + new Vector3(0.0f, 0.03f, 0.0f);
                                                    tama_pos[index] = model_pos + cameraRight * -10f + new Vector3(0.0f, 40f, 0.0f);
                                                }
                                            }
                                            if (shotCount == 2)
                                            {
                                                if (camera_dis_time >= 50.0 && camera_dis_ls == 2)
                                                {
                                                    tama_muki[index] = cameraForward + new Vector3(0.0f, 0.03f, 0.0f);
                                                    tama_pos[index] = model_pos + cameraRight * 10f + new Vector3(0.0f, 40f, 0.0f);
                                                }
                                                else
                                                {
                                                    tama_muki[index] = cameraForward + cameraRight * -0.08f + new Vector3(0.0f, 0.03f, 0.0f);
                                                    tama_pos[index] = model_pos + cameraRight * 10f + new Vector3(0.0f, 40f, 0.0f);
                                                }
                                            }
                                            tama_muki[index].Normalize();
                                            tama_life[index] = 0.0f;
                                            tama_dis[index] = new Vector3(99999f, 99999f, 99999f);
                                            tama_dis_check[index] = false;
                                            tama_type[index] = 1;
                                            shoot_waittime = 0.01f;
                                            shoot_waittimeMax = 300f;
                                        }
                                    }
                                    else if (shot_powerup == 2)
                                    {
                                        // Power-up 2: up to three bullets for 1 ki each, in a fan.
                                        // The first goes straight, the second is bent by +0.3 ×
                                        // cameraRight and the third by −0.3 × cameraRight, each on
                                        // top of the usual −0.08 bias in the shoulder view. With
                                        // ki = 2 only the first two are fired.
                                        if (!tama_show[index] && shotCount < 3 && ki > 0)
                                        {
                                            ++shotCount;
                                            tama_show[index] = true;
                                            --ki;
                                            if (ki == 0)
                                                se_ki_zero.Play(option_vol * 0.1f, 0.0f, 0.0f);
                                            if (shotCount == 1)
                                            {
                                                se_shot.Play(option_vol * 0.1f, 0.0f, 0.0f);
                                                if (camera_dis_time >= 50.0 && camera_dis_ls == 2)
                                                {
                                                    tama_muki[index] = cameraForward + new Vector3(0.0f, 0.03f, 0.0f);
                                                    tama_pos[index] = model_pos + new Vector3(0.0f, 40f, 0.0f);
                                                }
                                                else
                                                {
                                                    tama_muki[index] = cameraForward + cameraRight * -0.08f + new Vector3(0.0f, 0.03f, 0.0f);
                                                    tama_pos[index] = model_pos + new Vector3(0.0f, 40f, 0.0f);
                                                }
                                            }
                                            // The ±0.3 side terms are added before normalising, so
                                            // each outer bullet leaves at roughly atan(0.3) ≈ 17°
                                            // from the centre one.
                                            if (shotCount == 2)
                                            {
                                                if (camera_dis_time >= 50.0 && camera_dis_ls == 2)
                                                {
                                                    tama_muki[index] = cameraForward + cameraRight * 0.3f + new Vector3(0.0f, 0.03f, 0.0f);
                                                    tama_pos[index] = model_pos + new Vector3(0.0f, 40f, 0.0f);
                                                }
                                                else
                                                {
                                                    tama_muki[index] = cameraForward + cameraRight * -0.08f + cameraRight * 0.3f + new Vector3(0.0f, 0.03f, 0.0f);
                                                    tama_pos[index] = model_pos + new Vector3(0.0f, 40f, 0.0f);
                                                }
                                            }
                                            if (shotCount == 3)
                                            {
                                                if (camera_dis_time >= 50.0 && camera_dis_ls == 2)
                                                {
                                                    tama_muki[index] = cameraForward + cameraRight * -0.3f + new Vector3(0.0f, 0.03f, 0.0f);
                                                    tama_pos[index] = model_pos + new Vector3(0.0f, 40f, 0.0f);
                                                }
                                                else
                                                {
                                                    tama_muki[index] = cameraForward + cameraRight * -0.08f + cameraRight * -0.3f + new Vector3(0.0f, 0.03f, 0.0f);
                                                    tama_pos[index] = model_pos + new Vector3(0.0f, 40f, 0.0f);
                                                }
                                            }
                                            tama_muki[index].Normalize();
                                            tama_life[index] = 0.0f;
                                            tama_dis[index] = new Vector3(99999f, 99999f, 99999f);
                                            tama_dis_check[index] = false;
                                            tama_type[index] = 1;
                                            shoot_waittime = 0.01f;
                                            shoot_waittimeMax = 300f;
                                        }
                                    }
                                    else if (shot_powerup == 3 && !tama_show[index] && shotCount == 0)
                                    {
                                        shotCount = 1;
                                        se_shot.Play(option_vol * 0.1f, 0.0f, 0.0f);
                                        tama_show[index] = true;
                                        ki -= 3;
                                        if (ki < 0)
                                            ki = 0;
                                        if (ki == 0)
                                            se_ki_zero.Play(option_vol * 0.1f, 0.0f, 0.0f);
                                        if (camera_dis_time >= 50.0 && camera_dis_ls == 2)
                                        {
                                            tama_muki[index] = cameraForward + new Vector3(0.0f, 0.03f, 0.0f);
                                            tama_pos[index] = model_pos + new Vector3(0.0f, 40f, 0.0f);
                                        }
                                        else
                                        {
                                            tama_muki[index] = cameraForward + cameraRight * -0.08f + new Vector3(0.0f, 0.03f, 0.0f);
                                            tama_pos[index] = model_pos + new Vector3(0.0f, 40f, 0.0f);
                                        }
                                        tama_muki[index].Normalize();
                                        tama_life[index] = 0.0f;
                                        tama_dis[index] = new Vector3(99999f, 99999f, 99999f);
                                        tama_dis_check[index] = false;
                                        tama_type[index] = 2;
                                        shoot_waittime = 0.01f;
                                        shoot_waittimeMax = 900f;
                                    }
                                    // The test matches only in the frame a shot was just fired;
                                    // from the next frame the cooldown step has moved the value
                                    // on. The CurrentClip check stops clip16 from restarting on
                                    // later loop iterations.
                                    if (shoot_waittime == 0.01f && animationPlayer.CurrentClip != clip16 && animationPlayer.CurrentClip != clip17)
                                    {
                                        return_AIM_anim = 0.0f;
                                        animationPlayer.StartClip(clip16);
                                        anim_ptn = 4;
                                    }
                                }
                            }
                        }
                    }
                }
                // Releasing the fire input while clip16 or clip17 is current ends the firing
                // animation. In aim with no return already running, it starts clip21 and starts
                // the return_AIM_anim timer; otherwise it goes straight back to clip4.
                if (!keyctrl && gpState.Triggers.Right <= 0.4 || keyctrl && mouseState.RightButton == ButtonState.Released)
                {
                    if (animationPlayer.CurrentClip == clip16 || animationPlayer.CurrentClip == clip17)
                    {
                        if (AIM_mode && return_AIM_anim == 0.0)
                        {
                            return_AIM_anim = 0.001f;
                            animationPlayer.StartClip(clip21);
                            anim_ptn = 4;
                        }
                        else
                        {
                            return_AIM_anim = 0.0f;
                            animationPlayer.StartClip(clip4);
                            anim_ptn = 4;
                        }
                    }
                }
                else if (ki <= 0 && AIM_mode && animationPlayer.CurrentClip == clip17)
                {
                    // With the trigger still held but ki spent, an aim in clip17 changes to
                    // clip14.
                    return_AIM_anim = 0.0f;
                    animationPlayer.StartClip(clip14);
                    anim_ptn = 4;
                }
            }
            // pitch is local and restarts at zero each frame. turn is a field, so any branch below
            // that does not assign it keeps last frame's value, and turnMatrix is built from it
            // each frame.
            float pitch = 0.0f;
            // Scripted camera turn for stage 1 once opening_demo reaches 85000. g_sagyo is the
            // phase and g_sagyo2 its elapsed time. These ifs are not chained with else, so on the
            // frame a phase ends, the next phase's body runs at once and sets turn. While g_sagyo
            // < 4, camera_dis_time is pinned at 49 with camera_dis_ls 1. At phase 4 the close view
            // (camera_dis_ls 2) is enabled.
            if (main_screen && stage == 1 && opening_demo >= 85000.0)
            {
                pitch = 0.0f;
                if (!paused)
                {
                    if (g_sagyo < 4.0)
                    {
                        camera_dis_ls = 1;
                        camera_dis_time = 49f;
                        g_sagyo2 += elapsedMilliseconds;
                    }
                    else
                        camera_dis_ls = 2;
                    // Phase 0 lasts 5000 ms. g_sagyo3 climbs to its 4000 limit, and after its
                    // first 2000 ms the camera turns 0.0005 rad per ms, about 1.5 rad over the
                    // remaining 3000 ms.
                    if (g_sagyo == 0.0)
                    {
                        turn = 0.0f;
                        g_sagyo3 += elapsedMilliseconds;
                        if (g_sagyo3 > 4000.0)
                            g_sagyo3 = 4000f;
                        if (g_sagyo3 > 2000.0)
                            turn = elapsedMilliseconds * 0.0005f;
                        if (g_sagyo2 > 5000.0)
                        {
                            g_sagyo2 = 0.0f;
                            g_sagyo = 1f;
                        }
                    }
                    // Phase 1 holds still for 1000 ms. Phase 2 turns back at −0.0005 rad per ms
                    // for 3300 ms (−1.65 rad). Phase 3 turns at −0.001 rad per ms for 700 ms (−0.7
                    // rad).
                    if (g_sagyo == 1.0)
                    {
                        turn = 0.0f;
                        g_sagyo3 = 4000f;
                        if (g_sagyo2 > 1000.0)
                        {
                            g_sagyo2 = 0.0f;
                            g_sagyo = 2f;
                        }
                    }
                    if (g_sagyo == 2.0)
                    {
                        turn = elapsedMilliseconds * -0.0005f;
                        g_sagyo3 = 4000f;
                        if (g_sagyo2 > 3300.0)
                        {
                            g_sagyo2 = 0.0f;
                            g_sagyo = 3f;
                        }
                    }
                    if (g_sagyo == 3.0)
                    {
                        turn = elapsedMilliseconds * -0.001f;
                        g_sagyo3 = 4000f;
                        if (g_sagyo2 > 700.0)
                        {
                            g_sagyo2 = 0.0f;
                            g_sagyo = 4f;
                        }
                    }
                    if (g_sagyo == 4.0)
                    {
                        turn = 0.0f;
                        g_sagyo3 = 4000f;
                    }
                    // pitch stays zero here, so the height of the view is set directly: g_sagyo3
                    // going from 0 to 4000 moves cameraForward.Y from −0.3 to +0.3.
                    cameraForward.Y = -0.3f + g_sagyo3 * 0.00015f;
                }
            }
            else if (sub_screen == 1 && fadein > 900.0 || hp < 1 && main_screen || bed_ivt)
            {
                // During the sub_screen fade, at zero hp, or during bed_ivt, the camera pitches at
                // a fixed 0.002 rad per ms with no turn. The pitch limit below decides where it
                // stops.
                pitch = -elapsedMilliseconds * 0.002f;
                turn = 0.0f;
            }
            else if (sub_screen == 0 && main_screen && (fadein < 900.0 && fadein > 250.0))
            {
                // Between fadein 250 and 900 on the main screen, it pitches the opposite way at
                // the same rate.
                pitch = elapsedMilliseconds * 0.002f;
            }
            else if (main_screen && !paused)
            {
                // Free look is allowed only in normal play. In stage 2, while ivtfg[59] > 0 and
                // ivt_time > 0, it stays blocked unless ivtfg[5] has reached 99.
                if (hp > 0 && ijo != 2 && (ijo != 3 && ijo2 != 2 && (ijo2 != 3 && !tsukamareta)) && (main_msg_time == 0.0 && shop_screen == 0 && (save_screen == 0 && ALL_STOP == 0.0) && (opening_demo == 0.0 && (stage != 2 || ivtfg[59] <= 0 || !(ivt_time > 0.0) || ivtfg[5] >= 99))))
                {
                    if (!keyctrl)
                    {
                        // Rate per millisecond at full stick is 0.002 + (option_rs_sensitivity ×
                        // 0.0002 − 0.001). Sensitivity 5 gives 0.002, 0 gives 0.001 and 10 gives
                        // 0.003. option_y_change and option_x_change multiply the result. During
                        // highspeed the turn rate doubles but the pitch rate does not.
                        pitch = -gpState.ThumbSticks.Right.Y * elapsedMilliseconds * (0.002f + (option_rs_sensitivity * 0.0002f - 0.001f)) * option_y_change;
                        turn = highspeed <= 0f ?
                            -gpState.ThumbSticks.Right.X * elapsedMilliseconds * (0.002f + (option_rs_sensitivity * 0.0002f - 0.001f)) * option_x_change :
                            -gpState.ThumbSticks.Right.X * elapsedMilliseconds * 2f * (0.002f + (option_rs_sensitivity * 0.0002f - 0.001f)) * option_x_change;
                    }
                    if (keyctrl)
                    {
                        // The mouse delta is old minus new position, clamped to ±25 pixels and
                        // divided by 25, so it works like a stick value in [−1, 1]. A 60-pixel
                        // move counts the same as 25, giving 1.0. Because the difference is taken
                        // old minus new, moving right makes mouseDeltaX negative, the same sign
                        // −stick.X gives for a right push. That is why turn uses +mouseDeltaX
                        // here.
                        float mouseDeltaY = (mouse_posOLD.Y - mouse_pos.Y);
                        float mouseDeltaX = (mouse_posOLD.X - mouse_pos.X);
                        if (mouseDeltaY > 25.0)
                            mouseDeltaY = 25f;
                        if (mouseDeltaX > 25.0)
                            mouseDeltaX = 25f;
                        if (mouseDeltaY < -25.0)
                            mouseDeltaY = -25f;
                        if (mouseDeltaX < -25.0)
                            mouseDeltaX = -25f;
                        pitch = -(mouseDeltaY / 25f) * elapsedMilliseconds * (0.002f + (option_rs_sensitivity * 0.0002f - 0.001f)) * option_y_change;
                        turn = highspeed <= 0f ?
                            mouseDeltaX / 25f * elapsedMilliseconds * (0.002f + (option_rs_sensitivity * 0.0002f - 0.001f)) * option_x_change :
                            mouseDeltaX / 25f * elapsedMilliseconds * 2f * (0.002f + (option_rs_sensitivity * 0.0002f - 0.001f)) * option_x_change;
                    }
                }
                else if ((hp <= 0 || ijo == 2 || (ijo == 3 || ijo2 == 2) || (ijo2 == 3 || main_msg_time > 0.0 || (shop_screen > 0 || save_screen > 0) || (ALL_STOP > 0.0 || opening_demo > 0.0 && opening_demo < 85000.0 || tsukamareta))))
                {
                    // In any blocked state both angles are zeroed, so turn does not keep last
                    // frame's value.
                    pitch = 0.0f;
                    turn = 0.0f;
                }
            }
            // cameraRight is rebuilt from the current forward each frame, pointing to the viewer's
            // left. flatFront is the horizontal part of forward and is not normalised. Pitch turns
            // about cameraRight and turn about world Up, in that order.
            cameraRight = Vector3.Cross(Vector3.Up, cameraForward);
            flatFront = Vector3.Cross(cameraRight, Vector3.Up);
            Matrix pitchMatrix = Matrix.CreateFromAxisAngle(cameraRight, pitch);
            turnMatrix = Matrix.CreateFromAxisAngle(Vector3.Up, turn);
            Vector3 newForward = Vector3.TransformNormal(cameraForward, pitchMatrix * turnMatrix);
            if (!paused)
            {
                // Pitch limit. For a unit forward with horizontal length h, pitching gives roughly
                // h_new × h_old, so the test passes while about h² > 0.5, which is close to 45° up
                // or down. Forward.Y = 0.3 gives h² ≈ 0.91 and passes. Results are normalised so
                // rounding does not change the vector's length over many frames.
                if (Vector3.Dot(newForward, flatFront) > 0.5)
                {
                    cameraForward = Vector3.Normalize(newForward);
                }
                else
                {
                    // When the pitch is refused, the pitch is dropped and only the turn is
                    // applied. On sub_screen 0, Y is also moved 1e-5 per ms toward zero (about
                    // 0.00017 per 16.67 ms frame), so a forward vector stuck at the limit creeps
                    // back inside it.
                    if (sub_screen == 0)
                    {
                        if (cameraForward.Y > 0.0)
                            cameraForward.Y -= elapsedMilliseconds * 1E-05f;
                        else
                            cameraForward.Y += elapsedMilliseconds * 1E-05f;
                    }
                    newForward = Vector3.TransformNormal(cameraForward, turnMatrix);
                    cameraForward = Vector3.Normalize(newForward);
                }
            }
            // The model's yaw follows the camera through Atan2(X, Z). Forward (1,0,0) gives π/2
            // and (0,0,−1) gives π. While tsukamareta on the main view, the yaw is left as it is.
            if (!tsukamareta || tsukamareta && sub_screen > 0)
                model_Y_rot = (float)Math.Atan2(cameraForward.X, cameraForward.Z);
            if (main_screen && shop_screen == 0 && (save_screen == 0 && !paused) && ALL_STOP == 0.0)
            {
                // Movement and clip choice need normal play with a dmgtime of 0 or above 500. The
                // first 500 ms of dmgtime go to the damage branch at the end of this block. A
                // collision (syototsu_shita) still allows this block when tsukamareta is also set.
                if (hp > 0 && !AIM_kirikae && ((!syototsu_shita || syototsu_shita && tsukamareta) && ijo != 2 && (ijo != 3 && ijo2 != 2 && (ijo2 != 3 && main_msg_time == 0.0))) && ((dmgtime == 0.0 || dmgtime > 500.0) && ivt_time == 0.0 && opening_demo == 0.0))
                {
                    // The height is saved here and put back after movement, so moving along a
                    // pitched cameraForward stays horizontal. One side effect is that speed
                    // shrinks with pitch: at forward.Y = 0.3 the horizontal part is about 0.954 of
                    // full speed.
                    float y = model_pos.Y;
                    if (tsukamareta)
                    {
                        // While tsukamareta, the left stick or keys must alternate: an even
                        // tsukamareta_LR advances on left and an odd one on right. Holding one
                        // side advances only once. At 20 neither list matches, so the count stops
                        // there. The stick is tested past ±0.7, and a key counts only if the
                        // opposite key is not also down.
                        if ((tsukamareta_LR == 0 || tsukamareta_LR == 2 || tsukamareta_LR == 4 || tsukamareta_LR == 6 || tsukamareta_LR == 8 || tsukamareta_LR == 10 || tsukamareta_LR == 12 || tsukamareta_LR == 14 || tsukamareta_LR == 16 || tsukamareta_LR == 18) && (gpState.ThumbSticks.Left.X < -0.7f || keyctrl && keyState.IsKeyDown(keyA) && !keyState.IsKeyDown(keyD)))
                        {
                            ++tsukamareta_LR;
                        }
                        else if ((tsukamareta_LR == 1 || tsukamareta_LR == 3 || tsukamareta_LR == 5 || tsukamareta_LR == 7 || tsukamareta_LR == 9 || tsukamareta_LR == 11 || tsukamareta_LR == 13 || tsukamareta_LR == 15 || tsukamareta_LR == 17 || tsukamareta_LR == 19) && (gpState.ThumbSticks.Left.X > 0.7f
                            ||
                            keyctrl && keyState.IsKeyDown(keyD) && !keyState.IsKeyDown(keyA)))
                            ++tsukamareta_LR;
                    }
                    else if (AIM_mode && !tsukamareta)
                    {
                        // Aimed walking is slower: 0.07 per ms with speedup 1, otherwise 0.06.
                        // There is no movement during the aim return or the firing clips. On the
                        // keyboard W wins over S and A over D, and a diagonal is not normalised,
                        // so W+A moves about 1.41 times faster than W alone.
                        if (return_AIM_anim == 0.0 && animationPlayer.CurrentClip != clip16 && animationPlayer.CurrentClip != clip17)
                        {
                            if (speedup == 1)
                            {
                                if (!keyctrl)
                                {
                                    model_pos += cameraForward * gpState.ThumbSticks.Left.Y * elapsedMilliseconds * 0.07f;
                                    model_pos -= cameraRight * gpState.ThumbSticks.Left.X * elapsedMilliseconds * 0.07f;
                                }
                                if (keyctrl)
                                {
                                    if (keyState.IsKeyDown(keyW))
                                        model_pos += cameraForward * elapsedMilliseconds * 0.07f;
                                    else if (keyState.IsKeyDown(keyS))
                                        model_pos += cameraForward * elapsedMilliseconds * -0.07f;
                                    // A adds cameraRight (the viewer's left) and D subtracts it.
                                    // The stick does the same through −cameraRight × X.
                                    if (keyState.IsKeyDown(keyA))
                                        model_pos -= cameraRight * (elapsedMilliseconds * -0.07f);
                                    else if (keyState.IsKeyDown(keyD))
                                        model_pos -= cameraRight * (elapsedMilliseconds * 0.07f);
                                }
                            }
                            else
                            {
                                if (!keyctrl)
                                {
                                    model_pos += cameraForward * gpState.ThumbSticks.Left.Y * elapsedMilliseconds * 0.06f;
                                    model_pos -= cameraRight * gpState.ThumbSticks.Left.X * elapsedMilliseconds * 0.06f;
                                }
                                if (keyctrl)
                                {
                                    if (keyState.IsKeyDown(keyW))
                                        model_pos += cameraForward * elapsedMilliseconds * 0.06f;
                                    else if (keyState.IsKeyDown(keyS))
                                        model_pos += cameraForward * elapsedMilliseconds * -0.06f;
                                    if (keyState.IsKeyDown(keyA))
                                        model_pos -= cameraRight * (elapsedMilliseconds * -0.06f);
                                    else if (keyState.IsKeyDown(keyD))
                                        model_pos -= cameraRight * (elapsedMilliseconds * 0.06f);
                                }
                            }
                        }
                    }
                    else if (!tsukamareta)
                    {
                        // Walking speeds per millisecond: 0.14 (dash 0.22) with speedup 1,
                        // otherwise 0.09 (dash 0.16). At 16.67 ms frames, 0.14 gives about 2.3
                        // units per frame.
                        if (speedup == 1)
                        {
                            if (highspeed == 0.0)
                            {
                                if (!dash)
                                {
                                    if (!keyctrl)
                                    {
                                        model_pos += cameraForward * (gpState.ThumbSticks.Left.Y * elapsedMilliseconds * 0.14f);
                                        model_pos -= cameraRight * (gpState.ThumbSticks.Left.X * elapsedMilliseconds * 0.14f);
                                    }
                                    if (keyctrl)
                                    {
                                        if (keyState.IsKeyDown(keyW))
                                            model_pos += cameraForward * (elapsedMilliseconds * 0.14f);
                                        else if (keyState.IsKeyDown(keyS))
                                            model_pos += cameraForward * (elapsedMilliseconds * -0.14f);
                                        if (keyState.IsKeyDown(keyA))
                                            model_pos -= cameraRight * (elapsedMilliseconds * -0.14f);
                                        else if (keyState.IsKeyDown(keyD))
                                            model_pos -= cameraRight * (elapsedMilliseconds * 0.14f);
                                    }
                                }
                                else
                                {
                                    if (!keyctrl)
                                    {
                                        model_pos += cameraForward * (gpState.ThumbSticks.Left.Y * elapsedMilliseconds * 0.22f);
                                        model_pos -= cameraRight * (gpState.ThumbSticks.Left.X * elapsedMilliseconds * 0.22f);
                                    }
                                    if (keyctrl)
                                    {
                                        if (keyState.IsKeyDown(keyW))
                                            model_pos += cameraForward * (elapsedMilliseconds * 0.22f);
                                        else if (keyState.IsKeyDown(keyS))
                                            model_pos += cameraForward * (elapsedMilliseconds * -0.22f);
                                        if (keyState.IsKeyDown(keyA))
                                            model_pos -= cameraRight * (elapsedMilliseconds * -0.22f);
                                        else if (keyState.IsKeyDown(keyD))
                                            model_pos -= cameraRight * (elapsedMilliseconds * 0.22f);
                                    }
                                }
                            }
                            else
                            {
                                // During highspeed the model always moves forward at full rate,
                                // whatever the stick's Y. Only sideways input is read. With
                                // speedup 1 the rate is 0.19 × 4 = 0.76 per ms, about 12.7 units
                                // per 16.67 ms frame.
                                if (!keyctrl)
                                {
                                    Vector3 forwardStep = cameraForward * 1f * elapsedMilliseconds * 0.19f;
                                    Vector3 sideStep = cameraRight * gpState.ThumbSticks.Left.X * elapsedMilliseconds * 0.19f;
                                    Vector3 forwardMove = forwardStep * 4f;
                                    Vector3 sideMove = sideStep * 4f;
                                    model_pos += forwardMove;
                                    model_pos -= sideMove;
                                }
                                if (keyctrl)
                                {
                                    Vector3 forwardMove = cameraForward * 1f * elapsedMilliseconds * 0.19f * 4f;
                                    model_pos += forwardMove;
                                    if (keyState.IsKeyDown(keyA))
                                        model_pos -= cameraRight * (elapsedMilliseconds * -0.19f * 4f);
                                    else if (keyState.IsKeyDown(keyD))
                                        model_pos -= cameraRight * (elapsedMilliseconds * 0.19f * 4f);
                                }
                            }
                        }
                        else if (highspeed == 0.0)
                        {
                            if (!dash)
                            {
                                if (!keyctrl)
                                {
                                    model_pos += cameraForward * (gpState.ThumbSticks.Left.Y * elapsedMilliseconds * 0.09f);
                                    model_pos -= cameraRight * (gpState.ThumbSticks.Left.X * elapsedMilliseconds * 0.09f);
                                }
                                if (keyctrl)
                                {
                                    if (keyState.IsKeyDown(keyW))
                                        model_pos += cameraForward * (elapsedMilliseconds * 0.09f);
                                    else if (keyState.IsKeyDown(keyS))
                                        model_pos += cameraForward * (elapsedMilliseconds * -0.09f);
                                    if (keyState.IsKeyDown(keyA))
                                        model_pos -= cameraRight * (elapsedMilliseconds * -0.09f);
                                    else if (keyState.IsKeyDown(keyD))
                                        model_pos -= cameraRight * (elapsedMilliseconds * 0.09f);
                                }
                            }
                            else
                            {
                                if (!keyctrl)
                                {
                                    model_pos += cameraForward * (gpState.ThumbSticks.Left.Y * elapsedMilliseconds * 0.16f);
                                    model_pos -= cameraRight * (gpState.ThumbSticks.Left.X * elapsedMilliseconds * 0.16f);
                                }
                                if (keyctrl)
                                {
                                    if (keyState.IsKeyDown(keyW))
                                        model_pos += cameraForward * (elapsedMilliseconds * 0.16f);
                                    else if (keyState.IsKeyDown(keyS))
                                        model_pos += cameraForward * (elapsedMilliseconds * -0.16f);
                                    if (keyState.IsKeyDown(keyA))
                                        model_pos -= cameraRight * (elapsedMilliseconds * -0.16f);
                                    else if (keyState.IsKeyDown(keyD))
                                        model_pos -= cameraRight * (elapsedMilliseconds * 0.16f);
                                }
                            }
                        }
                        else
                        {
                            // Highspeed without speedup: 0.125 × 4 = 0.5 per ms forward, about 8.3
                            // units per frame, with side input at the same rate.
                            if (!keyctrl)
                            {
                                Vector3 forwardStep = cameraForward * 1f * elapsedMilliseconds * 0.125f;
                                Vector3 sideStep = cameraRight * gpState.ThumbSticks.Left.X * elapsedMilliseconds * 0.125f;
                                Vector3 forwardMove = forwardStep * 4f;
                                Vector3 sideMove = sideStep * 4f;
                                model_pos += forwardMove;
                                model_pos -= sideMove;
                            }
                            if (keyctrl)
                            {
                                Vector3 forwardMove = cameraForward * 1f * elapsedMilliseconds * 0.125f * 4f;
                                model_pos += forwardMove;
                                if (keyState.IsKeyDown(keyA))
                                    model_pos -= cameraRight * (elapsedMilliseconds * -0.125f * 4f);
                                else if (keyState.IsKeyDown(keyD))
                                    model_pos -= cameraRight * (elapsedMilliseconds * 0.125f * 4f);
                            }
                        }
                    }
                    // The height saved above is restored, so any vertical part of the movement is
                    // thrown away.
                    model_pos.Y = y;
                    // Clip selection while moving. It runs only when not jumping and not
                    // tsukamareta, with stick or WASD input, no firing clip, no aim return, and
                    // the damage window over. ashioto starts at a small nonzero value to mark
                    // footsteps as running, and the idle branch clears it.
                    if (!jump_fg && !tsukamareta && ((gpState.ThumbSticks.Left.Y != 0.0f || gpState.ThumbSticks.Left.X != 0.0f) || keyctrl &&
                        (keyState.IsKeyDown(keyW) || keyState.IsKeyDown(keyS) || keyState.IsKeyDown(keyA) || keyState.IsKeyDown(keyD))) && (animationPlayer.CurrentClip != clip16 && animationPlayer.CurrentClip != clip17 && ((!AIM_mode || AIM_mode && return_AIM_anim == 0.0) && (dmgtime == 0.0 || dmgtime > 500.0))))
                    {
                        if (ashioto == 0.0)
                            ashioto = 0.0001f;
                        // Forward or highspeed. During highspeed, clip is passed to StartClip2
                        // each frame without a CurrentClip check. Keyboard W is tested before any
                        // stick sector. In aim, the aim clips are also passed each frame without
                        // that check.
                        if ((gpState.ThumbSticks.Left.Y > 0.0f || keyctrl && keyState.IsKeyDown(keyW) || highspeed > 0.0f))
                        {
                            if (highspeed > 0.0)
                                animationPlayer.StartClip2(clip);
                            else if (keyctrl && keyState.IsKeyDown(keyW))
                            {
                                if (!AIM_mode)
                                {
                                    if (dash && animationPlayer.CurrentClip != clip23)
                                        animationPlayer.StartClip2(clip23);
                                    else if (!dash && animationPlayer.CurrentClip != clip)
                                        animationPlayer.StartClip2(clip);
                                }
                                else
                                    animationPlayer.StartClip2(clip11);
                                anim_ptn = 0;
                            }
                            else if (gpState.ThumbSticks.Left.X < 0.0f && gpState.ThumbSticks.Left.Y < -gpState.ThumbSticks.Left.X)
                            {
                                if (!AIM_mode)
                                {
                                    if (dash && animationPlayer.CurrentClip != clip25)
                                        animationPlayer.StartClip2(clip25);
                                    else if (!dash && animationPlayer.CurrentClip != clip3)
                                        animationPlayer.StartClip2(clip3);
                                }
                                else
                                    animationPlayer.StartClip2(clip13);
                                anim_ptn = 3;
                            }
                            else if (gpState.ThumbSticks.Left.X < 0.0f && gpState.ThumbSticks.Left.Y >= -gpState.ThumbSticks.Left.X)
                            {
                                if (!AIM_mode)
                                {
                                    if (dash && animationPlayer.CurrentClip != clip23)
                                        animationPlayer.StartClip2(clip23);
                                    else if (!dash && animationPlayer.CurrentClip != clip)
                                        animationPlayer.StartClip2(clip);
                                }
                                else
                                    animationPlayer.StartClip2(clip11);
                                anim_ptn = 0;
                            }
                            else if (gpState.ThumbSticks.Left.X > 0.0f && gpState.ThumbSticks.Left.Y < gpState.ThumbSticks.Left.X)
                            {
                                if (!AIM_mode)
                                {
                                    if (dash && animationPlayer.CurrentClip != clip24)
                                        animationPlayer.StartClip2(clip24);
                                    else if (!dash && animationPlayer.CurrentClip != clip2)
                                        animationPlayer.StartClip2(clip2);
                                }
                                else
                                    animationPlayer.StartClip2(clip12);
                                anim_ptn = 2;
                            }
                            else if (gpState.ThumbSticks.Left.X > 0.0f && gpState.ThumbSticks.Left.Y >= gpState.ThumbSticks.Left.X)
                            {
                                if (!AIM_mode)
                                {
                                    if (dash && animationPlayer.CurrentClip != clip23)
                                        animationPlayer.StartClip2(clip23);
                                    else if (!dash && animationPlayer.CurrentClip != clip)
                                        animationPlayer.StartClip2(clip);
                                }
                                else
                                    animationPlayer.StartClip2(clip11);
                                anim_ptn = 0;
                            }
                            else
                            {
                                if (!AIM_mode)
                                {
                                    if (dash && animationPlayer.CurrentClip != clip23)
                                        animationPlayer.StartClip2(clip23);
                                    else if (!dash && animationPlayer.CurrentClip != clip)
                                        animationPlayer.StartClip2(clip);
                                }
                                else
                                    animationPlayer.StartClip2(clip11);
                                anim_ptn = 0;
                            }
                        }
                        else if (gpState.ThumbSticks.Left.Y < 0.0f || keyctrl && keyState.IsKeyDown(keyS))
                        {
                            if (keyctrl && keyState.IsKeyDown(keyS))
                            {
                                if (!AIM_mode)
                                {
                                    if (dash && animationPlayer.CurrentClip != clip26)
                                        animationPlayer.StartClip2(clip26);
                                    else if (!dash && animationPlayer.CurrentClip != clip5)
                                        animationPlayer.StartClip2(clip5);
                                }
                                else
                                    animationPlayer.StartClip2(clip15);
                                anim_ptn = 5;
                            }
                            else if (gpState.ThumbSticks.Left.X < 0.0f && -gpState.ThumbSticks.Left.Y < -gpState.ThumbSticks.Left.X)
                            {
                                if (!AIM_mode)
                                {
                                    if (dash && animationPlayer.CurrentClip != clip25)
                                        animationPlayer.StartClip2(clip25);
                                    else if (!dash && animationPlayer.CurrentClip != clip3)
                                        animationPlayer.StartClip2(clip3);
                                }
                                else
                                    animationPlayer.StartClip2(clip13);
                                anim_ptn = 3;
                            }
                            else if (gpState.ThumbSticks.Left.X < 0.0f && -gpState.ThumbSticks.Left.Y >= -gpState.ThumbSticks.Left.X)
                            {
                                if (!AIM_mode)
                                {
                                    if (dash && animationPlayer.CurrentClip != clip26)
                                        animationPlayer.StartClip2(clip26);
                                    else if (!dash && animationPlayer.CurrentClip != clip5)
                                        animationPlayer.StartClip2(clip5);
                                }
                                else
                                    animationPlayer.StartClip2(clip15);
                                anim_ptn = 5;
                            }
                            else if (gpState.ThumbSticks.Left.X > 0.0f && -gpState.ThumbSticks.Left.Y < gpState.ThumbSticks.Left.X)
                            {
                                if (!AIM_mode)
                                {
                                    if (dash && animationPlayer.CurrentClip != clip24)
                                        animationPlayer.StartClip2(clip24);
                                    else if (!dash && animationPlayer.CurrentClip != clip2)
                                        animationPlayer.StartClip2(clip2);
                                }
                                else
                                    animationPlayer.StartClip2(clip12);
                                anim_ptn = 2;
                            }
                            else if (gpState.ThumbSticks.Left.X > 0.0f && -gpState.ThumbSticks.Left.Y >= gpState.ThumbSticks.Left.X)
                            {
                                if (!AIM_mode)
                                {
                                    if (dash && animationPlayer.CurrentClip != clip26)
                                        animationPlayer.StartClip2(clip26);
                                    else if (!dash && animationPlayer.CurrentClip != clip5)
                                        animationPlayer.StartClip2(clip5);
                                }
                                else
                                    animationPlayer.StartClip2(clip15);
                                anim_ptn = 5;
                            }
                            else
                            {
                                if (!AIM_mode)
                                {
                                    if (dash && animationPlayer.CurrentClip != clip26)
                                        animationPlayer.StartClip2(clip26);
                                    else if (!dash && animationPlayer.CurrentClip != clip5)
                                        animationPlayer.StartClip2(clip5);
                                }
                                else
                                    animationPlayer.StartClip2(clip15);
                                anim_ptn = 5;
                            }
                        }
                        else if (gpState.ThumbSticks.Left.X < 0.0f || keyctrl && keyState.IsKeyDown(keyA))
                        {
                            if (!AIM_mode)
                            {
                                if (dash && animationPlayer.CurrentClip != clip25)
                                    animationPlayer.StartClip2(clip25);
                                else if (!dash && animationPlayer.CurrentClip != clip3)
                                    animationPlayer.StartClip2(clip3);
                            }
                            else
                                animationPlayer.StartClip2(clip13);
                            anim_ptn = 3;
                        }
                        else if ((gpState.ThumbSticks.Left.X > 0.0f || keyctrl && keyState.IsKeyDown(keyD)))
                        {
                            if (!AIM_mode)
                            {
                                if (dash && animationPlayer.CurrentClip != clip24)
                                    animationPlayer.StartClip2(clip24);
                                else if (!dash && animationPlayer.CurrentClip != clip2)
                                    animationPlayer.StartClip2(clip2);
                            }
                            else
                                animationPlayer.StartClip2(clip12);
                            anim_ptn = 2;
                        }
                    }
                    else if (!jump_fg && gpState.ThumbSticks.Left.Y == 0.0 && (gpState.ThumbSticks.Left.X == 0.0 && !tsukamareta))
                    {
                        ashioto = 0.0f;
                        if (anim_ptn != 4)
                        {
                            if (!AIM_mode)
                            {
                                return_AIM_anim = 0.0f;
                                animationPlayer.StartClip2(clip4);
                                stopanim_time = 0.001f;
                                stopanim_ptn = 0;
                            }
                            else if (shoot_waittime > 0.0)
                            {
                                GamePadState gamePadState = gpState;
                                if (gamePadState.Triggers.Right <= 0.4 && return_AIM_anim == 0.0)
                                {
                                    return_AIM_anim = 0.001f;
                                    animationPlayer.StartClip2(clip21);
                                }
                            }
                            anim_ptn = 4;
                        }
                    }
                    // Any left-stick movement dismisses a running dame_msg_timer. Keyboard
                    // movement does not.
                    if (dame_msg_timer > 0.0f && (gpState.ThumbSticks.Left.Y != 0.0 ||
                        gpState.ThumbSticks.Left.X != 0.0))
                        dame_msg_timer = 0.0f;
                }
                else if (dmgtime > 0.0 && dmgtime <= 500.0 && hp > 0)
                {
                    // For the first 500 ms of damage, aiming is cancelled. The hit clip plays
                    // once: clip22 while tsukamareta, otherwise clip18. Nothing restarts if clip18
                    // or clip19 is already current.
                    AIM_kirikae = false;
                    AIM_mode = false;
                    AIM_sound = false;
                    if (animationPlayer.CurrentClip != clip18 && animationPlayer.CurrentClip != clip19)
                    {
                        if (tsukamareta)
                        {
                            if (animationPlayer.CurrentClip != clip22)
                            {
                                animationPlayer.StartClip2(clip22);
                                anim_ptn = 22;
                            }
                        }
                        else
                        {
                            animationPlayer.StartClip(clip18);
                            anim_ptn = 4;
                        }
                    }
                }
            }
            // Normalised again, because the demo branch and the phase script can leave a forward
            // vector that is not unit length.
            cameraForward.Normalize();
            // Hand light direction. While tsukamareta on the main view, with camera_dis_ls not 2,
            // lightDir is the negated sum of forward, −10 × cameraRight and 20 up, so it points
            // mostly downward. With camera_dis_ls 2 it is straight up. In every other case it is
            // −cameraForward, or +cameraForward at zero hp or during bed_ivt. With the light off,
            // lightDir is not changed here.
            if (tsukamareta && sub_screen == 0)
            {
                if (handylight_on)
                {
                    if (camera_dis_ls != 2)
                    {
                        lightDir = cameraForward + cameraRight * -10f + new Vector3(0.0f, 20f, 0.0f);
                        lightDir *= -1f;
                    }
                    else
                        lightDir = new Vector3(0.0f, 1f, 0.0f);
                }
            }
            else if (handylight_on)
                lightDir = hp < 1 && main_screen || bed_ivt ? cameraForward : -cameraForward;
            // Eye point along cameraForward, taken from the already moved model_pos. At zero hp or
            // during bed_ivt it is 80 in front of the model. With fadein 0 it is 50 −
            // camera_dis_time behind: camera_dis_time 0 gives 50 behind, 49 gives 1 behind. In the
            // sub_screen fade it is 50 in front, otherwise 50 behind.
            Vector3 eyePos;
            if (main_screen && hp < 1)
                eyePos = model_pos + cameraForward * 80f;
            else if (bed_ivt)
                eyePos = model_pos + cameraForward * 80f;
            else if (fadein == 0.0)
                eyePos = model_pos + cameraForward * -(50f - camera_dis_time);
            else if (sub_screen == 1 && fadein > 900.0)
                eyePos = model_pos + cameraForward * 50f;
            else
                eyePos = model_pos + cameraForward * -50f;
            // The first matching branch sets the view: title shots, then the death view, the stage
            // 1 opening demo, bed_ivt, tsukamareta, the close view, fades, sub_screen, and finally
            // the default shoulder view.
            if (title_screen == 1 && maker_logo_life == 0.0)
                view = Matrix.CreateLookAt(new Vector3(0.0f, 36f, 27f), new Vector3(-4f, 30f, 0.0f), Vector3.Up);
            else if (title_screen == 2)
                view = Matrix.CreateLookAt(new Vector3(10f, 38f, 37f), new Vector3(-14f, 30f, 11f), Vector3.Up);
            else if (title_screen > 1)
                view = Matrix.CreateLookAt(new Vector3(0.0f, 1000f, 0.0f), new Vector3(0.0f, 1000f, 0.0f), Vector3.Up);
            else if (main_screen && hp < 1)
                view = Matrix.CreateLookAt(eyePos + cameraRight * 25f + new Vector3(0.0f, 30f, 0.0f), new Vector3(0.0f, 40f, 0.0f) + model_pos,
                    Vector3.Up);
            else if (main_screen && stage == 1 && opening_demo > 0.0)
            {
                // One-time setup, tested by exact equality with the starting value and before the
                // increment on this frame. If the increment came first, the value would no longer
                // match and the setup would be skipped.
                if (opening_demo == 0.001f)
                {
                    g_sagyovec = new Vector3(0.0f, 0.0f, 0.0f);
                    cameraForward = new Vector3(-1f, 1f, 0.0f);
                    model_pos = new Vector3(-158f, 0.0f, 18f);
                }
                if (!paused)
                    opening_demo += elapsedMilliseconds;
                if (opening_demo < 2000.0)
                    view = Matrix.CreateLookAt(new Vector3(223f, 118f, -98f), new Vector3(214f, 120f,-103f), Vector3.Up);
                else if (opening_demo < 7000.0)
                    view = Matrix.CreateLookAt(new Vector3(223f, 118f - (opening_demo * 0.005f - 10.0f), -98f + (opening_demo * 0.001f - 2.0f)),
                        new Vector3(214f, 120f, -103f), Vector3.Up);
                else if (opening_demo < 12000.0)
                    view = Matrix.CreateLookAt(new Vector3(223f - (opening_demo * 0.004f - 28.0f), 93f, -93f + (opening_demo * 0.002f - 14.0f)), new Vector3(
                        214f - (opening_demo * 0.008f - 56.0f), 120f - (opening_demo * 0.005f - 35.0f), -103f), Vector3.Up);
                else if (opening_demo < 13000.0)
                    view = Matrix.CreateLookAt(new Vector3(203f - (opening_demo * 0.008f - 96.0f), 93f, -83f + (opening_demo * 0.004f - 48.0f)), new Vector3(
                        174f + (opening_demo * 0.002f - 24.0f), 95f, -103f + (opening_demo * 0.01f - 120.0f)), Vector3.Up);
                else if (opening_demo < 18000.0)
                    view = Matrix.CreateLookAt(new Vector3(195f - (opening_demo * 0.035f - 455.0f), 93f + (opening_demo * 0.002f - 26.0f), -79f + (
                        opening_demo * 0.035f - 455.0f)), new Vector3(176f - (opening_demo * 0.04f - 520.0f), 95f + (opening_demo * 0.006f - 78.0f), -93f +
                        (opening_demo * 0.04f - 520.0f)), Vector3.Up);
                else if (opening_demo < 20000.0)
                    view = Matrix.CreateLookAt(new Vector3(20f - (opening_demo * 0.01f - 180.0f), 103f + (opening_demo * 0.006f - 108.0f), 96f + (
                        opening_demo * 0.001f - 18.0f)), new Vector3(-24f, 125f, 107f + (opening_demo * 0.004f - 72.0f)), Vector3.Up);
                else if (opening_demo < 23000.0)
                    view = Matrix.CreateLookAt(new Vector3(0.0f - (opening_demo * 0.01f - 200.0f), 115f, 98f - (opening_demo * 0.006f - 120.0f)), new Vector3(
                        -24f + (opening_demo * 0.01f - 200.0f), 125f, 115f), Vector3.Up);
                else if (opening_demo < 26100.0)
                    view = Matrix.CreateLookAt(new Vector3(-30f + (opening_demo * 0.08f - 1840.0f), 115f + (opening_demo * 0.003f - 69.0f), 80f), new Vector3(
                        6f + (opening_demo * 0.07f - 1610.0f), 125f, 115f), Vector3.Up);
                else if (opening_demo < 28000.0)
                    view = Matrix.CreateLookAt(new Vector3(218f, 124f + (opening_demo * 0.002f - 52.2f), 80f - (opening_demo * 0.002f - 52.2f)), new Vector3(
                        223f, 125f, 115f), Vector3.Up);
                else if (opening_demo < 30000.0)
                {
                    // This range clamps the counter to 30000 on its first frame, so it lasts a
                    // single frame: it starts clip22 and hands over to the fixed 30000–33000 shot.
                    view = Matrix.CreateLookAt(new Vector3(218f, 128f, 76f), new Vector3(223f, 125f, 115f), Vector3.Up);
                    if (animationPlayer.CurrentClip != clip22)
                        animationPlayer.StartClip(clip22);
                    opening_demo = 30000f;
                }
                else if (opening_demo >= 30000.0 && opening_demo < 33000.0)
                    view = Matrix.CreateLookAt(new Vector3(218f, 128f, 76f), new Vector3(223f, 125f, 115f), Vector3.Up);
                else if (opening_demo >= 33000.0 && opening_demo < 36000.0)
                {
                    view = Matrix.CreateLookAt(new Vector3(96f - (opening_demo * 0.015f - 450.0f), 116f, 100f), new Vector3(-4f, 120f, 110f), Vector3.Up);
                    // Step 0 → 1 of ivtfg[1]. The message block at the end of this branch reacts
                    // to it on the same frame.
                    if (opening_demo > 33500.0 && ivtfg[1] == 0)
                        ivtfg[1] = 1;
                }
                else if (opening_demo > 37000.0 && opening_demo < 40000.0)
                    view = Matrix.CreateLookAt(new Vector3(6f, 116f - (opening_demo * 0.002f - 74.0f), 100f), new Vector3(-4f, 120f - (opening_demo * 0.004f - 148.0f), 110f), Vector3.Up);
                else if (opening_demo >= 40000.0 && opening_demo < 41000.0)
                    view = Matrix.CreateLookAt(new Vector3(6f, 110f, 100f), new Vector3(-4f, 108f, 110f), Vector3.Up);
                else if (opening_demo >= 41000.0 && opening_demo < 46000.0)
                {
                    view = Matrix.CreateLookAt(new Vector3(218f, 110f, 76f), new Vector3(223f, 115f, 115f), Vector3.Up);
                    // clip18 starts here unless clip17 or clip18 is already current. At 45000 the
                    // check further down switches clip18 to clip17.
                    if (animationPlayer.CurrentClip != clip17 && animationPlayer.CurrentClip != clip18)
                        animationPlayer.StartClip(clip18);
                    if (opening_demo > 44500.0 && ivtfg[1] == 3)
                        ivtfg[1] = 4;
                }
                else if (opening_demo >= 47000.0 && opening_demo < 50000.0)
                    view = Matrix.CreateLookAt(new Vector3(218f, 110f, 76f - (opening_demo * 0.04f- 1830.0f)), new Vector3(223f, 115f, 115f), Vector3.Up);
                else if (opening_demo >= 50000.0 && opening_demo < 52000.0)
                {
                    // ivtfg[2] moves through 0, 2, 3, 4, 6, 8, 10, 12, 14 and 16. Each step needs
                    // the previous value, so each sound plays once.
                    if (opening_demo >= 50300.0 && ivtfg[2] == 0)
                    {
                        ivtfg[2] = 2;
                        se_pzl_a_set.Play(option_vol * 0.1f, 0.0f, 0.0f);
                    }
                    view = Matrix.CreateLookAt(new Vector3(218f, 110f, -94f), new Vector3(223f, 115f, 115f), Vector3.Up);
                }
                else if (opening_demo >= 52000.0 && opening_demo < 53000.0)
                {
                    view = Matrix.CreateLookAt(new Vector3(200f, 95f, 81f), new Vector3(179f, 93f, 0.0f), Vector3.Up);
                    if (opening_demo > 52500.0 && ivtfg[1] == 6)
                        ivtfg[1] = 7;
                }
                else if (opening_demo >= 54000.0 && opening_demo < 56500.0)
                {
                    if (opening_demo >= 54500.0 && ivtfg[2] == 2)
                    {
                        ivtfg[2] = 3;
                        se_pzl_a_set.Play(option_vol * 0.1f, 0.0f, 0.0f);
                    }
                    // This range sets no view, so the 52000–53000 shot stays on screen. After
                    // 56000, teki_animationPlayer 1 and 2 switch to their second clip once.
                    if (opening_demo > 56000.0)
                    {
                        if (teki_animationPlayer[1].CurrentClip != teki_clip2[1])
                            teki_animationPlayer[1].StartClip(teki_clip2[1]);
                        if (teki_animationPlayer[2].CurrentClip != teki_clip2[2])
                            teki_animationPlayer[2].StartClip(teki_clip2[2]);
                    }
                }
                else if (opening_demo >= 56500.0 && opening_demo < 57800.0)
                    view = Matrix.CreateLookAt(new Vector3(200f + (opening_demo * 0.01f - 565.0f), 95f + (opening_demo * 0.02f - 1130.0f), 81f - (
                        opening_demo * 0.12f - 6780.0f)), new Vector3(179f + (opening_demo * 0.02f - 1130.0f), 93f, 0.0f - (opening_demo * 0.12f -
                        6780.0f)), Vector3.Up);
                else if (opening_demo >= 57800.0 && opening_demo < 60500.0)
                    view = Matrix.CreateLookAt(new Vector3(213f, 121f, -75f), new Vector3(205f, 93f, -156f), Vector3.Up);
                else if (opening_demo >= 60500.0 && opening_demo < 61000.0)
                    view = Matrix.CreateLookAt(new Vector3(110f - (opening_demo * 0.12f - 7260.0f), 110f, 20f - (opening_demo * 0.12f - 7260.0f)),
                        new Vector3(-4f - (
                        opening_demo * 0.12f - 7260.0f), 110f, -120f - (opening_demo * 0.12f - 7260.0f)), Vector3.Up);
                else if (opening_demo >= 61000.0 && opening_demo < 63400.0)
                    view = Matrix.CreateLookAt(new Vector3(50f + (opening_demo * 0.02f - 1220.0f), 110f, -40f - (opening_demo * 0.02f - 1220.0f)),
                        new Vector3(-64f + (opening_demo * 0.01f - 610.0f), 110f, -180f + (opening_demo * 0.01f -
                        610f)), Vector3.Up);
                else if (opening_demo >= 63400.0 && opening_demo < 69000.0)
                {
                    if (opening_demo > 66000.0 && ivtfg[2] == 3)
                    {
                        ivtfg[2] = 4;
                        se_pzl_b_timeout.Play(option_vol * 0.1f, 0.0f, 0.0f);
                    }
                    if (teki_animationPlayer[0].CurrentClip != teki_clip2[0])
                        teki_animationPlayer[0].StartClip(teki_clip2[0]);
                    // Step 9 → 10 puts shoot smoke at one point in every slot of
                    // shootsmokeparticlesconc_time that is idle (zero), not only one slot.
                    if (ivtfg[1] == 9 && opening_demo > 65500.0)
                    {
                        ivtfg[1] = 10;
                        for (int index = 0; index < shootsmokeparticlesconc_time.Length; ++index)
                        {
                            if (shootsmokeparticlesconc_time[index] == 0.0)
                            {
                                shootsmokeparticlesconc_time[index] = 0.001f;
                                shootsmokeparticlesconc_pos[index] = new Vector3(-4f, 110f, 113f);
                            }
                        }
                    }
                    // Step 10 → 11 spawns two storms in the first two free slots at the same
                    // point. The first starts at size 0, and the second starts at size 1 and 2
                    // units lower. storm_life starts at a small nonzero value, as other timers do
                    // here.
                    if (ivtfg[1] == 10 && opening_demo > 66000.0)
                    {
                        int stormCount = 0;
                        ivtfg[1] = 11;
                        for (int index = 0; index < storm_show.Length; ++index)
                        {
                            if (stormCount < 2 && !storm_show[index])
                            {
                                ++stormCount;
                                storm_pos[index] = new Vector3(-4f, 110f, 113f);
                                if (stormCount == 2)
                                    storm_pos[index].Y -= 2f;
                                if (stormCount == 1)
                                    storm_size[index] = 0.0f;
                                if (stormCount == 2)
                                    storm_size[index] = 1f;
                                storm_life[index] = 0.001f;
                                storm_show[index] = true;
                            }
                        }
                    }
                    view = Matrix.CreateLookAt(new Vector3(60f + (opening_demo * 0.01f - 634.0f), 115f, 60f - (opening_demo * 0.01f - 634.0f)), new Vector3(-4f, 120f, 115f), Vector3.Up);
                }
                else if (opening_demo >= 69000.0 && opening_demo < 72000.0)
                {
                    if (opening_demo >= 71700.0 && ivtfg[2] == 4)
                    {
                        ivtfg[2] = 6;
                        se_pzl_a_set.Play(option_vol * 0.1f, 0.0f, 0.0f);
                    }
                    view = Matrix.CreateLookAt(new Vector3(116f + (opening_demo * 0.01f - 690.0f), 115f, 4f), new Vector3(-4f, 120f - (opening_demo * 0.01f - 690.0f), 115f - (opening_demo * 0.04f - 2760.0f)), Vector3.Up);
                }
                else if (opening_demo >= 72000.0 && opening_demo < 73000.0)
                    view = Matrix.CreateLookAt(new Vector3(146f, 115f, 4f), new Vector3(-4f, 90f, -5f), Vector3.Up);
                else if (opening_demo >= 73000.0 && opening_demo < 74500.0)
                    view = Matrix.CreateLookAt(new Vector3(90f, 80f, 15f), new Vector3(-4f, 75f, 20f), Vector3.Up);
                else if (opening_demo >= 74500.0 && opening_demo < 81000.0)
                {
                    // From 74500, clip19 plays and g_sagyovec moves 0.02 per ms: −Z from 75000 to
                    // 78000 (−60), −X from 78000 to 79500 (−30), then −Y from 79500 until 84500 in
                    // the next range.
                    if (animationPlayer.CurrentClip != clip19)
                        animationPlayer.StartClip(clip19);
                    if (!paused)
                    {
                        if (opening_demo > 75000.0 && opening_demo < 78000.0)
                            g_sagyovec.Z -= elapsedMilliseconds * 0.02f;
                        if (opening_demo >= 78000.0 && opening_demo < 79500.0)
                            g_sagyovec.X -= elapsedMilliseconds * 0.02f;
                        if (opening_demo >= 79500.0)
                            g_sagyovec.Y -= elapsedMilliseconds * 0.02f;
                    }
                    view = Matrix.CreateLookAt(new Vector3(80f + (opening_demo * 0.01f - 745.0f), 95f, -40f + (opening_demo * 0.01f - 745.0f)), new Vector3(110f + (opening_demo * 0.02f - 1490.0f), 95f, 20f + (opening_demo * 0.01f - 745.0f)), Vector3.Up);
                }
                else if (opening_demo >= 81000.0 && opening_demo < 85000.0)
                {
                    if (!paused && opening_demo < 84500.0)
                        g_sagyovec.Y -= elapsedMilliseconds * 0.02f;
                    view = Matrix.CreateLookAt(new Vector3(280f, 70f + (opening_demo * 0.005f - 405.0f), 180f), new Vector3(216f, 30f, 132f), Vector3.Up);
                    // Resetting the phase values on every frame until 85000 makes the scripted
                    // turn at the top of this method start at phase 0 with empty timers.
                    g_sagyo = 0.0f;
                    g_sagyo2 = 0.0f;
                    g_sagyo3 = 0.0f;
                }
                else if (opening_demo >= 85000.0 && opening_demo < 95800.0)
                {
                    if (opening_demo >= 93000.0 && ivtfg[2] == 6)
                    {
                        ivtfg[2] = 8;
                        se_exit3.Play(option_vol * 0.1f, 0.0f, 0.0f);
                    }
                    if (opening_demo >= 94500.0 && ivtfg[2] == 8)
                    {
                        ivtfg[2] = 10;
                        se_exit3b.Play(option_vol * 0.1f, 0.0f, 0.0f);
                    }
                    // First frame of the 85000 range, spotted because clip4 is not yet current: it
                    // places the camera and model, loads the "alien" model, and puts a
                    // CustomSkinnedEffect copied from each SkinnedEffect part in its place. It
                    // then builds teki_animationPlayer[0] from the model's SkinningData tag and
                    // looks up three clips by name. A missing clip name makes the dictionary
                    // indexer throw, and a tag that is not SkinningData makes tag null. The block
                    // runs again on any frame of this range where clip4 is not current.
                    if (animationPlayer.CurrentClip != clip4)
                    {
                        animationPlayer.StartClip(clip4);
                        cameraForward = new Vector3(0.0f, 0.0f, -1f);
                        model_pos = new Vector3(172f, -20f, 43f);
                        giseisya[0] = Content.Load<Model>("alien");
                        foreach (ModelMesh mesh in giseisya[0].Meshes)
                        {
                            foreach (ModelMeshPart meshPart in mesh.MeshParts)
                            {
                                SkinnedEffect effect = meshPart.Effect as SkinnedEffect;
                                if (effect != null)
                                {
                                    SkinnedEffectExtension.CustomSkinnedEffect ex = new SkinnedEffectExtension.CustomSkinnedEffect(customEffect);
                                    ex.CopyFromSkinnedEffect(effect);
                                    meshPart.Effect = ex;
                                }
                            }
                        }
                        SkinningData tag = giseisya[0].Tag as SkinningData;
                        teki_animationPlayer[0] = new AnimationPlayer(tag);
                        teki_clip[0] = tag.AnimationClips["motion_01"];
                        teki_clip2[0] = tag.AnimationClips["motion_02"];
                        teki_clip3[0] = tag.AnimationClips["motion_03"];
                        teki_animationPlayer[0].StartClip(teki_clip[0]);
                    }
                    if (opening_demo >= 95500.0 && teki_animationPlayer[0].CurrentClip != teki_clip3[0])
                        teki_animationPlayer[0].StartClip(teki_clip3[0]);
                    // giseisya 1 and 2 are cleared on every frame of this range.
                    giseisya[1] = null;
                    giseisya[2] = null;
                    // Same shoulder formula as the default gameplay view. With camera_dis_time
                    // pinned at 49 by the phase script, the side offset is 20 × 1/50 = 0.4 and the
                    // eye sits 1 unit behind the model, so the script's turn and pitch drive this
                    // shot.
                    view = Matrix.CreateLookAt(
                        eyePos + cameraRight * -(20f * ((50f - camera_dis_time) / 50f)) + new Vector3(0.0f, 50f, 0.0f), (cameraRight * -(20f *
                        ((50f - camera_dis_time) / 50f)) +
                        new Vector3(0.0f, 50f, 0.0f)) + model_pos, Vector3.Up);
                }
                else if (opening_demo >= 95800.0 && opening_demo < 96500.0)
                    view = Matrix.CreateLookAt(new Vector3(210f, 25f, 20f), new Vector3(231f, 19f, 0.0f), Vector3.Up);
                else if (opening_demo >= 96500.0 && opening_demo < 97100.0)
                {
                    // clip10 starts from 96700, partway through this 600 ms sweep, and is not
                    // restarted while current.
                    if (opening_demo >= 96700.0 && animationPlayer.CurrentClip != clip10)
                        animationPlayer.StartClip(clip10);
                    view = Matrix.CreateLookAt(new Vector3(210f + (opening_demo * 0.1f - 9650.0f), 25f, 20f - (opening_demo * 0.05f - 4825.0f)),
                        new Vector3(231f - (opening_demo * 0.1f - 9650.0f), 25f, 0.0f + (opening_demo * 0.1f - 9650.0f)), Vector3.Up);
                }
                else if (opening_demo >= 97100.0 && opening_demo < 101600.0)
                    view = Matrix.CreateLookAt(new Vector3(270f - (opening_demo * 0.01f - 971.0f), 35f + (opening_demo * 0.01f - 971.0f), -10f + (
                        opening_demo * 0.01f - 971.0f)), new Vector3(171f, 20f, 60f - (opening_demo * 0.01f - 971.0f)), Vector3.Up);
                else if (opening_demo >= 101600.0 && opening_demo < 107000.0)
                {
                    if (animationPlayer.CurrentClip != clip4)
                        animationPlayer.StartClip(clip4);
                    view = Matrix.CreateLookAt(new Vector3(210f, 30f, 20f), new Vector3(231f, 14f, 0.0f), Vector3.Up);
                }
                else if (opening_demo >= 107000.0 && opening_demo < 113000.0)
                    view = Matrix.CreateLookAt(new Vector3(182f + (opening_demo * 0.01f - 1070.0f), 40f, 23f), new Vector3(172f - (opening_demo * 0.01f - 1070.0f), 10f, 50f), Vector3.Up);
                else if (opening_demo >= 114000.0 && opening_demo < 115000.0)
                    view = Matrix.CreateLookAt(new Vector3(230f, 35f, -20f), new Vector3(171f, 15f, 80f), Vector3.Up);
                else if (opening_demo >= 116000.0 && opening_demo < 118000.0)
                {
                    if (opening_demo >= 117000.0 && animationPlayer.CurrentClip != clip14)
                        animationPlayer.StartClip(clip14);
                    view = Matrix.CreateLookAt(new Vector3(230f, 35f, -20f + (opening_demo * 0.05f - 5800.0f)), new Vector3(171f - (opening_demo * 0.05f - 5800.0f), 15f + (opening_demo * 0.01f - 1170.0f), 80f - (opening_demo * 0.02f - 2320.0f)), Vector3.Up);
                }
                else if (opening_demo >= 118000.0 && opening_demo < 123000.0)
                {
                    if (opening_demo >= 119700.0 && animationPlayer.CurrentClip != clip4)
                        animationPlayer.StartClip(clip4);
                    if (opening_demo < 119500.0)
                        view = Matrix.CreateLookAt(new Vector3(230f, 35f, 80f), new Vector3(101f, 25f, 40f), Vector3.Up);
                    else
                        view = Matrix.CreateLookAt(new Vector3(270f, 30f, 20f), new Vector3(91f, 15f, 70f), Vector3.Up);
                }
                else if (opening_demo >= 124000.0 && opening_demo < 126000.0)
                    view = Matrix.CreateLookAt(new Vector3(210f, 30f, 20f), new Vector3(231f, 14f, 0.0f), Vector3.Up);
                else if (opening_demo >= 126000.0 && opening_demo < 129000.0)
                {
                    if (teki_animationPlayer[0].CurrentClip != teki_clip[0])
                        teki_animationPlayer[0].StartClip(teki_clip[0]);
                    // From 127000 the model walks +Z at 0.01 per ms with clip5 until Z reaches 55.
                    // Starting from the Z of 43 set at 85000, that takes 1200 ms. From 127300,
                    // once Z is at least 55, it switches to clip4 and holds Z at exactly 55.
                    if (opening_demo >= 127000.0 &&
                        model_pos.Z < 55.0)
                    {
                        if (animationPlayer.CurrentClip != clip5)
                            animationPlayer.StartClip(clip5);
                        if (!paused)
                            model_pos.Z += elapsedMilliseconds * 0.01f;
                    }
                    else if (opening_demo >= 127300.0 && model_pos.Z >= 55.0)
                    {
                        if (animationPlayer.CurrentClip != clip4)
                            animationPlayer.StartClip(clip4);
                        model_pos.Z = 55f;
                    }
                    // The facing steps every 100 ms, from (0.25, 0, −0.75) to (−0.4, 0, −0.6).
                    // These vectors are not unit length. Normalising happens in the rotation step
                    // of the next call.
                    if (opening_demo > 127900.0)
                        cameraForward = new Vector3(-0.4f, 0.0f, -0.6f);
                    else if (opening_demo > 127800.0)
                        cameraForward = new Vector3(-0.3f, 0.0f, -0.7f);
                    else if (opening_demo > 127700.0)
                        cameraForward = new Vector3(-0.2f, 0.0f, -0.8f);
                    else if (opening_demo > 127600.0)
                        cameraForward = new Vector3(-0.1f, 0.0f, -0.9f);
                    else if (opening_demo > 127500.0)
                        cameraForward = new Vector3(0.0f, 0.0f, -1f);
                    else if (opening_demo > 127400.0)
                        cameraForward = new Vector3(0.1f, 0.0f, -0.9f);
                    else if (opening_demo > 127300.0)
                        cameraForward = new Vector3(0.2f, 0.0f, -0.8f);
                    else if (opening_demo > 127200.0)
                        cameraForward = new Vector3(0.25f, 0.0f, -0.75f);
                    // From 127500 the camera slides toward −X at 0.05 per ms. The offset is zero
                    // at the switch, because 0.05 × 127500 = 6375.
                    if (opening_demo < 127500.0)
                        view = Matrix.CreateLookAt(new Vector3(270f, 30f, 20f), new Vector3(91f, 15f, 70f), Vector3.Up);
                    else
                        view = Matrix.CreateLookAt(new Vector3(270f - (opening_demo * 0.05f -6375f), 30f, 20f), new Vector3(91f -
                            (opening_demo * 0.05f - 6375f), 15f, 70f), Vector3.Up);
                }
                else if (opening_demo >= 129000.0 && opening_demo < 130000.0)
                {
                    if (opening_demo >= 129800.0 && teki_animationPlayer[0].CurrentClip != teki_clip3[0])
                        teki_animationPlayer[0].StartClip(teki_clip3[0]);
                    // Every offset is zero at 129000: 0.02 × 129000 = 2580, 0.005 × 129000 = 645,
                    // 0.04 × 129000 = 5160, 0.25 × 129000 = 32250. The shot starts from a known
                    // point and moves from there.
                    view = Matrix.CreateLookAt(new Vector3(195f - (opening_demo * 0.02f - 2580.0f), 30f - (opening_demo * 0.005f - 645.0f), 20f + (opening_demo * 0.02f - 2580f)), new Vector3(16f - (opening_demo * 0.04f - 5160.0f), 15f - (opening_demo * 0.005f - 645.0f), 70f -
                        (opening_demo * 0.25f - 32250.0f)), Vector3.Up);
                }
                else if (opening_demo >= 131000.0 && opening_demo < 132000.0)
                    view = Matrix.CreateLookAt(new Vector3(165f, 25f, 25f), new Vector3(-64f, 10f, -160f), Vector3.Up);
                else if (opening_demo >= 133000.0 && opening_demo < 134000.0)
                    view = Matrix.CreateLookAt(new Vector3(120f, 35f, -30f), new Vector3(135f, 25f, 0.0f), Vector3.Up);
                else if (opening_demo >= 135000.0 && opening_demo < 136000.0)
                    view = Matrix.CreateLookAt(new Vector3(165f, 25f, 25f), new Vector3(-64f, 10f, -160f), Vector3.Up);
                else if (opening_demo >= 138000.0 && opening_demo < 139000.0)
                    view = Matrix.CreateLookAt(new Vector3(120f, 35f, -30f), new Vector3(135f, 25f, 0.0f), Vector3.Up);
                else if (opening_demo >= 140000.0 && opening_demo < 140700.0)
                {
                    if (opening_demo >= 140000.0 && ivtfg[2] == 10)
                    {
                        ivtfg[2] = 12;
                        se_pzl_a_outup.Play(option_vol * 0.1f, 0.0f, 0.0f);
                    }
                    view = Matrix.CreateLookAt(new Vector3(165f, 25f + (opening_demo * 0.05f - 7000.0f), 25f), new Vector3(
                        -64f, 10f + (opening_demo * 0.2f - 28000.0f), -160f), Vector3.Up);
                }
                else if (opening_demo >= 140700.0 && opening_demo < 144500.0)
                {
                    if (teki_animationPlayer[0].CurrentClip != teki_clip[0])
                        teki_animationPlayer[0].StartClip(teki_clip[0]);
                    // Three shots inside one range, chosen by time. In the last one, cameraForward
                    // is set to −Z again.
                    if (opening_demo < 142700.0)
                        view = Matrix.CreateLookAt(new Vector3(165f, 60f, 25f), new Vector3(-64f, 150f, -160f), Vector3.Up);
                    else if (opening_demo < 144000.0)
                        view = Matrix.CreateLookAt(new Vector3(130f, 35f, 100f), new Vector3(100f + (
                            opening_demo * 0.07f - 9989.0f), 20f, 20f), Vector3.Up);
                    else
                    {
                        view = Matrix.CreateLookAt(new Vector3(150f + (opening_demo * 0.02f - 2880.0f), 30f, -30f + (opening_demo * 0.02f - 2880.0f)), new Vector3(165f, 25f, 0.0f), Vector3.Up);
                        cameraForward = new Vector3(0.0f, 0.0f, -1f);
                    }
                }
                // These two checks are not part of the else-if chain, so they run on every demo
                // frame after it. The chain has no branch past 144500, so this view is not
                // overwritten.
                if (opening_demo >= 144500.0 && opening_demo < 149000.0)
                {
                    if (opening_demo >= 147500.0 && ivtfg[2] == 12)
                    {
                        ivtfg[2] = 14;
                        se_exit3.Play(option_vol * 0.1f, 0.0f, 0.0f);
                    }
                    view = Matrix.CreateLookAt(new Vector3(160f, 30f, -20f), new Vector3(165f, 25f, 0.0f), Vector3.Up);
                }
                // End of the demo. The timeline holds at 149000 on the last shot until ivtfg[1]
                // reaches 41. Then opening_demo returns to 0, which ends the demo and gives
                // control back, and clip4 starts. ivtfg[1] becomes 41 only at the bottom of this
                // branch, after this check, so the end comes on the following call.
                if (opening_demo >= 149000.0)
                {
                    if (ivtfg[2] == 14)
                    {
                        ivtfg[2] = 16;
                        se_exit3b.Play(option_vol * 0.1f, 0.0f, 0.0f);
                    }
                    if (ivtfg[1] == 41)
                    {
                        opening_demo = 0.0f;
                        animationPlayer.StartClip(clip4);
                    }
                    else
                    {
                        opening_demo = 149000f;
                        view = Matrix.CreateLookAt(new Vector3(160f, 30f, -20f), new Vector3(165f, 25f, 0.0f), Vector3.Up);
                    }
                }
                // Message step pattern used by every block below. A trigger value writes main_msg
                // and main_msg2 for the chosen language, starts main_msg_time at a small nonzero
                // value, sets man_msg, and moves ivtfg[1] on by one. While that next value is
                // current, opening_demo is held just below a limit. Once main_msg is empty, the
                // step moves on again and opening_demo jumps past the gap.
                if (ivtfg[1] == 1)
                {
                    if (option_language == 1)
                    {
                        main_msg = "あの人も、捕まってしまったのね・・・。";
                        main_msg2 = "";
                    }
                    else
                    {
                        main_msg = "He got caught as well...";
                        main_msg2 = "";
                    }
                    main_msg_time = 0.0001f;
                    man_msg = false;
                    ivtfg[1] = 2;
                }
                // Holding at 35999 keeps the 33000–36000 shot on screen while the first message
                // shows.
                if (ivtfg[1] == 2 && opening_demo >= 36000.0)
                    opening_demo = 35999f;
                // After the message clears, the jump to 37000 skips the unused 36000–37000 gap.
                if (ivtfg[1] == 2 && main_msg == "")
                {
                    ivtfg[1] = 3;
                    opening_demo = 37000f;
                }
                if (ivtfg[1] == 4)
                {
                    if (option_language == 1)
                    {
                        main_msg = "そんな！ ウソでしょ！ どうしたらいいの！？";
                        main_msg2 = "これじゃ、助からないわ・・・。";
                    }
                    else
                    {
                        main_msg = "No! This can't be true... I won't make it.";
                        main_msg2 = "";
                    }
                    main_msg_time = 0.0001f;
                    man_msg = false;
                    ivtfg[1] = 5;
                }
                // Once past 45000, clip18 (started at 41000) gives way to clip17 on the first
                // frame it is current.
                if (opening_demo >= 45000.0 && animationPlayer.CurrentClip == clip18)
                    animationPlayer.StartClip(clip17);
                // Holds at 45999 for every ivtfg[1] up to 5. This also covers steps 3 and 4, so
                // the timeline cannot pass 46000 before the second message has been shown and
                // cleared.
                if (ivtfg[1] <= 5 && opening_demo >= 46000.0)
                    opening_demo = 45999f;
                // The jump to 47000 skips the 46000–47000 gap and starts clip20.
                if (ivtfg[1] == 5 && main_msg == "")
                {
                    ivtfg[1] = 6;
                    opening_demo = 47000f;
                    animationPlayer.StartClip(clip20);
                }
                if (ivtfg[1] == 7)
                {
                    if (option_language == 1)
                    {
                        main_msg = "今度は何なの！？ 遮蔽システム！？";
                        main_msg2 = "";
                    }
                    else
                    {
                        main_msg = "Quarantine System...?";
                        main_msg2 = "";
                    }
                    main_msg_time = 0.0001f;
                    man_msg = false;
                    ivtfg[1] = 8;
                }
                // Holds at 52999 for steps up to 8, so the 52000–53000 shot stays up while the
                // message shows.
                if (ivtfg[1] <= 8 && opening_demo >= 53000.0)
                    opening_demo = 52999f;
                // Jumps to 54000, skipping the 53000–54000 gap.
                if (ivtfg[1] == 8 && main_msg == "")
                {
                    ivtfg[1] = 9;
                    opening_demo = 54000f;
                }
                // Needs step 11, which only the storm spawn at 66000 sets. Without that step this
                // message never appears.
                if (opening_demo > 101700.0 && ivtfg[1] == 11)
                {
                    ivtfg[1] = 12;
                    if (option_language == 1)
                    {
                        main_msg = "これは現実だ。残念ながら、KIは使えないぞ・・・その身体のままではな。";
                        main_msg2 = "しかし、反応は悪くなかった。";
                    }
                    else
                    {
                        main_msg = "This is the reality...! You are not strong enough to use your KI power,";
                        main_msg2 = "however you've shown great potential.";
                    }
                    main_msg_time = 0.0001f;
                    man_msg = true;
                }
                // Holds at 101999, inside the 101600–107000 shot, until the message clears.
                if (ivtfg[1] == 12 && opening_demo >= 102000.0)
                    opening_demo = 101999f;
                // Jumps 1000 ms ahead to 103000, still in the same shot.
                if (ivtfg[1] == 12 && main_msg == "")
                {
                    ivtfg[1] = 13;
                    opening_demo = 103000f;
                }
                if (opening_demo > 103500.0 && ivtfg[1] == 13)
                {
                    ivtfg[1] = 14;
                    if (option_language == 1)
                    {
                        main_msg = "夢の中で、お前にKIを授けたのは我々だ。";
                        main_msg2 = "敵ではない。安心しろ。";
                    }
                    else
                    {
                        main_msg = "We are not your enemy.";
                        main_msg2 = "We are the ones who provided your KI power.";
                    }
                    main_msg_time = 0.0001f;
                    man_msg = true;
                }
                // Same hold-and-jump pattern: held at 103999, then moved to 105000 once main_msg
                // is empty.
                if (ivtfg[1] == 14 && opening_demo >= 104000.0)
                    opening_demo = 103999f;
                if (ivtfg[1] == 14 && main_msg == "")
                {
                    ivtfg[1] = 15;
                    opening_demo = 105000f;
                }
                // The step 15 trigger uses > 105000, so it fires on the first frame after the jump
                // to 105000 adds any elapsed time.
                if (opening_demo > 105000.0 && ivtfg[1] == 15)
                {
                    ivtfg[1] = 16;
                    if (option_language == 1)
                    {
                        main_msg = "敵をあざむく為に、KIを宝箱に隠したのは正解だったな。";
                        main_msg2 = "不自然な気もしたが、不条理なお前達の夢には、丁度良かったのだろう。";
                    }
                    else
                    {
                        main_msg = "We had hidden KI inside the chest to deceive our enemies.";
                        main_msg2 = "";
                    }
                    main_msg_time = 0.0001f;
                    man_msg = true;
                }
                // Held at 105999, then moved to 107000, the start of the 107000–113000 sweep.
                if (ivtfg[1] == 16 && opening_demo >= 106000.0)
                    opening_demo = 105999f;
                if (ivtfg[1] == 16 && main_msg == "")
                {
                    ivtfg[1] = 17;
                    opening_demo = 107000f;
                }
                if (opening_demo > 107200.0 && ivtfg[1] == 17)
                {
                    ivtfg[1] = 18;
                    if (option_language == 1)
                    {
                        main_msg = "その傷は心配ない。すでに変化は始っている。";
                        main_msg2 = "";
                    }
                    else
                    {
                        main_msg = "Don't worry about your injuries as you have already started to";
                        main_msg2 = "transform...";
                    }
                    main_msg_time = 0.0001f;
                    man_msg = true;
                }
                // Held at 112999, near the end of the sweep, so that shot stays up while the
                // message shows. It then jumps to 114000, skipping the 113000–114000 gap.
                if (ivtfg[1] == 18 && opening_demo >= 113000.0)
                    opening_demo = 112999f;
                if (ivtfg[1] == 18 && main_msg == "")
                {
                    ivtfg[1] = 19;
                    opening_demo = 114000f;
                }
                if (opening_demo > 114000.0 && ivtfg[1] == 19)
                {
                    ivtfg[1] = 20;
                    if (option_language == 1)
                    {
                        main_msg = "変化ですって！？";
                        main_msg2 = "私の身に、いったい何が起きているの？";
                    }
                    else
                    {
                        main_msg = "Transform...?";
                        main_msg2 = "What's going to happen to me?";
                    }
                    main_msg_time = 0.0001f;
                    man_msg = false;
                }
                // Held at 114999 in the 114000–115000 shot, then moved to 116000, where clip14
                // starts at 117000.
                if (ivtfg[1] == 20 && opening_demo >= 115000.0)
                    opening_demo = 114999f;
                if (ivtfg[1] == 20 && main_msg == "")
                {
                    ivtfg[1] = 21;
                    opening_demo = 116000f;
                }
                // This trigger waits until 120000, inside the 118000–123000 range, after clip4 has
                // restarted at 119700.
                if (opening_demo > 120000.0 && ivtfg[1] == 21)
                {
                    ivtfg[1] = 22;
                    if (option_language == 1)
                    {
                        main_msg = "それに、あそこに捕らわれていた男性はどうなってしまったの？";
                        main_msg2 = "なぜか、消されてしまったわ。";
                    }
                    else
                    {
                        main_msg = "What happened to him?";
                        main_msg2 = "";
                    }
                    main_msg_time = 0.0001f;
                    man_msg = false;
                }
                // Held at 120999, then moved to 122000, still in the same range.
                if (ivtfg[1] == 22 && opening_demo >= 121000.0)
                    opening_demo = 120999f;
                if (ivtfg[1] == 22 && main_msg == "")
                {
                    ivtfg[1] = 23;
                    opening_demo = 122000f;
                }
                if (opening_demo > 122500.0 && ivtfg[1] == 23)
                {
                    ivtfg[1] = 24;
                    if (option_language == 1)
                    {
                        main_msg = "ここにいた他の連中は、目覚める前にネットワークから切断されたからな。その時点で、";
                        main_msg2 = "彼らの意識は現実に戻れなくなった。それで、死亡したと判断されて消されたのだろう。";
                    }
                    else
                    {
                        main_msg = "He was cut off from the network before he wakes up.";
                        main_msg2 = "He was trapped in the nightmare at the time.";
                    }
                    main_msg_time = 0.0001f;
                    man_msg = true;
                }
                // Held at 122999, then moved to 124000, the 124000–126000 shot.
                if (ivtfg[1] == 24 && opening_demo >= 123000.0)
                    opening_demo = 122999f;
                if (ivtfg[1] == 24 && main_msg == "")
                {
                    ivtfg[1] = 25;
                    opening_demo = 124000f;
                }
                if (opening_demo > 124500.0 && ivtfg[1] == 25)
                {
                    ivtfg[1] = 26;
                    if (option_language == 1)
                    {
                        main_msg = "お前が最後の扉を開けて、夢から出たタイミングで、このエリアをネットワークから";
                        main_msg2 = "シャットアウトした。";
                    }
                    else
                    {
                        main_msg = "We had to shut down the network when you opened the last door and";
                        main_msg2 = "managed to escape from the nightmare.";
                    }
                    main_msg_time = 0.0001f;
                    man_msg = true;
                }
                // Held at 124999, then moved to 126000, where the model walks and turns.
                if (ivtfg[1] == 26 && opening_demo >= 125000.0)
                    opening_demo = 124999f;
                if (ivtfg[1] == 26 && main_msg == "")
                {
                    ivtfg[1] = 27;
                    opening_demo = 126000f;
                }
                if (opening_demo > 129500.0 && ivtfg[1] == 27)
                {
                    ivtfg[1] = 28;
                    if (option_language == 1)
                    {
                        main_msg = "同情している場合じゃないぞ！";
                        main_msg2 = "敵が異変に気付くのも時間の問題だ。";
                    }
                    else
                    {
                        main_msg = "You don't have time to feel sympathetic. It is a matter of time before the";
                        main_msg2 = "enemy notices the abnormality.";
                    }
                    main_msg_time = 0.0001f;
                    man_msg = true;
                }
                // Held at 129999, the end of the 129000–130000 sweep, then moved to 131000.
                if (ivtfg[1] == 28 && opening_demo >= 130000.0)
                    opening_demo = 129999f;
                if (ivtfg[1] == 28 && main_msg == "")
                {
                    ivtfg[1] = 29;
                    opening_demo = 131000f;
                }
                if (opening_demo > 131500.0 && ivtfg[1] == 29)
                {
                    ivtfg[1] = 30;
                    if (option_language == 1)
                    {
                        main_msg = "すぐにネットワークへの再接続が行われ、お前は次の悪夢をさまようことになる。";
                        main_msg2 = "";
                    }
                    else
                    {
                        main_msg = "When they do, they will reconnect it to the network and you will be";
                        main_msg2 = "placed back into the nightmare once more.";
                    }
                    main_msg_time = 0.0001f;
                    man_msg = true;
                }
                // Held at 131999, then moved to 133000. The next shots alternate between two fixed
                // look-ats, one per message.
                if (ivtfg[1] == 30 && opening_demo >= 132000.0)
                    opening_demo = 131999f;
                if (ivtfg[1] == 30 && main_msg == "")
                {
                    ivtfg[1] = 31;
                    opening_demo = 133000f;
                }
                if (opening_demo > 133500.0 && ivtfg[1] == 31)
                {
                    ivtfg[1] = 32;
                    if (option_language == 1)
                    {
                        main_msg = "なぜ、私たちをこんな酷い目に遭わせるの？";
                        main_msg2 = "敵の目的は何なの？";
                    }
                    else
                    {
                        main_msg = "Why are they doing this to us?";
                        main_msg2 = "What do they want?";
                    }
                    main_msg_time = 0.0001f;
                    man_msg = false;
                }
                if (ivtfg[1] == 32 && opening_demo >= 134000.0)
                    opening_demo = 133999f;
                if (ivtfg[1] == 32 && main_msg == "")
                {
                    ivtfg[1] = 33;
                    opening_demo = 135000f;
                }
                if (opening_demo > 135500.0 && ivtfg[1] == 33)
                {
                    ivtfg[1] = 34;
                    if (option_language == 1)
                    {
                        main_msg = "我々もそれを知りたいと思っている。";
                        main_msg2 = "";
                    }
                    else
                    {
                        main_msg = "We are trying to figure it out ourselves.";
                        main_msg2 = "That's why we need you.";
                    }
                    main_msg_time = 0.0001f;
                    man_msg = true;
                }
                // This step sets opening_demo to 136000, the same value as its own hold limit, so
                // it moves straight on with no gap skipped.
                if (ivtfg[1] == 34 && opening_demo >= 136000.0)
                    opening_demo = 135999f;
                if (ivtfg[1] == 34 && main_msg == "")
                {
                    ivtfg[1] = 35;
                    opening_demo = 136000f;
                }
                if (opening_demo > 136500.0 && ivtfg[1] == 35)
                {
                    ivtfg[1] = 36;
                    if (option_language == 1)
                    {
                        main_msg = "そこで、悪夢から目覚めることができた者を、一時的に現実に戻して、";
                        main_msg2 = "協力を求めているのだ。";
                    }
                    else
                    {
                        main_msg = "We need the help from a human who managed to wake up from the";
                        main_msg2 = "nightmare.";
                    }
                    main_msg_time = 0.0001f;
                    man_msg = true;
                }
                // Held at 136999, then moved to 138000 for the next message.
                if (ivtfg[1] == 36 && opening_demo >= 137000.0)
                    opening_demo = 136999f;
                if (ivtfg[1] == 36 && main_msg == "")
                {
                    ivtfg[1] = 37;
                    opening_demo = 138000f;
                }
                if (opening_demo > 138500.0 && ivtfg[1] == 37)
                {
                    ivtfg[1] = 38;
                    if (option_language == 1)
                    {
                        main_msg = "敵の正体って？";
                        main_msg2 = "この侵略は、世界規模で行われているの？";
                    }
                    else
                    {
                        main_msg = "Who are they?";
                        main_msg2 = "Are they invading the entire world?";
                    }
                    main_msg_time = 0.0001f;
                    man_msg = false;
                }
                // Held at 138999, then moved to 140000, where ivtfg[2] moves from 10 to 12 with
                // its sound.
                if (ivtfg[1] == 38 && opening_demo >= 139000.0)
                    opening_demo = 138999f;
                if (ivtfg[1] == 38 && main_msg == "")
                {
                    ivtfg[1] = 39;
                    opening_demo = 140000f;
                }
                // The last message waits until 142500. It has no hold, so the timeline keeps
                // running to 149000 while the message shows.
                if (opening_demo > 142500.0 && ivtfg[1] == 39)
                {
                    ivtfg[1] = 40;
                    if (option_language == 1)
                    {
                        main_msg = "ネットワークへの接続が始まった！時間がない。";
                        main_msg2 = "";
                    }
                    else
                    {
                        main_msg = "The reconnection of the network has begun.";
                        main_msg2 = "We don't have time.";
                    }
                    main_msg_time = 0.0001f;
                    man_msg = true;
                }
                // Step 41 is what the end check above waits for before setting opening_demo to 0.
                if (ivtfg[1] == 40 && main_msg == "")
                    ivtfg[1] = 41;
            }
            else if (bed_ivt)
                view = Matrix.CreateLookAt(eyePos + cameraRight * 25f + new Vector3(0.0f, 15f, 0.0f), new Vector3(0.0f, 35f, 0.0f) + model_pos,
                    Vector3.Up);
            else if (tsukamareta && sub_screen == 0)
            {
                // While tsukamareta, the eye is placed from tsukamareta_teki_pos, 90 up, looking
                // at the model 40 above its feet. With camera_dis_ls 2 the factor −((50 −
                // camera_dis_time)/50) flips the 60-unit offset: camera_dis_time 0 puts the eye 60
                // ahead of that point, and 50 puts it on the point itself.
                if (camera_dis_ls != 2)
                    view = Matrix.CreateLookAt(tsukamareta_teki_pos + cameraForward * -60f + new Vector3(0.0f, 90f, 0.0f), new Vector3(0.0f, 40f, 0.0f) + model_pos, Vector3.Up);
                else
                    view = Matrix.CreateLookAt(tsukamareta_teki_pos + cameraForward * -60f * -((50f - camera_dis_time) / 50f) +
                        new Vector3(0.0f, 90f, 0.0f), new Vector3(0.0f, 40f, 0.0f) + model_pos, Vector3.Up);
            }
            else if (camera_dis_time >= 50.0 && camera_dis_ls == 2 && fadein == 0.0)
                view = Matrix.CreateLookAt(model_pos + cameraForward * 10f + new Vector3(0.0f, 50f, 0.0f), new Vector3(0.0f, 50f, 0.0f) + model_pos + cameraForward * 11f, Vector3.Up);
            else if (fadein > 0.0 && fadein <= 900.0)
                view = Matrix.CreateLookAt(eyePos + cameraRight * -20f + new Vector3(0.0f, 50f, 0.0f), (cameraRight * -20f +
                    new Vector3(0.0f, 50f, 0.0f)) + model_pos, Vector3.Up);
            else if (sub_screen == 1 && fadein > 900.0)
            {
                // The sub_screen view ignores cameraForward. It looks from a fixed +Z offset of 35
                // and 65 up toward a point 12 units to −X and 45 up from the model.
                eyePos = model_pos + new Vector3(0.0f, 0.0f, 1f) * 35f;
                view = Matrix.CreateLookAt(eyePos + new Vector3(0.0f, 65f, 0.0f), model_pos + new Vector3(-12f, 45f, 0.0f), Vector3.Up);
            }
            else
                view = Matrix.CreateLookAt(eyePos + cameraRight * -(20f * ((50f - camera_dis_time) / 50f)) + new Vector3(0.0f, 50f, 0.0f), (cameraRight *
                    -(20f * ((50f - camera_dis_time) / 50f))
            + new Vector3(0.0f, 50f, 0.0f)) + model_pos, Vector3.Up);
            // Setting BoundingFrustum.Matrix rebuilds its planes. With the hand light on, the
            // frustum comes from its own look-at, from 10 behind the model to 50 ahead, shifted 20
            // along −cameraRight and 40 up, rather than from view. projection_sub replaces
            // projection in the tsukamareta, sub_screen, game-over and bed_ivt cases.
            if (handylight_on)
            {
                if (tsukamareta || sub_screen > 0 || (gameover_time > 0.0 || bed_ivt))
                    cameraFrustum.Matrix = Matrix.CreateLookAt(model_pos + cameraForward * -10f + cameraRight * -20f + new Vector3(0.0f, 40f, 0.0f),
                        model_pos + cameraForward * 50f + cameraRight * -20f + new Vector3(0.0f, 40f, 0.0f), Vector3.Up) * projection_sub;
                else
                    cameraFrustum.Matrix = Matrix.CreateLookAt(model_pos + cameraForward * -10f + cameraRight * -20f + new Vector3(0.0f, 40f, 0.0f),
                        model_pos + cameraForward * 50f + cameraRight * -20f + new Vector3(0.0f, 40f, 0.0f), Vector3.Up) * projection;
            }
            else if (tsukamareta || sub_screen > 0 || (gameover_time > 0.0 || bed_ivt))
                cameraFrustum.Matrix = view * projection_sub;
            else
                cameraFrustum.Matrix = view * projection;
            // 99 means no nearby teki_shitai. The loop overwrites shitai_fg with each matching
            // index, so the highest matching index wins. While highspeed runs, the whole loop is
            // skipped: shitai_fg stays 99 and teki_shitai timers stop.
            shitai_fg = 99;
            if (highspeed == 0.0) {
                // The loop is bounded by teki_show.Length but also indexes teki_shitai_time,
                // teki_pos, teki_no, teki_shitai_item and teki_shitai_gold, so those arrays need
                // at least as many entries.
                for (int index = 0; index < teki_show.Length; ++index)
                {
                    if (teki_shitai_time[index] > 0.0)
                    {
                        float distance = Vector3.Distance(model_pos, teki_pos[index]);
                        // Pickup range is 30 units, or 90 for a teki_no 12 entry on stages 25 to
                        // 27. An entry counts only if it still holds an item (not 99) or gold.
                        if (stage == 25 && distance < 90.0 && teki_no[index] == 12 || stage == 26 && distance < 90.0 && teki_no[index] == 12 ||
                            stage == 27 && distance < 90.0 && teki_no[index] == 12 || distance < 30.0)
                        {
                            if (teki_shitai_item[index] != 99 || teki_shitai_gold[index] > 0)
                                shitai_fg = index;
                        }
                        // Only an entry with nothing left (item 99, gold 0) ages and disappears.
                        // An entry that still holds loot keeps its timer where it is.
                        if (teki_shitai_item[index] == 99 && teki_shitai_gold[index] == 0)
                        {
                            teki_shitai_time[index] += elapsedMilliseconds;
                            // The removal check runs before the jump to 20000 below, so an entry
                            // is hidden at least one frame after its smoke spawns. From 20000 it
                            // takes more than 500 ms: 30 frames of 16.67 ms give 20500.1. Hiding
                            // also clears the timer and puts the position back at the origin.
                            if (teki_shitai_time[index] > 20500.0)
                            {
                                teki_shitai_time[index] = 0.0f;
                                teki_show[index] = false;
                                teki_pos[index] = Vector3.Zero;
                            }
                            // At 10000 ms the timer jumps to 20000, and the range check makes this
                            // happen once. Up to three free smoke slots are filled below the
                            // entry: −20 + smokeCount × −10 gives Y offsets of −30, −40 and −50.
                            if (teki_shitai_time[index] >= 10000.0 && teki_shitai_time[index] < 20000.0)
                            {
                                teki_shitai_time[index] = 20000f;
                                int smokeCount = 0;
                                for (int smokeIndex = 0; smokeIndex < smoke_show.Length; ++smokeIndex)
                                {
                                    if (smokeCount < 3 && !smoke_show[smokeIndex])
                                    {
                                        ++smokeCount;
                                        smoke_show[smokeIndex] = true;
                                        smoke_pos[smokeIndex] = teki_pos[index] + new Vector3(0.0f, -20f + smokeCount * -10f, 0.0f);
                                        smoke_life[smokeIndex] = 0.01f;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
