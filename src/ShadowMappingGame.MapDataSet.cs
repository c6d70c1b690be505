/*
 * Switches the game's world data to the stage held in stage, numbered 1 to 28, inside the partial
 * ShadowMappingGame class. MapDataSet runs the one matching if block, which loads that stage's
 * models through Content, sets the models it does not use to null, and fills shared tables such as
 * map_exit, map_startpos, stage_teki, shohin and the lighting fields, with a few choices taken
 * from ivtfg flags. After the stage block it runs steps common to every stage that read those
 * fields: the noencount reset, both projection matrices built from farPlane, the bed stand
 * position derived from bed_near and bed_far, and loading of every model named in ModelFilenames
 * with its bone transforms.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SkinnedModel;

namespace ShadowMapping
{
    public partial class ShadowMappingGame : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Reads stage but never assigns it, and each block tests a different value, so at most one
        /// block runs per call. The blocks are separate if statements, so a stage outside 1 to 28
        /// runs none of them. Every field then keeps its previous value, yet the noencount pass,
        /// both projections, the bed adjustment and the ModelFilenames loop below still run on that
        /// old state. Content.Load throws when an asset name cannot be found, and the exception
        /// leaves the remaining setup undone.
        /// </summary>
        void MapDataSet()
        {
            // This default survives only when no stage block matches. farPlane feeds both
            // projection matrices at the end, so a stage that needs a longer view only has to
            // change this value: 1600 for stage 2, 1500 for stages 10 and 24, and 1800 for stages
            // 25 to 27.
            float farPlane = 1000.0f;
            // mzd_y is read only by the bed step near the end, as the Y of map_bed_standpos. It
            // therefore matters only for stages whose bed_near.X is not 9999: stage 4 (-28), stage
            // 9 (0), stage 16 (0) and stage 18 (127). Every stage block resets it, so no earlier
            // value leaks in.
            float mzd_y = 0.0f;
            // The cast makes this a float division; if both sizes are integers, dividing them
            // without it would truncate, so 1280 by 720 would give 1 instead of about 1.778. The
            // ratio goes unchanged into both projection matrices, so the main and secondary views
            // share the same horizontal stretch.
            float aspectRatio = windowWidth / (float)windowHeight;

            // Stage 1 is the only block that touches box_demo_alpha, box_demo_bed, chimamire_hand,
            // kekkon and hocho2, the only one that loads the qsys_msg models, and the only one
            // that can load giseisya. It is also the only block that writes map_bed_standpos and
            // map_bed_standrot directly, since its bed_near keeps the 9999 value that makes the
            // bed step below skip.
            if (stage == 1)
            {
                farPlane = 1000.0f;
                // Each block follows the same trio: gridModel from a noshadowN asset, shadowonly
                // from a shadowonlyN asset or null, and boxModel from boxN or null. ContentManager
                // caches assets by name, so loading a name again on a later visit returns the
                // instance already loaded instead of reading the file again.
                gridModel = Content.Load<Model>("noshadow1");
                shadowonly = null;
                boxModel = Content.Load<Model>("box1");

                // No other block in this method assigns these five fields, so they keep the null
                // set here across later stage changes made through this method.
                box_demo_alpha = null;
                box_demo_bed = null;

                chimamire_hand = null;
                kekkon = null;

                hocho2 = null;

                // ufo_core and ufo_body are both loaded in stages 1, 2 and 3. Stages 13 and 20
                // load only ufo_core and set ufo_body to null, and every other stage nulls both.
                ufo_core = Content.Load<Model>("ufo_core");
                ufo_body = Content.Load<Model>("ufo_body");
                teki12face = null;

                pzl_B_red = null;
                pzl_B_green = null;
                pzl_B_blue = null;

                // The six qsys_msg models are loaded only here. Every other stage block sets all
                // six to null, so they are present only while stage 1 is active.
                qsys_msg1 = Content.Load<Model>("qsys_msg1");
                qsys_msg2 = Content.Load<Model>("qsys_msg2");
                qsys_msg3 = Content.Load<Model>("qsys_msg3");
                qsys_msg2_hide = Content.Load<Model>("qsys_msg2_hide");
                qsys_msg3_hide = Content.Load<Model>("qsys_msg3_hide");
                qsys_msg_r = Content.Load<Model>("qsys_msg_r");

                // Every block sets all four ending_msg fields. Stage 2 loads ending_msg_0 to
                // ending_msg_2, stage 21 loads only ending_msg_here, and all other stages null
                // them.
                ending_msg_0 = null;
                ending_msg_1 = null;
                ending_msg_2 = null;
                ending_msg_here = null;

                // A positive opening_demo loads the three giseisya models and prepares their
                // animation. Zero or a negative value sets all three to null instead, so the
                // giseisya slots are null in every stage except stage 1 with a positive
                // opening_demo.
                if (opening_demo > 0)
                {
                    giseisya[0] = Content.Load<Model>("giseisya_a");
                    giseisya[1] = Content.Load<Model>("giseisya_b");
                    giseisya[2] = Content.Load<Model>("giseisya_c");

                    // The loop visits every index up to giseisya.Length while only indices 0 to 2
                    // are loaded above, so it relies on the array having exactly three slots.
                    // teki_animationPlayer, teki_clip and teki_clip2 are indexed by the same i and
                    // must be at least as long.
                    for (int i = 0; i < giseisya.Length; i++)
                    {
                        foreach (ModelMesh mesh in giseisya[i].Meshes)
                        {
                            foreach (ModelMeshPart meshPart in mesh.MeshParts)
                            {
                                // Only parts whose effect is a SkinnedEffect are swapped. The as
                                // cast yields null for any other effect type, and such parts keep
                                // their current effect.
                                SkinnedEffect oldEffect = meshPart.Effect as SkinnedEffect;
                                if (oldEffect != null)
                                {
                                    // A separate CustomSkinnedEffect is built for each part from
                                    // the shared customEffect, so parts do not share one
                                    // replacement instance and each holds its own copied settings.
                                    SkinnedEffectExtension.CustomSkinnedEffect newEffect =
                                        new SkinnedEffectExtension.CustomSkinnedEffect(customEffect);

                                    // The old settings are copied before meshPart.Effect is
                                    // replaced, because oldEffect is the only remaining reference
                                    // to them once the part points at the new effect.
                                    newEffect.CopyFromSkinnedEffect(oldEffect);
                                    meshPart.Effect = newEffect;
                                }
                            }
                        }

                        // The skinning data comes from the model's Tag, and the as cast gives null
                        // if the Tag holds anything else. The lookups need clips named motion_01
                        // and motion_02 in AnimationClips. One AnimationPlayer is created per
                        // model, so each of the three animates independently.
                        SkinningData skinningData = giseisya[i].Tag as SkinningData;
                        teki_animationPlayer[i] = new AnimationPlayer(skinningData);
                        teki_clip[i] = skinningData.AnimationClips["motion_01"];
                        teki_clip2[i] = skinningData.AnimationClips["motion_02"];

                        // Only the first clip is started here; teki_clip2 is stored but not played
                        // by this method.
                        teki_animationPlayer[i].StartClip(teki_clip[i]);
                    }
                }
                else
                {
                    // Clearing all three slots when no opening demo runs keeps models from an
                    // earlier stage 1 visit from lingering in giseisya.
                    giseisya[0] = null;
                    giseisya[1] = null;
                    giseisya[2] = null;
                }

                // Slot 0 of ModelFilenames gets this stage's tripicN asset name. The loop at the
                // end of the method loads it together with any other entries. Stages 25, 26 and 27
                // all use tripic25.
                ModelFilenames[0] = "tripic1";

                // The map_exit tables are parallel five-slot arrays indexed by exit number.
                // map_exit holds the exit model, and map_exit_startstage, map_exit_startposno,
                // map_exit_door and map_exit_se hold values for the same index. Every block writes
                // all five slots of each table, so no exit data from the previous stage survives.
                // Stage 1 has a single exit model, in slot 0.
                map_exit[0] = Content.Load<Model>("map1_exit0");
                map_exit[1] = null;
                map_exit[2] = null;
                map_exit[3] = null;
                map_exit[4] = null;
                // Startstage values lie in the same 1 to 28 range as the stage numbers this method
                // handles, with 0 in unused slots. The data is written in pairs: stage 1's exit 0
                // names stage 2 with startposno 0, and stage 2's exit 0 names stage 1 with
                // startposno 0.
                map_exit_startstage[0] = 2;
                map_exit_startstage[1] = 0;
                map_exit_startstage[2] = 0;
                map_exit_startstage[3] = 0;
                map_exit_startstage[4] = 0;
                map_exit_startposno[0] = 0;
                map_exit_startposno[1] = 0;
                map_exit_startposno[2] = 0;
                map_exit_startposno[3] = 0;
                map_exit_startposno[4] = 0;
                // Door value 100 marks this exit and 99 fills the empty slots. Other stages also
                // use 15, 16, 17, 18, 19, 98 and 0, which this method stores without interpreting.
                map_exit_door[0] = 100;
                map_exit_door[1] = 99;
                map_exit_door[2] = 99;
                map_exit_door[3] = 99;
                map_exit_door[4] = 99;
                // map_startpos also has five slots and every block writes all of them. Stage 1
                // fills only slot 0, at (250, 0, 0), and zeros the rest.
                map_startpos[0] = new Vector3(250, 0, 0);
                map_startpos[1] = new Vector3(0, 0, 0);
                map_startpos[2] = new Vector3(0, 0, 0);
                map_startpos[3] = new Vector3(0, 0, 0);
                map_startpos[4] = new Vector3(0, 0, 0);
                // map_exit_se holds a small integer per exit: 3 here and in stages 2 and 3, 1 or 2
                // in later stages, and 0 in the unused slots of most stages.
                map_exit_se[0] = 3;
                map_exit_se[1] = 0;
                map_exit_se[2] = 0;
                map_exit_se[3] = 0;
                map_exit_se[4] = 0;
                // stage_teki has four slots and every block writes all of them. Stages 5, 6, 7,
                // 11, 12 and 14 choose some of these values from ivtfg flags instead of fixed
                // numbers.
                stage_teki[0] = 1;
                stage_teki[1] = 1;
                stage_teki[2] = 1;
                stage_teki[3] = 1;
                // Stage 1 turns handylight_on off and uses light direction (1, 1, -1). Across the
                // method, every block that sets handylight_on to true also uses the direction
                // (-1/3, 0.2, 2/3), except stage 25, which uses (1, -1, 0).
                handylight_on = false;
                lightDir = new Vector3(1, 1, -1);
                // shohin has seven slots, filled here with 99 followed by six other values. Most
                // later stages reuse the sequence 99, 11, 2, 3, 99, 99, 99, while stages 1, 3, 11,
                // 12, 13, 17, 18, 22 and 28 set lists of their own.
                shohin[0] = 99;
                shohin[1] = 2;
                shohin[2] = 3;
                shohin[3] = 11;
                shohin[4] = 21;
                shohin[5] = 22;
                shohin[6] = 23;
                // shonin_pos is (0, 0, 0) here, as in most stages. Stages 2, 3, 11, 12, 13, 17,
                // 18, 22 and 28 give it a non-zero position.
                shonin_pos = new Vector3(0, 0, 0);
                // A bed_near.X of 9999 is what the bed step at the end tests to skip its work.
                // Stages with this value keep the map_bed_standpos and map_bed_standrot they had
                // before, except stage 1, which assigns them just below.
                bed_near = new Vector2(9999f, 9999f);
                bed_far = new Vector2(9999f, 9999f);
                mzd_y = 0.0f;
                // Stage 1 sets the stand position and facing directly, (216, 16, 116) facing (0,
                // 0, -1), instead of deriving them from bed_near and bed_far.
                map_bed_standpos = new Vector3(216.0f, 16.0f, 116.0f);
                map_bed_standrot = new Vector3(0, 0, -1);
                // map_notesc is false here. Stages 7, 15, 24, 25, 26, 27 and 28 set it to true.
                map_notesc = false;
            }
            // Stage 2 is the only stage with a 1600 far plane. It does not touch the box_demo,
            // chimamire_hand, kekkon or hocho2 fields, so they keep their previous values.
            if (stage == 2)
            {
                farPlane = 1600.0f;
                gridModel = Content.Load<Model>("noshadow2");
                shadowonly = null;
                boxModel = Content.Load<Model>("box2");

                ufo_core = Content.Load<Model>("ufo_core");
                ufo_body = Content.Load<Model>("ufo_body");
                teki12face = null;

                pzl_B_red = null;
                pzl_B_green = null;
                pzl_B_blue = null;

                qsys_msg1 = null;
                qsys_msg2 = null;
                qsys_msg3 = null;
                qsys_msg2_hide = null;
                qsys_msg3_hide = null;
                qsys_msg_r = null;

                // Stage 2 is the only stage that loads ending_msg_0 to ending_msg_2.
                ending_msg_0 = Content.Load<Model>("ending_msg_0");
                ending_msg_1 = Content.Load<Model>("ending_msg_1");
                ending_msg_2 = Content.Load<Model>("ending_msg_2");
                ending_msg_here = null;

                giseisya[0] = null;
                giseisya[1] = null;
                giseisya[2] = null;

                ModelFilenames[0] = "tripic2";

                // Stage 2 has two exit models. Exit 0 leads back to stage 1 and exit 1 leads to
                // stage 3, whose own exit 0 names stage 2 with startposno 1.
                map_exit[0] = Content.Load<Model>("map2_exit0");
                map_exit[1] = Content.Load<Model>("map2_exit1");
                map_exit[2] = null;
                map_exit[3] = null;
                map_exit[4] = null;
                map_exit_startstage[0] = 1;
                map_exit_startstage[1] = 3;
                map_exit_startstage[2] = 4;
                map_exit_startstage[3] = 0;
                map_exit_startstage[4] = 0;
                map_exit_startposno[0] = 0;
                map_exit_startposno[1] = 0;
                map_exit_startposno[2] = 2;
                map_exit_startposno[3] = 0;
                map_exit_startposno[4] = 0;
                map_exit_door[0] = 100;
                map_exit_door[1] = 100;
                map_exit_door[2] = 99;
                map_exit_door[3] = 99;
                map_exit_door[4] = 99;
                // Stages that point an exit at stage 2 use startposno 0 (stage 1), 1 (stage 3) and
                // 2 (stage 23), matching the three filled start positions here.
                map_startpos[0] = new Vector3(-28f, 0, 0);
                map_startpos[1] = new Vector3(400f, 0, -549f);
                map_startpos[2] = new Vector3(400, 0, 550);
                map_startpos[3] = new Vector3(0, 0, 0);
                map_startpos[4] = new Vector3(0, 0, 0);
                map_exit_se[0] = 3;
                map_exit_se[1] = 3;
                map_exit_se[2] = 0;
                map_exit_se[3] = 0;
                map_exit_se[4] = 0;
                stage_teki[0] = 1;
                stage_teki[1] = 1;
                stage_teki[2] = 1;
                stage_teki[3] = 1;
                handylight_on = false;
                // Stage 2 lights along (2, 1, 0). As in every stage, the vector is stored as
                // written; this method does not normalize it.
                lightDir = new Vector3(2, 1, 0);
                shohin[0] = 99;
                shohin[1] = 11;
                shohin[2] = 2;
                shohin[3] = 3;
                shohin[4] = 99;
                shohin[5] = 99;
                shohin[6] = 99;
                shonin_pos = new Vector3(-1f, 1f, -1f);
                bed_near = new Vector2(9999f, 9999f);
                bed_far = new Vector2(9999f, 9999f);
                mzd_y = 0.0f;
                map_notesc = false;
            }
            // Stage 3 has a single exit, back to stage 2 with startposno 1, and a 1000 far plane.
            if (stage == 3)
            {
                farPlane = 1000.0f;
                gridModel = Content.Load<Model>("noshadow3");
                shadowonly = null;
                boxModel = Content.Load<Model>("box3");

                ufo_core = Content.Load<Model>("ufo_core");
                ufo_body = Content.Load<Model>("ufo_body");
                teki12face = null;

                pzl_B_red = null;
                pzl_B_green = null;
                pzl_B_blue = null;

                qsys_msg1 = null;
                qsys_msg2 = null;
                qsys_msg3 = null;
                qsys_msg2_hide = null;
                qsys_msg3_hide = null;
                qsys_msg_r = null;

                ending_msg_0 = null;
                ending_msg_1 = null;
                ending_msg_2 = null;
                ending_msg_here = null;

                giseisya[0] = null;
                giseisya[1] = null;
                giseisya[2] = null;

                ModelFilenames[0] = "tripic3";

                map_exit[0] = Content.Load<Model>("map3_exit0");
                map_exit[1] = null;
                map_exit[2] = null;
                map_exit[3] = null;
                map_exit[4] = null;
                map_exit_startstage[0] = 2;
                map_exit_startstage[1] = 0;
                map_exit_startstage[2] = 0;
                map_exit_startstage[3] = 0;
                map_exit_startstage[4] = 0;
                map_exit_startposno[0] = 1;
                map_exit_startposno[1] = 0;
                map_exit_startposno[2] = 0;
                map_exit_startposno[3] = 0;
                map_exit_startposno[4] = 0;
                map_exit_door[0] = 100;
                map_exit_door[1] = 99;
                map_exit_door[2] = 99;
                map_exit_door[3] = 99;
                map_exit_door[4] = 99;
                map_startpos[0] = new Vector3(-33f, 0, 0);
                map_startpos[1] = new Vector3(0, 0, 0);
                map_startpos[2] = new Vector3(0, 0, 0);
                map_startpos[3] = new Vector3(0, 0, 0);
                map_startpos[4] = new Vector3(0, 0, 0);
                map_exit_se[0] = 3;
                map_exit_se[1] = 3;
                map_exit_se[2] = 3;
                map_exit_se[3] = 0;
                map_exit_se[4] = 0;
                stage_teki[0] = 1;
                stage_teki[1] = 1;
                stage_teki[2] = 1;
                stage_teki[3] = 1;
                handylight_on = false;
                lightDir = new Vector3(1, 1, -1);
                shohin[0] = 99;
                shohin[1] = 4;
                shohin[2] = 7;
                shohin[3] = 8;
                shohin[4] = 9;
                shohin[5] = 21;
                shonin_pos = new Vector3(100f, 0f, 100f);
                bed_near = new Vector2(9999f, 9999f);
                bed_far = new Vector2(9999f, 9999f);
                mzd_y = 0.0f;
                map_notesc = false;
            }
            // Stage 4 is the first stage with a shadowonly model. Stages 4 to 27 all load one,
            // while stages 1 to 3 and 28 set it to null.
            if (stage == 4)
            {
                farPlane = 1000.0f;
                gridModel = Content.Load<Model>("noshadow4");
                shadowonly = Content.Load<Model>("shadowonly4");
                boxModel = Content.Load<Model>("box4");

                ufo_core = null;
                ufo_body = null;
                teki12face = null;

                pzl_B_red = null;
                pzl_B_green = null;
                pzl_B_blue = null;

                qsys_msg1 = null;
                qsys_msg2 = null;
                qsys_msg3 = null;
                qsys_msg2_hide = null;
                qsys_msg3_hide = null;
                qsys_msg_r = null;

                ending_msg_0 = null;
                ending_msg_1 = null;
                ending_msg_2 = null;
                ending_msg_here = null;

                giseisya[0] = null;
                giseisya[1] = null;
                giseisya[2] = null;

                ModelFilenames[0] = "tripic4";

                map_exit[0] = Content.Load<Model>("map4_exit0");
                map_exit[1] = Content.Load<Model>("map4_exit1");
                map_exit[2] = null;
                map_exit[3] = null;
                map_exit[4] = null;
                // Stage 4's exits lead to stages 6 and 5, both with startposno 0. Stage 5's exit 0
                // names stage 4 with startposno 1 and stage 6's exit 0 names it with 0.
                map_exit_startstage[0] = 6;
                map_exit_startstage[1] = 5;
                map_exit_startstage[2] = 0;
                map_exit_startstage[3] = 0;
                map_exit_startstage[4] = 0;
                map_exit_startposno[0] = 0;
                map_exit_startposno[1] = 0;
                map_exit_startposno[2] = 0;
                map_exit_startposno[3] = 0;
                map_exit_startposno[4] = 0;
                map_exit_door[0] = 100;
                map_exit_door[1] = 100;
                map_exit_door[2] = 99;
                map_exit_door[3] = 99;
                map_exit_door[4] = 99;
                // Unlike stages 1 to 3, these start positions have non-zero Y values: -24, -189
                // and -40.
                map_startpos[0] = new Vector3(-300, -24, 180);
                map_startpos[1] = new Vector3(-350, -189, 0);
                map_startpos[2] = new Vector3(-66, -40, -163);
                map_startpos[3] = new Vector3(0, 0, 0);
                map_startpos[4] = new Vector3(0, 0, 0);
                // Stage 4 switches its map_exit_se values to 1, the value most later stages use.
                map_exit_se[0] = 1;
                map_exit_se[1] = 1;
                map_exit_se[2] = 0;
                map_exit_se[3] = 0;
                map_exit_se[4] = 0;
                stage_teki[0] = 1;
                stage_teki[1] = 1;
                stage_teki[2] = 1;
                stage_teki[3] = 1;
                handylight_on = false;
                lightDir = new Vector3(1, 1, 1);
                shohin[0] = 99;
                shohin[1] = 11;
                shohin[2] = 2;
                shohin[3] = 3;
                shohin[4] = 99;
                shohin[5] = 99;
                shohin[6] = 99;
                shonin_pos = new Vector3(0, 0, 0);
                // Stage 4 is the first stage with bed coordinates. Near (323.69, 232.40) is larger
                // than far (230.76, 185.67) in both axes, so the bed step picks its first case.
                // That gives stand position (276.76, -28, 171.67) facing (0, 0, -1), and the box
                // widens to near (343.69, 252.40) and far (210.76, 165.67).
                bed_near = new Vector2(323.69f, 232.40f);
                bed_far = new Vector2(230.76f, 185.67f);
                // This -28 becomes the Y of the derived stand position. It is the only negative
                // mzd_y in the method; stage 18 uses 127.
                mzd_y = -28.0f;
                map_notesc = false;
            }
            // Stage 5 has three exits, to stages 4, 7 and 13, and is the first block that chooses
            // stage_teki values from ivtfg.
            if (stage == 5)
            {
                farPlane = 1000;
                gridModel = Content.Load<Model>("noshadow5");
                shadowonly = Content.Load<Model>("shadowonly5");
                boxModel = Content.Load<Model>("box5");

                ufo_core = null;
                ufo_body = null;
                teki12face = null;

                pzl_B_red = null;
                pzl_B_green = null;
                pzl_B_blue = null;

                qsys_msg1 = null;
                qsys_msg2 = null;
                qsys_msg3 = null;
                qsys_msg2_hide = null;
                qsys_msg3_hide = null;
                qsys_msg_r = null;

                ending_msg_0 = null;
                ending_msg_1 = null;
                ending_msg_2 = null;
                ending_msg_here = null;

                giseisya[0] = null;
                giseisya[1] = null;
                giseisya[2] = null;

                ModelFilenames[0] = "tripic5";

                map_exit[0] = Content.Load<Model>("map5_exit0");
                map_exit[1] = Content.Load<Model>("map5_exit1");
                map_exit[2] = Content.Load<Model>("map5_exit2");
                map_exit[3] = null;
                map_exit[4] = null;
                map_exit_startstage[0] = 4;
                map_exit_startstage[1] = 7;
                map_exit_startstage[2] = 13;
                map_exit_startstage[3] = 0;
                map_exit_startstage[4] = 0;
                map_exit_startposno[0] = 1;
                map_exit_startposno[1] = 0;
                map_exit_startposno[2] = 0;
                map_exit_startposno[3] = 0;
                map_exit_startposno[4] = 0;
                map_exit_door[0] = 100;
                map_exit_door[1] = 100;
                map_exit_door[2] = 100;
                map_exit_door[3] = 99;
                map_exit_door[4] = 99;
                map_startpos[0] = new Vector3(465, 0, -21);
                // The Z values are built from multiples of 15: 3 * 15.00f + 1 is 46 and 10 *
                // 15.00f - 8 is 142, so slots 1 and 2 sit at (-124, 0, 46) and (-124, 0, 142).
                map_startpos[1] = new Vector3(-124, 0, (3 * 15.00f + 1));
                map_startpos[2] = new Vector3(-124, 0, (10 * 15.00f) - 8);
                map_startpos[3] = new Vector3(0, 0, 0);
                map_startpos[4] = new Vector3(0, 0, 0);
                map_exit_se[0] = 1;
                map_exit_se[1] = 1;
                map_exit_se[2] = 2;
                map_exit_se[3] = 0;
                map_exit_se[4] = 0;
                // An ivtfg[54] of exactly 3 picks 3 and 6 for the first two stage_teki slots. Any
                // other value, including 1 or 2, picks 1 and 8. Slots 2 and 3 are the same either
                // way.
                if (ivtfg[54] == 3)
                {
                    stage_teki[0] = 3;
                    stage_teki[1] = 6;
                }
                else
                {
                    stage_teki[0] = 1;
                    stage_teki[1] = 8;
                }
                stage_teki[2] = 9;
                stage_teki[3] = 11;
                // Stage 5 is the first stage with handylight_on true. The light direction
                // evaluates to about (-0.333, 0.2, 0.667), a vector of length about 0.77. The same
                // expression recurs in every later stage that turns the hand light on, except
                // stage 25.
                handylight_on = true;
                lightDir = new Vector3(-(2.0f / 6.0f), (1.2f / 6.0f), (4.0f / 6.0f));
                shohin[0] = 99;
                shohin[1] = 11;
                shohin[2] = 2;
                shohin[3] = 3;
                shohin[4] = 99;
                shohin[5] = 99;
                shohin[6] = 99;
                shonin_pos = new Vector3(0f, 0f, 0f);
                bed_near = new Vector2(9999f, 9999f);
                bed_far = new Vector2(9999f, 9999f);
                mzd_y = 0.0f;
                map_notesc = false;
            }
            // Stage 6 has four exit models, leading to stages 4, 11, 12 and 28. Those stages come
            // back here with startposno 1 (stage 11), 2 (stage 12) and 3 (stage 28), matching the
            // four filled start positions below.
            if (stage == 6)
            {
                farPlane = 1000;
                gridModel = Content.Load<Model>("noshadow6");
                shadowonly = Content.Load<Model>("shadowonly6");
                boxModel = Content.Load<Model>("box6");

                ufo_core = null;
                ufo_body = null;
                teki12face = null;

                pzl_B_red = null;
                pzl_B_green = null;
                pzl_B_blue = null;

                qsys_msg1 = null;
                qsys_msg2 = null;
                qsys_msg3 = null;
                qsys_msg2_hide = null;
                qsys_msg3_hide = null;
                qsys_msg_r = null;

                ending_msg_0 = null;
                ending_msg_1 = null;
                ending_msg_2 = null;
                ending_msg_here = null;

                giseisya[0] = null;
                giseisya[1] = null;
                giseisya[2] = null;

                ModelFilenames[0] = "tripic6";

                map_exit[0] = Content.Load<Model>("map6_exit0");
                map_exit[1] = Content.Load<Model>("map6_exit1");
                map_exit[2] = Content.Load<Model>("map6_exit2");
                map_exit[3] = Content.Load<Model>("map6_exit3");
                map_exit[4] = null;
                map_exit_startstage[0] = 4;
                map_exit_startstage[1] = 11;
                map_exit_startstage[2] = 12;
                map_exit_startstage[3] = 28;
                map_exit_startstage[4] = 0;
                map_exit_startposno[0] = 0;
                map_exit_startposno[1] = 0;
                map_exit_startposno[2] = 0;
                map_exit_startposno[3] = 0;
                map_exit_startposno[4] = 0;
                map_exit_door[0] = 100;
                // Exits 1 and 2 carry door values 17 and 15 instead of the 100 used on exits 0 and
                // 3.
                map_exit_door[1] = 17;
                map_exit_door[2] = 15;
                map_exit_door[3] = 100;
                map_exit_door[4] = 99;
                map_startpos[0] = new Vector3(-61, 0, 0);
                // -(35 * 15 - 11) is -514, 4 * 15 is 60 and 14 * 15 + 3 is 213, so slots 1 and 2
                // share X -514 and differ only in Z. Slot 3 is (-60, 0, 303), since -4 * 15 is
                // -60.
                map_startpos[1] = new Vector3(-(35 * 15 - 11), 0, 4 * 15);
                map_startpos[2] = new Vector3(-(35 * 15 - 11), 0, 14 * 15 + 3);
                map_startpos[3] = new Vector3(-4 * 15, 0, 20 * 15 + 3);
                map_startpos[4] = new Vector3(0, 0, 0);
                map_exit_se[0] = 1;
                map_exit_se[1] = 1;
                map_exit_se[2] = 2;
                map_exit_se[3] = 1;
                map_exit_se[4] = 0;
                // An ivtfg[25] of 0 picks 1 and 8 for slots 0 and 1, and any positive value picks
                // 9 and 11. These are two separate ifs, so a negative value matches neither and
                // slots 0 and 1 keep the values from the previous stage.
                if (ivtfg[25] == 0)
                {
                    stage_teki[0] = 1;
                    stage_teki[1] = 8;
                }
                if (ivtfg[25] > 0)
                {
                    stage_teki[0] = 9;
                    stage_teki[1] = 11;
                }
                // This test is an if/else, so exactly one pair is written: 2 and 3 when ivtfg[26]
                // is 0, otherwise 10 and 13.
                if (ivtfg[26] == 0)
                {
                    stage_teki[2] = 2;
                    stage_teki[3] = 3;
                }
                else
                {
                    stage_teki[2] = 10;
                    stage_teki[3] = 13;
                }
                handylight_on = true;
                lightDir = new Vector3(-(2.0f / 6.0f), (1.2f / 6.0f), (4.0f / 6.0f));
                shohin[0] = 99;
                shohin[1] = 11;
                shohin[2] = 2;
                shohin[3] = 3;
                shohin[4] = 99;
                shohin[5] = 99;
                shohin[6] = 99;
                shonin_pos = new Vector3(0f, 0f, 0f);
                bed_near = new Vector2(9999f, 9999f);
                bed_far = new Vector2(9999f, 9999f);

                mzd_y = 0.0f;
                map_notesc = false;
            }
            // Stage 7 links to stage 5 and has two separate exits into stage 8, with startposno 0
            // and 1. Stage 8's first two exits come back here with startposno 1 and 2, and stage 5
            // arrives with 0.
            if (stage == 7)
            {
                farPlane = 1000;
                gridModel = Content.Load<Model>("noshadow7");
                shadowonly = Content.Load<Model>("shadowonly7");
                boxModel = Content.Load<Model>("box7");

                ufo_core = null;
                ufo_body = null;
                teki12face = null;

                pzl_B_red = null;
                pzl_B_green = null;
                pzl_B_blue = null;

                qsys_msg1 = null;
                qsys_msg2 = null;
                qsys_msg3 = null;
                qsys_msg2_hide = null;
                qsys_msg3_hide = null;
                qsys_msg_r = null;

                ending_msg_0 = null;
                ending_msg_1 = null;
                ending_msg_2 = null;
                ending_msg_here = null;

                giseisya[0] = null;
                giseisya[1] = null;
                giseisya[2] = null;

                ModelFilenames[0] = "tripic7";

                map_exit[0] = Content.Load<Model>("map7_exit0");
                map_exit[1] = Content.Load<Model>("map7_exit1");
                map_exit[2] = Content.Load<Model>("map7_exit2");
                map_exit[3] = null;
                map_exit[4] = null;
                map_exit_startstage[0] = 5;
                map_exit_startstage[1] = 8;
                map_exit_startstage[2] = 8;
                map_exit_startstage[3] = 0;
                map_exit_startstage[4] = 0;
                map_exit_startposno[0] = 1;
                map_exit_startposno[1] = 0;
                map_exit_startposno[2] = 1;
                map_exit_startposno[3] = 0;
                map_exit_startposno[4] = 0;
                map_exit_door[0] = 100;
                map_exit_door[1] = 100;
                map_exit_door[2] = 100;
                map_exit_door[3] = 99;
                map_exit_door[4] = 99;
                map_startpos[0] = new Vector3(166, 0, -53);
                // -(19 * 15) is -285 and 2 * 15 + 7 is 37, so this slot is (-285, 0, 37).
                map_startpos[1] = new Vector3(-(19 * 15), 0, 2 * 15 + 7);
                map_startpos[2] = new Vector3(-325, 0, 244);
                map_startpos[3] = new Vector3(0, 0, 0);
                map_startpos[4] = new Vector3(0, 0, 0);
                map_exit_se[0] = 1;
                map_exit_se[1] = 1;
                map_exit_se[2] = 1;
                map_exit_se[3] = 0;
                map_exit_se[4] = 0;
                // Slot 0 depends on ivtfg[54] and slot 1 on ivtfg[26], independently. For example,
                // ivtfg[54] = 3 with ivtfg[26] = 0 makes the four slots 3, 9, 6, 11.
                if (ivtfg[54] == 3)
                {
                    stage_teki[0] = 3;
                }
                else
                {
                    stage_teki[0] = 1;
                }
                if (ivtfg[26] > 0)
                {
                    stage_teki[1] = 10;
                }
                else
                {
                    stage_teki[1] = 9;
                }
                stage_teki[2] = 6;
                stage_teki[3] = 11;
                handylight_on = false;
                lightDir = new Vector3(-1f, 0.5f, -1f);
                shohin[0] = 99;
                shohin[1] = 11;
                shohin[2] = 2;
                shohin[3] = 3;
                shohin[4] = 99;
                shohin[5] = 99;
                shohin[6] = 99;
                shonin_pos = new Vector3(0f, 0f, 0f);
                bed_near = new Vector2(9999f, 9999f);
                bed_far = new Vector2(9999f, 9999f);
                mzd_y = 0.0f;
                // Stage 7 is the first stage that sets map_notesc to true.
                map_notesc = true;
            }
            // Stage 8 has four exits: two back to stage 7, one to stage 9 and one to stage 11, the
            // last with door value 18. Its start positions include raised Y values of 56 and 12.
            if (stage == 8)
            {
                farPlane = 1000;
                gridModel = Content.Load<Model>("noshadow8");
                shadowonly = Content.Load<Model>("shadowonly8");
                boxModel = Content.Load<Model>("box8");

                ufo_core = null;
                ufo_body = null;
                teki12face = null;

                pzl_B_red = null;
                pzl_B_green = null;
                pzl_B_blue = null;

                qsys_msg1 = null;
                qsys_msg2 = null;
                qsys_msg3 = null;
                qsys_msg2_hide = null;
                qsys_msg3_hide = null;
                qsys_msg_r = null;

                ending_msg_0 = null;
                ending_msg_1 = null;
                ending_msg_2 = null;
                ending_msg_here = null;

                giseisya[0] = null;
                giseisya[1] = null;
                giseisya[2] = null;

                ModelFilenames[0] = "tripic8";

                map_exit[0] = Content.Load<Model>("map8_exit0");
                map_exit[1] = Content.Load<Model>("map8_exit1");
                map_exit[2] = Content.Load<Model>("map8_exit2");
                map_exit[3] = Content.Load<Model>("map8_exit3");
                map_exit[4] = null;
                map_exit_startstage[0] = 7;
                map_exit_startstage[1] = 7;
                map_exit_startstage[2] = 9;
                map_exit_startstage[3] = 11;
                map_exit_startstage[4] = 0;
                map_exit_startposno[0] = 1;
                map_exit_startposno[1] = 2;
                map_exit_startposno[2] = 0;
                map_exit_startposno[3] = 2;
                map_exit_startposno[4] = 0;
                map_exit_door[0] = 100;
                map_exit_door[1] = 100;
                map_exit_door[2] = 100;
                map_exit_door[3] = 18;
                map_exit_door[4] = 99;
                map_startpos[0] = new Vector3(243, 0, 301);
                map_startpos[1] = new Vector3(123, 0, 595);
                map_startpos[2] = new Vector3(-284, 56, -729);
                map_startpos[3] = new Vector3(269, 12, -359);
                map_startpos[4] = new Vector3(0, 0, 0);
                map_exit_se[0] = 1;
                map_exit_se[1] = 1;
                map_exit_se[2] = 1;
                map_exit_se[3] = 1;
                map_exit_se[4] = 0;
                stage_teki[0] = 2;
                stage_teki[1] = 3;
                stage_teki[2] = 6;
                stage_teki[3] = 11;
                handylight_on = false;
                lightDir = new Vector3(0.5f, 0.5f, 1f);
                shohin[0] = 99;
                shohin[1] = 11;
                shohin[2] = 2;
                shohin[3] = 3;
                shohin[4] = 99;
                shohin[5] = 99;
                shohin[6] = 99;
                shonin_pos = new Vector3(0f, 0f, 0f);
                bed_near = new Vector2(9999f, 9999f);
                bed_far = new Vector2(9999f, 9999f);
                mzd_y = 0.0f;
                map_notesc = false;
            }
            // Stage 9 links stages 8 and 10 and is the second stage with bed coordinates.
            if (stage == 9)
            {
                farPlane = 1000;
                gridModel = Content.Load<Model>("noshadow9");
                shadowonly = Content.Load<Model>("shadowonly9");
                boxModel = Content.Load<Model>("box9");

                ufo_core = null;
                ufo_body = null;
                teki12face = null;

                pzl_B_red = null;
                pzl_B_green = null;
                pzl_B_blue = null;

                qsys_msg1 = null;
                qsys_msg2 = null;
                qsys_msg3 = null;
                qsys_msg2_hide = null;
                qsys_msg3_hide = null;
                qsys_msg_r = null;

                ending_msg_0 = null;
                ending_msg_1 = null;
                ending_msg_2 = null;
                ending_msg_here = null;

                giseisya[0] = null;
                giseisya[1] = null;
                giseisya[2] = null;

                ModelFilenames[0] = "tripic9";

                map_exit[0] = Content.Load<Model>("map9_exit0");
                map_exit[1] = Content.Load<Model>("map9_exit1");
                map_exit[2] = null;
                map_exit[3] = null;
                map_exit[4] = null;
                map_exit_startstage[0] = 8;
                map_exit_startstage[1] = 10;
                map_exit_startstage[2] = 0;
                map_exit_startstage[3] = 0;
                map_exit_startstage[4] = 0;
                map_exit_startposno[0] = 2;
                map_exit_startposno[1] = 0;
                map_exit_startposno[2] = 0;
                map_exit_startposno[3] = 0;
                map_exit_startposno[4] = 0;
                map_exit_door[0] = 100;
                map_exit_door[1] = 100;
                map_exit_door[2] = 99;
                map_exit_door[3] = 99;
                map_exit_door[4] = 99;
                map_startpos[0] = new Vector3(119, 0, 87);
                map_startpos[1] = new Vector3(6, 0, -144);
                map_startpos[2] = new Vector3(0, 0, 0);
                map_startpos[3] = new Vector3(0, 0, 0);
                map_startpos[4] = new Vector3(0, 0, 0);
                map_exit_se[0] = 1;
                map_exit_se[1] = 1;
                map_exit_se[2] = 0;
                map_exit_se[3] = 0;
                map_exit_se[4] = 0;
                stage_teki[0] = 1;
                stage_teki[1] = 2;
                stage_teki[2] = 3;
                stage_teki[3] = 5;
                handylight_on = false;
                lightDir = new Vector3(-0.5f, 0.75f, -0.5f);
                shohin[0] = 99;
                shohin[1] = 11;
                shohin[2] = 2;
                shohin[3] = 3;
                shohin[4] = 99;
                shohin[5] = 99;
                shohin[6] = 99;
                shonin_pos = new Vector3(0f, 0f, 0f);
                // Near (-25.34, 143.66) is larger than far (-118.27, 96.92) in both axes, so the
                // first bed case applies. The stand position becomes (-72.27, 0, 82.92) facing (0,
                // 0, -1), and the box widens to near (-5.34, 163.66) and far (-138.27, 76.92).
                bed_near = new Vector2(-25.34f, 143.66f);
                bed_far = new Vector2(-118.27f, 96.92f);
                mzd_y = 0.0f;
                map_notesc = false;
            }
            // Stage 10 uses a 1500 far plane. With the near plane of 1, that makes its
            // projection's depth range 1500:1.
            if (stage == 10)
            {
                farPlane = 1500;
                gridModel = Content.Load<Model>("noshadow10");
                shadowonly = Content.Load<Model>("shadowonly10");
                boxModel = Content.Load<Model>("box10");

                ufo_core = null;
                ufo_body = null;
                teki12face = null;

                pzl_B_red = null;
                pzl_B_green = null;
                pzl_B_blue = null;

                qsys_msg1 = null;
                qsys_msg2 = null;
                qsys_msg3 = null;
                qsys_msg2_hide = null;
                qsys_msg3_hide = null;
                qsys_msg_r = null;

                ending_msg_0 = null;
                ending_msg_1 = null;
                ending_msg_2 = null;
                ending_msg_here = null;

                giseisya[0] = null;
                giseisya[1] = null;
                giseisya[2] = null;

                ModelFilenames[0] = "tripic10";

                map_exit[0] = Content.Load<Model>("map10_exit0");
                map_exit[1] = Content.Load<Model>("map10_exit1");
                map_exit[2] = null;
                map_exit[3] = null;
                map_exit[4] = null;
                map_exit_startstage[0] = 9;
                // Exit 1 leads to stage 26, one of the three stages that share the 25-numbered
                // assets; stage 26's only exit leads back here. Exit 0 has door value 100 and exit
                // 1 has 99.
                map_exit_startstage[1] = 26;
                map_exit_startstage[2] = 0;
                map_exit_startstage[3] = 0;
                map_exit_startstage[4] = 0;
                map_exit_startposno[0] = 1;
                map_exit_startposno[1] = 0;
                map_exit_startposno[2] = 0;
                map_exit_startposno[3] = 0;
                map_exit_startposno[4] = 0;
                map_exit_door[0] = 100;
                map_exit_door[1] = 99;
                map_exit_door[2] = 99;
                map_exit_door[3] = 99;
                map_exit_door[4] = 99;
                map_startpos[0] = new Vector3(-53, -139, 281);
                // 16 * 15 + 4 is 244, so this start position is (696, 244, -236).
                map_startpos[1] = new Vector3(696, (16 * 15 + 4), -236);
                map_startpos[2] = new Vector3(0, 0, 0);
                map_startpos[3] = new Vector3(0, 0, 0);
                map_startpos[4] = new Vector3(0, 0, 0);
                map_exit_se[0] = 1;
                map_exit_se[1] = 0;
                map_exit_se[2] = 0;
                map_exit_se[3] = 0;
                map_exit_se[4] = 0;
                stage_teki[0] = 6;
                stage_teki[1] = 11;
                stage_teki[2] = 10;
                stage_teki[3] = 4;
                handylight_on = true;
                lightDir = new Vector3(-(2.0f / 6.0f), (1.2f / 6.0f), (4.0f / 6.0f));
                shohin[0] = 99;
                shohin[1] = 11;
                shohin[2] = 2;
                shohin[3] = 3;
                shohin[4] = 99;
                shohin[5] = 99;
                shohin[6] = 99;
                shonin_pos = new Vector3(0f, 0f, 0f);
                bed_near = new Vector2(9999f, 9999f);
                bed_far = new Vector2(9999f, 9999f);
                mzd_y = 0.0f;
                map_notesc = false;
            }
            // Stage 11's exits lead to stages 6, 17 and 8. The exit to stage 8 carries door value
            // 18 and startposno 3.
            if (stage == 11)
            {
                farPlane = 1000;
                gridModel = Content.Load<Model>("noshadow11");
                shadowonly = Content.Load<Model>("shadowonly11");
                boxModel = Content.Load<Model>("box11");

                ufo_core = null;
                ufo_body = null;
                teki12face = null;

                pzl_B_red = null;
                pzl_B_green = null;
                pzl_B_blue = null;

                qsys_msg1 = null;
                qsys_msg2 = null;
                qsys_msg3 = null;
                qsys_msg2_hide = null;
                qsys_msg3_hide = null;
                qsys_msg_r = null;

                ending_msg_0 = null;
                ending_msg_1 = null;
                ending_msg_2 = null;
                ending_msg_here = null;

                giseisya[0] = null;
                giseisya[1] = null;
                giseisya[2] = null;

                ModelFilenames[0] = "tripic11";

                map_exit[0] = Content.Load<Model>("map11_exit0");
                map_exit[1] = Content.Load<Model>("map11_exit1");
                map_exit[2] = Content.Load<Model>("map11_exit2");
                map_exit[3] = null;
                map_exit[4] = null;
                map_exit_startstage[0] = 6;
                map_exit_startstage[1] = 17;
                map_exit_startstage[2] = 8;
                map_exit_startstage[3] = 0;
                map_exit_startstage[4] = 0;
                map_exit_startposno[0] = 1;
                map_exit_startposno[1] = 0;
                map_exit_startposno[2] = 3;
                map_exit_startposno[3] = 0;
                map_exit_startposno[4] = 0;
                map_exit_door[0] = 100;
                map_exit_door[1] = 100;
                map_exit_door[2] = 18;
                map_exit_door[3] = 99;
                map_exit_door[4] = 99;
                map_startpos[0] = new Vector3(50, 0, 320);
                map_startpos[1] = new Vector3(-28, 0f, -616);
                map_startpos[2] = new Vector3(-523f, -123, -616);
                map_startpos[3] = new Vector3(0, 0, 0);
                map_startpos[4] = new Vector3(0, 0, 0);
                map_exit_se[0] = 1;
                map_exit_se[1] = 1;
                map_exit_se[2] = 1;
                map_exit_se[3] = 0;
                map_exit_se[4] = 0;
                // A single ivtfg[26] test writes all four slots: 1, 8, 10, 11 when the flag is 0,
                // otherwise 10, 13, 6, 11.
                if (ivtfg[26] == 0)
                {
                    stage_teki[0] = 1;
                    stage_teki[1] = 8;
                    stage_teki[2] = 10;
                    stage_teki[3] = 11;
                }
                else
                {
                    stage_teki[0] = 10;
                    stage_teki[1] = 13;
                    stage_teki[2] = 6;
                    stage_teki[3] = 11;
                }
                handylight_on = true;
                lightDir = new Vector3(-(2.0f / 6.0f), (1.2f / 6.0f), (4.0f / 6.0f));
                shohin[0] = 99;
                shohin[1] = 2;
                shohin[2] = 5;
                shohin[3] = 6;
                shohin[4] = 7;
                shohin[5] = 99;
                shohin[6] = 99;
                // Stages 11 and 12 both place shonin_pos at (-148, -8, 320).
                shonin_pos = new Vector3(-148f, -8f, 320f);
                bed_near = new Vector2(9999f, 9999f);
                bed_far = new Vector2(9999f, 9999f);
                mzd_y = 0.0f;
                map_notesc = false;
            }
            // Stage 12 is the only stage where both exits carry door value 15 and none uses 100.
            // Exit 0 returns to stage 6 with startposno 2. Exit 1 goes to stage 14 with startposno
            // 1, and stage 14's exit 1 mirrors it by naming stage 12 with 1.
            if (stage == 12)
            {
                farPlane = 1000;
                gridModel = Content.Load<Model>("noshadow12");
                shadowonly = Content.Load<Model>("shadowonly12");
                boxModel = Content.Load<Model>("box12");

                ufo_core = null;
                ufo_body = null;
                teki12face = null;

                pzl_B_red = null;
                pzl_B_green = null;
                pzl_B_blue = null;

                qsys_msg1 = null;
                qsys_msg2 = null;
                qsys_msg3 = null;
                qsys_msg2_hide = null;
                qsys_msg3_hide = null;
                qsys_msg_r = null;

                ending_msg_0 = null;
                ending_msg_1 = null;
                ending_msg_2 = null;
                ending_msg_here = null;

                giseisya[0] = null;
                giseisya[1] = null;
                giseisya[2] = null;

                ModelFilenames[0] = "tripic12";

                map_exit[0] = Content.Load<Model>("map12_exit0");
                map_exit[1] = Content.Load<Model>("map12_exit1");
                map_exit[2] = null;
                map_exit[3] = null;
                map_exit[4] = null;
                map_exit_startstage[0] = 6;
                map_exit_startstage[1] = 14;
                map_exit_startstage[2] = 0;
                map_exit_startstage[3] = 0;
                map_exit_startstage[4] = 0;
                map_exit_startposno[0] = 2;
                map_exit_startposno[1] = 1;
                map_exit_startposno[2] = 0;
                map_exit_startposno[3] = 0;
                map_exit_startposno[4] = 0;
                map_exit_door[0] = 15;
                map_exit_door[1] = 15;
                map_exit_door[2] = 99;
                map_exit_door[3] = 99;
                map_exit_door[4] = 99;
                map_startpos[0] = new Vector3(59, 0, -31);
                // -(8 * 15 + 13) is -133, so this slot is (-133, 0, 555).
                map_startpos[1] = new Vector3(-(8 * 15 + 13), 0f, 555f);
                map_startpos[2] = new Vector3(0, 0, 0);
                map_startpos[3] = new Vector3(0, 0, 0);
                map_startpos[4] = new Vector3(0, 0, 0);
                map_exit_se[0] = 2;
                map_exit_se[1] = 1;
                map_exit_se[2] = 0;
                map_exit_se[3] = 0;
                map_exit_se[4] = 0;
                // Slot 0 follows ivtfg[25]: 11 if positive, else 1. Slots 1 and 3 follow
                // ivtfg[54]: 6 and 3 when it is exactly 3, else 8 and 9. Slot 2 is always 2. For
                // example, ivtfg[25] = 1 with ivtfg[54] = 2 gives 11, 8, 2, 9.
                if (ivtfg[25] > 0)
                {
                    stage_teki[0] = 11;
                }
                else
                {
                    stage_teki[0] = 1;
                }
                if (ivtfg[54] == 3)
                {
                    stage_teki[1] = 6;
                    stage_teki[3] = 3;
                }
                else
                {
                    stage_teki[1] = 8;
                    stage_teki[3] = 9;
                }
                stage_teki[2] = 2;
                handylight_on = true;
                lightDir = new Vector3(-(2.0f / 6.0f), (1.2f / 6.0f), (4.0f / 6.0f));
                shohin[0] = 99;
                shohin[1] = 4;
                shohin[2] = 5;
                shohin[3] = 22;
                shohin[4] = 25;
                shohin[5] = 26;
                shohin[6] = 99;
                shonin_pos = new Vector3(-148f, -8f, 320f);
                bed_near = new Vector2(9999f, 9999f);
                bed_far = new Vector2(9999f, 9999f);
                mzd_y = 0.0f;
                map_notesc = false;
            }
            // Stage 13 loads ufo_core without ufo_body, sets pzl_A state from ivtfg[50], and may
            // move ivtfg[54] from 0 to 1 based on shozihin, so it writes flag state as well as
            // reading it.
            if (stage == 13)
            {
                farPlane = 1000;
                gridModel = Content.Load<Model>("noshadow13");
                shadowonly = Content.Load<Model>("shadowonly13");
                boxModel = Content.Load<Model>("box13");

                ufo_core = Content.Load<Model>("ufo_core");
                ufo_body = null;
                teki12face = null;

                qsys_msg1 = null;
                qsys_msg2 = null;
                qsys_msg3 = null;
                qsys_msg2_hide = null;
                qsys_msg3_hide = null;
                qsys_msg_r = null;

                ending_msg_0 = null;
                ending_msg_1 = null;
                ending_msg_2 = null;
                ending_msg_here = null;

                giseisya[0] = null;
                giseisya[1] = null;
                giseisya[2] = null;

                // An ivtfg[50] of 0 puts the three pzl_A entries at Y 100 with time 0, and a value
                // of 1 puts them at Y 10 with time 9999. In both cases the X values -55.5, -102
                // and -148.5 are 46.5 apart. Any other value leaves pzl_A_pos and pzl_A_time as
                // they were, while pzl_A_nextY is cleared either way.
                if (ivtfg[50] == 0)
                {
                    pzl_A_pos[0] = new Vector3(-55.5f, 100f, 760f);
                    pzl_A_pos[1] = new Vector3(-102f, 100f, 760f);
                    pzl_A_pos[2] = new Vector3(-148.5f, 100f, 760f);
                    pzl_A_time[0] = 0f;
                    pzl_A_time[1] = 0f;
                    pzl_A_time[2] = 0f;
                }
                if (ivtfg[50] == 1)
                {
                    pzl_A_pos[0] = new Vector3(-55.5f, 10f, 760f);
                    pzl_A_pos[1] = new Vector3(-102f, 10f, 760f);
                    pzl_A_pos[2] = new Vector3(-148.5f, 10f, 760f);
                    pzl_A_time[0] = 9999f;
                    pzl_A_time[1] = 9999f;
                    pzl_A_time[2] = 9999f;
                }
                pzl_A_nextY[0] = 0f;
                pzl_A_nextY[1] = 0f;
                pzl_A_nextY[2] = 0f;
                pzl_B_red = null;
                pzl_B_green = null;
                pzl_B_blue = null;

                // shozihin is scanned only while ivtfg[54] is still 0, and any slot holding 15
                // sets the flag to 1. The loop does not stop at the first match, but repeated
                // matches only write the same 1 again. This step only ever moves the flag from 0
                // to 1.
                if (ivtfg[54] == 0)
                {
                    for (int i = 0; i < shozihin.Length; i++)
                    {
                        if (shozihin[i] == 15)
                        {
                            ivtfg[54] = 1;
                        }
                    }
                }

                ModelFilenames[0] = "tripic13";

                map_exit[0] = Content.Load<Model>("map13_exit0");
                map_exit[1] = Content.Load<Model>("map13_exit1");
                map_exit[2] = null;
                map_exit[3] = null;
                map_exit[4] = null;
                map_exit_startstage[0] = 5;
                map_exit_startstage[1] = 14;
                map_exit_startstage[2] = 0;
                map_exit_startstage[3] = 0;
                map_exit_startstage[4] = 0;
                map_exit_startposno[0] = 2;
                map_exit_startposno[1] = 0;
                map_exit_startposno[2] = 0;
                map_exit_startposno[3] = 0;
                map_exit_startposno[4] = 0;
                map_exit_door[0] = 100;
                // Exit 1 uses door value 98, which also appears on stage 14's exit 2 and stage
                // 20's exit 1.
                map_exit_door[1] = 98;
                map_exit_door[2] = 99;
                map_exit_door[3] = 99;
                map_exit_door[4] = 99;
                map_startpos[0] = new Vector3(242, 0, 184);
                // 41 * 15 - 11 is 604 and 24 * 15 + 11 is 371, so this slot is (604, 0, 371).
                map_startpos[1] = new Vector3((41 * 15 - 11), 0, (24 * 15 + 11));
                map_startpos[2] = new Vector3(0, 0, 0);
                map_startpos[3] = new Vector3(0, 0, 0);
                map_startpos[4] = new Vector3(0, 0, 0);
                map_exit_se[0] = 2;
                map_exit_se[1] = 1;
                map_exit_se[2] = 0;
                map_exit_se[3] = 0;
                map_exit_se[4] = 0;
                stage_teki[0] = 1;
                stage_teki[1] = 2;
                stage_teki[2] = 3;
                stage_teki[3] = 4;
                handylight_on = false;
                lightDir = new Vector3(-1f, 0.5f, -1.5f);
                // Stage 13's shohin list starts with 1 instead of 99; stage 28 is the only other
                // stage that does so, and only when ivtfg[25] is not positive.
                shohin[0] = 1;
                shohin[1] = 2;
                shohin[2] = 6;
                shohin[3] = 7;
                shohin[4] = 8;
                shohin[5] = 9;
                shohin[6] = 99;
                // Slot 6 becomes 22 only when ivtfg[55] is positive; otherwise it keeps the 99
                // written just above.
                if (ivtfg[55] > 0)
                {
                    shohin[6] = 22;
                }
                shonin_pos = new Vector3(372f, 0f, 139f);
                bed_near = new Vector2(9999f, 9999f);
                bed_far = new Vector2(9999f, 9999f);
                mzd_y = 0.0f;
                map_notesc = false;
            }
            // Stage 14 is the only stage that loads the three pzl_B models. It also resets the
            // pzl_B timing and selection fields each time it is set up.
            if (stage == 14)
            {
                farPlane = 1000;
                gridModel = Content.Load<Model>("noshadow14");
                shadowonly = Content.Load<Model>("shadowonly14");
                boxModel = Content.Load<Model>("box14");

                ufo_core = null;
                ufo_body = null;
                teki12face = null;
                pzl_B_red = Content.Load<Model>("pzl_b_red");
                pzl_B_green = Content.Load<Model>("pzl_b_green");
                pzl_B_blue = Content.Load<Model>("pzl_b_blue");

                qsys_msg1 = null;
                qsys_msg2 = null;
                qsys_msg3 = null;
                qsys_msg2_hide = null;
                qsys_msg3_hide = null;
                qsys_msg_r = null;

                ending_msg_0 = null;
                ending_msg_1 = null;
                ending_msg_2 = null;
                ending_msg_here = null;

                giseisya[0] = null;
                giseisya[1] = null;
                giseisya[2] = null;

                // The flags ivtfg[51], ivtfg[52] and ivtfg[53] survive only as the exact triple 1,
                // 3, 2. Any other combination, such as 1, 3, 3 or all zeros, is replaced with 3,
                // 2, 1, and a triple already equal to 3, 2, 1 is rewritten with the same values.
                if (ivtfg[51] != 1 || ivtfg[52] != 3 || ivtfg[53] != 2)
                {
                    ivtfg[51] = 3;
                    ivtfg[52] = 2;
                    ivtfg[53] = 1;
                }
                // These four fields restart at zero or false every time stage 14 is set up, so
                // leaving the stage and entering it again does not carry their old values over.
                pzl_B_time = 0f;
                pzl_B_end = false;
                pzl_B_getcolor = 0;
                pzl_B_ger_panel = 0;

                ModelFilenames[0] = "tripic14";

                map_exit[0] = Content.Load<Model>("map14_exit0");
                map_exit[1] = Content.Load<Model>("map14_exit1");
                map_exit[2] = Content.Load<Model>("map14_exit2");
                map_exit[3] = null;
                map_exit[4] = null;
                map_exit_startstage[0] = 13;
                map_exit_startstage[1] = 12;
                map_exit_startstage[2] = 15;
                map_exit_startstage[3] = 0;
                map_exit_startstage[4] = 0;
                map_exit_startposno[0] = 1;
                map_exit_startposno[1] = 1;
                map_exit_startposno[2] = 0;
                map_exit_startposno[3] = 0;
                map_exit_startposno[4] = 0;
                map_exit_door[0] = 100;
                map_exit_door[1] = 15;
                map_exit_door[2] = 98;
                map_exit_door[3] = 99;
                map_exit_door[4] = 99;
                map_startpos[0] = new Vector3(217, 0, -396);
                // -(17 * 15 + 9) is -264 and -(11 * 15 + 10) is -175, so slots 1 and 2 are (-264,
                // 140, 67) and (-175, 0, 367).
                map_startpos[1] = new Vector3(-(17 * 15 + 9), 140, 67);
                map_startpos[2] = new Vector3(-(11 * 15 + 10), 0, 367);
                map_startpos[3] = new Vector3(0, 0, 0);
                map_startpos[4] = new Vector3(0, 0, 0);
                map_exit_se[0] = 1;
                map_exit_se[1] = 1;
                map_exit_se[2] = 1;
                map_exit_se[3] = 0;
                map_exit_se[4] = 0;
                // Slot 0 is 11 when ivtfg[54] is above 1, so both 2 and 3 qualify here, whereas
                // stages 5, 7 and 12 test for exactly 3.
                if (ivtfg[54] > 1)
                {
                    stage_teki[0] = 11;
                }
                else
                {
                    stage_teki[0] = 1;
                }
                stage_teki[1] = 8;
                stage_teki[2] = 2;
                stage_teki[3] = 9;
                handylight_on = true;
                lightDir = new Vector3(-(2.0f / 6.0f), (1.2f / 6.0f), (4.0f / 6.0f));
                shohin[0] = 99;
                shohin[1] = 11;
                shohin[2] = 2;
                shohin[3] = 3;
                shohin[4] = 99;
                shohin[5] = 99;
                shohin[6] = 99;
                shonin_pos = new Vector3(0f, 0f, 0f);
                bed_near = new Vector2(9999f, 9999f);
                bed_far = new Vector2(9999f, 9999f);
                mzd_y = 0.0f;
                map_notesc = false;
            }
            // Stage 15 has no box model, so boxModel is null here, as it is in stages 17, 21 and
            // 23.
            if (stage == 15)
            {
                farPlane = 1000;
                gridModel = Content.Load<Model>("noshadow15");
                shadowonly = Content.Load<Model>("shadowonly15");
                boxModel = null;

                ufo_core = null;
                ufo_body = null;
                teki12face = null;

                pzl_B_red = null;
                pzl_B_green = null;
                pzl_B_blue = null;

                qsys_msg1 = null;
                qsys_msg2 = null;
                qsys_msg3 = null;
                qsys_msg2_hide = null;
                qsys_msg3_hide = null;
                qsys_msg_r = null;

                ending_msg_0 = null;
                ending_msg_1 = null;
                ending_msg_2 = null;
                ending_msg_here = null;

                giseisya[0] = null;
                giseisya[1] = null;
                giseisya[2] = null;

                ModelFilenames[0] = "tripic15";

                map_exit[0] = Content.Load<Model>("map15_exit0");
                map_exit[1] = Content.Load<Model>("map15_exit1");
                map_exit[2] = null;
                map_exit[3] = null;
                map_exit[4] = null;
                map_exit_startstage[0] = 14;
                map_exit_startstage[1] = 16;
                map_exit_startstage[2] = 0;
                map_exit_startstage[3] = 0;
                map_exit_startstage[4] = 0;
                map_exit_startposno[0] = 2;
                map_exit_startposno[1] = 0;
                map_exit_startposno[2] = 0;
                map_exit_startposno[3] = 0;
                map_exit_startposno[4] = 0;
                map_exit_door[0] = 100;
                map_exit_door[1] = 100;
                map_exit_door[2] = 99;
                map_exit_door[3] = 99;
                map_exit_door[4] = 99;
                map_startpos[0] = new Vector3(243, 0, 69);
                // Slot 1 sits high above the floor, at Y 477. Stage 16's exit 0 names stage 15
                // with startposno 1, and stage 14's exit 2 names it with 0.
                map_startpos[1] = new Vector3(418, 477, 202);
                map_startpos[2] = new Vector3(0, 0, 0);
                map_startpos[3] = new Vector3(0, 0, 0);
                map_startpos[4] = new Vector3(0, 0, 0);
                map_exit_se[0] = 1;
                map_exit_se[1] = 1;
                map_exit_se[2] = 0;
                map_exit_se[3] = 0;
                map_exit_se[4] = 0;
                stage_teki[0] = 1;
                stage_teki[1] = 2;
                stage_teki[2] = 9;
                stage_teki[3] = 11;
                handylight_on = true;
                lightDir = new Vector3(-(2.0f / 6.0f), (1.2f / 6.0f), (4.0f / 6.0f));
                shohin[0] = 99;
                shohin[1] = 11;
                shohin[2] = 2;
                shohin[3] = 3;
                shohin[4] = 99;
                shohin[5] = 99;
                shohin[6] = 99;
                shonin_pos = new Vector3(0f, 0f, 0f);
                bed_near = new Vector2(9999f, 9999f);
                bed_far = new Vector2(9999f, 9999f);
                mzd_y = 0.0f;
                map_notesc = true;
            }
            // Stage 16 links stages 15 and 24 and carries the third set of bed coordinates.
            if (stage == 16)
            {
                farPlane = 1000;
                gridModel = Content.Load<Model>("noshadow16");
                shadowonly = Content.Load<Model>("shadowonly16");
                boxModel = Content.Load<Model>("box16");

                ufo_core = null;
                ufo_body = null;
                teki12face = null;

                pzl_B_red = null;
                pzl_B_green = null;
                pzl_B_blue = null;

                qsys_msg1 = null;
                qsys_msg2 = null;
                qsys_msg3 = null;
                qsys_msg2_hide = null;
                qsys_msg3_hide = null;
                qsys_msg_r = null;

                ending_msg_0 = null;
                ending_msg_1 = null;
                ending_msg_2 = null;
                ending_msg_here = null;

                giseisya[0] = null;
                giseisya[1] = null;
                giseisya[2] = null;

                ModelFilenames[0] = "tripic16";

                map_exit[0] = Content.Load<Model>("map16_exit0");
                map_exit[1] = Content.Load<Model>("map16_exit1");
                map_exit[2] = null;
                map_exit[3] = null;
                map_exit[4] = null;
                map_exit_startstage[0] = 15;
                map_exit_startstage[1] = 24;
                map_exit_startstage[2] = 0;
                map_exit_startstage[3] = 0;
                map_exit_startstage[4] = 0;
                map_exit_startposno[0] = 1;
                map_exit_startposno[1] = 0;
                map_exit_startposno[2] = 0;
                map_exit_startposno[3] = 0;
                map_exit_startposno[4] = 0;
                map_exit_door[0] = 100;
                map_exit_door[1] = 100;
                map_exit_door[2] = 99;
                map_exit_door[3] = 99;
                map_exit_door[4] = 99;
                // -(19 * 15 + 10) is -295, so this slot is (-295, 0, 64).
                map_startpos[0] = new Vector3(-(19 * 15 + 10), 0, 64);
                map_startpos[1] = new Vector3(7, 0, -146);
                map_startpos[2] = new Vector3(0, 0, 0);
                map_startpos[3] = new Vector3(0, 0, 0);
                map_startpos[4] = new Vector3(0, 0, 0);
                map_exit_se[0] = 1;
                map_exit_se[1] = 1;
                map_exit_se[2] = 0;
                map_exit_se[3] = 0;
                map_exit_se[4] = 0;
                stage_teki[0] = 1;
                stage_teki[1] = 2;
                stage_teki[2] = 3;
                stage_teki[3] = 4;
                handylight_on = false;
                lightDir = new Vector3(1, 0.5f, 1);
                shohin[0] = 99;
                shohin[1] = 11;
                shohin[2] = 2;
                shohin[3] = 3;
                shohin[4] = 99;
                shohin[5] = 99;
                shohin[6] = 99;
                shonin_pos = new Vector3(0f, 0f, 0f);
                // Near (-128.33, -69.94) is smaller than far (-81.59, -162.87) in X but larger in
                // Y, so the third bed case applies. The stand position becomes (-67.59, 0,
                // -116.87) facing (1, 0, 0), and the corners move to near (-148.33, -49.94) and
                // far (-61.59, -182.87).
                bed_near = new Vector2(-128.33f, -69.94f);
                bed_far = new Vector2(-81.59f, -162.87f);
                mzd_y = 0.0f;
                map_notesc = false;
            }
            // Stage 17 has no box model, links stages 11 and 18, and gives shonin_pos a computed
            // position.
            if (stage == 17)
            {
                farPlane = 1000;
                gridModel = Content.Load<Model>("noshadow17");
                shadowonly = Content.Load<Model>("shadowonly17");
                boxModel = null;

                ufo_core = null;
                ufo_body = null;
                teki12face = null;

                pzl_B_red = null;
                pzl_B_green = null;
                pzl_B_blue = null;

                qsys_msg1 = null;
                qsys_msg2 = null;
                qsys_msg3 = null;
                qsys_msg2_hide = null;
                qsys_msg3_hide = null;
                qsys_msg_r = null;

                ending_msg_0 = null;
                ending_msg_1 = null;
                ending_msg_2 = null;
                ending_msg_here = null;

                giseisya[0] = null;
                giseisya[1] = null;
                giseisya[2] = null;

                ModelFilenames[0] = "tripic17";

                map_exit[0] = Content.Load<Model>("map17_exit0");
                map_exit[1] = Content.Load<Model>("map17_exit1");
                map_exit[2] = null;
                map_exit[3] = null;
                map_exit[4] = null;
                map_exit_startstage[0] = 11;
                map_exit_startstage[1] = 18;
                map_exit_startstage[2] = 0;
                map_exit_startstage[3] = 0;
                map_exit_startstage[4] = 0;
                map_exit_startposno[0] = 1;
                map_exit_startposno[1] = 0;
                map_exit_startposno[2] = 0;
                map_exit_startposno[3] = 0;
                map_exit_startposno[4] = 0;
                map_exit_door[0] = 100;
                map_exit_door[1] = 100;
                map_exit_door[2] = 99;
                map_exit_door[3] = 99;
                map_exit_door[4] = 99;
                map_startpos[0] = new Vector3(-(37 * 15 + 7), 0, -614);
                // -(37 * 15 + 7) is -562, so slot 0 is (-562, 0, -614). (18 * 15 + 2, 8 * 15 + 7,
                // -66 * 15 - 4) evaluates to (272, 127, -994).
                map_startpos[1] = new Vector3(18 * 15 + 2, 8 * 15 + 7, -66 * 15 - 4);
                map_startpos[2] = new Vector3(0, 0, 0);
                map_startpos[3] = new Vector3(0, 0, 0);
                map_startpos[4] = new Vector3(0, 0, 0);
                map_exit_se[0] = 1;
                map_exit_se[1] = 1;
                map_exit_se[2] = 0;
                map_exit_se[3] = 0;
                map_exit_se[4] = 0;
                stage_teki[0] = 10;
                stage_teki[1] = 6;
                stage_teki[2] = 13;
                stage_teki[3] = 11;
                handylight_on = true;
                lightDir = new Vector3(-(2.0f / 6.0f), (1.2f / 6.0f), (4.0f / 6.0f));
                shohin[0] = 99;
                shohin[1] = 4;
                shohin[2] = 5;
                shohin[3] = 7;
                shohin[4] = 8;
                shohin[5] = 9;
                shohin[6] = 99;
                // 12 * 15 + 2 is 182, so shonin_pos is (182, 9, -338).
                shonin_pos = new Vector3(12 * 15 + 2, 9, -338);
                bed_near = new Vector2(9999f, 9999f);
                bed_far = new Vector2(9999f, 9999f);
                mzd_y = 0.0f;
                map_notesc = false;
            }
            // Stage 18 has three exits, to stages 17, 20 and 19, with door values 100, 18 and 16.
            if (stage == 18)
            {
                farPlane = 1000;
                gridModel = Content.Load<Model>("noshadow18");
                shadowonly = Content.Load<Model>("shadowonly18");
                boxModel = Content.Load<Model>("box18");

                ufo_core = null;
                ufo_body = null;
                teki12face = null;

                pzl_B_red = null;
                pzl_B_green = null;
                pzl_B_blue = null;

                qsys_msg1 = null;
                qsys_msg2 = null;
                qsys_msg3 = null;
                qsys_msg2_hide = null;
                qsys_msg3_hide = null;
                qsys_msg_r = null;

                ending_msg_0 = null;
                ending_msg_1 = null;
                ending_msg_2 = null;
                ending_msg_here = null;

                giseisya[0] = null;
                giseisya[1] = null;
                giseisya[2] = null;

                ModelFilenames[0] = "tripic18";

                map_exit[0] = Content.Load<Model>("map18_exit0");
                map_exit[1] = Content.Load<Model>("map18_exit1");
                map_exit[2] = Content.Load<Model>("map18_exit2");
                map_exit[3] = null;
                map_exit[4] = null;
                map_exit_startstage[0] = 17;
                map_exit_startstage[1] = 20;
                map_exit_startstage[2] = 19;
                map_exit_startstage[3] = 0;
                map_exit_startstage[4] = 0;
                map_exit_startposno[0] = 1;
                map_exit_startposno[1] = 0;
                map_exit_startposno[2] = 0;
                map_exit_startposno[3] = 0;
                map_exit_startposno[4] = 0;
                map_exit_door[0] = 100;
                map_exit_door[1] = 18;
                map_exit_door[2] = 16;
                map_exit_door[3] = 99;
                map_exit_door[4] = 99;
                map_startpos[0] = new Vector3(-(37 * 15 + 15), 0, -113);
                // 3 * 15 + 3 is 48, 3 * 15 + 4 is 49 and 8 * 15 + 8 is 128, so slots 1 and 2 are
                // (48, 128, 108) and (49, 128, -118). Slot 0 is (-570, 0, -113).
                map_startpos[1] = new Vector3(3 * 15 + 3, 8 * 15 + 8, 108);
                map_startpos[2] = new Vector3(3 * 15 + 4, 8 * 15 + 8, -118);
                map_startpos[3] = new Vector3(0, 0, 0);
                map_startpos[4] = new Vector3(0, 0, 0);
                map_exit_se[0] = 1;
                map_exit_se[1] = 1;
                map_exit_se[2] = 1;
                map_exit_se[3] = 0;
                map_exit_se[4] = 0;
                stage_teki[0] = 1;
                stage_teki[1] = 2;
                stage_teki[2] = 3;
                stage_teki[3] = 4;
                handylight_on = false;
                lightDir = new Vector3(1f, 0.5f, 1.5f);
                shohin[0] = 99;
                shohin[1] = 2;
                shohin[2] = 4;
                shohin[3] = 5;
                shohin[4] = 7;
                shohin[5] = 8;
                shohin[6] = 9;
                shonin_pos = new Vector3(9 * 15 + 9, 0, 125);
                // Near (-188.67, 136.00) is larger than far (-282.27, 89.20) in both axes, so the
                // first bed case applies with mzd_y 127. The stand position becomes (-236.27, 127,
                // 75.20) facing (0, 0, -1), and the box widens to near (-168.67, 156.00) and far
                // (-302.27, 69.20).
                bed_near = new Vector2(-188.67f, 136.00f);
                bed_far = new Vector2(-282.27f, 89.20f);
                mzd_y = 127f;
                map_notesc = false;
            }
            // Stage 19's exit 0 uses door value 16 rather than 100. Exit 1 leads to stage 27,
            // whose only exit returns here with startposno 1.
            if (stage == 19)
            {
                farPlane = 1000;
                gridModel = Content.Load<Model>("noshadow19");
                shadowonly = Content.Load<Model>("shadowonly19");
                boxModel = Content.Load<Model>("box19");

                ufo_core = null;
                ufo_body = null;
                teki12face = null;

                pzl_B_red = null;
                pzl_B_green = null;
                pzl_B_blue = null;

                qsys_msg1 = null;
                qsys_msg2 = null;
                qsys_msg3 = null;
                qsys_msg2_hide = null;
                qsys_msg3_hide = null;
                qsys_msg_r = null;

                ending_msg_0 = null;
                ending_msg_1 = null;
                ending_msg_2 = null;
                ending_msg_here = null;

                giseisya[0] = null;
                giseisya[1] = null;
                giseisya[2] = null;

                ModelFilenames[0] = "tripic19";

                map_exit[0] = Content.Load<Model>("map19_exit0");
                map_exit[1] = Content.Load<Model>("map19_exit1");
                map_exit[2] = null;
                map_exit[3] = null;
                map_exit[4] = null;
                map_exit_startstage[0] = 18;
                map_exit_startstage[1] = 27;
                map_exit_startstage[2] = 0;
                map_exit_startstage[3] = 0;
                map_exit_startstage[4] = 0;
                map_exit_startposno[0] = 2;
                map_exit_startposno[1] = 0;
                map_exit_startposno[2] = 0;
                map_exit_startposno[3] = 0;
                map_exit_startposno[4] = 0;
                map_exit_door[0] = 16;
                map_exit_door[1] = 99;
                map_exit_door[2] = 99;
                map_exit_door[3] = 99;
                map_exit_door[4] = 99;
                // -(30 * 15 - 2) is -448, and 58 * 15 + 11 and 3 * 15 + 9 are 881 and 54, so the
                // two slots are (-448, -139, -232) and (881, 54, 434).
                map_startpos[0] = new Vector3(-(30 * 15 - 2), -139, -232);
                map_startpos[1] = new Vector3(58 * 15 + 11, 3 * 15 + 9, 434);
                map_startpos[2] = new Vector3(0, 0, 0);
                map_startpos[3] = new Vector3(0, 0, 0);
                map_startpos[4] = new Vector3(0, 0, 0);
                map_exit_se[0] = 1;
                map_exit_se[1] = 0;
                map_exit_se[2] = 0;
                map_exit_se[3] = 0;
                map_exit_se[4] = 0;
                stage_teki[0] = 6;
                stage_teki[1] = 14;
                stage_teki[2] = 3;
                stage_teki[3] = 4;
                handylight_on = true;
                lightDir = new Vector3(-(2.0f / 6.0f), (1.2f / 6.0f), (4.0f / 6.0f));
                shohin[0] = 99;
                shohin[1] = 11;
                shohin[2] = 2;
                shohin[3] = 3;
                shohin[4] = 99;
                shohin[5] = 99;
                shohin[6] = 99;
                shonin_pos = new Vector3(0f, 0f, 0f);
                bed_near = new Vector2(9999f, 9999f);
                bed_far = new Vector2(9999f, 9999f);
                mzd_y = 0.0f;
                map_notesc = false;
            }
            // Stage 20 loads ufo_core without ufo_body and places the three pzl_D entries
            // according to ivtfg[55].
            if (stage == 20)
            {
                farPlane = 1000;
                gridModel = Content.Load<Model>("noshadow20");
                shadowonly = Content.Load<Model>("shadowonly20");
                boxModel = Content.Load<Model>("box20");

                ufo_core = Content.Load<Model>("ufo_core");
                ufo_body = null;
                teki12face = null;

                pzl_B_red = null;
                pzl_B_green = null;
                pzl_B_blue = null;

                qsys_msg1 = null;
                qsys_msg2 = null;
                qsys_msg3 = null;
                qsys_msg2_hide = null;
                qsys_msg3_hide = null;
                qsys_msg_r = null;

                ending_msg_0 = null;
                ending_msg_1 = null;
                ending_msg_2 = null;
                ending_msg_here = null;

                giseisya[0] = null;
                giseisya[1] = null;
                giseisya[2] = null;

                // The if and else-if together cover every int value, since a value is either below
                // 2 or above 1. Below 2 the positions are (60, 185, 220), (30, 230, 220) and (0,
                // 190, 220). From 2 upward the Z values become 230, 200 and 170 while X and Y stay
                // the same. 210.0f - 150f is 60, half of that is 30, and 15 * 15 - 5 is 220.
                if (ivtfg[55] < 2)
                {
                    pzl_D_pos[0] = new Vector3(210.0f - 150f, 185, 220);
                    pzl_D_pos[1] = new Vector3((210.0f - 150f) / 2, 230, 15 * 15 - 5);
                    pzl_D_pos[2] = new Vector3(0, 190, 220);
                }
                else if (ivtfg[55] > 1)
                {
                    pzl_D_pos[0] = new Vector3(210.0f - 150f, 185, 230);
                    pzl_D_pos[1] = new Vector3((210.0f - 150f) / 2, 230, 200);
                    pzl_D_pos[2] = new Vector3(0, 190, 170);
                }
                // Times and return flags for all three pzl_D entries are cleared on every entry to
                // stage 20, whichever positions were chosen above.
                pzl_D_time[0] = 0f;
                pzl_D_time[1] = 0f;
                pzl_D_time[2] = 0f;
                pzl_D_return[0] = false;
                pzl_D_return[1] = false;
                pzl_D_return[2] = false;

                ModelFilenames[0] = "tripic20";

                map_exit[0] = Content.Load<Model>("map20_exit0");
                map_exit[1] = Content.Load<Model>("map20_exit1");
                map_exit[2] = null;
                map_exit[3] = null;
                map_exit[4] = null;
                map_exit_startstage[0] = 18;
                map_exit_startstage[1] = 21;
                map_exit_startstage[2] = 0;
                map_exit_startstage[3] = 0;
                map_exit_startstage[4] = 0;
                map_exit_startposno[0] = 1;
                map_exit_startposno[1] = 0;
                map_exit_startposno[2] = 0;
                map_exit_startposno[3] = 0;
                map_exit_startposno[4] = 0;
                map_exit_door[0] = 18;
                map_exit_door[1] = 98;
                map_exit_door[2] = 99;
                map_exit_door[3] = 99;
                map_exit_door[4] = 99;
                map_startpos[0] = new Vector3(44, 131, 183);
                // -(19 * 15 + 7) is -292, 18 * 15 is 270 and 76 * 15 + 6 is 1146, so slot 1 is
                // (-292, 270, 1146).
                map_startpos[1] = new Vector3(-(19 * 15 + 7), 18 * 15, (76 * 15 + 6));
                map_startpos[2] = new Vector3(0, 0, 0);
                map_startpos[3] = new Vector3(0, 0, 0);
                map_startpos[4] = new Vector3(0, 0, 0);
                map_exit_se[0] = 1;
                map_exit_se[1] = 1;
                map_exit_se[2] = 0;
                map_exit_se[3] = 0;
                map_exit_se[4] = 0;
                stage_teki[0] = 14;
                stage_teki[1] = 13;
                stage_teki[2] = 10;
                stage_teki[3] = 6;
                handylight_on = false;
                lightDir = new Vector3(-1f, 0.5f, -1f);
                shohin[0] = 99;
                shohin[1] = 11;
                shohin[2] = 2;
                shohin[3] = 3;
                shohin[4] = 99;
                shohin[5] = 99;
                shohin[6] = 99;
                shonin_pos = new Vector3(0f, 0f, 0f);
                bed_near = new Vector2(9999f, 9999f);
                bed_far = new Vector2(9999f, 9999f);
                mzd_y = 0.0f;
                map_notesc = false;
            }
            // Stage 21 is the only stage that loads ending_msg_here. Its three exits lead to
            // stages 20, 22 and 23, and both stage 22 and stage 23 have an exit leading back to
            // it.
            if (stage == 21)
            {
                farPlane = 1000;
                gridModel = Content.Load<Model>("noshadow21");
                shadowonly = Content.Load<Model>("shadowonly21");
                boxModel = null;

                ufo_core = null;
                ufo_body = null;
                teki12face = null;

                pzl_B_red = null;
                pzl_B_green = null;
                pzl_B_blue = null;

                qsys_msg1 = null;
                qsys_msg2 = null;
                qsys_msg3 = null;
                qsys_msg2_hide = null;
                qsys_msg3_hide = null;
                qsys_msg_r = null;

                ending_msg_0 = null;
                ending_msg_1 = null;
                ending_msg_2 = null;
                ending_msg_here = Content.Load<Model>("ending_msg_here");

                giseisya[0] = null;
                giseisya[1] = null;
                giseisya[2] = null;

                ModelFilenames[0] = "tripic21";

                map_exit[0] = Content.Load<Model>("map21_exit0");
                map_exit[1] = Content.Load<Model>("map21_exit1");
                map_exit[2] = Content.Load<Model>("map21_exit2");
                map_exit[3] = null;
                map_exit[4] = null;
                map_exit_startstage[0] = 20;
                map_exit_startstage[1] = 22;
                map_exit_startstage[2] = 23;
                map_exit_startstage[3] = 0;
                map_exit_startstage[4] = 0;
                map_exit_startposno[0] = 1;
                map_exit_startposno[1] = 0;
                map_exit_startposno[2] = 0;
                map_exit_startposno[3] = 0;
                map_exit_startposno[4] = 0;
                map_exit_door[0] = 100;
                map_exit_door[1] = 100;
                map_exit_door[2] = 19;
                map_exit_door[3] = 99;
                map_exit_door[4] = 99;
                // All three slots share Y 18 * 15 = 270: (-293, 270, 208), (-7, 270, 1139) and
                // (45, 270, 853).
                map_startpos[0] = new Vector3(-(19 * 15 + 8), 18 * 15, 208);
                map_startpos[1] = new Vector3(-7, 18 * 15, (75 * 15 + 14));
                map_startpos[2] = new Vector3(3 * 15, 18 * 15, 853);
                map_startpos[3] = new Vector3(0, 0, 0);
                map_startpos[4] = new Vector3(0, 0, 0);
                map_exit_se[0] = 1;
                map_exit_se[1] = 1;
                map_exit_se[2] = 1;
                map_exit_se[3] = 0;
                map_exit_se[4] = 0;
                stage_teki[0] = 14;
                stage_teki[1] = 13;
                stage_teki[2] = 10;
                stage_teki[3] = 6;
                handylight_on = true;
                lightDir = new Vector3(-(2.0f / 6.0f), (1.2f / 6.0f), (4.0f / 6.0f));
                shohin[0] = 99;
                shohin[1] = 11;
                shohin[2] = 2;
                shohin[3] = 3;
                shohin[4] = 99;
                shohin[5] = 99;
                shohin[6] = 99;
                shonin_pos = new Vector3(0f, 0f, 0f);
                bed_near = new Vector2(9999f, 9999f);
                bed_far = new Vector2(9999f, 9999f);
                mzd_y = 0.0f;
                map_notesc = false;
            }
            // Stage 22 has a single exit, back to stage 21 with startposno 1, and its shohin list
            // starts with 2 rather than 99.
            if (stage == 22)
            {
                farPlane = 1000;
                gridModel = Content.Load<Model>("noshadow22");
                shadowonly = Content.Load<Model>("shadowonly22");
                boxModel = Content.Load<Model>("box22");

                ufo_core = null;
                ufo_body = null;
                teki12face = null;

                pzl_B_red = null;
                pzl_B_green = null;
                pzl_B_blue = null;

                qsys_msg1 = null;
                qsys_msg2 = null;
                qsys_msg3 = null;
                qsys_msg2_hide = null;
                qsys_msg3_hide = null;
                qsys_msg_r = null;

                ending_msg_0 = null;
                ending_msg_1 = null;
                ending_msg_2 = null;
                ending_msg_here = null;

                giseisya[0] = null;
                giseisya[1] = null;
                giseisya[2] = null;

                ModelFilenames[0] = "tripic22";

                map_exit[0] = Content.Load<Model>("map22_exit0");
                map_exit[1] = null;
                map_exit[2] = null;
                map_exit[3] = null;
                map_exit[4] = null;
                map_exit_startstage[0] = 21;
                map_exit_startstage[1] = 0;
                map_exit_startstage[2] = 0;
                map_exit_startstage[3] = 0;
                map_exit_startstage[4] = 0;
                map_exit_startposno[0] = 1;
                map_exit_startposno[1] = 0;
                map_exit_startposno[2] = 0;
                map_exit_startposno[3] = 0;
                map_exit_startposno[4] = 0;
                map_exit_door[0] = 100;
                map_exit_door[1] = 0;
                map_exit_door[2] = 0;
                map_exit_door[3] = 99;
                map_exit_door[4] = 99;
                // -(3 * 15 + 5) is -50, so this slot is (17, 1, -50).
                map_startpos[0] = new Vector3(17, 1, -(3 * 15 + 5));
                map_startpos[1] = new Vector3(0, 0, 0);
                map_startpos[2] = new Vector3(0, 0, 0);
                map_startpos[3] = new Vector3(0, 0, 0);
                map_startpos[4] = new Vector3(0, 0, 0);
                map_exit_se[0] = 1;
                map_exit_se[1] = 0;
                map_exit_se[2] = 0;
                map_exit_se[3] = 0;
                map_exit_se[4] = 0;
                stage_teki[0] = 1;
                stage_teki[1] = 6;
                stage_teki[2] = 3;
                stage_teki[3] = 4;
                handylight_on = false;
                lightDir = new Vector3(-1f, 1f, 0.5f);
                shohin[0] = 2;
                shohin[1] = 3;
                shohin[2] = 6;
                shohin[3] = 7;
                shohin[4] = 8;
                shohin[5] = 9;
                shohin[6] = 99;
                shonin_pos = new Vector3(-145f, 0f, 62f);
                bed_near = new Vector2(9999f, 9999f);
                bed_far = new Vector2(9999f, 9999f);
                mzd_y = 0.0f;
                map_notesc = false;
            }
            // Stage 23 joins stages 21 and 2. Exit 0 returns to stage 21 with startposno 2 and
            // door value 19. Exit 1 goes to stage 2 with startposno 2.
            if (stage == 23)
            {
                farPlane = 1000;
                gridModel = Content.Load<Model>("noshadow23");
                shadowonly = Content.Load<Model>("shadowonly23");
                boxModel = null;

                ufo_core = null;
                ufo_body = null;
                teki12face = null;

                pzl_B_red = null;
                pzl_B_green = null;
                pzl_B_blue = null;

                qsys_msg1 = null;
                qsys_msg2 = null;
                qsys_msg3 = null;
                qsys_msg2_hide = null;
                qsys_msg3_hide = null;
                qsys_msg_r = null;

                ending_msg_0 = null;
                ending_msg_1 = null;
                ending_msg_2 = null;
                ending_msg_here = null;

                giseisya[0] = null;
                giseisya[1] = null;
                giseisya[2] = null;

                ModelFilenames[0] = "tripic23";

                map_exit[0] = Content.Load<Model>("map23_exit0");
                map_exit[1] = Content.Load<Model>("map23_exit1");
                map_exit[2] = null;
                map_exit[3] = null;
                map_exit[4] = null;
                map_exit_startstage[0] = 21;
                map_exit_startstage[1] = 2;
                map_exit_startstage[2] = 0;
                map_exit_startstage[3] = 0;
                map_exit_startstage[4] = 0;
                map_exit_startposno[0] = 2;
                map_exit_startposno[1] = 2;
                map_exit_startposno[2] = 0;
                map_exit_startposno[3] = 0;
                map_exit_startposno[4] = 0;
                map_exit_door[0] = 19;
                map_exit_door[1] = 100;
                map_exit_door[2] = 99;
                map_exit_door[3] = 99;
                map_exit_door[4] = 99;
                map_startpos[0] = new Vector3(-355, -189, 25);
                map_startpos[1] = new Vector3(296, -21, 27);
                map_startpos[2] = new Vector3(0, 0, 0);
                map_startpos[3] = new Vector3(0, 0, 0);
                map_startpos[4] = new Vector3(0, 0, 0);
                map_exit_se[0] = 1;
                map_exit_se[1] = 1;
                map_exit_se[2] = 0;
                map_exit_se[3] = 0;
                map_exit_se[4] = 0;
                stage_teki[0] = 1;
                stage_teki[1] = 6;
                stage_teki[2] = 3;
                stage_teki[3] = 4;
                handylight_on = true;
                lightDir = new Vector3(-(2.0f / 6.0f), (1.2f / 6.0f), (4.0f / 6.0f));
                shohin[0] = 99;
                shohin[1] = 11;
                shohin[2] = 2;
                shohin[3] = 3;
                shohin[4] = 99;
                shohin[5] = 99;
                shohin[6] = 99;
                shonin_pos = new Vector3(0f, 0f, 0f);
                bed_near = new Vector2(9999f, 9999f);
                bed_far = new Vector2(9999f, 9999f);
                mzd_y = 0.0f;
                map_notesc = false;
            }
            // Stage 24 uses a 1500 far plane and links stages 16 and 25.
            if (stage == 24)
            {
                farPlane = 1500;
                gridModel = Content.Load<Model>("noshadow24");
                shadowonly = Content.Load<Model>("shadowonly24");
                boxModel = Content.Load<Model>("box24");

                ufo_core = null;
                ufo_body = null;
                teki12face = null;

                pzl_B_red = null;
                pzl_B_green = null;
                pzl_B_blue = null;

                qsys_msg1 = null;
                qsys_msg2 = null;
                qsys_msg3 = null;
                qsys_msg2_hide = null;
                qsys_msg3_hide = null;
                qsys_msg_r = null;

                ending_msg_0 = null;
                ending_msg_1 = null;
                ending_msg_2 = null;
                ending_msg_here = null;

                giseisya[0] = null;
                giseisya[1] = null;
                giseisya[2] = null;

                ModelFilenames[0] = "tripic24";

                map_exit[0] = Content.Load<Model>("map24_exit0");
                map_exit[1] = Content.Load<Model>("map24_exit1");
                map_exit[2] = null;
                map_exit[3] = null;
                map_exit[4] = null;
                map_exit_startstage[0] = 16;
                map_exit_startstage[1] = 25;
                map_exit_startstage[2] = 0;
                map_exit_startstage[3] = 0;
                map_exit_startstage[4] = 0;
                map_exit_startposno[0] = 1;
                map_exit_startposno[1] = 0;
                map_exit_startposno[2] = 0;
                map_exit_startposno[3] = 0;
                map_exit_startposno[4] = 0;
                map_exit_door[0] = 100;
                map_exit_door[1] = 99;
                map_exit_door[2] = 99;
                map_exit_door[3] = 99;
                map_exit_door[4] = 99;
                map_startpos[0] = new Vector3(323, -139f, 498);
                map_startpos[1] = new Vector3(690, -43, -427);
                map_startpos[2] = new Vector3(0, 0, 0);
                map_startpos[3] = new Vector3(0, 0, 0);
                map_startpos[4] = new Vector3(0, 0, 0);
                map_exit_se[0] = 1;
                map_exit_se[1] = 0;
                map_exit_se[2] = 0;
                map_exit_se[3] = 0;
                map_exit_se[4] = 0;
                stage_teki[0] = 3;
                stage_teki[1] = 8;
                stage_teki[2] = 9;
                stage_teki[3] = 11;
                handylight_on = true;
                lightDir = new Vector3(-(2.0f / 6.0f), (1.2f / 6.0f), (4.0f / 6.0f));
                shohin[0] = 99;
                shohin[1] = 11;
                shohin[2] = 2;
                shohin[3] = 3;
                shohin[4] = 99;
                shohin[5] = 99;
                shohin[6] = 99;
                shonin_pos = new Vector3(0f, 0f, 0f);
                bed_near = new Vector2(9999f, 9999f);
                bed_far = new Vector2(9999f, 9999f);
                mzd_y = 0.0f;
                map_notesc = true;
            }
            // Stages 25, 26 and 27 load the same noshadow25, shadowonly25, box25, teki12face,
            // tripic25 and map25_exit0 assets, so ContentManager caching reuses the loaded
            // instances when moving between them. They differ in where exit 0 leads (24, 10 or 19)
            // and, for stage 25, in the light direction. Their 1800 far plane is the longest in
            // the method.
            if (stage == 25)
            {
                farPlane = 1800;
                gridModel = Content.Load<Model>("noshadow25");
                shadowonly = Content.Load<Model>("shadowonly25");
                boxModel = Content.Load<Model>("box25");

                ufo_core = null;
                ufo_body = null;
                teki12face = Content.Load<Model>("teki12face");

                pzl_B_red = null;
                pzl_B_green = null;
                pzl_B_blue = null;

                qsys_msg1 = null;
                qsys_msg2 = null;
                qsys_msg3 = null;
                qsys_msg2_hide = null;
                qsys_msg3_hide = null;
                qsys_msg_r = null;

                ending_msg_0 = null;
                ending_msg_1 = null;
                ending_msg_2 = null;
                ending_msg_here = null;

                giseisya[0] = null;
                giseisya[1] = null;
                giseisya[2] = null;

                ModelFilenames[0] = "tripic25";

                map_exit[0] = Content.Load<Model>("map25_exit0");
                map_exit[1] = null;
                map_exit[2] = null;
                map_exit[3] = null;
                map_exit[4] = null;
                map_exit_startstage[0] = 24;
                map_exit_startstage[1] = 0;
                map_exit_startstage[2] = 0;
                map_exit_startstage[3] = 0;
                map_exit_startstage[4] = 0;
                map_exit_startposno[0] = 1;
                map_exit_startposno[1] = 0;
                map_exit_startposno[2] = 0;
                map_exit_startposno[3] = 0;
                map_exit_startposno[4] = 0;
                // All five door values are 99 in stages 25 to 27, including slot 0, which has a
                // loaded exit model.
                map_exit_door[0] = 99;
                map_exit_door[1] = 99;
                map_exit_door[2] = 99;
                map_exit_door[3] = 99;
                map_exit_door[4] = 99;
                // -(15 * 15 + 7) is -232 and -(9 * 15 + 5) is -140, so every stage of the 25 to 27
                // group starts at (-232, -44, -140).
                map_startpos[0] = new Vector3(-(15 * 15 + 7), -44, -( 9 * 15+5));
                map_startpos[1] = new Vector3(0, 0, 0);
                map_startpos[2] = new Vector3(0, 0, 0);
                map_startpos[3] = new Vector3(0, 0, 0);
                map_startpos[4] = new Vector3(0, 0, 0);
                // All five map_exit_se values are 0 throughout the 25 to 27 group.
                map_exit_se[0] = 0;
                map_exit_se[1] = 0;
                map_exit_se[2] = 0;
                map_exit_se[3] = 0;
                map_exit_se[4] = 0;
                stage_teki[0] = 1;
                stage_teki[1] = 6;
                stage_teki[2] = 3;
                stage_teki[3] = 12;
                handylight_on = true;
                // Stage 25 is the only stage with handylight_on true whose light direction is not
                // (-1/3, 0.2, 2/3). Its Y component of -1 is also the only negative Y among all
                // the light directions set in this method.
                lightDir = new Vector3(1, -1, 0);
                shohin[0] = 99;
                shohin[1] = 11;
                shohin[2] = 2;
                shohin[3] = 3;
                shohin[4] = 99;
                shohin[5] = 99;
                shohin[6] = 99;
                shonin_pos = new Vector3(0f, 0f, 0f);
                bed_near = new Vector2(9999f, 9999f);
                bed_far = new Vector2(9999f, 9999f);
                mzd_y = 0.0f;
                map_notesc = true;
            }
            // Stage 26 repeats stage 25 except that exit 0 leads to stage 10 and the light uses
            // the common (-1/3, 0.2, 2/3) direction.
            if (stage == 26)
            {
                farPlane = 1800;
                gridModel = Content.Load<Model>("noshadow25");
                shadowonly = Content.Load<Model>("shadowonly25");
                boxModel = Content.Load<Model>("box25");

                ufo_core = null;
                ufo_body = null;
                teki12face = Content.Load<Model>("teki12face");

                pzl_B_red = null;
                pzl_B_green = null;
                pzl_B_blue = null;

                qsys_msg1 = null;
                qsys_msg2 = null;
                qsys_msg3 = null;
                qsys_msg2_hide = null;
                qsys_msg3_hide = null;
                qsys_msg_r = null;

                ending_msg_0 = null;
                ending_msg_1 = null;
                ending_msg_2 = null;
                ending_msg_here = null;

                giseisya[0] = null;
                giseisya[1] = null;
                giseisya[2] = null;

                ModelFilenames[0] = "tripic25";

                map_exit[0] = Content.Load<Model>("map25_exit0");
                map_exit[1] = null;
                map_exit[2] = null;
                map_exit[3] = null;
                map_exit[4] = null;
                map_exit_startstage[0] = 10;
                map_exit_startstage[1] = 0;
                map_exit_startstage[2] = 0;
                map_exit_startstage[3] = 0;
                map_exit_startstage[4] = 0;
                map_exit_startposno[0] = 1;
                map_exit_startposno[1] = 0;
                map_exit_startposno[2] = 0;
                map_exit_startposno[3] = 0;
                map_exit_startposno[4] = 0;
                map_exit_door[0] = 99;
                map_exit_door[1] = 99;
                map_exit_door[2] = 99;
                map_exit_door[3] = 99;
                map_exit_door[4] = 99;
                map_startpos[0] = new Vector3(-(15 * 15 + 7), -44, -(9 * 15+5));
                map_startpos[1] = new Vector3(0, 0, 0);
                map_startpos[2] = new Vector3(0, 0, 0);
                map_startpos[3] = new Vector3(0, 0, 0);
                map_startpos[4] = new Vector3(0, 0, 0);
                map_exit_se[0] = 0;
                map_exit_se[1] = 0;
                map_exit_se[2] = 0;
                map_exit_se[3] = 0;
                map_exit_se[4] = 0;
                stage_teki[0] = 1;
                stage_teki[1] = 6;
                stage_teki[2] = 3;
                stage_teki[3] = 12;
                handylight_on = true;
                lightDir = new Vector3(-(2.0f / 6.0f), (1.2f / 6.0f), (4.0f / 6.0f));
                shohin[0] = 99;
                shohin[1] = 11;
                shohin[2] = 2;
                shohin[3] = 3;
                shohin[4] = 99;
                shohin[5] = 99;
                shohin[6] = 99;
                shonin_pos = new Vector3(0f, 0f, 0f);
                bed_near = new Vector2(9999f, 9999f);
                bed_far = new Vector2(9999f, 9999f);
                mzd_y = 0.0f;
                map_notesc = true;
            }
            // Stage 27 repeats stage 26 except that exit 0 leads to stage 19.
            if (stage == 27)
            {
                farPlane = 1800;
                gridModel = Content.Load<Model>("noshadow25");
                shadowonly = Content.Load<Model>("shadowonly25");
                boxModel = Content.Load<Model>("box25");

                ufo_core = null;
                ufo_body = null;
                teki12face = Content.Load<Model>("teki12face");

                pzl_B_red = null;
                pzl_B_green = null;
                pzl_B_blue = null;

                qsys_msg1 = null;
                qsys_msg2 = null;
                qsys_msg3 = null;
                qsys_msg2_hide = null;
                qsys_msg3_hide = null;
                qsys_msg_r = null;

                ending_msg_0 = null;
                ending_msg_1 = null;
                ending_msg_2 = null;
                ending_msg_here = null;

                giseisya[0] = null;
                giseisya[1] = null;
                giseisya[2] = null;

                ModelFilenames[0] = "tripic25";

                map_exit[0] = Content.Load<Model>("map25_exit0");
                map_exit[1] = null;
                map_exit[2] = null;
                map_exit[3] = null;
                map_exit[4] = null;
                map_exit_startstage[0] = 19;
                map_exit_startstage[1] = 0;
                map_exit_startstage[2] = 0;
                map_exit_startstage[3] = 0;
                map_exit_startstage[4] = 0;
                map_exit_startposno[0] = 1;
                map_exit_startposno[1] = 0;
                map_exit_startposno[2] = 0;
                map_exit_startposno[3] = 0;
                map_exit_startposno[4] = 0;
                map_exit_door[0] = 99;
                map_exit_door[1] = 99;
                map_exit_door[2] = 99;
                map_exit_door[3] = 99;
                map_exit_door[4] = 99;
                map_startpos[0] = new Vector3(-(15 * 15 + 7), -44, -(9 * 15+5));
                map_startpos[1] = new Vector3(0, 0, 0);
                map_startpos[2] = new Vector3(0, 0, 0);
                map_startpos[3] = new Vector3(0, 0, 0);
                map_startpos[4] = new Vector3(0, 0, 0);
                map_exit_se[0] = 0;
                map_exit_se[1] = 0;
                map_exit_se[2] = 0;
                map_exit_se[3] = 0;
                map_exit_se[4] = 0;
                stage_teki[0] = 1;
                stage_teki[1] = 6;
                stage_teki[2] = 3;
                stage_teki[3] = 12;
                handylight_on = true;
                lightDir = new Vector3(-(2.0f / 6.0f), (1.2f / 6.0f), (4.0f / 6.0f));
                shohin[0] = 99;
                shohin[1] = 11;
                shohin[2] = 2;
                shohin[3] = 3;
                shohin[4] = 99;
                shohin[5] = 99;
                shohin[6] = 99;
                shonin_pos = new Vector3(0f, 0f, 0f);
                bed_near = new Vector2(9999f, 9999f);
                bed_far = new Vector2(9999f, 9999f);
                mzd_y = 0.0f;
                map_notesc = true;
            }
            // Stage 28 sets shadowonly to null, as stages 1 to 3 do. It has one exit, back to
            // stage 6 with startposno 3, and builds its shohin list from ivtfg[25] and lv.
            if (stage == 28)
            {
                farPlane = 1000;
                gridModel = Content.Load<Model>("noshadow28");
                shadowonly = null;
                boxModel = Content.Load<Model>("box28");

                ufo_core = null;
                ufo_body = null;
                teki12face = null;

                pzl_B_red = null;
                pzl_B_green = null;
                pzl_B_blue = null;

                qsys_msg1 = null;
                qsys_msg2 = null;
                qsys_msg3 = null;
                qsys_msg2_hide = null;
                qsys_msg3_hide = null;
                qsys_msg_r = null;

                ending_msg_0 = null;
                ending_msg_1 = null;
                ending_msg_2 = null;
                ending_msg_here = null;

                giseisya[0] = null;
                giseisya[1] = null;
                giseisya[2] = null;

                ModelFilenames[0] = "tripic28";

                map_exit[0] = Content.Load<Model>("map28_exit0");
                map_exit[1] = null;
                map_exit[2] = null;
                map_exit[3] = null;
                map_exit[4] = null;
                map_exit_startstage[0] = 6;
                map_exit_startstage[1] = 0;
                map_exit_startstage[2] = 0;
                map_exit_startstage[3] = 0;
                map_exit_startstage[4] = 0;
                map_exit_startposno[0] = 3;
                map_exit_startposno[1] = 0;
                map_exit_startposno[2] = 0;
                map_exit_startposno[3] = 0;
                map_exit_startposno[4] = 0;
                map_exit_door[0] = 100;
                map_exit_door[1] = 99;
                map_exit_door[2] = 99;
                map_exit_door[3] = 99;
                map_exit_door[4] = 99;
                // -(17 * 15 + 4) is -259 and 13 * 15 + 1 is 196, so this slot is (-259, 0, 196).
                map_startpos[0] = new Vector3(-(17 * 15 + 4), 0f, (13 * 15 + 1));
                map_startpos[1] = new Vector3(0, 0, 0);
                map_startpos[2] = new Vector3(0, 0, 0);
                map_startpos[3] = new Vector3(0, 0, 0);
                map_startpos[4] = new Vector3(0, 0, 0);
                map_exit_se[0] = 1;
                map_exit_se[1] = 0;
                map_exit_se[2] = 0;
                map_exit_se[3] = 0;
                map_exit_se[4] = 0;
                stage_teki[0] = 1;
                stage_teki[1] = 6;
                stage_teki[2] = 3;
                stage_teki[3] = 4;
                handylight_on = false;
                lightDir = new Vector3(-1f, 0.5f, -1.5f);
                shohin[0] = 1;
                shohin[1] = 2;
                shohin[2] = 6;
                shohin[3] = 7;
                shohin[4] = 8;
                // With ivtfg[25] positive, the first five slots shift to 2, 6, 7, 8, 9; otherwise
                // they stay 1, 2, 6, 7, 8.
                if (ivtfg[25] > 0)
                {
                    shohin[0] = 2;
                    shohin[1] = 6;
                    shohin[2] = 7;
                    shohin[3] = 8;
                    shohin[4] = 9;
                }
                shohin[5] = 99;
                shohin[6] = 99;
                // Slots 5 and 6 start at 99 and change only when ivtfg[25] is positive: lv above 6
                // gives 27 in slot 5, and lv above 8 also gives 28 in slot 6. With ivtfg[25] = 1,
                // lv = 7 yields 2, 6, 7, 8, 9, 27, 99 and lv = 9 yields 2, 6, 7, 8, 9, 27, 28.
                // With ivtfg[25] = 0 the list stays 1, 2, 6, 7, 8, 99, 99 whatever lv is.
                if (ivtfg[25] > 0 && lv > 6)
                {
                    shohin[5] = 27;
                }
                if (ivtfg[25] > 0 && lv > 8)
                {
                    shohin[6] = 28;
                }
                // 19f * 15 + 11 is 296, so shonin_pos is (-353, 0, 296).
                shonin_pos = new Vector3(-353f, 0f, 19f * 15 + 11);
                bed_near = new Vector2(9999f, 9999f);
                bed_far = new Vector2(9999f, 9999f);
                mzd_y = 0.0f;
                map_notesc = true;
            }
            // This runs on every call, including when no stage matched. Each noencount entry
            // exactly equal to 999999 becomes 0.001, and each exactly equal to 1999999 becomes 0;
            // all other values pass through unchanged. The exact float comparisons work because
            // both numbers are integers below 2^24 and are therefore stored exactly in a float.
            for (int i = 0; i < noencount.Length; i++)
            {
                // The first replacement yields 0.001, which cannot match the second test, so an
                // entry changes at most once per call.
                if (noencount[i] == 999999f)
                {
                    noencount[i] = 0.001f;
                }
                if (noencount[i] == 1999999f)
                {
                    noencount[i] = 0f;
                }
            }

            // The main view uses a vertical field of view of 1.19 rad, about 68.2 degrees. The
            // near plane is 1 and the far plane is the per-stage farPlane, so a 1000 far plane
            // gives a 1000:1 depth range.
            projection = Matrix.CreatePerspectiveFieldOfView(1.19f, aspectRatio, 1f, farPlane);
            // The secondary projection uses MathHelper.PiOver4, about 0.785 rad or 45 degrees,
            // which is narrower than the main view's 1.19 rad, with the same aspect ratio, near
            // plane and far plane. CreatePerspectiveFieldOfView throws if the near plane is not
            // positive or is not below the far plane, so farPlane must stay above 1.
            projection_sub = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, aspectRatio, 1f, farPlane);

            // The bed step derives map_bed_standpos and map_bed_standrot from the two corners,
            // then pushes the corners 20 further apart on each axis. Every case keeps each corner
            // on its side, so no later test can match after one fires. If near and far share an X
            // or a Y, no case matches and the stand fields keep their previous values. Vector2.Y
            // feeds Vector3.Z, and mzd_y supplies the height.
            if (bed_near.X != 9999f)
            {
                // First case: near is larger on both axes. The stand point is 46 beyond far in X
                // and 14 short of it in Z, facing (0, 0, -1); stage 4 gives (276.76, -28, 171.67).
                if (bed_near.X > bed_far.X && bed_near.Y > bed_far.Y)
                {
                    map_bed_standpos = new Vector3(bed_far.X + 46, mzd_y, bed_far.Y - 14);
                    map_bed_standrot = new Vector3(0, 0, -1);
                    // Adding 20 to near and subtracting 20 from far grows the box by 40 on each
                    // axis and keeps near larger than far on both, so the three following tests
                    // stay false.
                    bed_near += new Vector2(20f, 20f); bed_far -= new Vector2(20f, 20f);
                }
                // Second case, the mirror of the first: near is smaller on both axes. The stand
                // point is 46 below far in X and 14 above it in Z, facing (0, 0, 1). None of the
                // stages in this method takes this case.
                if (bed_near.X < bed_far.X && bed_near.Y < bed_far.Y)
                {
                    map_bed_standpos = new Vector3(bed_far.X - 46, mzd_y, bed_far.Y + 14);
                    map_bed_standrot = new Vector3(0, 0, 1);
                    bed_near -= new Vector2(20f, 20f); bed_far += new Vector2(20f, 20f);
                }
                // Third case: near is smaller in X but larger in Y. The stand point is 14 beyond
                // far in X and 46 beyond it in Z, facing (1, 0, 0). The two subtractions move near
                // to X - 20, Y + 20 and far to X + 20, Y - 20; stage 16 takes this case.
                if (bed_near.X < bed_far.X && bed_near.Y > bed_far.Y)
                {
                    map_bed_standpos = new Vector3(bed_far.X + 14, mzd_y, bed_far.Y + 46);
                    map_bed_standrot = new Vector3(1, 0, 0);
                    bed_near -= new Vector2(20f, -20f); bed_far -= new Vector2(-20f, 20f);
                }
                // Fourth case, the mirror of the third: near is larger in X and smaller in Y. The
                // stand point is 14 below far in X and 46 below it in Z, facing (-1, 0, 0). Near
                // moves to X + 20, Y - 20 and far to X - 20, Y + 20.
                if (bed_near.X > bed_far.X && bed_near.Y < bed_far.Y)
                {
                    map_bed_standpos = new Vector3(bed_far.X - 14, mzd_y, bed_far.Y - 46);
                    map_bed_standrot = new Vector3(-1, 0, 0);
                    bed_near -= new Vector2(-20, 20); bed_far -= new Vector2(20, -20);
                }
            }

            // Every entry of ModelFilenames is loaded, not only slot 0 set above, so each entry
            // must name a valid asset by this point. These loads repeat on every call, but
            // ContentManager returns cached instances for names it has already loaded.
            for (int i = 0; i < ModelFilenames.Length; i++)
            {
                models[i] = Content.Load<Model>(ModelFilenames[i]);
                // The array is sized to the model's bone count because
                // CopyAbsoluteBoneTransformsTo writes one matrix per bone. A fresh array on each
                // call matches the newly loaded model even when its bone count differs from the
                // previous stage's model.
                modelAbsoluteBoneTransforms[i] = new Matrix[models[i].Bones.Count];
                // Each absolute transform is the bone's own transform combined with those of all
                // its parents, so a mesh can be placed in model space from its bone's single
                // matrix without walking the hierarchy.
                models[i].CopyAbsoluteBoneTransformsTo(modelAbsoluteBoneTransforms[i]);
            }
        }
    }
}
