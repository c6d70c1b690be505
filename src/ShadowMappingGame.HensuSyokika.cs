/*
 * Resets the game's variables and provides two helpers: one draws a line with a sprite, the other
 * saves the key bindings to a storage device. HensuSyokika works in two tiers. Transient combat,
 * effect and animation state is cleared on every call. Only modes 0 and 4 also rebuild the
 * player's stats, position, inventory and the fixed chest table. drawLine stretches and rotates
 * one sprite through spriteBatch, which XNA only accepts between Begin and End. SaveKeyConfigData
 * opens a storage container synchronously and replaces one file with the twelve bound keys written
 * as a single string.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using SkinnedModel;
using System.Timers;
using System.IO;

namespace ShadowMapping
{
    public partial class ShadowMappingGame : Microsoft.Xna.Framework.Game
    {
        //初期化
        private void HensuSyokika(int resetMode)
        {
            // Resets game state. Every call clears messages, grab, aim and jump state, effects,
            // projectiles, enemies, explosions and smoke, and restarts clip4. Only resetMode values 0
            // and 4 also reset the player, the inventory, the chests and the screen state.
            g_sagyo = 0.0f;
            // These work values are zeroed on every call, whatever the mode, so no leftover
            // intermediate result carries across a reset.
            g_sagyo2 = 0.0f;
            g_sagyo3 = 0.0f;
            g_sagyo4 = 0.0f;
            main_msg = "";
            main_msg2 = "";
            main_msg_time = 0.0f;
            man_msg = false;
            return_AIM_anim = 0.0f;
            // These four fields are cleared together, so no value from the old state survives in
            // tsukamareta_teki_pos or tsukamareta_LR while tsukamareta is false.
            tsukamareta = false;
            highspeed = 0.0f;
            tsukamareta_teki_pos = Vector3.Zero;
            tsukamareta_LR = 0;
            RT_press = false;
            Ki_X_time = 0.0f;
            // This loop is bounded by the Length of the first array and also indexes the paired
            // array, so shootsmokeparticlesconc_pos must be at least as long as
            // shootsmokeparticlesconc_time or an IndexOutOfRangeException is thrown. The same
            // pairing rule holds for every reset loop below.
            for (int dd = 0; dd < shootsmokeparticlesconc_time.Length; dd++)
            {
                shootsmokeparticlesconc_time[dd] = 0.0f;
                shootsmokeparticlesconc_pos[dd] = new Vector3(0.0f,0.0f,0.0f);
            }
            for (int dd = 0; dd < lightcylinder_time.Length; dd++)
            {
                lightcylinder_time[dd] = 0.0f;
                lightcylinder_pos[dd] = new Vector3(0.0f,0.0f,0.0f);
            }
            // The full reset runs only for modes 0 and 4. Any other value skips straight to the
            // shared clearing after this block, leaving stats, stage, inventory and chests as they
            // are.
            if (resetMode == 0 || resetMode == 4)
            {
                // ending_fg becomes true only for mode 4 and false for mode 0. Any other mode
                // never reaches this code, so the flag keeps its current value.
                if (resetMode == 4)
                {
                    ending_fg = true;
                }
                else
                {
                    ending_fg = false;
                }
                // After a full reset these six fields hold null until something assigns them
                // again.
                box_demo_alpha = null;
                box_demo_bed = null;
                chimamire_hand = null;
                kekkon = null;
                hocho2 = null;
                ufo_body = null;
                stage = 1;
                main_screen = false;
                sub_screen = 0;
                shop_screen = 0;
                clear_screen = 0f;
                gameover_time = 0f;
                for (int dd = 0; dd < ivtfg.Length; dd++)
                {
                    ivtfg[dd] = 0;
                }
                model_Y_rot = 0.0f;
                // The player restarts at (216, 16, 116), facing down +Z with no yaw and no
                // vertical speed.
                model_pos = new Vector3(216.0f,16.0f, 116.0f);
                cameraForward = new Vector3(0.0f, 0.0f, 1.0f);
                model_gravity = 0.0f;
                lv = 1;
                exp = 0;
                hpmax = 50;
                // hp and ki are assigned after their maxima, so the player starts full: 50 of 50
                // hp and 10 of 10 ki.
                hp = hpmax;
                kimax = 10;
                ki = kimax;
                atk = 4;
                def = 4;
                luk = 5;
                ijo = 0;
                ijo2 = 0;
                money = 180;
                over_limit_show = false;
                levelup = false;
                ki_timer = 0.0f;
                body_set_head = 0;
                body_set_body1 = 0;
                body_set_body2 = 0;
                body_set_handR = 0;
                body_set_handL = 0;
                option_yubi_y = 0;
                dmgtime = 0.0f;
                shoot_waittime = 0.0f;
                screen_msg_pos = new Vector2(0.0f,0.0f);
                dame_msg_timer = 0.0f;
                dame_msg_timer2 = 0.0f;
                doku_time = 0.0f;
                mahi_time = 0.0f;
                sleep_time = 0.0f;
                curse_time = 0.0f;
                msg_usedkey = 0;
                msg_usedkey_timer = 0.0f;
                ki_stock_show = false;
                quantity = 0;
                over_limit = 0;
                yubi_y = 0;
                item_effect = 0;
                ijo_start = 0;
                ijo2_start = 0;
                ijo_start_timer = 0.0f;
                yubi_ichi = 0;
                sel_imp = 0;
                encount_timer = 0.0f;
                encount_count = 0;
                // Every noencount entry is zeroed, together with the encounter timer and counter
                // just above.
                for (int dd = 0; dd < noencount.Length; dd++)
                {
                    noencount[dd] = 0.0f;
                }
                // The chest table is refilled slot by slot with its parameter, position, facing
                // angle and item. Only the [first, second] pairs written here are set; any other
                // pair keeps whatever value it held. The first index takes values from 4 to 27
                // with gaps, and the second index runs 0 to 2. The angles are multiples of π/4:
                // 0.785398 is π/4, 1.570796 is π/2, 3.141592 is π, 4.712388 is 3π/2 and 5.497786
                // is 7π/4.
                takara_para[4, 0] = 1;
                takara_pos[4, 0] = new Vector3(-365.0f, -30.0f, -214.0f);
                takara_angle[4, 0] = 0.785398f;
                takara_item[4, 0] = 6;
                // Most chests get takara_para 1. This one gets 116, and [10, 1] and [26, 1] get
                // 118 and 119.
                takara_para[4, 1] = 116;
                takara_pos[4, 1] = new Vector3(311.0f, -30.0f, -214.0f);
                takara_angle[4, 1] = 5.497786f;
                takara_item[4, 1] = 31;
                takara_para[5, 0] = 1;
                takara_pos[5, 0] = new Vector3(-72.0f, 0.0f, -278.0f);
                takara_angle[5, 0] = 0;
                takara_item[5, 0] = 1;
                takara_para[5, 1] = 1;
                takara_pos[5, 1] = new Vector3(3.0f, 0.0f, 4.0f);
                takara_angle[5, 1] = 4.712388f;
                takara_item[5, 1] = 6;
                takara_para[6, 0] = 1;
                takara_pos[6, 0] = new Vector3(-198.0f, 0.0f, 86.0f);
                takara_angle[6, 0] = 5.497786f;
                takara_item[6, 0] = 8;
                takara_para[6, 1] = 1;
                takara_pos[6, 1] = new Vector3(8.0f, -160.0f, 315.0f);
                takara_angle[6, 1] = 3.141592f;
                takara_item[6, 1] = 7;
                takara_para[6, 2] = 1;
                takara_pos[6, 2] = new Vector3(-533.0f, 0.0f, 321.0f);
                takara_angle[6, 2] = 1.570796f;
                takara_item[6, 2] = 6;
                takara_para[7, 0] = 1;
                takara_pos[7, 0] = new Vector3(171.0f, 0.0f, 215.0f);
                takara_angle[7, 0] = 5.497786f;
                takara_item[7, 0] = 23;
                takara_para[7, 1] = 1;
                takara_pos[7, 1] = new Vector3(-30.0f, 0.0f, -32.0f);
                // 3.92699 is 5π/4. The value 2.356194 used further down is 3π/4.
                takara_angle[7, 1] = 3.92699f;
                takara_item[7, 1] = 9;
                takara_para[7, 2] = 1;
                takara_pos[7, 2] = new Vector3(-174.0f, 0.0f, 22.0f);
                takara_angle[7, 2] = 0.785398f;
                takara_item[7, 2] = 6;
                takara_para[8, 0] = 1;
                takara_pos[8, 0] = new Vector3(-271.0f, 12.0f, 329.0f);
                takara_angle[8, 0] = 1.570796f;
                takara_item[8, 0] = 10;
                takara_para[8, 1] = 1;
                takara_pos[8, 1] = new Vector3(281.0f, -138.0f, -262.0f);
                takara_angle[8, 1] = 0;
                takara_item[8, 1] = 9;
                takara_para[8, 2] = 1;
                takara_pos[8, 2] = new Vector3(-211.0f, -138.0f, -220.0f);
                takara_angle[8, 2] = 0;
                takara_item[8, 2] = 2;
                takara_para[9, 0] = 1;
                takara_pos[9, 0] = new Vector3(-116.0f, 0.0f, -14.0f);
                takara_angle[9, 0] = 1.570796f;
                takara_item[9, 0] = 11;
                takara_para[10, 0] = 1;
                takara_pos[10, 0] = new Vector3(747.0f, -48.0f, -479.0f);
                takara_angle[10, 0] = 4.712388f;
                takara_item[10, 0] = 8;
                takara_para[10, 1] = 118;
                takara_pos[10, 1] = new Vector3(556.0f, -143.0f, 188.0f);
                takara_angle[10, 1] = 3.92699f;
                takara_item[10, 1] = 29;
                takara_para[10, 2] = 1;
                takara_pos[10, 2] = new Vector3(106.0f, 237.0f, -278.0f);
                takara_angle[10, 2] = 0.785398f;
                takara_item[10, 2] = 3;
                takara_para[11, 0] = 1;
                takara_pos[11, 0] = new Vector3(0.0f, 0.0f, -323.0f);
                takara_angle[11, 0] = 3.92699f;
                takara_item[11, 0] = 28;
                takara_para[11, 1] = 1;
                takara_pos[11, 1] = new Vector3(-158.0f, 0.0f, 20.0f);
                takara_angle[11, 1] = 1.570796f;
                takara_item[11, 1] = 12;
                takara_para[12, 0] = 1;
                takara_pos[12, 0] = new Vector3(-334.0f, 0.0f, 307.0f);
                takara_angle[12, 0] = 0.785398f;
                takara_item[12, 0] = 22;
                takara_para[12, 1] = 1;
                takara_pos[12, 1] = new Vector3(67.0f, 0.0f, 309.0f);
                takara_angle[12, 1] = 5.497786f;
                takara_item[12, 1] = 6;
                takara_para[12, 2] = 1;
                takara_pos[12, 2] = new Vector3(-546.0f, 0.0f, 137.0f);
                takara_angle[12, 2] = 1.570796f;
                takara_item[12, 2] = 1;
                takara_para[13, 0] = 1;
                takara_pos[13, 0] = new Vector3(441.0f, 0.0f, 258.0f);
                takara_angle[13, 0] = 4.712388f;
                takara_item[13, 0] = 1;
                takara_para[13, 1] = 1;
                takara_pos[13, 1] = new Vector3(-100.0f, 0.0f, 328.0f);
                takara_angle[13, 1] = 0;
                takara_item[13, 1] = 6;
                takara_para[13, 2] = 1;
                takara_pos[13, 2] = new Vector3(646.0f, 0.0f, 746.0f);
                takara_angle[13, 2] = 3.92699f;
                takara_item[13, 2] = 1;
                takara_para[14, 0] = 1;
                takara_pos[14, 0] = new Vector3(338.0f, 0.0f, -454.0f);
                takara_angle[14, 0] = 0;
                takara_item[14, 0] = 21;
                takara_para[15, 0] = 1;
                takara_pos[15, 0] = new Vector3(41.0f, 0.0f, -157.0f);
                takara_angle[15, 0] = 5.497786f;
                takara_item[15, 0] = 15;
                takara_para[15, 1] = 1;
                takara_pos[15, 1] = new Vector3(252.0f, 0.0f, 213.0f);
                takara_angle[15, 1] = 3.92699f;
                takara_item[15, 1] = 24;
                takara_para[17, 0] = 1;
                takara_pos[17, 0] = new Vector3(140.0f, 127.0f, -344.0f);
                takara_angle[17, 0] = 3.141592f;
                takara_item[17, 0] = 13;
                takara_para[17, 1] = 1;
                takara_pos[17, 1] = new Vector3(28.0f, 127.0f, -618.0f);
                takara_angle[17, 1] = 4.712388f;
                takara_item[17, 1] = 3;
                takara_para[17, 2] = 1;
                takara_pos[17, 2] = new Vector3(-123.0f, 127.0f, -485.0f);
                takara_angle[17, 2] = 1.570796f;
                takara_item[17, 2] = 9;
                takara_para[19, 0] = 1;
                takara_pos[19, 0] = new Vector3(833.0f, 47.0f, -800.0f);
                takara_angle[19, 0] = 4.712388f;
                takara_item[19, 0] = 3;
                takara_para[19, 1] = 1;
                takara_pos[19, 1] = new Vector3(890.0f, 47.0f, 53.0f);
                takara_angle[19, 1] = 3.141592f;
                takara_item[19, 1] = 11;
                takara_para[19, 2] = 1;
                takara_pos[19, 2] = new Vector3(-404.0f, 237.0f, 386.0f);
                takara_angle[19, 2] = 3.141592f;
                takara_item[19, 2] = 12;
                takara_para[20, 0] = 1;
                takara_pos[20, 0] = new Vector3(-264.0f, 266.0f, 698.0f);
                takara_angle[20, 0] = 5.497786f;
                takara_item[20, 0] = 9;
                takara_para[20, 1] = 1;
                takara_pos[20, 1] = new Vector3(-265.0f, 127.0f, 177.0f);
                takara_angle[20, 1] = 0.785398f;
                takara_item[20, 1] = 13;
                takara_para[20, 2] = 1;
                takara_pos[20, 2] = new Vector3(-265.0f, 127.0f, 501.0f);
                takara_angle[20, 2] = 2.356194f;
                takara_item[20, 2] = 30;
                takara_para[21, 0] = 1;
                takara_pos[21, 0] = new Vector3(-196.0f, 127.0f, 1154.0f);
                takara_angle[21, 0] = 2.356194f;
                takara_item[21, 0] = 10;
                takara_para[21, 1] = 1;
                takara_pos[21, 1] = new Vector3(-62.0f, 127.0f, 511.0f);
                takara_angle[21, 1] = 5.497786f;
                takara_item[21, 1] = 8;
                takara_para[21, 2] = 1;
                takara_pos[21, 2] = new Vector3(68.0f, 127.0f, 969.0f);
                takara_angle[21, 2] = 4.712388f;
                takara_item[21, 2] = 6;
                takara_para[22, 0] = 1;
                takara_pos[22, 0] = new Vector3(-187.0f, 0.0f, -41.0f);
                takara_angle[22, 0] = 1.570796f;
                takara_item[22, 0] = 3;
                takara_para[22, 1] = 1;
                takara_pos[22, 1] = new Vector3(87.0f, 0.0f, 189.0f);
                takara_angle[22, 1] = 3.92699f;
                takara_item[22, 1] = 16;
                takara_para[24, 0] = 1;
                takara_pos[24, 0] = new Vector3(754.0f, -143.0f, -678.0f);
                takara_angle[24, 0] = 5.497786f;
                takara_item[24, 0] = 11;
                takara_para[24, 1] = 1;
                takara_pos[24, 1] = new Vector3(327.0f, -143.0f, -291.0f);
                takara_angle[24, 1] = 0;
                takara_item[24, 1] = 8;
                takara_para[25, 0] = 1;
                takara_pos[25, 0] = new Vector3(743.0f, -143.0f, -141.0f);
                takara_angle[25, 0] = 4.712388f;
                takara_item[25, 0] = 17;
                takara_para[25, 1] = 1;
                takara_pos[25, 1] = new Vector3(743.0f, -143.0f, -241.0f);
                takara_angle[25, 1] = 4.712388f;
                takara_item[25, 1] = 26;
                takara_para[25, 2] = 1;
                takara_pos[25, 2] = new Vector3(743.0f, -143.0f, -41.0f);
                takara_angle[25, 2] = 4.712388f;
                takara_item[25, 2] = 12;
                // Rows 25, 26 and 27 reuse the same positions, with x 743 and z at -141, -241 and
                // -41, and only the items differ. So the row index, not the position, tells these
                // chests apart.
                takara_para[26, 0] = 1;
                takara_pos[26, 0] = new Vector3(743.0f, -143.0f, -141.0f);
                takara_angle[26, 0] = 4.712388f;
                takara_item[26, 0] = 18;
                takara_para[26, 1] = 119;
                takara_pos[26, 1] = new Vector3(743.0f, -143.0f, -241.0f);
                takara_angle[26, 1] = 4.712388f;
                takara_item[26, 1] = 32;
                takara_para[26, 2] = 1;
                takara_pos[26, 2] = new Vector3(743.0f, -143.0f, -41.0f);
                takara_angle[26, 2] = 4.712388f;
                takara_item[26, 2] = 13;
                takara_para[27, 0] = 1;
                takara_pos[27, 0] = new Vector3(743.0f, -143.0f, -141.0f);
                takara_angle[27, 0] = 4.712388f;
                takara_item[27, 0] = 19;
                para_before_show = false;
                fadein = 0f;
                fadein_f = false;
                // Both inventory arrays are first filled with 99, the value every slot without a
                // starting item keeps. shozihin_soubi is indexed with shozihin's length, so it
                // must be at least as long.
                for (int dd = 0; dd < shozihin.Length; dd++)
                {
                    shozihin[dd] = 99;
                    shozihin_soubi[dd] = 99;
                }
                // The starting inventory is five of item 1, five of item 6 and two of item 7 in
                // slots 0 to 11. Indexes up to 49 are written directly, so shozihin must hold at
                // least 50 entries.
                shozihin[0] = 1;
                shozihin[1] = 1;
                shozihin[2] = 1;
                shozihin[3] = 1;
                shozihin[4] = 1;
                shozihin[5] = 6;
                shozihin[6] = 6;
                shozihin[7] = 6;
                shozihin[8] = 6;
                shozihin[9] = 6;
                shozihin[10] = 7;
                shozihin[11] = 7;
                shozihin[12] = 99;
                shozihin[13] = 99;
                shozihin[14] = 99;
                shozihin[15] = 99;
                shozihin[16] = 99;
                shozihin[17] = 99;
                shozihin[18] = 99;
                shozihin[19] = 99;
                shozihin[20] = 99;
                shozihin[21] = 99;
                shozihin[22] = 99;
                shozihin[23] = 99;
                shozihin[24] = 99;
                shozihin[25] = 99;
                shozihin[26] = 99;
                shozihin[27] = 99;
                shozihin[28] = 99;
                shozihin[29] = 99;
                shozihin[30] = 99;
                shozihin[31] = 99;
                shozihin[32] = 99;
                shozihin[33] = 99;
                shozihin[34] = 99;
                shozihin[35] = 99;
                shozihin[36] = 99;
                shozihin[37] = 99;
                shozihin[38] = 99;
                shozihin[39] = 99;
                shozihin[40] = 99;
                shozihin[41] = 99;
                shozihin[42] = 99;
                shozihin[43] = 99;
                shozihin[44] = 99;
                shozihin[45] = 99;
                shozihin[46] = 99;
                shozihin[47] = 99;
                shozihin[48] = 99;
                shozihin[49] = 99;
                // The four get_exp arrays are indexed with get_exp_pos.Length, so each must be at
                // least that long. Every entry is cleared to a zero position, time and amount.
                for (int dd = 0; dd < get_exp_pos.Length; dd++)
                {
                    get_exp_pos[dd] = new Vector3(0.0f, 0.0f, 0.0f);
                    get_exp_atk_pos[dd] = new Vector3(0.0f, 0.0f, 0.0f);
                    get_exp_time[dd] = 0f;
                    get_exp[dd] = 0;
                }
                // The my_dmg arrays are cleared the same way, bounded by my_dmg_pos.Length.
                for (int dd = 0; dd < my_dmg_pos.Length; dd++)
                {
                    my_dmg_pos[dd] = new Vector3(0.0f, 0.0f, 0.0f);
                    my_dmg_time[dd] = 0f;
                    my_dmg[dd] = 0;
                }
                get_item = 0;
                get_item_timer = 0f;
                get_gold = 0;
                get_gold_timer = 0f;
            }
            // From here on, the resets run for every value of resetMode.
            for (int dd = 0; dd < bossshot_effect_time.Length; dd++)
            {
                // Rotation and scale are cleared along with time and position, so a reused slot
                // starts from zero.
                bossshot_effect_time[dd] = 0.0f;
                bossshot_effect_pos[dd] = Vector3.Zero;
                boss_effect_rot[dd] = 0;
                boss_effect_scale[dd] = 0;
            }
            for (int dd = 0; dd < ring_effect_time.Length; dd++)
            {
                ring_effect_time[dd] = 0.0f;
                ring_effect_pos[dd] = Vector3.Zero;
            }
            // This loop is bounded by storm_show.Length while it writes storm_pos, storm_size and
            // storm_life, so those arrays must be at least that long.
            for (int dd = 0; dd < storm_show.Length; dd++)
            {
                storm_pos[dd] = Vector3.Zero;
                storm_size[dd] = 0.0f;
                storm_life[dd] = 0.0f;
                storm_show[dd] = false;
            }
            countershot_weakness = 0;
            countershot_count = 0;
            countershot_time = 0.0f;
            boss_jump = 0.0f;
            // Every hp display slot is hidden and its value, screen position, owner index and
            // lifetime are zeroed.
            for (int dd = 0; dd < hp_show.Length; dd++)
            {
                hp_show[dd] = false;
                hp_point[dd] = 0.0f;
                hp_pos[dd] = new Vector2(0.0f, 0.0f);
                hp_who[dd] = 0;
                hp_life[dd] = 0.0f;
            }

            for (int dd = 0; dd < dmgscore_pos.Length; dd++)
            {
                dmgscore_pos[dd] = new Vector3(0.0f, 0.0f, 0.0f);
                dmgscore_atk_pos[dd] = new Vector3(0.0f, 0.0f, 0.0f);
                dmgscore_time[dd] = 0f;
                dmgscore[dd] = 0;
                dmgscore_weakness_hit[dd] = false;
            }
            // shitai_fg is set to 99, the same value the inventory uses for an empty slot.
            shitai_fg = 99;
            for (int dd = 0; dd < tama_show.Length; dd++)
            {
                tama_pos[dd] = new Vector3(0.0f, 0.0f, 0.0f);
                tama_muki[dd] = new Vector3(0.0f, 0.0f, 0.0f);
                tama_show[dd] = false;
                tama_life[dd] = 0.0f;
                tama_dis[dd] = new Vector3(0.0f, 0.0f, 0.0f);
                tama_dis_check[dd] = false;
            }
            // teki_shitai_item is reset to 99 like an empty inventory slot, while the gold, timers
            // and damage go to zero. Positions are cleared even though teki_show is false.
            for (int dd = 0; dd < teki_show.Length; dd++)
            {
                teki_pos[dd] = new Vector3(0.0f, 0.0f, 0.0f);
                teki_show[dd] = false;
                teki_shitai_time[dd] = 0.0f;
                teki_shitai_gold[dd] = 0;
                teki_shitai_item[dd] = 99;
                teki_taoreru_time[dd] = 0.0f;
                teki_damage[dd] = 0.0f;
                teki_atk_start[dd] = 0.0f;
                teki_shoot_start[dd] = 0.0f;
            }
            // Enemy projectiles clear their attack values and both ijoatk values as well as their
            // motion. A projectile reused later then carries no old effect values.
            for (int dd = 0; dd < teki_tama_show.Length; dd++)
            {
                teki_tama_pos[dd] = new Vector3(0.0f, 0.0f, 0.0f);
                teki_tama_muki[dd] = new Vector3(0.0f, 0.0f, 0.0f);
                teki_tama_show[dd] = false;
                teki_tama_life[dd] = 0.0f;
                teki_tama_dis[dd] = new Vector3(0.0f, 0.0f, 0.0f);
                teki_tama_dis_check[dd] = false;
                teki_tama_atk[dd] = 0;
                teki_tama_ijoatk[dd] = 0;
                teki_tama_ijoatk2[dd] = 0;
            }
            for (int dd = 0; dd < explosion_show.Length; dd++)
            {
                explosion_pos[dd] = new Vector3(0.0f, 0.0f, 0.0f);
                explosion_show[dd] = false;
                explosion_life[dd] = 0.0f;
            }
            for (int dd = 0; dd < smoke_show.Length; dd++)
            {
                smoke_pos[dd] = new Vector3(0.0f, 0.0f, 0.0f);
                smoke_show[dd] = false;
                smoke_life[dd] = 0.0f;
            }
            syototsu_shita = false;
            syototsu_shita_time = 0.0f;
            // animationPlayer must already be non-null here, or this call throws a
            // NullReferenceException. Right after it, anim_ptn is set to 4 and the stop-animation
            // counters are cleared.
            animationPlayer.StartClip(clip4);
            anim_ptn = 4;
            stopanim_time = 0;
            stopanim_ptn = 0;
            // model_gravity is zeroed here as well as in the full reset, so every mode, not only 0
            // and 4, ends with no vertical speed.
            model_gravity = 0;
            jump_time = 0;
            jump_fg = false;
            jump_rakka_fg = false;
            // All three AIM flags and the damage sound timer are cleared, so no reset mode starts
            // in aim mode.
            AIM_kirikae = false;
            AIM_mode = false;
            AIM_sound = false;
            se_dame_play_time = 0;
        }



        /// <summary>
        /// Draws a line by stretching the linePoint texture across a rectangle that starts at (x1,
        /// y1) and is as wide as the line is long. The rectangle is rotated by theta about
        /// lineCenter. Its height comes from whatever lineDrawArea.Height already holds.
        /// </summary>
        private void drawLine(int x1, int y1, int x2, int y2, Color lineColor)
        {
            double l, theta;

            // The deltas are in screen space, where y grows downward. A positive y therefore gives
            // a line that points down the screen.
            int x = x2 - x1;
            int y = y2 - y1;

            // l is the Euclidean length. For (0, 0) to (3, 4), l = √25 = 5. For identical
            // endpoints l is 0, so y / l below is 0 / 0.0, giving NaN, and the width becomes 0.
            l = Math.Sqrt(x * x + y * y);
            // Asin alone only covers -π/2..π/2, so a line with x ≤ 0 is mirrored with π − asin.
            // For (3, 4), theta = asin(0.8) ≈ 0.927. For (-3, 4), theta = π − 0.927 ≈ 2.214. For x
            // = 0 and y = 4, theta = π − π/2 = π/2. Because l is a double, y / l uses
            // floating-point division.
            theta = (x > 0) ? Math.Asin(y / l) : (Math.PI - Math.Asin(y / l));

            lineDrawArea.X = x1;
            lineDrawArea.Y = y1;
            // The cast truncates the length, so a length of 5.9 draws 5 pixels wide.
            lineDrawArea.Width = (int)l;

            // Draw.
            spriteBatch.Draw(linePoint, lineDrawArea, lineSrcArea, lineColor, (float)theta, lineCenter, lineSpEffect, 0);
        }
        /// <summary>
        /// Writes the twelve current key bindings to the file keyconfig in the storage container.
        /// It does nothing unless saveok is set and the device is still connected.
        /// </summary>
        private void SaveKeyConfigData()
        {
            if (saveok && device.IsConnected)
            {
                // The container is opened asynchronously, but WaitOne blocks the calling thread
                // until the open completes. The whole save is therefore synchronous.
                IAsyncResult result = device.BeginOpenContainer("UNDEAD_SYNDROME_EP2", null, null);

                result.AsyncWaitHandle.WaitOne();

                StorageContainer container = device.EndOpenContainer(result);
                result.AsyncWaitHandle.Close();
                string filename = "keyconfig";
                // The file is deleted first because FileMode.OpenOrCreate does not truncate an
                // existing file. Without the delete, a shorter new string would leave trailing
                // bytes from the old one.
                if (container.FileExists(filename))
                {
                    container.DeleteFile(filename);
                }

                Stream stream = container.OpenFile(filename, FileMode.OpenOrCreate);
                BinaryWriter writer = new BinaryWriter(stream);

                // BinaryWriter.Write(string) writes a length-prefixed string, so the file must be
                // read back with BinaryReader.ReadString. Each of the twelve CheckKeys results is
                // followed by '|', including the last one. The order is W, S, A, D, LB, RB, Ok,
                // Cancel, KI, Jump, Start, Back, and any reader must split in the same order.
                writer.Write
                (CheckKeys(keyW).ToString() + "|"
                + CheckKeys(keyS).ToString() + "|"
                + CheckKeys(keyA).ToString() + "|"
                + CheckKeys(keyD).ToString() + "|"
                + CheckKeys(keyLB).ToString() + "|"
                + CheckKeys(keyRB).ToString() + "|"
                + CheckKeys(keyOk).ToString() + "|"
                + CheckKeys(keyCancel).ToString() + "|"
                + CheckKeys(keyKI).ToString() + "|"
                + CheckKeys(keyJump).ToString() + "|"
                + CheckKeys(keyStart).ToString() + "|"
                + CheckKeys(keyBack).ToString() + "|"
                );

                // The stream is closed before the container is disposed. In XNA, file changes in a
                // storage container are committed when the container is disposed.
                stream.Close();
                container.Dispose();

            }
        }
    }
}
