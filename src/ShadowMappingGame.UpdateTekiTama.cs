/*
 * Advances the enemy projectiles each frame, resolves their hits on the player, and retires them
 * once their lifetime runs out. UpdateTekiTama walks the parallel teki_tama_* arrays by slot and
 * moves each shown projectile. When one comes within 40 units of model_pos, it claims a free
 * explosion slot, computes randomized damage, lowers hp, records the damage in a my_dmg slot, and
 * rolls the ijo and ijo2 effects the projectile carries. A hit pushes the projectile's life past
 * the expiry limit, so the same pass removes it.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SkinnedModel;
#endregion

namespace ShadowMapping
{
    /// <summary>
    /// This is the main type for your game.
    /// </summary>
    public partial class ShadowMappingGame : Microsoft.Xna.Framework.Game
    {
        #region update():

        #region teki_tama
        private void UpdateTekiTama(GameTime gameTime)
        {
            // Elapsed time is in milliseconds, so every speed and lifetime in this method is per
            // millisecond, and the 3000 expiry limit is three seconds.
            float elapsed = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            // Projectiles freeze completely unless the main screen is active, the game is not
            // paused, no main message is timing, and ALL_STOP is zero; neither movement nor
            // lifetime advances while any of these blocks it.
            if (main_screen == true && paused == false && main_msg_time == 0.0f && ALL_STOP == 0.0f)
            {

            // Every teki_tama_* array is indexed by the same slot i, so they are assumed to be at
            // least as long as teki_tama_show.
            for (int i = 0; i < teki_tama_show.Length; i++)
            {
                if (teki_tama_show[i] == true)
                {
                    // Movement scales with frame time. For example, a 16.67 ms frame moves the
                    // projectile 0.3 × 16.67 ≈ 5 times teki_tama_muki.
                    teki_tama_pos[i] += teki_tama_muki[i] * elapsed * 0.3f;
                    teki_tama_life[i] += elapsed;

                    float dis = Vector3.Distance(teki_tama_pos[i], model_pos);

                    // A hit is a plain sphere test of radius 40 around model_pos. It is checked
                    // after the move, so a fast projectile is tested only at its new position.
                    if (dis < 40.0f)
                    {
                        // Any hit, even one that finds no free explosion slot, ends highspeed at
                        // once and plays its end sound.
                        if (highspeed > 0.0f)
                        {
                            se_highspeed_end.Play(option_vol * 0.1f, 0.0f, 0.0f);
                            highspeed = 0.0f;
                        }

                        bool check = false;

                        // Only the first free explosion slot is taken; check stops any later free
                        // slot from being claimed. If every slot is busy, none of the damage below
                        // happens this frame and the projectile keeps flying, so it can still hit
                        // on a later frame while in range.
                        for (int j = 0; j < explosion_show.Length; j++)
                        {
                            if (check == false && explosion_show[j] == false)
                            {
                                check = true;
                                explosion_show[j] = true;
                                // The explosion is placed 40 units further along the projectile's
                                // direction from its current position.
                                explosion_pos[j] = teki_tama_pos[i] + teki_tama_muki[i] * 40.0f;
                                // A small nonzero life marks the explosion as just started, as
                                // opposed to a zero value.
                                explosion_life[j] = 0.01f;

                                // Forcing life past the 3000 limit makes the expiry check at the
                                // end of this iteration remove the projectile in the same frame,
                                // so one projectile cannot hit twice.
                                teki_tama_life[i] = 9999.0f;

                                int dmg = 0;

                                int rng = random.Next(4);
                                rng = rng + 3;
                                // The attack bonus is teki_tama_atk divided by a random integer
                                // from 3 to 6, using integer division. For example, atk 30 with
                                // rng 3 gives 30 + 10 = 40, and with rng 6 gives 35.
                                dmg = teki_tama_atk[i] + teki_tama_atk[i] / rng;

                                rng = random.Next(4);
                                rng = rng + 3;
                                // Defense is subtracted in full plus a further def / rng with a
                                // fresh 3 to 6 roll. Continuing the example, 40 - 12 - 12/4 = 25
                                // for def 12 and rng 4. Anything below zero is clamped to zero.
                                dmg = dmg - def;
                                dmg = dmg - def / rng;
                                if (dmg < 0)
                                {
                                    dmg = 0;
                                }
                              

                                // A hit while sleep_time is already running extends it by 4000 ms;
                                // a zero sleep_time is left alone.
                                if (sleep_time > 0.0f)
                                {
                                    sleep_time = sleep_time + 4000.0f;
                                }

                                se_shot_dmg.Play(option_vol * 0.1f, 0.0f, 0.0f);
                                hp = hp - dmg;

                                // Starts the damage timer only if it is idle and no game-over
                                // timer is running, so repeated hits do not restart it.
                                if (dmgtime == 0.0f && gameover_time == 0.0f)
                                {
                                    dmgtime = 0.001f;
                                }


                                // Stores the damage in the first my_dmg slot whose timer is zero
                                // and starts that timer. If all slots are busy, the value is not
                                // recorded. The loop bounds use my_dmg but index my_dmg_time too,
                                // so both arrays need matching lengths.
                                bool A = false;
                                for (int k = 0; k < my_dmg.Length; k++)
                                {

                                    if (A == false && my_dmg_time[k] == 0.0f)
                                    {
                                        A = true;
                                        my_dmg_time[k] = 0.0001f;
                                        my_dmg[k] = dmg;
                                    }
                                }
                                // Called once for every hit that claimed an explosion slot, after
                                // hp and the damage record have been updated.
                                ItemSPAbilities();
                            //毒ダメージ
                                if (teki_tama_ijoatk[i] == 1 || teki_tama_ijoatk[i] == 3)
                                {
                                    // Only rolls while the player is alive and ijo does not
                                    // already hold this effect; ijo 3 holds both effects.
                                    if (hp > 0 && ijo != 1 && ijo != 3)
                                    {
                                        // The gate passes when no effect has started, or when one
                                        // was started earlier in this same hit (timer exactly
                                        // 0.0001). This lets a single projectile apply several
                                        // effects together.
                                        if (ijo_start_timer == 0.0f || ijo_start_timer == 0.0001f)
                                        {
                                            // The resistance value sets the odds, since only rng
                                            // == 1 applies the effect: 1 in 4 at 0, 1 in 6 at 25,
                                            // 1 in 8 at 50, and never at 100.
                                            if (anti_venom == 0)
                                            {
                                                rng = random.Next(4);
                                            }

                                            if (anti_venom == 25)
                                            {
                                                rng = random.Next(6);
                                            }

                                            if (anti_venom == 50)
                                            {
                                                rng = random.Next(8);
                                            }

                                            if (anti_venom == 100)
                                            {
                                                rng = 0;
                                            }

                                            if (rng == 1)
                                            {
                                                se_ijo.Play(option_vol * 0.1f, 0.0f, 0.0f);
                                                // ijo combines the two effects: 0 becomes 1, and 2
                                                // (the other effect already active) becomes 3.
                                                // doku_time restarts from zero either way.
                                                if (ijo == 0)
                                                {
                                                    doku_time = 0.0f;
                                                    ijo = 1;
                                                }
                                                if (ijo == 2)
                                                {
                                                    doku_time = 0.0f;
                                                    ijo = 3;
                                                }

                                                ijo_start_timer = 0.0001f;

                                                // ijo_start is combined the same way as ijo, 0 to 1
                                                // or 2 to 3. It is left unchanged if it already
                                                // includes this effect.
                                                if (ijo_start == 0)
                                                {
                                                    ijo_start = 1;
                                                }
                                                else if (ijo_start == 2)
                                                {
                                                    ijo_start = 3;
                                                }
                                        }
                                    }
                                    }
                                }
                            //麻痺ダメージ
                                if (teki_tama_ijoatk[i] == 2 || teki_tama_ijoatk[i] == 3)
                                {
                                    // Mirrors the previous block for the ijo value 2. Here 0
                                    // becomes 2 and 1 becomes 3, with mahi_time reset, and the
                                    // odds come from anti_paralysis.
                                    if (hp > 0 && ijo != 2 && ijo != 3)
                                    {
                                        if (ijo_start_timer == 0.0f || ijo_start_timer == 0.0001f)
                                        {
                                            if (anti_paralysis == 0)
                                            {
                                                rng = random.Next(4);
                                            }

                                            if (anti_paralysis == 25)
                                            {
                                                rng = random.Next(6);
                                            }

                                            if (anti_paralysis == 50)
                                            {
                                                rng = random.Next(8);
                                            }

                                            if (anti_paralysis == 100)
                                            {
                                                rng = 0;
                                            }

                                            if (rng == 1)
                                            {
                                                se_ijo.Play(option_vol * 0.1f, 0.0f, 0.0f);
                                                if (ijo == 0)
                                                {
                                                    mahi_time = 0.0f;
                                                    ijo = 2;
                                                }
                                                if (ijo == 1)
                                                {
                                                    mahi_time = 0.0f;
                                                    ijo = 3;
                                                }

                                                // This is false only when the current clip is clip17
                                                // and both AIM flags are off. In every other case
                                                // the player animation is restarted.
                                                if (AIM_mode == true || AIM_kirikae == true || animationPlayer.CurrentClip == clip16 || animationPlayer.CurrentClip != clip17)
                                                {
                                                    // While tsukamareta is set, clip22 is started
                                                    // through StartClip2 instead of the usual clip4.
                                                    // anim_ptn records which one was chosen.
                                                    if (tsukamareta == true)
                                                    {
                                                        animationPlayer.StartClip2(clip22);
                                                        anim_ptn = 22;
                                                    }
                                                    else
                                                    {
                                                        animationPlayer.StartClip(clip4);
                                                        anim_ptn = 4;
                                                    }
                                                }

                                                // Marks that an effect started during this hit,
                                                // which keeps the gate open for the remaining rolls
                                                // of this hit and closed for later hits until the
                                                // timer is reset elsewhere.
                                                ijo_start_timer = 0.0001f;

                                                if (ijo_start == 0)
                                                {
                                                    ijo_start = 2;
                                                }
                                                else if (ijo_start == 1)
                                                {
                                                    ijo_start = 3;
                                                }
                                        }
                                    }
                                    }
                                }
                                //ISHOT呪いダメージ
                                if (teki_tama_ijoatk2[i] == 1 || teki_tama_ijoatk2[i] == 3)
                                {
                                    // The second pair of effects is tracked in ijo2 and
                                    // ijo2_start, combined 0/1/2/3 in the same way as ijo. It
                                    // still shares ijo_start_timer with the first pair.
                                    if (hp > 0 && ijo2 != 1 && ijo2 != 3)
                                    {
                                        if (ijo_start_timer == 0.0f || ijo_start_timer == 0.0001f)
                                        {
                                            if (anti_curse == 0)
                                            {
                                                rng = random.Next(4);
                                            }

                                            if (anti_curse == 25)
                                            {
                                                rng = random.Next(6);
                                            }

                                            if (anti_curse == 50)
                                            {
                                                rng = random.Next(8);
                                            }

                                            if (anti_curse == 100)
                                            {
                                                rng = 0;
                                            }

                                            if (rng == 1)
                                            {
                                                se_ki_zero.Play(option_vol * 0.1f, 0.0f, 0.0f);
                                                // When this effect lands, ki drops to zero at once,
                                                // whatever its previous value.
                                                ki = 0;
                                                if (ijo2 == 0)
                                                {
                                                    ijo2 = 1;
                                                }
                                                if (ijo2 == 2)
                                                {
                                                    ijo2 = 3;
                                                }
                                                ijo_start_timer = 0.0001f;

                                                if(ijo2_start == 0)
                                                {
                                                    ijo2_start = 1;
                                                }
                                                else if(ijo2_start == 2)
                                                {
                                                    ijo2_start = 3;
                                                }
                                        }
                                    }
                                }
                                }
                                //ISHOT眠りダメージ
                                if (teki_tama_ijoatk2[i] == 2 || teki_tama_ijoatk2[i] == 3)
                                {
                                    // Mirrors the block above for the ijo2 value 2, with odds
                                    // taken from anti_sleep.
                                    if (hp > 0 && ijo2 != 2 && ijo2 != 3)
                                    {
                                        if (ijo_start_timer == 0.0f || ijo_start_timer == 0.0001f)
                                        {
                                            if (anti_sleep == 0)
                                            {
                                                rng = random.Next(4);
                                            }

                                            if (anti_sleep == 25)
                                            {
                                                rng = random.Next(6);
                                            }

                                            if (anti_sleep == 50)
                                            {
                                                rng = random.Next(8);
                                            }

                                            if (anti_sleep == 100)
                                            {
                                                rng = 0;
                                            }

                                            if (rng == 1)
                                            {

                                                se_ijo.Play(option_vol * 0.1f, 0.0f, 0.0f);
                                                // Starts sleep_time from a small nonzero value. A
                                                // later hit while it runs then extends it by 4000 ms
                                                // through the check near the damage step.
                                                sleep_time = 0.001f;
                                                if (ijo2 == 0)
                                                {
                                                    ijo2 = 2;
                                                }
                                                if (ijo2 == 1)
                                                {
                                                    ijo2 = 3;
                                                }
                                                ijo_start_timer = 0.0001f;

                                                if (ijo2_start == 0)
                                                {
                                                    ijo2_start = 2;
                                                }
                                                else if (ijo2_start == 1)
                                                {
                                                    ijo2_start = 3;
                                                }
                                        }
                                    }
                                }
                                }
                            }
                        }
                    }
                    // Expires projectiles that outlived 3000 ms, as well as any that just hit,
                    // since a hit sets their life to 9999.
                    if (teki_tama_life[i] > 3000.0f)
                    {
                        teki_tama_life[i] = 0.0f;
                        teki_tama_show[i] = false;
                        teki_tama_pos[i] = Vector3.Zero;
                        teki_tama_dis_check[i] = false;
                        // Returns the slot to its inactive state. Position goes back to zero, the
                        // distance check is cleared, and the stored distance is set to a large
                        // value in every axis.
                        teki_tama_dis[i] = new Vector3(99999.0f, 99999.0f, 99999.0f);
                    }

                }
            }
            }
        }
        #endregion
        #endregion
    }
}
