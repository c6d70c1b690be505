/*
 * Advances every enemy slot by one frame, but only while the main screen is up, the game is not
 * paused and no stop or message timer is running. For each slot it removes enemies that fell out
 * of the world, handles the self-destruct and countershot cases, then picks and runs a movement
 * pattern, starts melee attacks and grabs, applies hits with damage and status effects to the
 * player, and spawns bullets. Enemies live in parallel arrays indexed by slot (teki_pos,
 * teki_show, teki_moveptn and so on). Explosions, storms, rings, smoke, popups and bullets are
 * placed by scanning their own arrays for the first free entry. Timers set to 0.001f or 0.0001f
 * mark a started state, and exact compares such as teki_shoot_start == 0.0002f choose the next
 * step, so later blocks depend on values written earlier in the same frame.
 */
using System;
using System.IO.IsolatedStorage;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;


namespace ShadowMapping
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class ShadowMappingGame : Microsoft.Xna.Framework.Game
    {
        #region UpdateTeki
        /// <summary>
        /// Called once per frame with the frame's GameTime. Movement and every timer advanced here
        /// scale by dt in milliseconds. All random draws use the shared random field, so adding or
        /// removing a Next call changes every later roll.
        /// </summary>
        void UpdateTeki(GameTime gameTime)
        {
            // Milliseconds since the last frame, for example about 16.7 at 60 frames per second;
            // every step and timer below multiplies or adds this value.
            float dt = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            //敵の更新
            if (main_screen == true && paused == false && ALL_STOP == 0.0f && main_msg_time == 0.0f)
            {
                // Slots are visited in index order. A crowd check in one slot therefore sees lower
                // slots after their move this frame and higher slots before theirs.
                for (int i = 0; i < teki_show.Length; i++)
                {
                    // The fall-out test runs before any behaviour, so an enemy below Y = -3000 is
                    // cleared and skips the rest of this frame. Its slot is reset to zero position
                    // and life so it can be reused.
                    if (teki_show[i] == true && teki_pos[i].Y < -3000.0f)
                    {
                        teki_show[i] = false;
                        teki_life[i] = 0;
                        teki_pos[i] = Vector3.Zero;
                        // teki_no 14 is left out of teki_total. The self-destruct path below also
                        // clears those enemies without touching the count, which keeps the two
                        // paths consistent.
                        if (teki_no[i] != 14) teki_total--;

                        // When the last counted enemy is gone, the stage's noencount value is
                        // moved from 1999999 to 999999. 1999999 is below 2^24, so the float
                        // compare is exact.
                        if (teki_total == 0 && noencount[stage] == 1999999f)
                        {
                            noencount[stage] = 999999.0f;
                        }
                    }


                    // Only a shown enemy whose teki_shitai_time and teki_damage are both 0 acts. A
                    // nonzero value in either skips all behaviour for this slot this frame.
                    if (teki_show[i] == true && teki_shitai_time[i] == 0.0f && teki_damage[i] == 0.0f)
                    {
                        // Stays zero unless pattern 1 below computes a chase direction.
                        Vector3 movedir = Vector3.Zero;
                        // Measured once, before this frame's movement, so every range test in this
                        // slot (grab, self-destruct, melee, hit, shooting) uses the distance from
                        // the start of the frame.
                        float len = Vector3.Distance(teki_pos[i], model_pos);

                        //掴み
                        if (teki_no[i] == 5 && tsukamareta == false &&
                            teki_tsukamu_time[i] == 0.0f && len < 100.0f)
                        {
                            // Starting clip6 and making teki_damage nonzero causes the check above
                            // to fail from the next frame on. The grab therefore triggers once per
                            // approach inside 100 units instead of restarting every frame.
                            teki_animationPlayer[i].StartClip(teki_clip6[teki_modelno[i]]);
                            teki_damage[i] = 0.0001f;
                            // Every sound in this method plays at option_vol * 0.1f with zero
                            // pitch and pan, so option_vol 10 gives full volume.
                            se_ivt1.Play(option_vol * 0.1f, 0, 0);
                        }

                        //特攻
                        if (teki_no[i] == 14 && tsukamareta == false &&
                            teki_tsukamu_time[i] == 0.0f && dmgtime == 0.0f &&
                            gameover_time == 0.0f && len < 40.0f)
                        {
                            // The 9999 damage and its popup apply only when highspeed is 0. With
                            // highspeed active the enemy still explodes and vanishes, but hp and
                            // dmgtime are left as they are.
                            if (highspeed == 0.0f)
                            {
                            hp -= 9999;
                            dmgtime = 0.001f;
                            //痛特攻表示
                            bool bl = false;
                            // Claims the first popup entry whose my_dmg_time is 0. The loop does
                            // not break, and bl stops later free entries from being filled too. If
                            // no entry is free, hp still drops but no number appears.
                            for (int j = 0; j < my_dmg.Length; j++)
                            {
                                if (bl == false && my_dmg_time[j] == 0.0f)
                                {
                                    bl = true;
                                    my_dmg[j] = 9999;
                                    my_dmg_time[j] = 0.0001f;
                                }
                            }
                            }

                            //爆発処理
                            bool explosionPlaced = false;
                            // The same first-free-slot scan places one explosion at the enemy. If
                            // every explosion_show entry is true, no explosion is drawn.
                            for (int j = 0; j < explosion_show.Length; j++)
                            {
                                if (explosionPlaced == false && explosion_show[j] == false)
                                {
                                    explosionPlaced = true;
                                    explosion_show[j] = true;
                                    explosion_pos[j] = teki_pos[i];
                                    explosion_life[j] = 0.01f;
                                }
                            }
                            //爆発処理

                            //特攻爆発
                            int placed = 0;
                            // Places up to two storm effects at the enemy. The first free entry
                            // gets size 0; the second sits 2 units lower with size 1. If only one
                            // storm entry is free, only the size-0 storm appears.
                            for (int j = 0; j < storm_show.Length; j++)
                            {
                                if (placed < 2 && storm_show[j] == false)
                                {
                                    placed++;
                                    storm_pos[j] = teki_pos[i];
                                    // placed has already been incremented, so it is 1 for the
                                    // first storm found and 2 for the second.
                                    if (placed == 2) storm_pos[j].Y -= 2.0f;
                                    if (placed == 1) storm_size[j] = 0.0f;
                                    if (placed == 2) storm_size[j] = 1.0f;
                                    storm_life[j] = 0.001f;
                                    storm_show[j] = true;
                                }

                            }
                            //特攻爆発

                            //衝撃
                            placed = 0;
                            // The ring and smoke scans reuse placed as a 0/1 flag, so each adds at
                            // most one effect.
                            for (int j = 0; j < ring_effect_time.Length; j++)
                            {
                                if (placed == 0 && ring_effect_time[j] == 0.0f)
                                {
                                    placed = 1;
                                    ring_effect_time[j] = 0.001f;
                                    // Each ring and smoke effect copies the enemy's position at
                                    // the moment it is placed.
                                    ring_effect_pos[j] = teki_pos[i];
                                }
                            }
                            //衝撃

                            se_teki_taosu2.Play(option_vol * 0.1f, 0, 0);

                            //煙
                            placed = 0;
                            for (int j = 0; j < shootsmokeparticlesconc_time.Length; j++)
                            {
                                if (placed == 0 && shootsmokeparticlesconc_time[j] == 0.0f)
                                {
                                    placed = 1;
                                    shootsmokeparticlesconc_time[j] = 0.001f;
                                    // The smoke timer starts at 0.001f like the other effect
                                    // timers. A 0 value is what the scans treat as free.
                                    shootsmokeparticlesconc_pos[j] = teki_pos[i];
                                }
                            }
                            //煙


                            teki_life[i] = 0;
                            // The slot is cleared only after every effect above has read
                            // teki_pos[i]. Zeroing teki_pos earlier would spawn all of them at the
                            // world origin.
                            teki_show[i] = false;
                            teki_pos[i] = Vector3.Zero;
                        }

                        //カウンターショット
                        if (teki_no[i] == 12 && countershot_count > 0 && countershot_time == 0.001f)
                        {
                            // Runs only for teki_no 12 while countershot_time is exactly 0.001f
                            // and countershot_count is above 0. Selector values 1, 2 and 3 test
                            // boss_life[0], [1] and [2]. A live target spends one
                            // countershot_count, so a count of 3 allows three bursts.
                            bool targetAlive = false;
                            if (countershot_weakness == 1 && boss_life[0] > 0) { targetAlive = true; countershot_count--; }
                            if (countershot_weakness == 2 && boss_life[1] > 0) { targetAlive = true; countershot_count--; }
                            if (countershot_weakness == 3 && boss_life[2] > 0) { targetAlive = true; countershot_count--; }

                            // If the target part has no life left, or the selector is outside 1 to
                            // 3, the whole countershot state returns to zero and nothing fires.
                            if (targetAlive == false)
                            {
                                //もうあそこにはいない
                                countershot_time = 0.0f;
                                countershot_weakness = 0;
                                countershot_count = 0;
                            }

                            if (targetAlive == true)
                            {
                            // Raising countershot_time to 0.002f stops this block from firing
                            // again next frame. Setting teki_shoot_start to 0.0002f puts the
                            // normal shot state straight into its wind-down step, so no ordinary
                            // bullet is added on top of this burst.
                            teki_shoot_waittime[i] = 0.01f;
                            countershot_time = 0.002f;
                            teki_shoot_start[i] = 0.0002f;
                            //弾追加
                            int n_ptn = 0;
                            // Bone world matrices come from the enemy's animation player. The
                            // selector picks bone 9 (left hand), 12 (right hand) or 7 (back), and
                            // the first three free teki_tama slots become a three-shot spread.
                            // n_ptn counts the bullets placed, from 0 to 3.
                            Matrix[] boneTransforms = teki_animationPlayer[i].GetWorldTransforms();
                            for (int n = 0; n < teki_tama_show.Length; n++)
                            {
                                // First bullet. It alone also claims a bossshot_effect entry, and
                                // its teki_tama_show flag and start position are set only inside
                                // that claim.
                                if (teki_tama_show[n] == false && n_ptn == 0)
                                {
                                    n_ptn = 1;
                                    // The shot sound plays once per burst, on the first bullet.
                                    se_teki_shot.Play(option_vol * 0.1f, 0, 0);
                                    bool effectPlaced = false;
                                    for (int j = 0; j < bossshot_effect_time.Length; j++)
                                    {
                                        if (bossshot_effect_time[j] == 0.0f && effectPlaced == false)
                                        {
                                            effectPlaced = true;
                                            bossshot_effect_time[j] = 0.001f;

                                            teki_tama_show[n] = true;

                                            if (countershot_weakness == 1)//左手
                                            {
                                                // Translating by (0,0,0) and then applying the bone
                                                // matrix, then reading M41 to M43, gives the bone's
                                                // world origin. XNA multiplies row vectors, so the
                                                // left translation acts in the bone's own space.
                                                Matrix mat_world = Matrix.CreateTranslation(new Vector3(0, 0, 0)) * boneTransforms[9];
                                                // The muzzle effect and the bullet start at the same
                                                // point.
                                                bossshot_effect_pos[j] = new Vector3(mat_world.M41, mat_world.M42, mat_world.M43);
                                                teki_tama_pos[n] = new Vector3(mat_world.M41, mat_world.M42, mat_world.M43);
                                            }
                                            if (countershot_weakness == 2)//右手
                                            {
                                                Matrix mat_world = Matrix.CreateTranslation(new Vector3(0, 0, 0)) * boneTransforms[12];
                                                bossshot_effect_pos[j] = new Vector3(mat_world.M41, mat_world.M42, mat_world.M43);
                                                teki_tama_pos[n] = new Vector3(mat_world.M41, mat_world.M42, mat_world.M43);
                                            }
                                            if (countershot_weakness == 3)//後ろ
                                            {
                                                // For the back part, the point sits 15 up and 2
                                                // forward in bone 7's local space before it is
                                                // carried into world space.
                                                Matrix mat_world = Matrix.CreateTranslation(new Vector3(0, 15, 2)) * boneTransforms[7];
                                                bossshot_effect_pos[j] = new Vector3(mat_world.M41, mat_world.M42, mat_world.M43);
                                                teki_tama_pos[n] = new Vector3(mat_world.M41, mat_world.M42, mat_world.M43);
                                            }
                                        }
                                    }

                                    // Aims at 40 units above model_pos. Normalize turns the offset
                                    // into a unit direction, so bullet speed is not affected by
                                    // distance.
                                    teki_tama_muki[n] = (model_pos + new Vector3(0, 40, 0)) - teki_tama_pos[n];
                                    teki_tama_muki[n].Normalize();
                                    // Every bullet spawned in this method starts with life 0.001f
                                    // and copies the shooter's attack and both status attack
                                    // codes, so a hit applies the shooter's effects.
                                    teki_tama_life[n] = 0.001f;
                                    teki_tama_atk[n] = teki_atk[i];
                                    teki_tama_ijoatk[n] = teki_ijoatk[i];
                                    teki_tama_ijoatk2[n] = teki_ijoatk2[i];
                                    teki_tama_dis_check[n] = false;
                                    // teki_tama_dis starts at 99999 on each axis and
                                    // teki_tama_dis_check at false for every new bullet; each
                                    // spawn site repeats this reset.
                                    teki_tama_dis[n] = new Vector3(99999.0f, 99999.0f, 99999.0f);
                                }
                                else if (teki_tama_show[n] == false && n_ptn == 1)
                                {
                                    // Second bullet. It starts from the same bone point but gets
                                    // no muzzle effect.
                                    n_ptn = 2;
                                    teki_tama_show[n] = true;

                                    if (countershot_weakness == 1)//左手
                                    {
                                        Matrix mat_world = Matrix.CreateTranslation(new Vector3(0, 0, 0)) * boneTransforms[9];                                        
                                        teki_tama_pos[n] = new Vector3(mat_world.M41, mat_world.M42, mat_world.M43);
                                    }
                                    if (countershot_weakness == 2)//右手
                                    {
                                        Matrix mat_world = Matrix.CreateTranslation(new Vector3(0, 0, 0)) * boneTransforms[12];                                        
                                        teki_tama_pos[n] = new Vector3(mat_world.M41, mat_world.M42, mat_world.M43);
                                    }
                                    if (countershot_weakness == 3)//後ろ
                                    {
                                        Matrix mat_world = Matrix.CreateTranslation(new Vector3(0, 15, 2)) * boneTransforms[7];                                        
                                        teki_tama_pos[n] = new Vector3(mat_world.M41, mat_world.M42, mat_world.M43);
                                    }

                            teki_tama_muki[n] = (model_pos + new Vector3(0, 40, 0)) - teki_tama_pos[n];
                            // Adding 65 units along teki_Right before normalizing bends this
                            // bullet sideways. At 200 units from the target that is about
                            // atan(65/200), roughly 18 degrees, off the direct line. The third
                            // bullet uses -65 for the mirror angle.
                            teki_tama_muki[n] += teki_Right[i] * 65.0f;
                                    teki_tama_muki[n].Normalize();
                                    teki_tama_life[n] = 0.001f;
                                    teki_tama_atk[n] = teki_atk[i];
                                    teki_tama_ijoatk[n] = teki_ijoatk[i];
                                    teki_tama_ijoatk2[n] = teki_ijoatk2[i];
                                    teki_tama_dis_check[n] = false;
                                    teki_tama_dis[n] = new Vector3(99999.0f, 99999.0f, 99999.0f);
                                }
                                else if (teki_tama_show[n] == false && n_ptn == 2)
                                {
                                    // Third bullet. After it, n_ptn is 3 and neither branch
                                    // matches again, so remaining free slots are left alone.
                                    n_ptn = 3;
                                    teki_tama_show[n] = true;

                                    if (countershot_weakness == 1)//左手
                                    {
                                        Matrix mat_world = Matrix.CreateTranslation(new Vector3(0, 0, 0)) * boneTransforms[9];                                        
                                        teki_tama_pos[n] = new Vector3(mat_world.M41, mat_world.M42, mat_world.M43);
                                    }
                                    if (countershot_weakness == 2)//右手
                                    {
                                        Matrix mat_world = Matrix.CreateTranslation(new Vector3(0, 0, 0)) * boneTransforms[12];                                        
                                        teki_tama_pos[n] = new Vector3(mat_world.M41, mat_world.M42, mat_world.M43);
                                    }
                                    if (countershot_weakness == 3)//後ろ
                                    {
                                        Matrix mat_world = Matrix.CreateTranslation(new Vector3(0, 15, 2)) * boneTransforms[7];                                        
                                        teki_tama_pos[n] = new Vector3(mat_world.M41, mat_world.M42, mat_world.M43);
                                    }

                            teki_tama_muki[n] = (model_pos + new Vector3(0, 40, 0)) - teki_tama_pos[n];
                            teki_tama_muki[n] += teki_Right[i] * -65.0f;
                                    teki_tama_muki[n].Normalize();
                                    teki_tama_life[n] = 0.001f;
                                    teki_tama_atk[n] = teki_atk[i];
                                    teki_tama_ijoatk[n] = teki_ijoatk[i];
                                    teki_tama_ijoatk2[n] = teki_ijoatk2[i];
                                    teki_tama_dis_check[n] = false;
                                    teki_tama_dis[n] = new Vector3(99999.0f, 99999.0f, 99999.0f);
                                }
                            }
                            }
                            //弾追加
                        }




                        //行動パターン
                        if (teki_nowmoving[i] == 0.0f &&
                            opening_demo == 0.0f && teki_tsukamu_time[i] == 0)
                        {
                            // A new pattern is drawn only while teki_nowmoving is 0 and no grab is
                            // running. Each outcome below sets teki_nowmoving to 0.001f, so the
                            // choice holds until teki_nowmoving is cleared.
                            int n_ptn = 0;

                            // From pattern 1 (chase), random.Next(6) gives 0 to 5 and highspeed
                            // forces 0. Within 200 units the draw is replaced: 2 or 3 if another
                            // chasing enemy is within 40 units, otherwise 1. Beyond 200 units, 0
                            // to 3 stand, and 4 or 5 become 4 only for teki_no 12 with boss_jump 0
                            // and boss_life[0] and [1] both below 1; otherwise they become 1.
                            if (teki_moveptn[i] == 1)
                            {
                                n_ptn = random.Next(6);
                                if (highspeed > 0.0f) n_ptn = 0;
                                else
                                {
                                    //１０メートル以内に仲間がいたら
                                    if (len < 200.0f)
                                    {
                                        bool tyuui = false;
                                        // Looks for one other shown, living slot in pattern 1
                                        // within 40 units. tyuui stops further distance checks
                                        // once one is found, and i != j keeps an enemy from
                                        // matching itself.
                                        for (int j = 0; j < teki_show.Length; j++)
                                        {
                                            if (i != j)
                                            {
                                                if (teki_show[j] == true && teki_moveptn[j] == 1 && teki_life[j] > 0 && tyuui == false)
                                                {
                                                    float len2 = Vector3.Distance(teki_pos[i], teki_pos[j]);
                                                    if (len2 < 40.0f) { tyuui = true; }
                                                }
                                            }
                                        }
                                        if (tyuui == true)
                                        {
                                            // Crowded chasers split off: Next(2) gives 0 or 1,
                                            // mapped to circling right (2) or left (3) with even
                                            // odds.
                                            n_ptn = random.Next(2);
                                            if (n_ptn == 0) n_ptn = 2;
                                            else if (n_ptn == 1) n_ptn = 3;
                                        }
                                        else n_ptn = 1;
                                    }

                                    if (n_ptn > 3)
                                    {
                                        if (teki_no[i] == 12 && boss_jump == 0.0f && boss_life[0] < 1 && boss_life[1] < 1) n_ptn = 4;
                                        else n_ptn = 1;
                                    }
                                }
                            }
                            else
                            {
                                // From any other pattern, the teki_no 12 gate allows 0 to 4, and
                                // other enemies get 0 to 2. The mapping is: 0 stays 0, 1 becomes
                                // 2, 2 becomes 3, and 3 or 4 become 4 under the same gate, else 0.
                                // Example: a regular enemy drawing 2 starts circling left.
                                // teki_moveptn != 4 keeps pattern 4 from being chosen twice in a
                                // row.
                                if (teki_no[i] == 12 && boss_jump == 0.0f && teki_moveptn[i] != 4 && boss_life[0] < 1 && boss_life[1] < 1) n_ptn = random.Next(5);
                                else n_ptn = random.Next(3);

                                if (n_ptn == 1) n_ptn = 2;
                                else if (n_ptn == 2) n_ptn = 3;
                                else if (n_ptn > 2)
                                {
                                    if (teki_no[i] == 12 && boss_jump == 0.0f && teki_moveptn[i] != 4 && boss_life[0] < 1 && boss_life[1] < 1) n_ptn = 4;
                                    else n_ptn = 0;
                                }
                            }
                            //しゃがんでるのはぼす棒立ち
                            if (teki_no[i] == 5) { n_ptn = 0; teki_nowmoving[i] = 0.001f; }
                            // teki_no 5 has already overridden the draw with 0. Every path above
                            // leaves n_ptn between 0 and 4, so one of these branches assigns the
                            // new pattern.
                            if (n_ptn == 0) {
                                teki_moveptn[i] = 0;
                                teki_nowmoving[i] = 0.001f;
                            }
                            else if (n_ptn == 1)
                            {
                                teki_moveptn[i] = 1;
                                teki_nowmoving[i] = 0.001f;
                            }
                            else if (n_ptn == 2)
                            {
                                teki_moveptn[i] = 2;
                                teki_nowmoving[i] = 0.001f;
                            }
                            else if (n_ptn == 3)
                            {
                                teki_moveptn[i] = 3;
                                teki_nowmoving[i] = 0.001f;
                            }
                            else if (n_ptn == 4)
                            {
                                teki_moveptn[i] = 4;
                                teki_nowmoving[i] = 0.001f;
                            }
                        }



                        //行動
                        //------------------------------

                        //句が０の場合は止まる（奇岩は別）
                        if (opening_demo == 0.0f && teki_moveptn[i] == 0 && teki_tsukamu_time[i] == 0)
                        {
                            // Pattern 0 stands still. The idle clip is restarted only when neither
                            // it nor the attack clip is playing (clip6 for teki_no 5, clip2 for
                            // others), so a running attack or grab animation can finish. teki_no 7
                            // gets no clip change.
                            if (teki_no[i] == 5)
                            {
                                if (teki_animationPlayer[i].CurrentClip != teki_clip7[teki_modelno[i]] &&
                                   teki_animationPlayer[i].CurrentClip != teki_clip6[teki_modelno[i]])
                                {
                                    teki_animationPlayer[i].StartClip(teki_clip7[teki_modelno[i]]);
                                }
                            }
                            else if (teki_no[i] != 7)
                            {
                                if (teki_animationPlayer[i].CurrentClip != teki_clip3[teki_modelno[i]] &&
                                teki_animationPlayer[i].CurrentClip != teki_clip2[teki_modelno[i]])
                                {
                                    teki_animationPlayer[i].StartClip(teki_clip3[teki_modelno[i]]);
                                }
                            }
                        }

                        //句が１の場合は向きを変えて前進
                        else if (opening_demo == 0.0f && teki_moveptn[i] == 1 && teki_tsukamu_time[i] == 0)
                        {

                            // The walk clip starts unless the enemy is already walking or in its
                            // attack clip. teki_no 7 is skipped because it has no clips here.
                            if (teki_no[i] != 7 &&
                                   teki_animationPlayer[i].CurrentClip != teki_clip[teki_modelno[i]] &&
                                   teki_animationPlayer[i].CurrentClip != teki_clip2[teki_modelno[i]])
                            {
                                teki_animationPlayer[i].StartClip(teki_clip[teki_modelno[i]]);
                            }

                            //向きを変える
                            movedir = model_pos - teki_pos[i];
                            //ブロック移動の場合
                            if (teki_movetype[i] == 20 ||
                                teki_movetype[i] == 21)
                            {
                                //スバイアー以外
                                if (teki_no[i] != 7)
                                {
                                    // Block movers (movetype 20 or 21) turn on the flat plane
                                    // only. teki_no 7 instead aims vertically at 40 above the
                                    // player's height.
                                    movedir.Y = 0;
                                }
                                //スバイアー上下のみ
                                if (teki_no[i] == 7)
                                {
                                    movedir.Y = (model_pos.Y - teki_pos[i].Y) + 40.0f;
                                }
                            }
                            movedir.Normalize();
                            // teki_muki keeps this unit heading. Patterns 2 to 4 turn from it on
                            // later frames, and teki_no 7 fires along it.
                            teki_muki[i] = movedir;

                            //奇岩のジャンプ
                            if (teki_no[i] == 12 && boss_jump > 0.0f) teki_pos[i].Y += dt * 0.1f;


                            // teki_Right is Up crossed with the heading. For a heading of (0,0,1)
                            // this gives (1,0,0), the +X axis.
                            teki_Right[i] = Vector3.Cross(Vector3.Up, teki_muki[i]);
                            //奇岩以外
                            if (teki_no[i] != 7)
                            {
                                //射撃モーション中は動かない
                                if (teki_animationPlayer[i].CurrentClip != teki_clip2[teki_modelno[i]])
                                {
                                    //奇岩だけ逆向き
                                    if (teki_no[i] == 13)
                                    {
                                        // Each step is dt times teki_speed, so speed 0.1 at dt 16
                                        // moves 1.6 units a frame. teki_no 13 steps against its
                                        // heading while still facing the player, which makes it
                                        // back away.
                                        teki_pos[i] += -1 * teki_muki[i] * dt * teki_speed[i];
                                    }
                                    else
                                    {
                                        teki_pos[i] += teki_muki[i] * dt * teki_speed[i];
                                    }
                                }
                            }
                            else if (teki_no[i] == 7 && teki_atk_start[i] == 0.0f)
                            {
                                // teki_no 7 has no attack clip to check, so it moves only while
                                // teki_atk_start is 0.
                                teki_pos[i] += teki_muki[i] * dt * teki_speed[i];
                            }

                            // Yaw comes from Atan2(X, Z): a heading of (0,0,1) gives 0, and
                            // (1,0,0) gives π/2.
                            teki_Y_rot[i] = (float)Math.Atan2(teki_muki[i].X, teki_muki[i].Z);
                        }

                        //句が２の場合は向きを変えて前進（右回り）
                        else if (opening_demo == 0.0f && teki_moveptn[i] == 2 && teki_tsukamu_time[i] == 0)
                        {
                            if (teki_no[i] != 7 &&
                                  teki_animationPlayer[i].CurrentClip != teki_clip[teki_modelno[i]] &&
                                  teki_animationPlayer[i].CurrentClip != teki_clip2[teki_modelno[i]])
                            {
                                teki_animationPlayer[i].StartClip(teki_clip[teki_modelno[i]]);
                            }

                            // Pattern 2 bends the heading toward teki_Right by dt * 0.002 each
                            // frame, flattens it and renormalizes. At dt 16 that adds 0.032
                            // sideways, about 1.8 degrees a frame. Only X and Z change, so the
                            // enemy keeps its height.
                            teki_Right[i] = Vector3.Cross(Vector3.Up, teki_muki[i]);
                            teki_muki[i].X = teki_muki[i].X + teki_Right[i].X * dt * 0.002f;
                            teki_muki[i].Y = 0;
                            teki_muki[i].Z = teki_muki[i].Z + teki_Right[i].Z * dt * 0.002f;
                            teki_muki[i].Normalize();
                            teki_pos[i].X += teki_muki[i].X * dt * teki_speed[i];
                            teki_pos[i].Z += teki_muki[i].Z * dt * teki_speed[i];
                            teki_Y_rot[i] = (float)Math.Atan2(teki_muki[i].X, teki_muki[i].Z);

                            // Once teki_nowmoving passes 400, circling ends as soon as the heading
                            // lines up with the player. A dot above 0.95 means within about 18
                            // degrees, and the range limit is 300 units, or 800 for teki_no 12 and
                            // 13. Switching to pattern 1 does not reset teki_nowmoving.
                            if (teki_nowmoving[i] > 400.0f)
                            {
                                Vector3 toPlayer = model_pos - teki_pos[i];
                                toPlayer.Y = 0;
                                toPlayer.Normalize();
                                if (Vector3.Dot(toPlayer, teki_muki[i]) > 0.95 && (len < 300.0f || ((teki_no[i] == 12 || teki_no[i] == 13) && len < 800.0f)))
                                { teki_moveptn[i] = 1; }
                            }
                        }

                        //句が３の場合は向きを変えて前進（左回り）
                        else if (opening_demo == 0.0f && teki_moveptn[i] == 3 && teki_tsukamu_time[i] == 0)
                        {
                            if (teki_no[i] != 7 &&
                                  teki_animationPlayer[i].CurrentClip != teki_clip[teki_modelno[i]] &&
                                  teki_animationPlayer[i].CurrentClip != teki_clip2[teki_modelno[i]])
                            {
                                teki_animationPlayer[i].StartClip(teki_clip[teki_modelno[i]]);
                            }

                            // Mirror of pattern 2: the turn uses -teki_Right, so the enemy circles
                            // the other way at the same rate.
                            teki_Right[i] = Vector3.Cross(Vector3.Up, teki_muki[i]);
                            teki_muki[i].X = teki_muki[i].X + -teki_Right[i].X * dt * 0.002f;
                            teki_muki[i].Y = 0;
                            teki_muki[i].Z = teki_muki[i].Z + -teki_Right[i].Z * dt * 0.002f;
                            teki_muki[i].Normalize();
                            teki_pos[i].X += teki_muki[i].X * dt * teki_speed[i];
                            teki_pos[i].Z += teki_muki[i].Z * dt * teki_speed[i];
                            teki_Y_rot[i] = (float)Math.Atan2(teki_muki[i].X, teki_muki[i].Z);

                            // The same alignment and range test as pattern 2 hands control back to
                            // chasing.
                            if (teki_nowmoving[i] > 400.0f)
                            {
                                Vector3 toPlayer = model_pos - teki_pos[i];
                                toPlayer.Y = 0;
                                toPlayer.Normalize();
                                if (Vector3.Dot(toPlayer, teki_muki[i]) > 0.95 && (len < 300.0f || ((teki_no[i] == 12 || teki_no[i] == 13) && len < 800.0f)))
                                { teki_moveptn[i] = 1; }
                            }
                        }

                        //句が４の場合は向きを変えながらダッシュ（左回り）（しゃがみはダッシュ中）奇岩のみ
                        else if (opening_demo == 0.0f && teki_moveptn[i] == 4 && teki_tsukamu_time[i] == 0)
                        {
                            // Entering pattern 4 sets boss_jump to 0.025f once. While boss_jump is
                            // positive, the selection above cannot choose 4 for teki_no 12.
                            if (boss_jump == 0.0f)
                            {
                                boss_jump = 0.025f;
                            }

                            if (teki_no[i] != 7 &&
                                  teki_animationPlayer[i].CurrentClip != teki_clip3[teki_modelno[i]] &&
                                  teki_animationPlayer[i].CurrentClip != teki_clip2[teki_modelno[i]])
                            {
                                // Pattern 4 plays the idle clip (clip3) unless the attack clip is
                                // running.
                                teki_animationPlayer[i].StartClip(teki_clip3[teki_modelno[i]]);
                            }

                            // Turns at dt * 0.015, which is 7.5 times the rate of patterns 2 and
                            // 3: 0.24 a frame at dt 16, about 13.5 degrees. In this block the
                            // position changes only in Y, by dt * 0.1 while boss_jump is positive.
                            teki_Right[i] = Vector3.Cross(Vector3.Up, teki_muki[i]);
                            teki_muki[i].X = teki_muki[i].X + -teki_Right[i].X * dt * 0.015f;
                            teki_muki[i].Y = 0;
                            teki_muki[i].Z = teki_muki[i].Z + -teki_Right[i].Z * dt * 0.015f;
                            teki_muki[i].Normalize();
                            //前切り調整
                            if (teki_no[i] == 12 && boss_jump > 0.0f) teki_pos[i].Y += dt * 0.1f;
                            
                            // Yaw is updated here because the heading changes every frame even
                            // though X and Z do not.
                            teki_Y_rot[i] = (float)Math.Atan2(teki_muki[i].X, teki_muki[i].Z);

                        }
                        //------------------------------


                        //射撃硬直時間
                        if (teki_shoot_waittime[i] > 0.0f)
                        {
                            // Once started at 0.01f, the recovery time after a shot counts up by
                            // dt. It returns to 0 after 200 ms for teki_no 12 in pattern 4, 800 ms
                            // for teki_no 13, and 1500 ms otherwise; at dt 16 the 1500 ms case
                            // lasts about 94 frames. New shots wait until it is 0.
                            teki_shoot_waittime[i] += dt;
                            if (teki_no[i] == 12 && teki_moveptn[i] == 4 && teki_shoot_waittime[i] > 200.0f) teki_shoot_waittime[i] = 0.0f;
                            else if (teki_no[i] == 13 && teki_shoot_waittime[i] > 800.0f) teki_shoot_waittime[i] = 0.0f;
                            else if (teki_shoot_waittime[i] > 1500.0f) teki_shoot_waittime[i] = 0.0f;
                        }

                        //攻撃開始（対象ダメージ モーション射撃確認）
                        //射撃モーション中は攻撃できない（奇岩の場合は逆になる）

                        //攻撃（戦闘機械のみ）
                        if (opening_demo == 0.0f && teki_shoot_start[i] == 0.0f && hp > 0 &&
                            opening_demo == 0.0f &&
                            teki_tsukamu_time[i] == 0 &&
                            (
                                (teki_no[i] == 1 && len < 25.0f) ||
                                (teki_no[i] == 2 && len < 45.0f) ||
                                (teki_no[i] == 3 && len < 45.0f) ||
                                (teki_no[i] == 4 && len < 100.0f) ||
                                (teki_no[i] == 6 && len < 45.0f) ||
                                (teki_no[i] == 7 && len < 45.0f) ||
                                (teki_no[i] == 8 && len < 45.0f) ||
                                (teki_no[i] == 9 && len < 45.0f) ||
                                (teki_no[i] == 10 && len < 45.0f) ||
                                (teki_no[i] == 11 && len < 45.0f) ||
                                (teki_no[i] == 12 && len < 60.0f) ||
                                (teki_no[i] == 13 && len < 45.0f)))
                        {
                            // Start ranges by teki_no: 25 for type 1, 100 for type 4, 60 for type
                            // 12 and 45 for the others listed; teki_no 5 and 14 never start here.
                            // teki_atk_start stays nonzero until the end-of-attack branch below
                            // clears it, so each swing begins once.
                            if (teki_atk_start[i] == 0.0f)
                            {
                                teki_atk_start[i] = 0.0001f;
                                
                                //掴み１／３
                                if (teki_tsukamu[i] == true && teki_tsukamu_time[i] == 0.0f &&
                                    tsukamareta == false && dmgtime == 0.0f)
                                {
                                    // random.Next(3) == 1 gives a one-in-three grab chance. It
                                    // also needs highspeed off, teki_kabe false, no grab already
                                    // on the player and no damage cooldown.
                                    int grabRoll = random.Next(3);
                                    if (grabRoll == 1 && highspeed == 0.0f && teki_kabe[i] == false)
                                    {
                                        teki_tsukamu_time[i] = 0.001f;
                                    }
                                }
                                //掴みモーション
                                if (teki_tsukamu[i] == true && teki_tsukamu_time[i] > 0.0f)
                                {
                                    // The two clip tests are exclusive: a started grab plays
                                    // clip8, and otherwise clip2 plays, except for teki_no 7.
                                    teki_animationPlayer[i].StartClip(teki_clip8[teki_modelno[i]]);
                                }
                                //攻撃モーション
                                if ((teki_tsukamu[i] == false || (teki_tsukamu[i] == true && teki_tsukamu_time[i] == 0.0f)) && teki_no[i] != 7)
                                {
                                    teki_animationPlayer[i].StartClip(teki_clip2[teki_modelno[i]]);
                                }
                            }
                        }
                        //攻撃モーション終了
                        else if (opening_demo == 0.0f && teki_shoot_start[i] == 0.0f && teki_tsukamu_time[i] == 0)
                        {
                            // Out of reach and not shooting, the attack ends once clip2 passes 700
                            // ms. teki_atk_start clears and the clip returns to idle for pattern 0
                            // or walk for patterns 1 to 3; pattern 4 gets no new clip. teki_no 7
                            // clears its attack flag as soon as it is out of reach.
                            if (teki_no[i] != 7)
                            {
                                if (teki_animationPlayer[i].CurrentClip == teki_clip2[teki_modelno[i]] &&
                                    teki_animationPlayer[i].CurrentTime.Milliseconds > 700.0f)
                                {
                                    teki_atk_start[i] = 0.0f;
                                    if (teki_moveptn[i] == 0) teki_animationPlayer[i].StartClip(teki_clip3[teki_modelno[i]]);
                                    if (teki_moveptn[i] >= 1 && teki_moveptn[i] <= 3) teki_animationPlayer[i].StartClip(teki_clip[teki_modelno[i]]);
                                }
                            }
                            else if (teki_no[i] == 7)
                            {
                                teki_atk_start[i] = 0.0f;
                            }
                        }

                        //攻撃モーション後硬直時間終了
                        //射撃モーション中は攻撃できない（奇岩の場合は逆になる）
                        if (teki_no[i] != 7)
                        {
                            // Damage is checked on every frame that clip2 plays or a grab runs, as
                            // long as the player's damage cooldown is idle and there is no game
                            // over.
                            if (opening_demo == 0.0f && (teki_animationPlayer[i].CurrentClip == teki_clip2[teki_modelno[i]] && dmgtime == 0.0f && gameover_time == 0.0f) ||
                                opening_demo == 0.0f && (teki_tsukamu_time[i] > 0.0f && dmgtime == 0.0f && gameover_time == 0.0f)
                                )
                            {

                                //　攻撃ヒット してダメージ
                                //四方で違う（ものはテスト、確認よし、適切に調教を済ませてある）
                                if (
                                        (teki_no[i] == 1 && teki_animationPlayer[i].CurrentTime.Milliseconds > 250.0f && teki_animationPlayer[i].CurrentTime.Milliseconds < 500.0f && len < 30.0f) ||
                                        (teki_no[i] == 2 && teki_animationPlayer[i].CurrentTime.Milliseconds > 500.0f && teki_animationPlayer[i].CurrentTime.Milliseconds < 700.0f && len < 50.0f) ||
                                        (teki_no[i] == 3 && teki_animationPlayer[i].CurrentTime.Milliseconds > 500.0f && teki_animationPlayer[i].CurrentTime.Milliseconds < 700.0f && len < 60.0f) ||
                                        (teki_no[i] == 4 && teki_animationPlayer[i].CurrentTime.Milliseconds > 300.0f && teki_animationPlayer[i].CurrentTime.Milliseconds < 500.0f && len < 120.0f) ||
                                        (teki_no[i] == 6 && teki_animationPlayer[i].CurrentTime.Milliseconds > 500.0f && teki_animationPlayer[i].CurrentTime.Milliseconds < 700.0f && len < 50.0f) ||
                                        (teki_no[i] == 8 && teki_animationPlayer[i].CurrentTime.Milliseconds > 400.0f && teki_animationPlayer[i].CurrentTime.Milliseconds < 600.0f && len < 50.0f) ||
                                        (teki_no[i] == 9 && teki_animationPlayer[i].CurrentTime.Milliseconds > 400.0f && teki_animationPlayer[i].CurrentTime.Milliseconds < 600.0f && len < 50.0f) ||
                                        (teki_no[i] == 10 && teki_animationPlayer[i].CurrentTime.Milliseconds > 400.0f && teki_animationPlayer[i].CurrentTime.Milliseconds < 600.0f && len < 50.0f) ||
                                        (teki_no[i] == 11 && teki_animationPlayer[i].CurrentTime.Milliseconds > 500.0f && teki_animationPlayer[i].CurrentTime.Milliseconds < 700.0f && len < 50.0f) ||
                                        (teki_no[i] == 12 && teki_animationPlayer[i].CurrentTime.Milliseconds > 50.0f && teki_animationPlayer[i].CurrentTime.Milliseconds < 300.0f && len < 90.0f) ||
                                        (teki_no[i] == 13 && teki_animationPlayer[i].CurrentTime.Milliseconds > 500.0f && teki_animationPlayer[i].CurrentTime.Milliseconds < 700.0f && len < 50.0f))
                                {
                                    // Each teki_no has its own hit window in the clip and a reach
                                    // slightly longer than its start range. For example, teki_no 1
                                    // hits between 250 and 500 ms within 30 units, and teki_no 12
                                    // between 50 and 300 ms within 90. A hit sets dmgtime, so
                                    // later frames of the same window fail the dmgtime test above.
                                    se_dmg.Play(option_vol * 0.1f, 0, 0);
                                    // Taking a hit ends highspeed and plays its end sound.
                                    if (highspeed > 0.0f)
                                    {
                                        se_highspeed_end.Play(option_vol * 0.1f, 0, 0);
                                        highspeed = 0.0f;
                                    }

                                    //爆発処理
                                    bool explosionPlaced = false;
                                    // The damage step runs inside the explosion slot claim, so it
                                    // happens once per hit and only when a free explosion entry
                                    // exists.
                                    for (int j = 0; j < explosion_show.Length; j++)
                                    {
                                        if (explosionPlaced == false && explosion_show[j] == false)
                                        {
                                            explosionPlaced = true;
                                            explosion_show[j] = true;
                                            explosion_pos[j] = model_pos + new Vector3(0, 40, 0);
                                            explosion_life[j] = 0.01f;

                                            //ダメージ計算
                                            int roll;
                                            int damage;
                                            roll = random.Next(4);
                                            roll += 3;
                                            // damage = atk + atk / r1 - def - def / r2, where r1
                                            // and r2 are each 3 to 6 and the divisions are
                                            // integer. Example: atk 30, r1 4, def 10, r2 5 gives
                                            // 30 + 7 - 10 - 2 = 25. Negative results clamp to 0.
                                            damage = (teki_atk[i]) + (teki_atk[i] / roll);
                                            roll = random.Next(4);
                                            roll += 3;
                                            damage -= def;
                                            damage -= def / roll;
                                            if (damage < 0) damage = 0;
                                            //睡眠中なら睡眠時間を進める
                                            if (sleep_time > 0.0f) sleep_time += 4000.0f;
                                            //体力減少
                                            hp -= damage;
                                            // dmgtime starts only when idle and not in game over,
                                            // so a second hit does not restart it.
                                            if (dmgtime == 0.0f && gameover_time == 0.0f) dmgtime = 0.001f;

                                            //痛攻撃表示
                                            bool bl = false;
                                            // The popup shows the clamped damage, including 0.
                                            for (int k = 0; k < my_dmg.Length; k++)
                                            {
                                                if (bl == false && my_dmg_time[k] == 0.0f)
                                                {
                                                    bl = true;
                                                    my_dmg[k] = damage;
                                                    my_dmg_time[k] = 0.0001f;
                                                }
                                            }
                                            //痛攻撃表示

                                            //状態異常チェック
                                            ItemSPAbilities();
                                            //毒
                                            if (teki_ijoatk[i] == 1 || teki_ijoatk[i] == 3)
                                            {
                                                // Poison lands only if hp is still positive, the
                                                // player is not already poisoned (ijo 1 or 3), and
                                                // ijo_start_timer is 0 or 0.0001f. A success sets
                                                // ijo_start_timer to 0.0001f, which still passes
                                                // this test, so later status checks in the same hit
                                                // can also land.
                                                if (hp > 0 && ijo != 1 && ijo != 3)
                                                {
                                                    if (ijo_start_timer == 0.0f || ijo_start_timer == 0.0001f)
                                                    {
                                                        // The chance is one in 4, 6 or 8 for anti_venom 0,
                                                        // 25 or 50, and none at 100. Any other anti_venom
                                                        // value leaves roll at its damage-step value of 3 to
                                                        // 6, so no poison lands.
                                                        if(anti_venom == 0) roll = random.Next(4);
                                                        if (anti_venom == 25) roll = random.Next(6);
                                                        if (anti_venom == 50) roll = random.Next(8);
                                                        if (anti_venom == 100) roll = 0;
                                                    if (roll == 1)
                                                    {
                                                        se_ijo.Play(option_vol * 0.1f, 0, 0);
                                                        // ijo uses 1 for poison, 2 for paralysis and 3 for
                                                        // both. Poison turns 0 into 1 and 2 into 3, and
                                                        // resets doku_time each time.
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
                                                        // ijo_start follows the same 1, 2, 3 scheme. Poison
                                                        // moves it from 0 to 1 or from 2 to 3, and leaves
                                                        // other values unchanged.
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
                                            //麻痺
                                            if (teki_ijoatk[i] == 2 || teki_ijoatk[i] == 3)
                                            {
                                                // Paralysis uses the same gate and chance table with
                                                // anti_paralysis. A success sets ijo to 2 (3 with
                                                // poison), resets mahi_time and may switch the
                                                // player's clip.
                                                if (hp > 0 && ijo != 2 && ijo != 3)
                                                {
                                                    if (ijo_start_timer == 0.0f || ijo_start_timer == 0.0001f)
                                                    {
                                                        if (anti_paralysis == 0) roll = random.Next(4);
                                                        if (anti_paralysis == 25) roll = random.Next(6);
                                                        if (anti_paralysis == 50) roll = random.Next(8);
                                                        if (anti_paralysis == 100) roll = 0;
                                                        roll = 0;//麻痺無効
                                                    if (roll == 1)
                                                    {
                                                        se_ijo.Play(option_vol * 0.1f, 0, 0);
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

                                                        if (AIM_mode == true || AIM_kirikae == true || animationPlayer.CurrentClip == clip16 || animationPlayer.CurrentClip != clip17)
                                                        {
                                                            //追加中だったら（ハンマー１のみ対応　それ以外はノー掴みの前提で対応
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
                                            //沈黙
                                            if (teki_ijoatk2[i] == 1 || teki_ijoatk2[i] == 3)
                                            {
                                                // Silence uses ijo2 with 1 for this state, 2 for
                                                // sleep and 3 for both, and its chance depends on
                                                // anti_curse. On success ki drops to 0 at once and
                                                // the ki_zero sound plays.
                                                if (hp > 0 && ijo2 != 1 && ijo2 != 3)
                                                {
                                                    if (ijo_start_timer == 0.0f || ijo_start_timer == 0.0001f)
                                                    {
                                                        if (anti_curse == 0) roll = random.Next(4);
                                                        if (anti_curse == 25) roll = random.Next(6);
                                                        if (anti_curse == 50) roll = random.Next(8);
                                                        if (anti_curse == 100) roll = 0;
                                                    if (roll == 1)
                                                    {
                                                        se_ki_zero.Play(option_vol * 0.1f, 0, 0);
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
                                                        // ijo2_start mirrors ijo2: silence moves it from 0
                                                        // to 1 or from 2 to 3.
                                                        if (ijo2_start == 0)
                                                        {
                                                            ijo2_start = 1;
                                                        }
                                                        else if (ijo2_start == 2)
                                                        {
                                                            ijo2_start = 3;
                                                        }
                                                    }
                                                }
                                            }
                                            }
                                            //異常睡眠
                                            if (teki_ijoatk2[i] == 2 || teki_ijoatk2[i] == 3)
                                            {
                                                // Sleep sets sleep_time to 0.001f. While sleep_time
                                                // is positive, each later hit from either damage
                                                // branch adds 4000 to it.
                                                if (hp > 0 && ijo2 != 2 && ijo2 != 3)
                                                {
                                                    if (ijo_start_timer == 0.0f || ijo_start_timer == 0.0001f)
                                                    {
                                                        if (anti_sleep == 0) roll = random.Next(4);
                                                        if (anti_sleep == 25) roll = random.Next(6);
                                                        if (anti_sleep == 50) roll = random.Next(8);
                                                        if (anti_sleep == 100) roll = 0;
                                                    if (roll == 1)
                                                    {
                                                        se_ijo.Play(option_vol * 0.1f, 0, 0);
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
                                                        // Sleep moves ijo2_start from 0 to 2 or from 1 to 3,
                                                        // mirroring ijo2.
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
                                    //爆発処理
                                }
                            }

                        }
                        //スパイアー
                        else if (teki_no[i] == 7 && opening_demo == 0.0f && teki_atk_start[i] > 0.0f &&
                              dmgtime == 0.0f && gameover_time == 0.0f && len < 50.0f)
                        {
                            // teki_no 7 has no attack clip, so its hit needs only an active attack
                            // flag, the damage cooldown idle, no game over and 50 units of reach,
                            // with no time window. Damage, popup, sleep extension and status
                            // checks follow the same formulas as the clip-based branch.
                            se_dmg.Play(option_vol * 0.1f, 0, 0);

                            //爆発処理
                            bool explosionPlaced = false;
                            for (int j = 0; j < explosion_show.Length; j++)
                            {
                                if (explosionPlaced == false && explosion_show[j] == false)
                                {
                                    explosionPlaced = true;
                                    explosion_show[j] = true;
                                    explosion_pos[j] = model_pos + new Vector3(0, 40, 0);
                                    explosion_life[j] = 0.01f;

                                    //ダメージ計算
                                    int roll;
                                    int damage;
                                    roll = random.Next(4);
                                    roll += 3;
                                    // Same formula as above: for example atk 20, r1 3, def 5, r2 6
                                    // gives 20 + 6 - 5 - 0 = 21.
                                    damage = (teki_atk[i]) + (teki_atk[i] / roll);
                                    roll = random.Next(4);
                                    roll += 3;
                                    damage -= def;
                                    damage -= def / roll;
                                    if (damage < 0) damage = 0;
                                    //睡眠中なら睡眠時間を進める
                                    if (sleep_time > 0.0f) sleep_time += 4000.0f;
                                    //体力減少
                                    hp -= damage;
                                    if (dmgtime == 0.0f && gameover_time == 0.0f) dmgtime = 0.001f;

                                    //痛攻撃表示
                                    bool bl = false;
                                    for (int k = 0; k < my_dmg.Length; k++)
                                    {
                                        if (bl == false && my_dmg_time[k] == 0.0f)
                                        {
                                            bl = true;
                                            my_dmg[k] = damage;
                                            my_dmg_time[k] = 0.0001f;
                                        }
                                    }
                                    //痛攻撃表示

                                    //状態異常チェック
                                    ItemSPAbilities();

                                    //毒
                                    if (teki_ijoatk[i] == 1 || teki_ijoatk[i] == 3)
                                    {
                                        // Poison here needs ijo free of poison and the shared
                                        // start timer at 0 or 0.0001f.
                                        if (ijo != 1 && ijo != 3)
                                        {
                                            if (ijo_start_timer == 0.0f || ijo_start_timer == 0.0001f)
                                            {
                                                // Same chance table: one in 4, 6 or 8, and none at
                                                // anti_venom 100.
                                                if (anti_venom == 0) roll = random.Next(4);
                                                if (anti_venom == 25) roll = random.Next(6);
                                                if (anti_venom == 50) roll = random.Next(8);
                                                if (anti_venom == 100) roll = 0;
                                            if (roll == 1)
                                            {
                                                se_ijo.Play(option_vol * 0.1f, 0, 0);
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

                                    //麻痺
                                    if (teki_ijoatk[i] == 2 || teki_ijoatk[i] == 3)
                                    {
                                        // Paralysis here sets ijo to 2 (3 with poison) and resets
                                        // mahi_time, but does not change the player's animation.
                                        if (ijo != 2 && ijo != 3)
                                        {
                                            if (ijo_start_timer == 0.0f || ijo_start_timer == 0.0001f)
                                            {
                                                if (anti_paralysis == 0) roll = random.Next(4);
                                                if (anti_paralysis == 25) roll = random.Next(6);
                                                if (anti_paralysis == 50) roll = random.Next(8);
                                                if (anti_paralysis == 100) roll = 0;
                                            if (roll == 1)
                                            {
                                                se_ijo.Play(option_vol * 0.1f, 0, 0);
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

                                    //沈黙
                                    if (teki_ijoatk2[i] == 1 || teki_ijoatk2[i] == 3)
                                    {
                                        // Silence from teki_no 7 zeroes ki and updates ijo2 and
                                        // ijo2_start as above.
                                        if (ijo2 != 1 && ijo2 != 3)
                                        {
                                            if (ijo_start_timer == 0.0f || ijo_start_timer == 0.0001f)
                                            {
                                                if (anti_curse == 0) roll = random.Next(4);
                                                if (anti_curse == 25) roll = random.Next(6);
                                                if (anti_curse == 50) roll = random.Next(8);
                                                if (anti_curse == 100) roll = 0;
                                            if (roll == 1)
                                            {
                                                se_ki_zero.Play(option_vol * 0.1f, 0, 0);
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
                                                if (ijo2_start == 0)
                                                {
                                                    ijo2_start = 1;
                                                }
                                                else if (ijo2_start == 2)
                                                {
                                                    ijo2_start = 3;
                                                }
                                            }
                                        }
                                    }
                                    }

                                    //異常睡眠
                                    if (teki_ijoatk2[i] == 2 || teki_ijoatk2[i] == 3)
                                    {
                                        // Sleep from teki_no 7 starts sleep_time and updates ijo2
                                        // and ijo2_start as above.
                                        if (ijo2 != 2 && ijo2 != 3)
                                        {
                                            if (ijo_start_timer == 0.0f || ijo_start_timer == 0.0001f)
                                            {
                                                if (anti_sleep == 0) roll = random.Next(4);
                                                if (anti_sleep == 25) roll = random.Next(6);
                                                if (anti_sleep == 50) roll = random.Next(8);
                                                if (anti_sleep == 100) roll = 0;
                                            if (roll == 1)
                                            {
                                                se_ijo.Play(option_vol * 0.1f, 0, 0);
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
                            //爆発処理
                        }
                        //スパイアー

                        //四方は遠距離でも射撃範囲内扱い
                        if (teki_no[i] == 4 && len >= 300.0f && len < 1000.0f) len = 299.0f;

                        //射撃
                        if (teki_no[i] != 7)
                        {
                            //射撃硬直時間（すでに検出済）
                            if (opening_demo == 0.0f && len < 300.0f && teki_shoot[i] == true && teki_shoot_waittime[i] == 0.0f &&
                                teki_tamastock[i] > 0 && teki_atk_start[i] == 0.0f &&
                                teki_animationPlayer[i].CurrentClip != teki_clip2[teki_modelno[i]] && teki_moveptn[i] == 1
                                && teki_tsukamu_time[i] == 0
                                )
                            {
                                //炸薬搭載数
                                teki_shoot_waittime[i] = 0.01f;

                                // A shot needs pattern 1, range under 300, teki_shoot true,
                                // recovery at 0, ammo left, no melee attack, no attack clip and no
                                // grab. len was lowered to 299 just above for teki_no 4 between
                                // 300 and 1000 units, after the melee tests, so only shooting sees
                                // the change. One round of teki_tamastock is spent per shot.
                                teki_tamastock[i]--;
                                // teki_shoot_start steps through 0 (idle), 0.0001f (armed, waiting
                                // to release) and 0.0002f (released, winding down). The exact
                                // float compares below depend on these literal values.
                                if (teki_shoot_start[i] == 0.0f)
                                {
                                    teki_shoot_start[i] = 0.0001f;
                                }
                                // Restarting clip2 makes the release window below count from 0 ms
                                // for this shot.
                                teki_animationPlayer[i].StartClip(teki_clip2[teki_modelno[i]]);
                            }

                            //射撃硬直時間（奇岩すでに検出済）
                            if (teki_no[i] == 12 && teki_moveptn[i] == 4 && opening_demo == 0.0f &&
                                teki_shoot_waittime[i] == 0.0f && teki_atk_start[i] == 0.0f)
                            {
                                // teki_no 12 in pattern 4 arms a shot whenever recovery is 0 and
                                // no melee attack runs, with no ammo, range or clip needed. With
                                // the 200 ms recovery above, it fires about every 200 ms while
                                // dashing.
                                teki_shoot_waittime[i] = 0.01f;
                                if (teki_shoot_start[i] == 0.0f)
                                {
                                    teki_shoot_start[i] = 0.0001f;
                                }
                            }
                        }
                        //攻撃（射撃だけ　スパイアー）スバイアーの場合射撃フラグが無いこと
                        else if (teki_no[i] == 7 && opening_demo == 0.0f &&
                            len < 300.0f && teki_shoot[i] == true && teki_shoot_waittime[i] == 0.0f &&
                            teki_tamastock[i] > 0 && teki_atk_start[i] == 0.0f && teki_moveptn[i] == 1)
                        {
                            //炸薬搭載数
                            teki_shoot_waittime[i] = 0.01f;
                            // teki_no 7 fires without a clip, but it still needs pattern 1, range,
                            // teki_shoot and ammo.
                            teki_tamastock[i]--;
                            if (teki_shoot_start[i] == 0.0f)
                            {
                                teki_shoot_start[i] = 0.0001f;
                            }
                        }

                        //射撃モーション終了
                        if (teki_no[i] != 7)
                        {
                            if (opening_demo == 0.0f && teki_shoot_start[i] > 0.0f)
                            {
                                // Wind-down: teki_no 4 and 12 return to idle at once. Others wait
                                // until clip2 passes 900 ms and then go back to the walk clip.
                                if (teki_shoot_start[i] == 0.0002f)
                                {
                                    //四方はテスト済
                                    if (teki_no[i] == 4)
                                    {
                                        teki_shoot_start[i] = 0.0f;
                                    }
                                    //奇岩は即射撃終了
                                    if (teki_no[i] == 12)
                                    {
                                        teki_shoot_start[i] = 0.0f;
                                    }
                                    //モーション終了で射撃終了
                                    if (teki_animationPlayer[i].CurrentClip == teki_clip2[teki_modelno[i]])
                                    {
                                        if (teki_animationPlayer[i].CurrentTime.Milliseconds > 900.0f)
                                        {
                                            teki_shoot_start[i] = 0.0f;
                                            teki_animationPlayer[i].StartClip(teki_clip[teki_modelno[i]]);
                                        }
                                    }
                                }
                                //射撃モーション攻撃
                                else
                                {
                                    //奇岩弾速い
                                    if ((teki_no[i] == 12 && teki_moveptn[i] == 4) ||
                                    //四方はテスト済（残り全部同じ　射撃・攻撃２、硬直０、補充１０００、炸薬搭載数１以上
                                    (teki_animationPlayer[i].CurrentClip == teki_clip2[teki_modelno[i]] && teki_animationPlayer[i].CurrentTime.Milliseconds > 500.0f && teki_animationPlayer[i].CurrentTime.Milliseconds < 700.0f))
                                    {
                                        // Release: the dashing teki_no 12 fires on its first armed
                                        // frame, and others release when clip2 is between 500 and
                                        // 700 ms. Moving to 0.0002f means only one bullet per
                                        // shot.
                                        teki_shoot_start[i] = 0.0002f;

                                        //弾追加
                                        int n_ptn = 0;
                                        // Fills the first free teki_tama slot only; if none is
                                        // free, the shot is lost but the state still moves on.
                                        for (int j = 0; j < teki_tama_show.Length; j++)
                                        {
                                            if (teki_tama_show[j] == false && n_ptn == 0)
                                            {
                                                n_ptn = 1;
                                                se_teki_shot.Play(option_vol * 0.1f, 0, 0);
                                                teki_tama_show[j] = true;
                                                // The dashing teki_no 12 spawns 70 units above the
                                                // enemy, and the rest 30 above.
                                                if (teki_no[i] == 12 && teki_moveptn[i] == 4)
                                                    teki_tama_pos[j] = teki_pos[i] + new Vector3(0, 70, 0);
                                                else
                                                    teki_tama_pos[j] = teki_pos[i] + new Vector3(0, 30, 0);

                                                if (teki_movetype[i] == 20 || teki_movetype[i] == 21 || teki_no[i] == 4)
                                                {
                                                    // Both points are raised by 30, so the direction
                                                    // equals model_pos minus teki_pos.
                                                    teki_tama_muki[j] = (model_pos + new Vector3(0, 30, 0)) - (teki_pos[i] + new Vector3(0, 30, 0));
                                                    teki_tama_muki[j].Normalize();
                                                }
                                                else
                                                {
                                                    if (teki_no[i] == 12 && teki_moveptn[i] == 4)
                                                    {
                                                        // blx and bly are 0 to 99, so the target scatters
                                                        // from -50 to +49 on X and Z around the player, 40
                                                        // units up, aimed from the 70-unit spawn point.
                                                        int blx = random.Next(100);
                                                        int bly = random.Next(100);
                                                        teki_tama_muki[j] = (model_pos + new Vector3(-50 + blx, 40, -50 + bly)) - (teki_pos[i] + new Vector3(0, 70, 0));
                                                    }
                                                    else
                                                    {
                                                        teki_tama_muki[j] = (model_pos + new Vector3(0, 30, 0)) - (teki_pos[i] + new Vector3(0, 30, 0));
                                                    }
                                                    teki_tama_muki[j].Normalize();
                                                }
                                                // Same bullet reset as every other spawn site.
                                                teki_tama_life[j] = 0.001f;
                                                teki_tama_atk[j] = teki_atk[i];
                                                teki_tama_ijoatk[j] = teki_ijoatk[i];
                                                teki_tama_ijoatk2[j] = teki_ijoatk2[i];
                                                teki_tama_dis_check[j] = false;
                                                teki_tama_dis[j] = new Vector3(99999.0f, 99999.0f, 99999.0f);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        //スパイアー
                        else if (teki_no[i] == 7 && opening_demo == 0.0f && teki_shoot_start[i] > 0.0f)
                        {
                            //射撃
                            //射撃モーション終了
                            if (teki_shoot_start[i] == 0.0002f)
                            {
                                // teki_no 7 takes two frames per shot: the armed frame spawns a
                                // bullet and sets 0.0002f, and the next frame clears the state to
                                // 0.
                                teki_shoot_start[i] = 0.0f;
                            }
                            //射撃モーション攻撃
                            else
                            {
                                teki_shoot_start[i] = 0.0002f;

                                //弾追加
                                int n_ptn = 0;
                                for (int j = 0; j < teki_tama_show.Length; j++)
                                {
                                    if (teki_tama_show[j] == false && n_ptn == 0)
                                    {
                                        n_ptn = 1;
                                        se_teki_shot.Play(option_vol * 0.1f, 0, 0);
                                        teki_tama_show[j] = true;
                                        // These bullets start at the enemy's own position, without
                                        // the 30-unit lift the others use.
                                        teki_tama_pos[j] = teki_pos[i];
                                        //計算済みの向き
                                        if (teki_movetype[i] == 20 || teki_movetype[i] == 21)
                                        {
                                            // Block movers aim at 30 above the player from the
                                            // enemy's own point.
                                            teki_tama_muki[j] = (model_pos + new Vector3(0, 30, 0)) - teki_pos[i];
                                            teki_tama_muki[j].Normalize();
                                        }
                                        //普通
                                        else
                                        {
                                            // Shooting requires pattern 1, which aimed teki_muki
                                            // at the player earlier this frame, so the bullet
                                            // flies along that heading.
                                            teki_tama_muki[j] = teki_muki[i];
                                        }
                                        teki_tama_life[j] = 0.001f;
                                        teki_tama_atk[j] = teki_atk[i];
                                        teki_tama_ijoatk[j] = teki_ijoatk[i];
                                        teki_tama_ijoatk2[j] = teki_ijoatk2[i];
                                        teki_tama_dis_check[j] = false;
                                        teki_tama_dis[j] = new Vector3(99999.0f, 99999.0f, 99999.0f);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
