/*
 * Spawns enemies into fixed-size parallel slot arrays, and converts between keyboard keys, small
 * key numbers and positions of key icons on a sprite sheet. SetTekiPara takes the first slot whose
 * teki_show flag is false. It binds that slot's model and animation player through the stage's
 * enemy list, then writes the chosen type's full stat block into every teki_ array at that index.
 * CheckKeys and SetKeys translate a Keys value to a number and back, and KeysImage turns the same
 * numbering into the top-left pixel of a 48-pixel icon cell.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using SkinnedModel;

namespace ShadowMapping
{
    public partial class ShadowMappingGame : Microsoft.Xna.Framework.Game
    {
        //敵のセットアップ
        private void SetTekiPara(int encount_tekino, Vector3 vec)
        {
            //敵だす
            int setonzumi = 0;

            // Each slot index i addresses the same enemy across every teki_ array, so all of them
            // must be at least as long as teki_show. Only the first free slot is filled: setonzumi
            // becomes 1 once a stat block is written, and later free slots fail the test below. If
            // every slot is already showing, the call changes nothing.
            for (int i = 0; i < teki_show.Length; i++)
            {
                // A type number outside 1 to 14 never sets setonzumi or teki_show, so the loop
                // goes on and runs the model lookup on each remaining free slot without spawning
                // any enemy.
                if (teki_show[i] == false && setonzumi == 0)
                {
                    //モデル
                    for (int j = 0; j < stage_teki.Length; j++)
                    {
                        // Type 7 skips this block entirely, so its slot keeps whatever model index
                        // and animation player it held from an earlier occupant.
                        if (encount_tekino != 7)
                        {
                            // stage_teki holds enemy type numbers, and its index doubles as the
                            // index into teki_model and the clip arrays. Example: with stage_teki
                            // = {3, 5, 12} and type 5, the match is at j = 1, so the slot uses
                            // teki_model[1]. The loop does not stop at a match, so if a type
                            // appears twice, the last index wins.
                            if (encount_tekino == stage_teki[j])
                            {
                                // Every later lookup in this block goes through teki_modelno[i]
                                // rather than j, and the two are equal here.
                                teki_modelno[i] = j;
                                // The as cast yields null when the model's Tag is not
                                // SkinningData, and the clip lookups below would then throw
                                // NullReferenceException, so every model named by stage_teki must
                                // carry skinning data in its Tag.
                                SkinningData skinningData = teki_model[teki_modelno[i]].Tag as SkinningData;
                                // Each slot gets its own player, so several enemies of one type
                                // animate independently even though they share one model.
                                teki_animationPlayer[i] = new AnimationPlayer(skinningData);
                                // The eight clip arrays are indexed by model, not by slot, so each
                                // spawn of this model rewrites the same entries from the same
                                // model's Tag.
                                teki_clip[teki_modelno[i]] = skinningData.AnimationClips["motion_01"];
                                teki_clip2[teki_modelno[i]] = skinningData.AnimationClips["motion_02"];
                                teki_clip3[teki_modelno[i]] = skinningData.AnimationClips["motion_03"];
                                teki_clip4[teki_modelno[i]] = skinningData.AnimationClips["motion_04"];
                                teki_clip5[teki_modelno[i]] = skinningData.AnimationClips["motion_05"];
                                teki_clip6[teki_modelno[i]] = skinningData.AnimationClips["motion_06"];
                                teki_clip7[teki_modelno[i]] = skinningData.AnimationClips["motion_07"];
                                teki_clip8[teki_modelno[i]] = skinningData.AnimationClips["motion_08"];
                                // Type 5 starts on its seventh clip and every other type on its
                                // first; the remaining clips are only cached here.
                                if (encount_tekino == 5)
                                {
                                    //堕天使のアニメを使う
                                    teki_animationPlayer[i].StartClip(teki_clip7[teki_modelno[i]]);
                                }
                                else
                                {
                                    // The clip started here is the one stored in teki_clip for
                                    // this model just above.
                                    teki_animationPlayer[i].StartClip(teki_clip[teki_modelno[i]]);
                                }
                            }
                        }
                    }

                    //水ウサギ
                    if (encount_tekino == 1)
                    {
                        // Every stat block below follows one pattern. The position defaults to
                        // (50, 0, 10), life starts equal to lifemax, damage and tsukamu_time start
                        // at 0, moveptn at 1 and nowmoving at 1999. Only the remaining values tell
                        // the types apart. Setting setonzumi is what stops the outer loop after
                        // this slot.
                        setonzumi = 1; teki_no[i] = encount_tekino;
                        teki_pos[i] = new Vector3(50, 0, 10);
                        teki_show[i] = true;
                        teki_tamastock[i] = 50;
                        teki_shoot[i] = false;
                        teki_lifemax[i] = 10;
                        // Life is copied from lifemax rather than written as a literal, so
                        // changing lifemax alone keeps a fresh enemy at full health.
                        teki_life[i] = teki_lifemax[i];
                        teki_exp[i] = 6;
                        teki_gold[i] = 10;
                        teki_item[i] = 1;
                        teki_atk[i] = 16;
                        teki_def[i] = 3;
                        teki_ijoatk[i] = 0;
                        teki_ijoatk2[i] = 0;
                        teki_nowmoving[i] = 1999;
                        teki_moveptn[i] = 1;
                        teki_damage[i] = 0;
                        // Types with a nonzero weakness offset (1, 8, 9, 10 and 12) pair it with a
                        // bone index below 99, here 14. All other types use a zero vector with
                        // index 99.
                        teki_weakness[i] = new Vector3(0, 5, 3);
                        teki_weakness_bone_index[i] = 14;
                        teki_getexe_maxlv[i] = 3;
                        teki_tsukamu[i] = true;
                        teki_tsukamu_time[i] = 0;
                        teki_speed[i] = 0.08f;
                        teki_movetype[i] = 1;

                    }
                    //魔石ウサギ
                    if (encount_tekino == 2)
                    {
                        // Type 2 differs from type 1 mainly in that teki_shoot starts true, as it
                        // does only for types 2, 6, 11 and 13. It also uses movetype 21, which it
                        // shares with types 6 and 7.
                        setonzumi = 1; teki_no[i] = encount_tekino;
                        teki_pos[i] = new Vector3(50, 0, 10);
                        teki_show[i] = true;
                        teki_tamastock[i] = 50;
                        teki_shoot[i] = true;
                        teki_lifemax[i] = 20;
                        teki_life[i] = teki_lifemax[i];
                        teki_exp[i] = 12;
                        teki_gold[i] = 34;
                        teki_item[i] = 6;
                        teki_atk[i] = 32;
                        teki_def[i] = 6;
                        teki_ijoatk[i] = 0;
                        teki_ijoatk2[i] = 0;
                        teki_nowmoving[i] = 1999;
                        teki_moveptn[i] = 1;
                        teki_damage[i] = 0;
                        teki_weakness[i] = new Vector3(0, 0, 0);
                        teki_weakness_bone_index[i] = 99;
                        teki_getexe_maxlv[i] = 7;
                        teki_tsukamu[i] = false;
                        teki_tsukamu_time[i] = 0;
                        teki_speed[i] = 0.06f;
                        teki_movetype[i] = 21;
                    }
                    //ドラゴンベアー
                    if (encount_tekino == 3)
                    {
                        // Type 3 is one of the types with tsukamu set to true; the full set is
                        // types 1, 3, 8, 9 and 10.
                        setonzumi = 1; teki_no[i] = encount_tekino;
                        teki_pos[i] = new Vector3(50, 0, 10);
                        teki_show[i] = true;
                        teki_tamastock[i] = 50;
                        teki_shoot[i] = false;
                        teki_lifemax[i] = 22;
                        teki_life[i] = teki_lifemax[i];
                        teki_exp[i] = 24;
                        teki_gold[i] = 40;
                        teki_item[i] = 7;
                        teki_atk[i] = 44;
                        teki_def[i] = 13;
                        teki_ijoatk[i] = 1;
                        teki_ijoatk2[i] = 0;
                        teki_nowmoving[i] = 1999;
                        teki_moveptn[i] = 1;
                        teki_damage[i] = 0;
                        teki_weakness[i] = new Vector3(0, 0, 0);
                        teki_weakness_bone_index[i] = 99;
                        teki_getexe_maxlv[i] = 9;
                        teki_tsukamu[i] = true;
                        teki_tsukamu_time[i] = 0;
                        teki_speed[i] = 0.12f;
                        teki_movetype[i] = 1;
                    }
                    //額スライム
                    if (encount_tekino == 4)
                    {
                        setonzumi = 1; teki_no[i] = encount_tekino;
                        teki_pos[i] = new Vector3(50, 0, 10);
                        teki_show[i] = true;
                        teki_tamastock[i] = 50;
                        teki_shoot[i] = false;
                        // Type 4 has the highest lifemax of any type (180) and, together with type
                        // 14, the lowest speed (0.04).
                        teki_lifemax[i] = 180;
                        teki_life[i] = teki_lifemax[i];
                        teki_exp[i] = 100;
                        teki_gold[i] = 100;
                        teki_item[i] = 6;
                        teki_atk[i] = 30;
                        teki_def[i] = 8;
                        teki_ijoatk[i] = 0;
                        teki_ijoatk2[i] = 0;
                        teki_nowmoving[i] = 1999;
                        teki_moveptn[i] = 1;
                        teki_damage[i] = 0;
                        teki_weakness[i] = new Vector3(0, 0, 0);
                        teki_weakness_bone_index[i] = 99;
                        teki_getexe_maxlv[i] = 4;
                        teki_tsukamu[i] = false;
                        teki_tsukamu_time[i] = 0;
                        teki_speed[i] = 0.04f;
                        teki_movetype[i] = 1;
                    }
                    //堕天使
                    if (encount_tekino == 5)
                    {
                        // Type 5 is the only type with movetype 0, and, as set in the model step
                        // above, the only one whose animation starts on clip 7.
                        setonzumi = 1; teki_no[i] = encount_tekino;
                        teki_pos[i] = new Vector3(50, 0, 10);
                        teki_show[i] = true;
                        teki_tamastock[i] = 50;
                        teki_shoot[i] = false;
                        teki_lifemax[i] = 40;
                        teki_life[i] = teki_lifemax[i];
                        teki_exp[i] = 20;
                        teki_gold[i] = 32;
                        teki_item[i] = 2;
                        teki_atk[i] = 50;
                        teki_def[i] = 8;
                        teki_ijoatk[i] = 0;
                        teki_ijoatk2[i] = 1;
                        teki_nowmoving[i] = 1999;
                        teki_moveptn[i] = 1;
                        teki_damage[i] = 0;
                        teki_weakness[i] = new Vector3(0, 0, 0);
                        teki_weakness_bone_index[i] = 99;
                        teki_getexe_maxlv[i] = 4;
                        teki_tsukamu[i] = false;
                        teki_tsukamu_time[i] = 0;
                        teki_speed[i] = 0.1f;
                        teki_movetype[i] = 0;
                    }
                    //殺戮虎
                    if (encount_tekino == 6)
                    {
                        setonzumi = 1; teki_no[i] = encount_tekino;
                        teki_pos[i] = new Vector3(50, 0, 10);
                        teki_show[i] = true;
                        teki_tamastock[i] = 50;
                        teki_shoot[i] = true;
                        teki_lifemax[i] = 30;
                        teki_life[i] = teki_lifemax[i];
                        teki_exp[i] = 32;
                        teki_gold[i] = 48;
                        teki_item[i] = 8;
                        teki_atk[i] = 50;
                        teki_def[i] = 20;
                        // ijoatk is nonzero only for types 3, 11 and 13 (value 1) and types 6 and
                        // 12 (value 2).
                        teki_ijoatk[i] = 2;
                        teki_ijoatk2[i] = 0;
                        teki_nowmoving[i] = 1999;
                        teki_moveptn[i] = 1;
                        teki_damage[i] = 0;
                        teki_weakness[i] = new Vector3(0, 0, 0);
                        teki_weakness_bone_index[i] = 99;
                        teki_getexe_maxlv[i] = 15;
                        teki_tsukamu[i] = false;
                        teki_tsukamu_time[i] = 0;
                        teki_speed[i] = 0.09f;
                        teki_movetype[i] = 21;
                    }
                    //乳剤獣
                    if (encount_tekino == 7)
                    {
                        // Type 7 still receives its full stat block here, even though the model
                        // step above never runs for it.
                        setonzumi = 1; teki_no[i] = encount_tekino;
                        teki_pos[i] = new Vector3(50, 0, 10);
                        teki_show[i] = true;
                        teki_tamastock[i] = 50;
                        teki_shoot[i] = false;
                        teki_lifemax[i] = 30;
                        teki_life[i] = teki_lifemax[i];
                        teki_exp[i] = 40;
                        teki_gold[i] = 50;
                        teki_item[i] = 9;
                        teki_atk[i] = 55;
                        teki_def[i] = 16;
                        teki_ijoatk[i] = 0;
                        teki_ijoatk2[i] = 1;
                        teki_nowmoving[i] = 1999;
                        teki_moveptn[i] = 1;
                        teki_damage[i] = 0;
                        teki_weakness[i] = new Vector3(0, 0, 0);
                        teki_weakness_bone_index[i] = 99;
                        teki_getexe_maxlv[i] = 4;
                        teki_tsukamu[i] = false;
                        teki_tsukamu_time[i] = 0;
                        teki_speed[i] = 0.11f;
                        teki_movetype[i] = 21;
                    }
                    //火ウサギ
                    if (encount_tekino == 8)
                    {
                        setonzumi = 1; teki_no[i] = encount_tekino;
                        teki_pos[i] = new Vector3(50, 0, 10);
                        teki_show[i] = true;
                        teki_tamastock[i] = 50;
                        teki_shoot[i] = false;
                        teki_lifemax[i] = 14;
                        teki_life[i] = teki_lifemax[i];
                        teki_exp[i] = 8;
                        teki_gold[i] = 20;
                        teki_item[i] = 1;
                        teki_atk[i] = 26;
                        teki_def[i] = 6;
                        teki_ijoatk[i] = 0;
                        teki_ijoatk2[i] = 0;
                        teki_nowmoving[i] = 1999;
                        teki_moveptn[i] = 1;
                        teki_damage[i] = 0;
                        // Types 8 and 9 use a negative Y in their weakness offset, while types 1
                        // and 10 use a positive one.
                        teki_weakness[i] = new Vector3(0, -4, 6);
                        teki_weakness_bone_index[i] = 14;
                        teki_getexe_maxlv[i] = 6;
                        teki_tsukamu[i] = true;
                        teki_tsukamu_time[i] = 0;
                        teki_speed[i] = 0.08f;
                        teki_movetype[i] = 1;
                    }
                    //針ウサギ
                    if (encount_tekino == 9)
                    {
                        setonzumi = 1; teki_no[i] = encount_tekino;
                        teki_pos[i] = new Vector3(50, 0, 10);
                        teki_show[i] = true;
                        teki_tamastock[i] = 50;
                        teki_shoot[i] = false;
                        teki_lifemax[i] = 20;
                        teki_life[i] = teki_lifemax[i];
                        teki_exp[i] = 10;
                        teki_gold[i] = 30;
                        teki_item[i] = 6;
                        teki_atk[i] = 35;
                        teki_def[i] = 10;
                        teki_ijoatk[i] = 0;
                        teki_ijoatk2[i] = 0;
                        teki_nowmoving[i] = 1999;
                        teki_moveptn[i] = 1;
                        teki_damage[i] = 0;
                        teki_weakness[i] = new Vector3(0, -4, 3);
                        teki_weakness_bone_index[i] = 14;
                        teki_getexe_maxlv[i] = 9;
                        teki_tsukamu[i] = true;
                        teki_tsukamu_time[i] = 0;
                        teki_speed[i] = 0.08f;
                        teki_movetype[i] = 1;
                    }
                    //キメラスライム
                    if (encount_tekino == 10)
                    {
                        setonzumi = 1; teki_no[i] = encount_tekino;
                        teki_pos[i] = new Vector3(50, 0, 10);
                        teki_show[i] = true;
                        teki_tamastock[i] = 50;
                        teki_shoot[i] = false;
                        teki_lifemax[i] = 30;
                        teki_life[i] = teki_lifemax[i];
                        teki_exp[i] = 32;
                        teki_gold[i] = 40;
                        teki_item[i] = 7;
                        teki_atk[i] = 58;
                        teki_def[i] = 17;
                        teki_ijoatk[i] = 0;
                        teki_ijoatk2[i] = 0;
                        // Type 10's ijoatk2 stays 0 unless ivtfg[26] is positive. The array is
                        // read only once, at spawn, so a later change to it does not affect an
                        // enemy already placed.
                        if (ivtfg[26] > 0)
                        {
                            teki_ijoatk2[i] = 1;
                        }
                        teki_nowmoving[i] = 1999;
                        teki_moveptn[i] = 1;
                        teki_damage[i] = 0;
                        teki_weakness[i] = new Vector3(0, 6, 6);
                        teki_weakness_bone_index[i] = 12;
                        teki_getexe_maxlv[i] = 13;
                        teki_tsukamu[i] = true;
                        teki_tsukamu_time[i] = 0;
                        teki_speed[i] = 0.12f;
                        teki_movetype[i] = 1;
                    }
                    //キメラスパイダー
                    if (encount_tekino == 11)
                    {
                        // Type 11 shares speed 0.12 with types 3, 10 and 13, and starts with shoot
                        // set to true like types 2, 6 and 13.
                        setonzumi = 1; teki_no[i] = encount_tekino;
                        teki_pos[i] = new Vector3(50, 0, 10);
                        teki_show[i] = true;
                        teki_tamastock[i] = 50;
                        teki_shoot[i] = true;
                        teki_lifemax[i] = 20;
                        teki_life[i] = teki_lifemax[i];
                        teki_exp[i] = 22;
                        teki_gold[i] = 40;
                        teki_item[i] = 7;
                        teki_atk[i] = 40;
                        teki_def[i] = 13;
                        teki_ijoatk[i] = 1;
                        teki_ijoatk2[i] = 0;
                        teki_nowmoving[i] = 1999;
                        teki_moveptn[i] = 1;
                        teki_damage[i] = 0;
                        teki_weakness[i] = new Vector3(0, 0, 0);
                        teki_weakness_bone_index[i] = 99;
                        teki_getexe_maxlv[i] = 15;
                        teki_tsukamu[i] = false;
                        teki_tsukamu_time[i] = 0;
                        teki_speed[i] = 0.12f;
                        teki_movetype[i] = 1;
                    }
                    //二首竜
                    if (encount_tekino == 12)
                    {
                        setonzumi = 1; teki_no[i] = encount_tekino;
                        teki_pos[i] = new Vector3(50, 0, 10);
                        teki_show[i] = true;
                        // Type 12 is the only type with a tamastock of 200 instead of 50. It also
                        // has the highest defence (60), speed (0.3) and gold (300).
                        teki_tamastock[i] = 200;
                        teki_shoot[i] = false;
                        teki_lifemax[i] = 160;
                        teki_life[i] = teki_lifemax[i];
                        teki_exp[i] = 100;
                        teki_gold[i] = 300;
                        teki_item[i] = 6;
                        teki_atk[i] = 42;
                        teki_def[i] = 60;
                        teki_ijoatk[i] = 2;
                        teki_ijoatk2[i] = 0;
                        // As with type 10, this condition is checked only at spawn: a type 12
                        // spawned while stage is 27 gets ijoatk2 = 1, and on any other stage it
                        // gets 0.
                        if (stage == 27)
                        {
                            teki_ijoatk2[i] = 1;
                        }
                        teki_nowmoving[i] = 1999;
                        teki_moveptn[i] = 1;
                        teki_damage[i] = 0;
                        teki_weakness[i] = new Vector3(0, 0, 6);
                        teki_weakness_bone_index[i] = 9;
                        teki_getexe_maxlv[i] = 15;
                        teki_tsukamu[i] = false;
                        teki_tsukamu_time[i] = 0;
                        teki_speed[i] = 0.3f;
                        teki_movetype[i] = 1;
                    }
                    //試験体
                    if (encount_tekino == 13)
                    {
                        setonzumi = 1; teki_no[i] = encount_tekino;
                        teki_pos[i] = new Vector3(50, 0, 10);
                        teki_show[i] = true;
                        teki_tamastock[i] = 50;
                        teki_shoot[i] = true;
                        teki_lifemax[i] = 28;
                        teki_life[i] = teki_lifemax[i];
                        teki_exp[i] = 32;
                        teki_gold[i] = 50;
                        // Type 13 is the only type with both ijoatk and ijoatk2 set to 1
                        // regardless of any condition, and the only one with item 25.
                        teki_item[i] = 25;
                        teki_atk[i] = 52;
                        teki_def[i] = 18;
                        teki_ijoatk[i] = 1;
                        teki_ijoatk2[i] = 1;
                        teki_nowmoving[i] = 1999;
                        teki_moveptn[i] = 1;
                        teki_damage[i] = 0;
                        teki_weakness[i] = new Vector3(0, 0, 0);
                        teki_weakness_bone_index[i] = 99;
                        teki_getexe_maxlv[i] = 15;
                        teki_tsukamu[i] = false;
                        teki_tsukamu_time[i] = 0;
                        teki_speed[i] = 0.12f;
                        teki_movetype[i] = 1;
                    }
                    //キメラスライム変異型
                    if (encount_tekino == 14)
                    {
                        setonzumi = 1; teki_no[i] = encount_tekino;
                        teki_pos[i] = new Vector3(50, 0, 10);
                        teki_show[i] = true;
                        teki_tamastock[i] = 50;
                        teki_shoot[i] = false;
                        teki_lifemax[i] = 10;
                        teki_life[i] = teki_lifemax[i];
                        teki_exp[i] = 32;
                        teki_gold[i] = 40;
                        teki_item[i] = 7;
                        teki_atk[i] = 40;
                        teki_def[i] = 15;
                        teki_ijoatk[i] = 0;
                        teki_ijoatk2[i] = 0;
                        teki_nowmoving[i] = 1999;
                        teki_moveptn[i] = 1;
                        teki_damage[i] = 0;
                        teki_weakness[i] = new Vector3(0, 0, 0);
                        teki_weakness_bone_index[i] = 99;
                        teki_getexe_maxlv[i] = 15;
                        teki_tsukamu[i] = false;
                        teki_tsukamu_time[i] = 0;
                        teki_speed[i] = 0.04f;
                        teki_movetype[i] = 1;
                    }
                    // teki_show can be true here only when one of the blocks above has just filled
                    // this slot, because the outer test required it to be false on entry.
                    if (teki_show[i] == true)
                    {
                        // A zero vector means no position was given, so the default (50, 0, 10)
                        // stays; any other value replaces it. The comparison is exact, so a
                        // request for the origin itself keeps the default, while (0, 0, 0.001f)
                        // would be used as given.
                        if (vec != Vector3.Zero)
                        {
                            teki_pos[i] = vec;
                        }
                    }
                }
            }
        }

        // キーの値を数値に変換
        private int CheckKeys(Keys k)
        {
            // Any key outside the nineteen listed below returns 99, including F5 and F9.
            int keyno = 99;
            // The numbering 0 to 18 is shared with KeysImage and SetKeys, so for each listed key
            // SetKeys(CheckKeys(k)) returns k again. The tests are independent ifs, but a key
            // equals at most one constant, so only one of them can match.
            if (k == Keys.A) { keyno = 0; }
            if (k == Keys.B) { keyno = 1; }
            if (k == Keys.C) { keyno = 2; }
            if (k == Keys.D) { keyno = 3; }
            if (k == Keys.M) { keyno = 4; }
            if (k == Keys.N) { keyno = 5; }
            if (k == Keys.S) { keyno = 6; }
            if (k == Keys.W) { keyno = 7; }
            if (k == Keys.X) { keyno = 8; }
            if (k == Keys.Z) { keyno = 9; }
            if (k == Keys.Space) { keyno = 10; }
            if (k == Keys.Enter) { keyno = 11; }
            if (k == Keys.Escape) { keyno = 12; }
            if (k == Keys.LeftShift) { keyno = 13; }
            if (k == Keys.RightShift) { keyno = 14; }
            if (k == Keys.F1) { keyno = 15; }
            if (k == Keys.F2) { keyno = 16; }
            if (k == Keys.F3) { keyno = 17; }
            if (k == Keys.F4) { keyno = 18; }
            return keyno;
        }
        //取り出したキーから画像の位置を取り出す
        private Vector2 KeysImage(Keys k)
        {
            // An unlisted key leaves keyno at 0 and so gets the same cell as A.
            float xpos = 0;
            float ypos = 0;
            int keyno = 0;
            if (k == Keys.A) { keyno = 0; }
            if (k == Keys.B) { keyno = 1; }
            if (k == Keys.C) { keyno = 2; }
            if (k == Keys.D) { keyno = 3; }
            if (k == Keys.M) { keyno = 4; }
            if (k == Keys.N) { keyno = 5; }
            if (k == Keys.S) { keyno = 6; }
            if (k == Keys.W) { keyno = 7; }
            if (k == Keys.X) { keyno = 8; }
            if (k == Keys.Z) { keyno = 9; }
            if (k == Keys.Space) { keyno = 10; }
            if (k == Keys.Enter) { keyno = 11; }
            if (k == Keys.Escape) { keyno = 12; }
            if (k == Keys.LeftShift) { keyno = 13; }
            if (k == Keys.RightShift) { keyno = 14; }
            if (k == Keys.F1) { keyno = 15; }
            if (k == Keys.F2) { keyno = 16; }
            if (k == Keys.F3) { keyno = 17; }
            if (k == Keys.F4) { keyno = 18; }
            // KeysImage also numbers F5 as 19, one past the range CheckKeys returns, and F9 as
            // 100.
            if (k == Keys.F5) { keyno = 19; }
            if (k == Keys.F9) { keyno = 100; }


            // The icon sheet is laid out in 48-pixel cells. Numbers 0 to 9 fill the first row, 10
            // to 19 the second, and F9 sits alone at the start of the third row, at (0, 96).
            if (keyno == 100)
            {
                xpos = 0 * 48;
                ypos = 2 * 48;
            }
            else
            {
                // Example: Enter is 11, which is over 9, so ypos becomes 48 and keyno drops to 1,
                // giving (48, 48). D is 3 and gives (144, 0). F5 is 19 and gives (432, 48).
                if (keyno > 9)
                {
                    ypos = 48;
                    keyno -= 10;
                }
                xpos = keyno * 48;
            }
            // The result is a pixel offset already multiplied by the 48-pixel cell size, not a
            // cell index.
            return (new Vector2(xpos, ypos));
        }
        //数値からキーを取り出す
        private Keys SetKeys(int keyNo)
        {
            // Any number without a case, including 99 from CheckKeys and 19, falls back to A.
            Keys k = Keys.A;
            if (keyNo == 0) { k = Keys.A; }
            if (keyNo == 1) { k = Keys.B; }
            if (keyNo == 2) { k = Keys.C; }
            if (keyNo == 3) { k = Keys.D; }
            if (keyNo == 4) { k = Keys.M; }
            if (keyNo == 5) { k = Keys.N; }
            if (keyNo == 6) { k = Keys.S; }
            if (keyNo == 7) { k = Keys.W; }
            if (keyNo == 8) { k = Keys.X; }
            if (keyNo == 9) { k = Keys.Z; }
            if (keyNo == 10) { k = Keys.Space; }
            if (keyNo == 11) { k = Keys.Enter; }
            if (keyNo == 12) { k = Keys.Escape; }
            if (keyNo == 13) { k = Keys.LeftShift; }
            if (keyNo == 14) { k = Keys.RightShift; }
            if (keyNo == 15) { k = Keys.F1; }
            if (keyNo == 16) { k = Keys.F2; }
            if (keyNo == 17) { k = Keys.F3; }
            if (keyNo == 18) { k = Keys.F4; }
            // 100 maps to F9, matching the numbering in KeysImage; CheckKeys never returns 100.
            if (keyNo == 100) { k = Keys.F9; }
            return k;
        }
    }
}
