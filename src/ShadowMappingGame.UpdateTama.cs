/*
 * Runs the per-frame simulation for tama shots, enemy HP bars and storm areas, all held in
 * parallel fixed-size arrays on the shared game class, where a *_show flag marks a live slot and
 * each float timer counts elapsed milliseconds. UpdateTama moves each shot and tests it against
 * the stage 13 and 20 obstacles. It then tests each teki with a horizontal radius, a vertical band
 * and optional bone-based points, and on a hit it claims an explosion slot, deals damage and may
 * add a storm, a damage number, an HP bar or, for teki_no 4, a volley of teki_tama. UpdateStorm
 * grows each storm's hit radius with its age and applies one-point hits to hp and to nearby teki,
 * using the same defeat and HP-bar bookkeeping. UpdateHp keeps each bar projected above its teki
 * and hides it once the teki is gone or three seconds pass without a refresh. Every pool here is
 * claimed by a first-free linear scan, so a full pool means the new entry is not created.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Particles3DSample;
using SkinnedModel;
using System;

namespace ShadowMapping
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class ShadowMappingGame : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Called once per frame. All movement and ageing below uses elapsed milliseconds, so at 60
        /// frames per second each step covers about 16.7 ms.
        /// </summary>
        private void UpdateTama(GameTime gameTime)
        {
            // Milliseconds, not seconds: the speed of 2 units per ms and the 800 ms lifetime below
            // are both scaled to this unit.
            float ElapsedGameTimeAsFloat = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            // Shots are frozen entirely, timers included, while paused, while a main message is
            // showing or while ALL_STOP is set, so a frozen shot later resumes with the same
            // remaining lifetime.
            if (main_screen == true && paused == false && main_msg_time == 0f && ALL_STOP == 0f)
            {
                //탄
                for (int b = 0; b < tama_show.Length; b++)
                {
                    // Every tama_* array is indexed by the same b and bounded by tama_show.Length,
                    // so all of them must be at least that long.
                    if (tama_show[b] == true)
                    {
                        // Moves 2 units per millisecond times the length of tama_muki; a unit
                        // direction covers about 33 units in a 16.7 ms frame. Collisions below are
                        // tested only at this new position.
                        tama_pos[b] += tama_muki[b] * ElapsedGameTimeAsFloat * 2f;

                        // Age in milliseconds; once it passes 800 the slot is cleared at the end
                        // of this same iteration.
                        tama_life[b] += ElapsedGameTimeAsFloat;

                        // On stage 13 each of the three pzl_A objects absorbs the shot while it
                        // stands above height 10, and its target height drops by 40, never below
                        // 10. Example: Y 75 targets 35; the next hit targets 10 (−5 clamped), and
                        // after that the Y > 10 test no longer lets it absorb shots.
                        if (stage == 13)
                        {
                            //황와문 지형물 배리어
                            for (int c = 0; c < 3; c++)
                            {
                                // Full 3D distance here, unlike the teki test further down, which
                                // checks the ground plane and height separately.
                                float ka = Vector3.Distance(tama_pos[b], pzl_A_pos[c]);
                                if (ka < 23f && pzl_A_pos[c].Y > 10f)
                                {
                                    se_teki_dmg.Play(option_vol * 0.1f, 0f, 0f);
                                    // Only pzl_A_nextY, the target height, is written; pzl_A_pos
                                    // itself is not moved in this method.
                                    pzl_A_nextY[c] = pzl_A_pos[c].Y - 40f;

                                    if (pzl_A_nextY[c] < 10f)
                                    {
                                        pzl_A_nextY[c] = 10f;
                                    }

                                    // A life of 9999 is past the 800 ms limit, so the slot is
                                    // reset at the end of this iteration.
                                    tama_life[b] = 9999f;
                                    tama_show[b] = false;
                                }
                            }
                        }

                        // On stage 20 each of the three pzl_D objects absorbs a shot only while
                        // its pzl_D_time is 0; the hit starts that timer at 0.001, so later shots
                        // pass it while the timer is nonzero.
                        if (stage == 20)
                        {
                            //히든 지형물 배리어
                            for (int c = 0; c < 3; c++)
                            {
                                float ka = Vector3.Distance(tama_pos[b], pzl_D_pos[c]);
                                if (ka < 21f && pzl_D_time[c] == 0f)
                                {
                                    se_teki_dmg.Play(option_vol * 0.1f, 0f, 0f);
                                    // Starting the timer at a small nonzero value rather than 0 is
                                    // what takes the object out of the == 0 test above.
                                    pzl_D_time[c] = 0.001f;

                                    tama_life[b] = 9999f;
                                    tama_show[b] = false;
                                }
                            }
                        }

                        // tama_show is checked again for every teki, so once a shot is consumed by
                        // one teki it cannot hit a second one in the same frame.
                        for (int c = 0; c < teki_show.Length; c++)
                        {
                            if (tama_show[b] == true && teki_show[c] == true && teki_life[c] > 0)
                            {
                                float ka = 99f;
                                // Distance is measured in the XZ ground plane only; height is
                                // handled separately through ka2.
                                if (teki_no[c] != 4)
                                {
                                    ka = Vector2.Distance(new Vector2(tama_pos[b].X, tama_pos[b].Z), new Vector2(teki_pos[c].X, teki_pos[c].Z));
                                }
                                if (teki_no[c] == 4)
                                {
                                    // For teki_no 4 the centre is moved 10 units along teki_muki:
                                    // a teki at (0, 0, 0) facing (1, 0, 0) is tested around (10,
                                    // 0) in XZ.
                                    ka = Vector2.Distance(new Vector2(tama_pos[b].X, tama_pos[b].Z), new Vector2(teki_pos[c].X + (teki_muki[c].X * 10f), teki_pos[c].Z + (teki_muki[c].Z * 10f)));
                                }

                                // Horizontal radius per teki_no: 18 for most types, 24 for 5, 30
                                // for 4 and 60 for 12. Types 4, 5 and 12 also require teki_damage
                                // to be 0, so they cannot be hit while their damage timer runs. A
                                // teki_no outside 1–13 never passes.
                                if ((teki_no[c] == 1 && ka < 18f) || (teki_no[c] == 2 && ka < 18f) || (teki_no[c] == 3 && ka < 18f) || (teki_no[c] == 4 && ka < 30f && teki_damage[c] == 0f) || (teki_no[c] == 5 && ka < 24f && teki_damage[c] == 0f) || (teki_no[c] == 6 && ka < 18f) || (teki_no[c] == 7 && ka < 18f) || (teki_no[c] == 8 && ka < 18f) || (teki_no[c] == 9 && ka < 18f) || (teki_no[c] == 10 && ka < 18f) || (teki_no[c] == 11 && ka < 18f) || (teki_no[c] == 12 && ka < 60f && teki_damage[c] == 0f) || (teki_no[c] == 13 && ka < 18f))
                                {
                                    // ka2 is the shot's height relative to a per-type reference
                                    // height above teki_pos. Offsets range from 0 for type 7 to
                                    // 140 for type 4; types with no matching branch would keep 99,
                                    // which fails every band.
                                    float ka2 = 99f;
                                    if (teki_no[c] == 1)
                                    {
                                        ka2 = tama_pos[b].Y - teki_pos[c].Y - 29.0f;
                                    }
                                    if (teki_no[c] == 2)
                                    {
                                        ka2 = tama_pos[b].Y - teki_pos[c].Y - 12.0f;
                                    }
                                    if (teki_no[c] == 3)
                                    {
                                        ka2 = tama_pos[b].Y - teki_pos[c].Y - 20.5f;
                                    }
                                    if (teki_no[c] == 5)
                                    {
                                        ka2 = tama_pos[b].Y - teki_pos[c].Y - (5.0f);
                                    }
                                    if (teki_no[c] == 6)
                                    {
                                        ka2 = tama_pos[b].Y - teki_pos[c].Y - 12.0f;
                                    }
                                    if (teki_no[c] == 7)
                                    {
                                        ka2 = tama_pos[b].Y - teki_pos[c].Y;
                                    }
                                    if (teki_no[c] == 8)
                                    {
                                        ka2 = tama_pos[b].Y - teki_pos[c].Y - 27f;
                                    }
                                    if (teki_no[c] == 9)
                                    {
                                        ka2 = tama_pos[b].Y - teki_pos[c].Y - 27f;
                                    }
                                    if (teki_no[c] == 10)
                                    {
                                        ka2 = tama_pos[b].Y - teki_pos[c].Y - 20.5f;
                                    }
                                    if (teki_no[c] == 11)
                                    {
                                        ka2 = tama_pos[b].Y - teki_pos[c].Y - 18f;
                                    }
                                    if (teki_no[c] == 4)
                                    {
                                        // Type 4 is tested 140 units above its base and type 12 at
                                        // 85, and they get the widest bands below, ±20 and ±40.
                                        ka2 = tama_pos[b].Y - teki_pos[c].Y - 140.0f;
                                    }
                                    if (teki_no[c] == 12)
                                    {
                                        ka2 = tama_pos[b].Y - teki_pos[c].Y - 85.0f;
                                    }
                                    if (teki_no[c] == 13)
                                    {
                                        ka2 = tama_pos[b].Y - teki_pos[c].Y - 18f;
                                    }

                                    // Vertical band per type, strict at both ends. Example for
                                    // type 1: offset 29 and band (−27, 27), so with teki_pos.Y at
                                    // 0 a shot counts between heights 2 and 56; at height 40, ka2
                                    // is 11 and the hit goes ahead. Type 3 is asymmetric at (−10,
                                    // 15).
                                    if ((teki_no[c] == 1 && ka2 > -30.0f + 3.0f && ka2 < 30.0f - 3.0f) || (teki_no[c] == 2 && ka2 > -16.0f && ka2 < 16.0f) || (teki_no[c] == 6 && ka2 > -16.0f && ka2 < 16.0f) || (teki_no[c] == 3 && ka2 > -(30.0f / 3.0f) && ka2 < (30.0f / 2.0f)) || (teki_no[c] == 5 && ka2 > -10.0f && ka2 < 10.0f) || (teki_no[c] == 4 && ka2 > -20.0f && ka2 < 20.0f) || (teki_no[c] == 7 && ka2 > -16.0f && ka2 < 16.0f) || (teki_no[c] == 8 && ka2 > -25f && ka2 < 25f) || (teki_no[c] == 9 && ka2 > -22f && ka2 < 22f) || (teki_no[c] == 10 && ka2 > -(30.0f / 2.0f) && ka2 < (30.0f / 2.0f)) || (teki_no[c] == 11 && ka2 > -(30.0f / 2.0f) && ka2 < (30.0f / 2.0f)) || (teki_no[c] == 12 && ka2 > -40f && ka2 < 40f) || (teki_no[c] == 13 && ka2 > -(30.0f / 2.0f) && ka2 < (30.0f / 2.0f)))
                                    {
                                        // weakness_on is 0 for a plain hit. For teki_no 12 it
                                        // holds which of three bones was struck (1, 2 or 3); other
                                        // types only ever reach 1. It later multiplies the damage
                                        // by 1 + weakness_on.
                                        int weakness_on = 0;
                                        if (teki_no[c] != 12)
                                        {
                                            // A bone index of 99 skips the bone test, leaving a
                                            // plain hit.
                                            if (teki_weakness_bone_index[c] != 99)
                                            {
                                                // Uses the animation player's current world
                                                // transforms, so the tested point follows the
                                                // playing clip.
                                                Matrix[] tbones = teki_animationPlayer[c].GetWorldTransforms();
                                                // The translation is applied before the bone
                                                // transform, so teki_weakness is an offset in that
                                                // bone's local space; M41–M43 is the translation row
                                                // of the product, which is the point's world
                                                // position.
                                                Matrix wm = (Matrix.CreateTranslation(teki_weakness[c])) * tbones[teki_weakness_bone_index[c]];
                                                float wm2 = Vector3.Distance(new Vector3(wm.M41, wm.M42, wm.M43), tama_pos[b]);
                                                // Within 12 units of that point, measured in full
                                                // 3D, the hit counts as weakness_on 1.
                                                if (wm2 < 12f)
                                                {
                                                    weakness_on = 1;
                                                }
                                            }
                                        }
                                        // For teki_no 12, bones 9, 12 and 7 are tested in that
                                        // order, each only while the matching boss_life condition
                                        // allows it. The first match wins, because each later test
                                        // requires weakness_on to still be 0.
                                        if (teki_no[c] == 12)
                                        {
                                            Matrix[] tbones = teki_animationPlayer[c].GetWorldTransforms();
                                            //눈
                                            if (boss_life[0] > 0)
                                            {
                                                Matrix wm = (Matrix.CreateTranslation(0.0f, 0.0f, 0.0f)) * tbones[9];
                                                float wm2 = Vector3.Distance(new Vector3(wm.M41, wm.M42, wm.M43), tama_pos[b]);
                                                if (wm2 < 19.0f)
                                                {
                                                    weakness_on = 1;
                                                    // Each match also sets the countershot fields: the
                                                    // struck part, a count of 4, and a timer started at
                                                    // 0.001.
                                                    countershot_weakness = 1;
                                                    countershot_count = 4;
                                                    countershot_time = 0.001f;
                                                }
                                            }
                                            //코
                                            if (weakness_on == 0 && boss_life[1] > 0)
                                            {
                                                Matrix wm = (Matrix.CreateTranslation(0.0f, 0.0f, 0.0f)) * tbones[12];
                                                float wm2 = Vector3.Distance(new Vector3(wm.M41, wm.M42, wm.M43), tama_pos[b]);
                                                if (wm2 < 19.0f)
                                                {
                                                    weakness_on = 2;
                                                    countershot_weakness = 2;
                                                    countershot_count = 4;
                                                    countershot_time = 0.001f;
                                                }
                                            }
                                            //입
                                            if (weakness_on == 0 && boss_life[0] < 1 && boss_life[1] < 1 && teki_moveptn[c] != 4)
                                            {
                                                // Bone 7 is tested only after both boss_life entries
                                                // are below 1 and while teki_moveptn is not 4. The
                                                // point is raised 15 units and moved 2 along Z in
                                                // that bone's space, with a smaller 17-unit radius.
                                                Matrix wm = (Matrix.CreateTranslation(0.0f, 15.0f, 2.0f)) * tbones[7];
                                                float wm2 = Vector3.Distance(new Vector3(wm.M41, wm.M42, wm.M43), tama_pos[b]);
                                                if (wm2 < 17f)
                                                {
                                                    weakness_on = 3;
                                                    countershot_weakness = 3;
                                                    countershot_count = 4;
                                                    countershot_time = 0.001f;
                                                }
                                            }
                                        }

                                        // tama_chk limits the hit to the first free explosion
                                        // slot. If every slot is taken, no damage is dealt, the
                                        // shot is not consumed, and it is tested again next frame.
                                        bool tama_chk = false;

                                        // A teki_no 12 struck outside its three points takes
                                        // nothing: there is no explosion, the shot stays alive,
                                        // and it may still hit a later teki in this loop.
                                        if (teki_no[c] != 12 || weakness_on != 0)
                                        {
                                            for (int ap = 0; ap < explosion_show.Length; ap++)
                                            {

                                                if (tama_chk == false && explosion_show[ap] == false)
                                                {
                                                    tama_chk = true;
                                                    explosion_show[ap] = true;
                                                    explosion_pos[ap] = tama_pos[b];
                                                    // Explosions start their timer at 0.01 at the shot's
                                                    // current position.
                                                    explosion_life[ap] = 0.01f;

                                                    // tama_type 2 also places a storm at the impact
                                                    // point in the first free storm slot, starting at
                                                    // size 0 and age 0.001; UpdateStorm then grows and
                                                    // ages it.
                                                    if (tama_type[b] == 2)
                                                    {
                                                        int tama_chk2 = 0;
                                                        for (int ap2 = 0; ap2 < storm_show.Length; ap2++)
                                                        {
                                                            if (tama_chk2 == 0 && storm_show[ap2] == false)
                                                            {
                                                                tama_chk2 = 1;
                                                                storm_pos[ap2] = tama_pos[b];
                                                                storm_size[ap2] = 0.0f;
                                                                storm_life[ap2] = 0.001f;
                                                                storm_show[ap2] = true;
                                                            }
                                                        }
                                                    }

                                                    // 9999 is past the 800 ms limit, so the expiry check
                                                    // at the end of this iteration frees the slot this
                                                    // same frame; no further enemy is tested with it.
                                                    tama_life[b] = 9999f;
                                                    tama_show[b] = false;

                                                    // per is 3 to 6, because Next(4) returns 0–3. The
                                                    // base damage is atk plus an integer fraction of it:
                                                    // atk 20 with per 4 gives 20 + 5 = 25.
                                                    int per = random.Next(4);
                                                    per += 3;
                                                    int dmg_point = 0;
                                                    dmg_point = atk + (atk / per);

                                                    if (weakness_on > 0)
                                                    {
                                                        // Point hits multiply the base: 1 doubles, 2 triples
                                                        // and 3 quadruples, so 25 becomes 50 for weakness_on
                                                        // 1.
                                                        dmg_point *= (1 + weakness_on);
                                                    }

                                                    // Defence is subtracted using a fresh divisor in the
                                                    // same 3–6 range: def 6 with per 3 removes 6 + 2, so
                                                    // 25 becomes 17.
                                                    per = random.Next(4);
                                                    per += 3;
                                                    dmg_point -= teki_def[c];
                                                    dmg_point -= teki_def[c] / per;

                                                    // Clamped so that defence larger than the attack
                                                    // never adds life.
                                                    if (dmg_point < 0)
                                                    {
                                                        dmg_point = 0;
                                                    }
                                                    if (teki_no[c] == 12 && weakness_on == 0)
                                                    {
                                                        dmg_point = 0;
                                                    }
                                                    // For teki_no 12, a hit on bone 9 or bone 12 removes
                                                    // one from the matching boss_life and deals exactly
                                                    // 1 to teki_life, replacing the computed value; a
                                                    // bone 7 hit keeps the full ×4 damage.
                                                    if (teki_no[c] == 12 && weakness_on == 1 && boss_life[0] > 0)
                                                    {
                                                        boss_life[0]--;
                                                        dmg_point = 1;
                                                        if (boss_life[0] < 0)
                                                        {
                                                            boss_life[0] = 0;
                                                        }
                                                    }
                                                    if (teki_no[c] == 12 && weakness_on == 2 && boss_life[1] > 0)
                                                    {
                                                        boss_life[1]--;
                                                        dmg_point = 1;
                                                        if (boss_life[1] < 0)
                                                        {
                                                            boss_life[1] = 0;
                                                        }
                                                    }

                                                    // The defeat check below tests teki_life < 1, so any
                                                    // value of 0 or below counts as defeated.
                                                    teki_life[c] -= dmg_point;
                                                    // Starts the damage timer. For types 4, 5 and 12
                                                    // this also blocks further shot hits until it is 0
                                                    // again, because their radius test requires that.
                                                    teki_damage[c] = 0.001f;

                                                    if (teki_no[c] == 12 && weakness_on == 0)
                                                    {
                                                        teki_damage[c] = 0f;
                                                    }

                                                    if (weakness_on > 0)
                                                    {
                                                        // Point hits and plain hits use different sounds,
                                                        // both at a tenth of option_vol.
                                                        se_weakness_hit.Play(option_vol * 0.1f, 0f, 0f);
                                                    }
                                                    else
                                                    {
                                                        se_teki_dmg.Play(option_vol * 0.1f, 0f, 0f);
                                                    }

                                                    if (teki_no[c] == 5)
                                                    {
                                                        // Reaction clip: type 5 plays teki_clip6, type 7
                                                        // plays nothing, and other types play teki_clip4,
                                                        // each picked by the teki's model number.
                                                        teki_animationPlayer[c].StartClip(teki_clip6[teki_modelno[c]]);
                                                    }
                                                    else if (teki_no[c] == 12 && weakness_on == 0)
                                                    {

                                                    }
                                                    else if (teki_no[c] == 7)
                                                    {

                                                    }
                                                    else
                                                    {
                                                        teki_animationPlayer[c].StartClip(teki_clip4[teki_modelno[c]]);
                                                    }

                                                    if (teki_no[c] == 12 && weakness_on == 0)
                                                    {

                                                    }
                                                    else
                                                    {
                                                        // Every counted hit restarts teki_atk_start from 0.
                                                        teki_atk_start[c] = 0f;
                                                    }

                                                    // A teki not already in pattern 1 switches to it
                                                    // when its facing is more than about 18 degrees from
                                                    // the direction to model_pos in the ground plane
                                                    // (dot below 0.95 with a unit teki_muki; acos 0.95 ≈
                                                    // 18.2°).
                                                    if (teki_moveptn[c] != 1)
                                                    {
                                                        Vector3 pa = model_pos - teki_pos[c];
                                                        // Height is flattened before normalising, so
                                                        // vertical offset does not change the angle.
                                                        pa.Y = 0f;
                                                        pa.Normalize();
                                                        if (Vector3.Dot(pa, teki_muki[c]) < 0.95)
                                                        {
                                                            teki_moveptn[c] = 1;
                                                        }
                                                    }

                                                    // A teki_no 4 that is hit answers at once: its shot
                                                    // wait restarts at 0.01, one teki_tamastock is
                                                    // spent, and teki_shoot_start is set.
                                                    if (teki_no[c] == 4)
                                                    {
                                                        teki_shoot_waittime[c] = 0.01f;
                                                        teki_tamastock[c] -= 1;
                                                        teki_shoot_start[c] = 0.0002f;

                                                        int cha = 0;
                                                        // Only on stages 25–27 does the hit also fire up to
                                                        // three teki_tama from 80 units above the teki
                                                        // toward 30 above model_pos. cha hands them to the
                                                        // first three free slots in ascending order, and
                                                        // fewer are fired when fewer slots are free.
                                                        if (stage == 25 || stage == 26 || stage == 27)
                                                        {
                                                            for (int ff = 0; ff < teki_tama_show.Length; ff++)
                                                            {
                                                                //보스공격
                                                                if (teki_tama_show[ff] == false && cha == 0)
                                                                {
                                                                    cha = 1;
                                                                    // Only the first shot plays the sound and places the
                                                                    // shared bossshot effect, 80 units up and 20 along
                                                                    // teki_muki.
                                                                    se_teki_shot.Play(option_vol * 0.1f, 0f, 0f);
                                                                    bossshot_effect_time[0] = 0.001f;
                                                                    bossshot_effect_pos[0] = teki_pos[c] + new Vector3(0.0f, 80.0f, 0.0f) + teki_muki[c] * 20f;

                                                                    teki_tama_show[ff] = true;
                                                                    teki_tama_pos[ff] = teki_pos[c] + new Vector3(0f, 80.0f, 0f);
                                                                    teki_tama_muki[ff] = (model_pos + new Vector3(0f, 30.0f, 0f)) - teki_tama_pos[ff];
                                                                    teki_tama_muki[ff].Normalize();
                                                                    teki_tama_life[ff] = 0.001f;
                                                                    teki_tama_atk[ff] = teki_atk[c];
                                                                    teki_tama_ijoatk[ff] = teki_ijoatk[c];
                                                                    teki_tama_ijoatk2[ff] = teki_ijoatk2[c];
                                                                    teki_tama_dis_check[ff] = false;
                                                                    // Each new shot starts with its distance check
                                                                    // cleared and teki_tama_dis set to a far value.
                                                                    teki_tama_dis[ff] = new Vector3(99999f, 99999f, 99999f);
                                                                }
                                                                else if (teki_tama_show[ff] == false && cha == 1)
                                                                {
                                                                    cha = 2;
                                                                    teki_tama_show[ff] = true;
                                                                    teki_tama_pos[ff] = teki_pos[c] + new Vector3(0f, 80.0f, 0f);
                                                                    teki_tama_muki[ff] = (model_pos + new Vector3(0f, 30.0f, 0f)) - teki_tama_pos[ff];
                                                                    // The second and third shots add ±35 along
                                                                    // teki_Right before normalising. With a unit
                                                                    // teki_Right perpendicular to the aim and the target
                                                                    // 100 units away, each turns about 19 degrees (atan
                                                                    // 0.35), and less the farther away the target is.
                                                                    teki_tama_muki[ff] += (teki_Right[c] * 35f);
                                                                    teki_tama_muki[ff].Normalize();
                                                                    teki_tama_life[ff] = 0.001f;
                                                                    teki_tama_atk[ff] = teki_atk[c];
                                                                    teki_tama_ijoatk[ff] = teki_ijoatk[c];
                                                                    teki_tama_ijoatk2[ff] = teki_ijoatk2[c];
                                                                    teki_tama_dis_check[ff] = false;
                                                                    teki_tama_dis[ff] = new Vector3(99999f, 99999f, 99999f);
                                                                }
                                                                else if (teki_tama_show[ff] == false && cha == 2)
                                                                {
                                                                    cha = 3;
                                                                    teki_tama_show[ff] = true;
                                                                    teki_tama_pos[ff] = teki_pos[c] + new Vector3(0f, 80.0f, 0f);
                                                                    teki_tama_muki[ff] = (model_pos + new Vector3(0f, 30.0f, 0f)) - teki_tama_pos[ff];
                                                                    teki_tama_muki[ff] += (teki_Right[c] * -35f);
                                                                    teki_tama_muki[ff].Normalize();
                                                                    teki_tama_life[ff] = 0.001f;
                                                                    teki_tama_atk[ff] = teki_atk[c];
                                                                    teki_tama_ijoatk[ff] = teki_ijoatk[c];
                                                                    teki_tama_ijoatk2[ff] = teki_ijoatk2[c];
                                                                    teki_tama_dis_check[ff] = false;
                                                                    teki_tama_dis[ff] = new Vector3(99999f, 99999f, 99999f);
                                                                }
                                                            }
                                                        }
                                                    }

                                                    // Damage number: the first dmgscore slot with time 0
                                                    // stores the amount, whether it was a point hit, and
                                                    // the impact position in both world space and screen
                                                    // pixels.
                                                    bool dchk = false;
                                                    for (int ap3 = 0; ap3 < dmgscore.Length; ap3++)
                                                    {
                                                        if (dmgscore_time[ap3] == 0f && dchk == false)
                                                        {
                                                            dchk = true;

                                                            if (weakness_on > 0)
                                                            {
                                                                dmgscore_weakness_hit[ap3] = true;
                                                            }
                                                            else
                                                            {
                                                                dmgscore_weakness_hit[ap3] = false;
                                                            }

                                                            dmgscore[ap3] = dmg_point;
                                                            dmgscore_time[ap3] = 0.0001f;
                                                            dmgscore_atk_pos[ap3] = tama_pos[b];

                                                            Viewport viewport = GraphicsDevice.Viewport;

                                                            // Viewport.Project with an identity world matrix
                                                            // maps the world point to viewport X/Y pixels plus
                                                            // depth Z, using the current view and projection.
                                                            dmgscore_pos[ap3] = viewport.Project(dmgscore_atk_pos[ap3], projection, view, Matrix.Identity);
                                                        }
                                                    }

                                                }
                                            }
                                        }

                                        // This section runs whenever the height test passed, even
                                        // when no damage was applied above (teki_no 12 outside its
                                        // points, or no free explosion slot), so such shots still
                                        // refresh the HP bar. The defeat branch runs once, because
                                        // teki_taoreru_time leaves 0 the first time.
                                        if (teki_life[c] < 1 && teki_taoreru_time[c] == 0f)
                                        {
                                            if (teki_no[c] == 12)
                                            {
                                                se_teki_taosu2.Play(option_vol * 0.1f, 0f, 0f);
                                            }
                                            else
                                            {
                                                se_teki_taosu.Play(option_vol * 0.1f, 0f, 0f);
                                            }

                                            teki_total--;

                                            // When the last counted teki falls and noencount for
                                            // this stage holds 1999999, it is changed to 999999.
                                            if (teki_total == 0 && noencount[stage] == 1999999f)
                                            {
                                                noencount[stage] = 999999f;
                                            }


                                            teki_taoreru_time[c] = 0.0001f;
                                            if (teki_no[c] == 7)
                                            {

                                            }
                                            else
                                            {
                                                // Defeat clip teki_clip5 for every type except 7,
                                                // which gets no clip.
                                                teki_animationPlayer[c].StartClip(teki_clip5[teki_modelno[c]]);
                                            }

                                            // movetype 20 and 21 drop back to 0 and 1 on defeat.
                                            if (teki_movetype[c] == 20 || teki_movetype[c] == 21)
                                            {
                                                teki_movetype[c] -= 20;
                                            }
                                        }
                                        else
                                        {
                                            // A surviving teki gets an HP bar: an existing bar for
                                            // this teki is refreshed first, and only if none
                                            // exists is the first free slot claimed. If every slot
                                            // is in use, no bar appears.
                                            int wari_chk = 0;
                                            for (int af = 0; af < hp_show.Length; af++)
                                            {
                                                if (wari_chk == 0 && hp_show[af] == true && hp_who[af] == c)
                                                {
                                                    wari_chk = 1;

                                                    // Bar length is the life fraction times 80: 30 of
                                                    // 120 gives 20. The cast makes this a float
                                                    // division.
                                                    hp_point[af] = (teki_life[c] / (float)teki_lifemax[c]) * 80.0f;
                                                    // Setting hp_life back to 0.001 restarts the 3000 ms
                                                    // visibility window kept by UpdateHp.
                                                    hp_life[af] = 0.001f;
                                                }
                                            }

                                            int chk = 0;
                                            for (int af = 0; af < hp_show.Length; af++)
                                            {
                                                if (wari_chk == 0 && chk == 0 && hp_show[af] == false)
                                                {
                                                    wari_chk = 1; chk = 1;
                                                    hp_show[af] = true;
                                                    hp_point[af] = (teki_life[c] / (float)teki_lifemax[c]) * 80.0f;
                                                    hp_who[af] = c;
                                                    hp_life[af] = 0.001f;
                                                }
                                            }

                                        }

                                    }
                                }

                            }

                        }




                        // Expiry after 800 ms of age, or straight after a hit set 9999: the slot
                        // goes back to idle values, including tama_type 0 and a far tama_dis with
                        // its check cleared.
                        if (tama_life[b] > 800f)
                        {
                            tama_life[b] = 0f;
                            tama_show[b] = false;
                            tama_pos[b] = Vector3.Zero;
                            tama_dis_check[b] = false;
                            tama_dis[b] = new Vector3(99999f, 99999f, 99999f);
                            tama_type[b] = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps HP bars attached to their teki on each unpaused frame; bars are created and
        /// refreshed by UpdateTama and UpdateStorm.
        /// </summary>
        private void UpdateHp(GameTime gameTime)
        {
            if (paused != true)
            {
                Viewport viewport = GraphicsDevice.Viewport;
                float ElapsedGameTimeAsFloat = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

                for (int af = 0; af < hp_show.Length; af++)
                {
                    if (hp_show[af] == true)
                    {
                        // A bar closes as soon as its teki is defeated or hidden, whatever time it
                        // has left.
                        if (teki_life[hp_who[af]] < 1 || teki_show[hp_who[af]] == false)
                        {
                            hp_show[af] = false;
                            hp_life[af] = 0f;
                            hp_point[af] = 0f;
                        }
                        else
                        {
                            // hp_life counts up from the 0.001 set at the last refresh.
                            hp_life[af] += ElapsedGameTimeAsFloat;

                            // Projected every frame so the bar follows the teki. hp_pos sits 100
                            // pixels higher on screen, since viewport Y grows downward.
                            Vector3 projectedPosition = viewport.Project(teki_pos[hp_who[af]], projection, view, Matrix.Identity);
                            hp_pos[af] = new Vector2(projectedPosition.X, projectedPosition.Y - 100.0f);

                            // Bars disappear 3000 ms after the last hit that refreshed them.
                            if (hp_life[af] > 3000f)
                            {
                                hp_life[af] = 0f;
                                hp_show[af] = false;
                                hp_point[af] = 0f;
                            }
                        }


                    }
                }
            }
        }

        /// <summary>
        /// Spawns one smoke particle near conc_vec that travels back toward it: the offset up sets
        /// the start position, and its negation is the velocity.
        /// </summary>
        private void shootsmokeParticlesConcentration(Vector3 conc_vec, int startf)
        {
            // -startf / 2 is integer division that truncates toward zero, so startf 5 gives −2 and
            // startf 10 gives −5; Y gets no base shift.
            Vector3 up = new Vector3(-startf / 2, 0, -startf / 2);
            // The random part is added to the base shift, with startf + 1 passed for each axis.
            up += RandomPoint(startf + 1, startf + 1, startf + 1);
            shootsmokeParticles.AddParticle(conc_vec + up, up * -1f);
        }

        /// <summary>
        /// Ages each live storm, applies its growing area to hp and to teki, emits smoke, and frees
        /// the slot after 1000 ms.
        /// </summary>
        private void UpdateStorm(GameTime gameTime)
        {
            if (paused != true)
            {
                float ElapsedGameTimeAsFloat = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

                for (int ap = 0; ap < storm_show.Length; ap++)
                {

                    if (storm_show[ap] == true)
                    {
                        // The age also sets the radius: a target is hit when its distance is below
                        // age × 0.12, so the area reaches 36 units at 300 ms and 120 at 1000 ms.
                        storm_life[ap] += ElapsedGameTimeAsFloat;

                        //내 쪽에 데미지 주기
                        if (hp > 0 && dmgtime == 0f)
                        {
                            // Full 3D distance from the storm centre to model_pos. This is only
                            // tested while hp is above 0 and dmgtime is 0, and setting dmgtime
                            // below stops later frames from hitting while it is nonzero.
                            float distance = Vector3.Distance(storm_pos[ap], model_pos);
                            //얻어맞음
                            if (distance < storm_life[ap] * 0.12f)
                            {
                                se_shot_dmg.Play(option_vol * 0.1f, 0f, 0f);

                                // A hit cancels highspeed and plays its end sound.
                                if (highspeed > 0)
                                {
                                    se_highspeed_end.Play(option_vol * 0.1f, 0f, 0f);
                                    highspeed = 0f;
                                }

                                // A storm always costs exactly 1 hp, clamped at 0.
                                int dmg_point = 1;

                                hp -= dmg_point;

                                if (hp < 0)
                                {
                                    hp = 0;
                                }

                                // dmgtime is only started while gameover_time is 0.
                                if (dmgtime == 0f && gameover_time == 0f)
                                {
                                    dmgtime = 0.001f;
                                }

                                // A running sleep_time is extended by 4000 ms.
                                if (sleep_time > 0f)
                                {
                                    sleep_time += 4000f;
                                }

                                // The amount is queued in the first free my_dmg slot; nothing is
                                // queued if every slot is busy.
                                bool dchk = false;
                                for (int af = 0; af < my_dmg.Length; af++)
                                {
                                    if (dchk == false && my_dmg_time[af] == 0f)
                                    {
                                        dchk = true;

                                        my_dmg[af] = dmg_point;
                                        my_dmg_time[af] = 0.0001f;
                                    }
                                }

                            }

                        }

                        for (int ff = 0; ff < teki_show.Length; ff++)
                        {
                            // Every live teki inside the radius is tested on each frame, so one
                            // storm can hit many teki.
                            if (teki_show[ff] == true && teki_life[ff] > 0)
                            {
                                float distance = Vector3.Distance(storm_pos[ap], teki_pos[ff]);
                                //적에게 충돌
                                if (distance < storm_life[ap] * 0.12f)
                                {
                                    // teki_no 12 takes no storm damage but still goes through the
                                    // defeat and HP-bar steps below.
                                    if (teki_no[ff] != 12)
                                    {
                                        int dmg_point = 0;
                                        // teki_damage gates storm hits for every type: one point
                                        // per hit, then nothing until teki_damage is 0 again.
                                        if (teki_damage[ff] == 0f)
                                        {
                                            dmg_point = 1;
                                            teki_life[ff] -= dmg_point;
                                            // Unlike the shot path, life is clamped at 0 here.
                                            if (teki_life[ff] < 0) teki_life[ff] = 0;
                                            teki_damage[ff] = 0.001f;
                                            se_teki_dmg.Play(option_vol * 0.1f, 0f, 0f);

                                            if (teki_no[ff] == 5)
                                            {
                                                // Same reaction clips as for shots: teki_clip6 for
                                                // type 5, none for type 7, teki_clip4 for the rest.
                                                teki_animationPlayer[ff].StartClip(teki_clip6[teki_modelno[ff]]);
                                            }
                                            else if (teki_no[ff] == 7)
                                            {

                                            }
                                            else
                                            {
                                                teki_animationPlayer[ff].StartClip(teki_clip4[teki_modelno[ff]]);
                                            }


                                            teki_atk_start[ff] = 0f;

                                            // Same turn check as for shot hits: pattern 1 once the
                                            // facing is more than about 18 degrees off model_pos.
                                            if (teki_moveptn[ff] != 1)
                                            {
                                                Vector3 pa = model_pos - teki_pos[ff];
                                                pa.Y = 0f;
                                                pa.Normalize();
                                                if (Vector3.Dot(pa, teki_muki[ff]) < 0.95)
                                                {
                                                    teki_moveptn[ff] = 1;
                                                }
                                            }

                                            // Storm damage numbers are never marked as point hits,
                                            // and they are placed at the teki's position instead
                                            // of an impact point.
                                            bool dchk = false;
                                            for (int ap2 = 0; ap2 < dmgscore.Length; ap2++)
                                            {
                                                if (dmgscore_time[ap2] == 0f && dchk == false)
                                                {
                                                    dchk = true;
                                                    dmgscore_weakness_hit[ap2] = false;
                                                    dmgscore[ap2] = dmg_point;
                                                    dmgscore_time[ap2] = 0.0001f;
                                                    dmgscore_atk_pos[ap2] = teki_pos[ff];

                                                    Viewport viewport = GraphicsDevice.Viewport;

                                                    dmgscore_pos[ap2] = viewport.Project(dmgscore_atk_pos[ap2], projection, view, Matrix.Identity);
                                                }
                                            }

                                        }
                                    }

                                    // Same defeat bookkeeping as in UpdateTama. Since teki_life >
                                    // 0 is required above, a teki is counted down from teki_total
                                    // only once.
                                    if (teki_life[ff] < 1 && teki_taoreru_time[ff] == 0f)
                                    {
                                        if (teki_no[ff] == 12)
                                        {
                                            se_teki_taosu2.Play(option_vol * 0.1f, 0f, 0f);
                                        }
                                        else
                                        {
                                            se_teki_taosu.Play(option_vol * 0.1f, 0f, 0f);
                                        }

                                        teki_total--;
                                        if (teki_total == 0 && noencount[stage] == 1999999f)
                                        {
                                            noencount[stage] = 999999f;
                                        }

                                        teki_taoreru_time[ff] = 0.0001f;
                                        if (teki_no[ff] == 7)
                                        {

                                        }
                                        else
                                        {
                                            // The defeat clip plays for every type except 7.
                                            teki_animationPlayer[ff].StartClip(teki_clip5[teki_modelno[ff]]);
                                        }

                                        // As with shot defeats, movetype 20 and 21 drop back to 0
                                        // and 1.
                                        if (teki_movetype[ff] == 20 || teki_movetype[ff] == 21)
                                        {
                                            teki_movetype[ff] -= 20;
                                        }
                                    }
                                    else
                                    {
                                        // Runs on every frame the teki stays inside the storm,
                                        // even when teki_damage blocked the damage, so its bar is
                                        // kept refreshed and visible.
                                        int wari_chk = 0;
                                        for (int af = 0; af < hp_show.Length; af++)
                                        {
                                            if (wari_chk == 0 && hp_show[af] == true && hp_who[af] == ff)
                                            {
                                                wari_chk = 1;

                                                // Same 80-unit scale as the shot path: 30 of 120
                                                // gives a length of 20.
                                                hp_point[af] = (teki_life[ff] / (float)teki_lifemax[ff]) * 80.0f;
                                                hp_life[af] = 0.001f;
                                            }
                                        }

                                        int chk = 0;
                                        for (int af = 0; af < hp_show.Length; af++)
                                        {
                                            if (wari_chk == 0 && chk == 0 && hp_show[af] == false)
                                            {
                                                wari_chk = 1; chk = 1;
                                                hp_show[af] = true;
                                                hp_point[af] = (teki_life[ff] / (float)teki_lifemax[ff]) * 80.0f;
                                                hp_who[af] = ff;
                                                hp_life[af] = 0.001f;
                                            }
                                        }


                                    }

                                }
                            }

                        }



                        // From 300 ms on, each frame adds one smoke particle at storm_pos offset
                        // by RandomPointOnCircle().
                        if (storm_life[ap] > 300f)
                        {
                            smokePlumeParticles.AddParticle(storm_pos[ap] + RandomPointOnCircle() + new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f));
                        }

                        // After 1000 ms the slot returns to idle and can be claimed by the next
                        // storm a type 2 shot creates.
                        if (storm_life[ap] > 1000f)
                        {
                            storm_life[ap] = 0f;
                            storm_pos[ap] = Vector3.Zero;
                            storm_size[ap] = 0f;
                            storm_show[ap] = false;
                        }
                    }
                }

            }
        }



    }
}
