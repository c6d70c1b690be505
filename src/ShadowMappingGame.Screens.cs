/*
 * Draws the whole 2D overlay inside one SpriteBatch pass. DrawScreens picks one of three phases
 * from the game's state fields: the maker logo, the title screens, or play. In play it layers the
 * HUD and pop-ups, then menus, shop, save slots, the message window and the centred notices, so
 * each later layer draws over the earlier ones. Every screen only reads fields that the update
 * code sets, and the helpers Text, Menu and KeyName give all screens the same outlined text,
 * framed cursor lists and key hints. All helpers issue sprite calls, so they must run between the
 * Begin and End in DrawScreens.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ShadowMapping
{
    public partial class ShadowMappingGame : Microsoft.Xna.Framework.Game
    {
        // Height of one menu row, in pixels.
        const int rowHeight = 40;

        /// <summary>
        /// Slot order is head, body 1, body 2, right hand, left hand. It must match the five-entry
        /// arrays in DrawSlotLabels and DrawEquipPicker, and DrawItemList clamps the worn slot to
        /// 0..4 before it indexes this array.
        /// </summary>
        static readonly string[] slotNames = { "Head", "Body 1", "Body 2", "R hand", "L hand" };

        /// <summary>
        /// The 2D overlay: every screen the update code keeps, drawn from its fields after the
        /// scene and the bloom. The art is placeholder, so each screen also writes its rows and
        /// values as text.
        /// </summary>
        void DrawScreens()
        {
            // Begin takes default arguments, so sprites draw in the order they are called, and the
            // order of the calls below sets which layer lies on top.
            spriteBatch.Begin();
            // The logo phase outranks everything: while maker_logo_life is positive, neither the
            // title nor play draws. A null logo leaves the frame empty.
            if (maker_logo_life > 0f)
            {
                if (maker_logo != null)
                {
                    spriteBatch.Draw(maker_logo, Vector2.Zero, Color.White);
                }
            }
            else if (title_screen > 0)
            {
                // Any positive title_screen means the title phase, and play layers are skipped
                // entirely.
                DrawTitleScreens();
            }
            else
            {
                // The order below is the stacking order. Pop-ups and HUD go first, then menus and
                // shop over them, then save slots and the message window, then the centred state
                // texts over all of them.
                DrawPlayLayer();
                DrawMenuScreens();
                DrawShopScreens();
                DrawSaveScreens();
                DrawMessage();
                // The mash count is capped for display, so a tsukamareta_LR of 9 still reads 6/6.
                if (tsukamareta && hp > 0)
                {
                    CenterText("GRABBED!  Alternate " + KeyName(keyA, "left") + " / " + KeyName(keyD, "right")
                        + "  " + Math.Min(tsukamareta_LR, 6) + "/6", 420, Color.OrangeRed);
                }
                if (loading_time > 0f)
                {
                    CenterText("Loading...", 340, Color.White);
                }
                // GAME OVER shows only while hp is below 1 and the game-over timer still runs.
                if (hp < 1 && gameover_time > 0f)
                {
                    CenterText("GAME OVER", 320, Color.Red);
                }
                if (paused)
                {
                    CenterText("PAUSED", 300, Color.White);
                    CenterText(KeyName(keyStart, "Start") + ": resume", 350, Color.White);
                }
            }
            spriteBatch.End();
        }

        // ---------------------------------------------------------------- helpers

        /// <summary>
        /// Text with a dark outline, so that it reads over light and dark art alike.
        /// </summary>
        void Text(SpriteFont f, string s, float x, float y, Color c, float scale)
        {
            // Four black copies go at the corners of a 4 px square around the text. Bit 0 of i
            // picks x-2 or x+2 and bit 1 picks y-2 or y+2. The offsets do not grow with scale.
            for (int i = 0; i < 4; i++)
            {
                Vector2 edge = new Vector2(x + ((i & 1) * 4 - 2), y + ((i & 2) * 2 - 2));
                spriteBatch.DrawString(f, s, edge, Color.Black, 0f, Vector2.Zero, scale, SpriteEffects.None, 0f);
            }
            // The coloured text is drawn last so it sits over its outline.
            spriteBatch.DrawString(f, s, new Vector2(x, y), c, 0f, Vector2.Zero, scale, SpriteEffects.None, 0f);
        }

        void Text(string s, float x, float y, Color c)
        {
            // Shorthand for the main font at scale 1.
            Text(font, s, x, y, c, 1f);
        }

        void CenterText(string s, float y, Color c)
        {
            // The string is measured at scale 1 in the main font. A string wider than the window
            // gets a negative x and is cut off on both sides.
            Text(s, (windowWidth - font.MeasureString(s).X) / 2, y, c);
        }

        /// <summary>
        /// The key a hint names: the bound key in keyboard mode, the pad button otherwise.
        /// </summary>
        string KeyName(Keys k, string pad)
        {
            // keyctrl marks keyboard mode; otherwise the caller's pad button name is shown
            // unchanged.
            if (!keyctrl)
            {
                return pad;
            }
            // F9 is the value the key-config screen stores for a cleared binding, so it reads as
            // "(none)" rather than as a key.
            return (k == Keys.F9) ? "(none)" : k.ToString();
        }

        /// <summary>
        /// A tall window with a title and rows, the cursor row marked (cursor -1 marks none).
        /// Returns the y of the line below the last row.
        /// </summary>
        float Menu(float x, float y, int width, string heading, string[] rows, int cursor)
        {
            // The tall frame is 300 + 50*height px high (height 0 leaves a gap, so at least 1);
            // the rows start 70 px down.
            int height = Math.Max(1, (70 + (rows.Length + 1) * rowHeight - 300 + 49) / 50);
            // Example: 4 rows need 70 + 5*40 = 270 px. (270 - 300 + 49) / 50 truncates to 0, so
            // height is 1. 9 rows need 470 px, giving (219) / 50 = 4, a 500 px frame. The +49
            // rounds the division up.
            MsgWindow(x, y, width, height);
            Text(heading, x + 40, y + 24, Color.LightSkyBlue);
            for (int i = 0; i < rows.Length; i++)
            {
                bool on = (i == cursor);
                // Only the row equal to cursor is marked, so -1 or any out-of-range value marks
                // none. Unmarked rows get three spaces so their text roughly lines up with the
                // marked one.
                Text((on ? "> " : "   ") + rows[i], x + 40, y + 70 + i * rowHeight, on ? Color.Yellow : Color.White);
            }
            // Callers put a hint line here. At y 200 with 4 rows, it is 200 + 70 + 160 = 430.
            return y + 70 + rows.Length * rowHeight;
        }

        /// <summary>
        /// True when a projected position lies in front of the camera and on the screen.
        /// </summary>
        static bool OnScreen(Vector3 p)
        {
            // A projected Z inside 0..1 lies between the near and far planes, so anything behind
            // the camera fails. The 100 px margin on X and Y keeps pop-ups that are only partly
            // off the edge.
            return p.Z >= 0f && p.Z <= 1f && p.X > -100 && p.X < windowWidth + 100 && p.Y > -100 && p.Y < windowHeight + 100;
        }

        /// <summary>
        /// The characters of main_msg and main_msg2 the typewriter has reached, counted as the
        /// update code counts them: 0.015 per ms, the second line once the first is complete.
        /// </summary>
        void MsgShownLengths(out int len1, out int len2)
        {
            // Null messages count as empty, so the lengths below are never taken from a null
            // string.
            string m1 = main_msg ?? "";
            string m2 = main_msg2 ?? "";
            // Example: main_msg_time 1000 gives due 15. With a 10-character first line, len1 is 10
            // and the second line shows min(5, its length).
            int due = (int)(main_msg_time * 0.015f);
            len1 = Math.Min(due, m1.Length);
            len2 = 0;
            // The second line starts only after the first is complete, and it gets what is left of
            // due.
            if (m2.Length > 0 && len1 == m1.Length)
            {
                len2 = Math.Min(due - len1, m2.Length);
            }
        }

        string MsgShown(int line)
        {
            int len1, len2;
            MsgShownLengths(out len1, out len2);
            return (line == 0) ? (main_msg ?? "").Substring(0, len1) : (main_msg2 ?? "").Substring(0, len2);
        }

        string Ailments()
        {
            // ijo and ijo2 each code two conditions: 1 and 2 alone, 3 both. Other values add
            // nothing, and each word keeps a trailing space.
            string s = "";
            if (ijo == 1 || ijo == 3) { s += "POISON "; }
            if (ijo == 2 || ijo == 3) { s += "PARALYSIS "; }
            if (ijo2 == 1 || ijo2 == 3) { s += "CURSE "; }
            if (ijo2 == 2 || ijo2 == 3) { s += "SLEEP "; }
            return s;
        }

        // ---------------------------------------------------------------- title

        void DrawTitleScreens()
        {
            // While keyconfig is set, the key-config screen replaces the title picture on screen
            // 1.
            if (title_screen == 1 && keyconfig)
            {
                DrawKeyConfig();
            }
            else if (title_screen == 1)
            {
                // The title texture is centred horizontally with integer halving and sits at the
                // top edge.
                spriteBatch.Draw(title, new Vector2((windowWidth - title.Width) / 2, 0), Color.White);
                // onoff blinks it, every 800 ms.
                if (onoff)
                {
                    CenterText("PRESS START", 470, Color.White);
                }
                // Both devices are read here every frame, so both are named.
                CenterText(keyStart + " / " + keyOk + " or pad A / Start: start     F5: keys     "
                    + keyCancel + ": manual     " + keyBack + ": quit", 600, Color.LightGray);
            }
            else if (title_screen == 2)
            {
                // CANTSAVE only relabels the Load row here; the row stays in the list at index 1.
                string load = CANTSAVE ? "Load (no storage)" : "Load";
                // title_yubi_y is the cursor, and rows 0..3 are New game, Load, Options, Back.
                Menu(100, 200, 0, "TITLE", new string[] { "New game", load, "Options", "Back" }, title_yubi_y);
                if (gamestart_time > 0f)
                {
                    CenterText("Starting...", 620, Color.White);
                }
            }
            else if (title_screen == 3)
            {
                DrawOptions();
            }
            else if (title_screen == 4)
            {
                // Loading shares DrawSlots with the save screen, so both use title_yubi_y as their
                // slot cursor.
                DrawSlots("LOAD");
            }
            else if (title_screen >= 5 && title_screen <= 9)
            {
                // Screens 5..9 are the five manual pages over one background; title_screen 7 reads
                // as page 3/5.
                spriteBatch.Draw(howtoplay, Vector2.Zero, Color.White);
                CenterText("HOW TO PLAY  " + (title_screen - 4) + "/5", 40, Color.White);
                CenterText("A: next     B: back", 660, Color.White);
            }
        }

        void DrawKeyConfig()
        {
            // names and bound are parallel twelve-entry arrays in the same order, and the loop's
            // fixed count of 12 must match them.
            string[] names = { "Up", "Down", "Left", "Right", "LB (dash)", "RB (exits)",
                "Ok", "Cancel", "KI", "Jump", "Start", "Back" };
            Keys[] bound = { keyW, keyS, keyA, keyD, keyLB, keyRB, keyOk, keyCancel, keyKI, keyJump, keyStart, keyBack };
            CenterText("KEY CONFIG", 50, Color.LightSkyBlue);
            for (int i = 0; i < 12; i++)
            {
                // The first six actions fill the left column and the rest the right. For example,
                // i 8 lands at x 700, y 130 + 2*70 = 270.
                float x = (i < 6) ? 160 : 700;
                float y = 130 + (i % 6) * 70;
                bool on = (i == keyconfig_yazi);
                // The Vector2 from KeysImage becomes the corner of a 48×48 source cell in the keys
                // sheet, drawn 200 px right of the action name.
                Vector2 cell = KeysImage(bound[i]);
                spriteBatch.Draw(keys, new Vector2(x + 200, y - 8), new Rectangle((int)cell.X, (int)cell.Y, 48, 48), Color.White);
                Text((on ? "> " : "   ") + names[i], x, y, on ? Color.Yellow : Color.White);
                // The binding is spelled out even in pad mode, since this screen edits keyboard
                // keys.
                Text((bound[i] == Keys.F9) ? "(none)" : bound[i].ToString(), x + 260, y, on ? Color.Yellow : Color.White);
            }
            CenterText("Arrows: move     press a key: set     F9: clear     F5: done", 560, Color.LightGray);
            if (!keyconfig_return)
            {
                CenterText("Every action needs a key before F5 can close", 610, Color.OrangeRed);
            }
        }

        void DrawOptions()
        {
            // Options open both from the title (title_screen 3) and from the in-game menu, and
            // only the in-game case gets the ninth row, Quit to title.
            bool inGame = (title_screen != 3);
            string[] rows = new string[inGame ? 9 : 8];
            rows[0] = "Camera up/down     " + ((option_y_change == -1) ? "Reverse" : "Normal");
            rows[1] = "Camera left/right  " + ((option_x_change == -1) ? "Reverse" : "Normal");
            rows[2] = "Camera speed       " + option_rs_sensitivity;
            rows[3] = "Sound volume       " + option_vol;
            rows[4] = "Music volume       " + option_bgm_vol;
            rows[5] = "Language           " + ((option_language == 1) ? "Japanese" : "English");
            // The "-" spacer still counts as a row, so Back is cursor 7 and Quit is cursor 8.
            rows[6] = "-";
            rows[7] = "Back";
            if (inGame)
            {
                rows[8] = "Quit to title";
            }
            // Nine rows make Menu pick height 4; eight rows give (70 + 360 - 251) / 50 = 3.
            float y = Menu(100, 30, 2, "OPTIONS", rows, option_yubi_y);
            // The quit confirmation outranks the change hint on the same line below the rows.
            if (option_quit)
            {
                Text("Quit to title?  " + KeyName(keyOk, "A") + ": yes   " + KeyName(keyCancel, "B") + ": no", 140, y, Color.OrangeRed);
            }
            else if (option_yubi_y >= 2 && option_yubi_y <= 4)
            {
                Text(KeyName(keyA, "Left") + " / " + KeyName(keyD, "Right") + ": change", 140, y, Color.LightGray);
            }
        }

        /// <summary>
        /// The four save slots and Back, for loading on the title and saving at a bed.
        /// </summary>
        void DrawSlots(string heading)
        {
            // Four slots plus Back, which is cursor index 4.
            string[] rows = new string[5];
            for (int i = 0; i < 4; i++)
            {
                // A positive s_lv marks a slot as used; s_lv[2] of 0 reads "Slot 3 (empty)".
                rows[i] = "Slot " + (i + 1) + "   " + ((s_lv[i] > 0)
                    ? "Lv " + s_lv[i] + "   Exp " + s_exp[i] + "   Money " + s_money[i]
                    : "(empty)");
            }
            rows[4] = "Back";
            float y = Menu(100, 60, 2, heading, rows, title_yubi_y);
            // The missing-storage note replaces the delete hint, and the delete hint appears only
            // on save screen 1.
            if (CANTSAVE)
            {
                Text("No storage device", 140, y, Color.OrangeRed);
            }
            else if (save_screen == 1)
            {
                Text(KeyName(keyJump, "Y") + ": delete a slot", 140, y, Color.LightGray);
            }
        }

        // ---------------------------------------------------------------- play

        /// <summary>
        /// What play shows outside the menus: enemy HP bars, pop-ups, prompts, the HUD and the
        /// timed notices.
        /// </summary>
        void DrawPlayLayer()
        {
            // The whole play layer hides while a menu, a save screen or ALL_STOP is active.
            if (sub_screen != 0 || save_screen != 0 || ALL_STOP != 0)
            {
                return;
            }

            for (int af = 0; af < hp_show.Length; af++)
            {
                int x = (int)hp_pos[af].X - 40;
                int y = (int)hp_pos[af].Y;
                // The check is on the bar's left end, so x > -80 keeps bars that still reach into
                // the screen.
                if (hp_show[af] && x > -80 && x < windowWidth && y > 0 && y < windowHeight)
                {
                    drawLine(x, y, x + 80, y, Color.Black);
                    drawLine(x, y + 2, x + 80, y + 2, Color.Black);
                    // Below 1 px of hp_point, only the black background shows.
                    if ((int)hp_point[af] >= 1)
                    {
                        drawLine(x, y, x + (int)hp_point[af], y, Color.Red);
                        drawLine(x, y + 2, x + (int)hp_point[af], y + 2, Color.Red);
                    }
                }
            }

            // Negative scores draw as 0 in the digit art, while the text beside them shows the raw
            // value.
            for (int i = 0; i < dmgscore.Length; i++)
            {
                if (dmgscore_time[i] > 0f && OnScreen(dmgscore_pos[i]))
                {
                    int x = (int)dmgscore_pos[i].X;
                    int y = (int)dmgscore_pos[i].Y;
                    // Weakness hits use the other digit art and a double-size red number.
                    if (dmgscore_weakness_hit[i])
                    {
                        NumDrawWeakness(x, y, Math.Max(0, dmgscore[i]), 0);
                        Text(font, dmgscore[i].ToString(), x, y, Color.Red, 2f);
                    }
                    else
                    {
                        NumDrawRed(x, y, Math.Max(0, dmgscore[i]), 0);
                        Text(dmgscore[i].ToString(), x, y, Color.White);
                    }
                }
            }
            // Damage taken uses the same pop-up scheme as damage dealt, in orange.
            for (int i = 0; i < my_dmg.Length; i++)
            {
                if (my_dmg_time[i] > 0f && OnScreen(my_dmg_pos[i]))
                {
                    NumDrawRed((int)my_dmg_pos[i].X, (int)my_dmg_pos[i].Y, Math.Max(0, my_dmg[i]), 0);
                    Text(my_dmg[i].ToString(), my_dmg_pos[i].X, my_dmg_pos[i].Y, Color.Orange);
                }
            }
            for (int i = 0; i < get_exp.Length; i++)
            {
                if (get_exp_time[i] > 0f && OnScreen(get_exp_pos[i]))
                {
                    Text("+" + get_exp[i] + " EXP", get_exp_pos[i].X, get_exp_pos[i].Y, Color.LightGreen);
                }
            }
            // ijo_start and ijo2_start use the same 1/2/3 coding as Ailments. The text is centred
            // on the position by subtracting half its measured width.
            if (ijo_start_timer > 0f && OnScreen(ijo_start_pos))
            {
                string s = "";
                if (ijo_start == 1 || ijo_start == 3) { s += "Poisoned! "; }
                if (ijo_start == 2 || ijo_start == 3) { s += "Paralyzed! "; }
                if (ijo2_start == 1 || ijo2_start == 3) { s += "Cursed! "; }
                if (ijo2_start == 2 || ijo2_start == 3) { s += "Asleep! "; }
                Text(s, ijo_start_pos.X - font.MeasureString(s).X / 2, ijo_start_pos.Y, Color.Violet);
            }

            // Prompts for what Ok would do here.
            if (main_screen && shop_screen == 0 && main_msg_time == 0f && !paused)
            {
                // This prefix is shared by every Ok prompt below, so they all follow keyboard or
                // pad mode.
                string ok = KeyName(keyOk, "A") + ": ";
                // Talk, chest and open are one prompt chosen by priority. A takara_openable of 99
                // means no chest, and open needs both open_wait and fureta_exit.
                if (shonin_talkable)
                {
                    Text(ok + "Talk", screen_msg_pos.X, screen_msg_pos.Y, Color.White);
                }
                else if (takara_openable != 99)
                {
                    Text(ok + "Open the chest", screen_msg_pos.X, screen_msg_pos.Y, Color.White);
                }
                else if (open_wait && fureta_exit)
                {
                    Text(ok + "Open", screen_msg_pos.X, screen_msg_pos.Y, Color.White);
                }
                // Search and save prompts are checked on their own and can show beside the first
                // one. A shitai_fg of 99 means nothing to search.
                if (shitai_fg != 99 && OnScreen(shitai_screenpos))
                {
                    Text(ok + "Search", shitai_screenpos.X, shitai_screenpos.Y, Color.White);
                }
                if (save_able)
                {
                    CenterText(ok + "Rest and save", 520, Color.White);
                }
            }

            // HUD; the shop's windows take its place.
            if (opening_demo == 0f && shop_screen == 0)
            {
                // Two HUD lines at the top left, then a status line of ailments, HIGH SPEED and
                // LEVEL UP.
                Text("LV " + lv + "    HP " + hp + " / " + hpmax + "    KI " + ki + " / " + kimax, 30, 20, Color.White);
                Text("EXP " + exp + "    MONEY " + money, 30, 56, Color.White);
                string state = Ailments();
                if (highspeed > 0f) { state += "HIGH SPEED "; }
                if (levelup) { state += "LEVEL UP! "; }
                Text(state, 30, 92, Color.Yellow);
            }

            // Timed notices, one line each.
            float ny = 150;
            // Only active notices take a line, stacked down one row each from y 150. Gold alone
            // sits at 150, and gold after an item sits at 190.
            if (get_item_timer > 0f)
            {
                // The icon goes 200 px left of the screen centre and 4 px above the text.
                ItemIcon(windowWidth / 2 - 200, ny - 4, get_item);
                CenterText("Got item " + get_item, ny, Color.White);
                ny += rowHeight;
            }
            if (get_gold_timer > 0f)
            {
                CenterText("Got " + get_gold + " money", ny, Color.White);
                ny += rowHeight;
            }
            if (dame_msg_timer > 0f)
            {
                // The no-room text shows when over_limit_show is set or over_limit is 0; otherwise
                // the key-item text shows.
                CenterText((over_limit_show || over_limit == 0) ? "No room for more items" : "A key item is needed", ny, Color.OrangeRed);
                ny += rowHeight;
            }
            if (dame_msg_timer2 > 0f)
            {
                // The enemies text needs both teki_total above 0 and map_notesc; otherwise the
                // notice reads Locked.
                CenterText((teki_total > 0 && map_notesc) ? "Defeat the enemies first" : "Locked", ny, Color.OrangeRed);
                ny += rowHeight;
            }
            if (msg_usedkey_timer > 0f)
            {
                // The remaining KI count is added only while ki_stock_show is set.
                CenterText("Used item " + msg_usedkey + (ki_stock_show ? "   (KI items left: " + KI_nokori + ")" : ""), ny, Color.White);
                ny += rowHeight;
            }
            if (mada_dame_time2 > 0f)
            {
                CenterText("Exits hidden: " + teki_total + " enemies remain", ny, Color.OrangeRed);
                ny += rowHeight;
            }
            // The mouse hint shows only in keyboard mode while mousepointer_warning lies above 0
            // and at most 6000. It is last, so it does not advance ny.
            if (main_screen && keyctrl && mousepointer_warning > 0f && mousepointer_warning <= 6000f)
            {
                CenterText("The mouse turns the camera", ny, Color.LightGray);
            }
        }

        /// <summary>
        /// The typewriter window, or the stage-4 pages and the first-equipment notice, which set
        /// main_msg_time with an empty main_msg.
        /// </summary>
        void DrawMessage()
        {
            // main_msg_time also drives the typewriter count, so a value of 0 or less means no
            // message window at all.
            if (main_msg_time <= 0f)
            {
                return;
            }
            string m1 = main_msg ?? "";
            string m2 = main_msg2 ?? "";
            string next = KeyName(keyOk, "A") + ": next";
            // An empty message pair with a running main_msg_time signals the two special screens
            // instead of a typewriter line.
            if (m1.Length == 0 && m2.Length == 0)
            {
                // The range check keeps ivtfg[59] a valid index into the three pages below.
                if (stage == 4 && ivtfg[59] >= 0 && ivtfg[59] <= 2)
                {
                    string[][] pages =
                    {
                        new string[] { "Move: " + (keyctrl ? keyW + " " + keyA + " " + keyS + " " + keyD : "left stick"),
                            "Camera: mouse (right stick)", "Jump: " + KeyName(keyJump, "Y") + "     Dash: hold " + KeyName(keyLB, "LB") },
                        new string[] { "Aim: hold the left mouse button (LT)", "Fire KI while aiming: right mouse button (RT)",
                            "High speed: right mouse button (RT)     Quick KI: " + KeyName(keyKI, "X") },
                        new string[] { "Menu: " + KeyName(keyCancel, "B") + "     Pause: " + KeyName(keyStart, "Start"),
                            "Show the exits: hold " + KeyName(keyRB, "RB") + " once no enemies remain" },
                    };
                    // Both the pages and the title's manual use the howtoplay background; the page
                    // number is ivtfg[59] + 1.
                    spriteBatch.Draw(howtoplay, Vector2.Zero, Color.White);
                    CenterText("HOW TO PLAY  " + (ivtfg[59] + 1) + "/3", 120, Color.White);
                    // Each page's lines go every 60 px from y 240.
                    for (int i = 0; i < pages[ivtfg[59]].Length; i++)
                    {
                        CenterText(pages[ivtfg[59]][i], 240 + i * 60, Color.White);
                    }
                    CenterText(next, 600, Color.LightGray);
                }
                else if (ivtfg[58] == 99)
                {
                    // The equipment notice uses the same window and text rows as the typewriter.
                    MsgWindow(60, 590, 6);
                    Text("You found equipment.", 100, 604, Color.White);
                    Text("Open the menu (" + KeyName(keyCancel, "B") + "), choose Items, then Equip.     " + next, 100, 644, Color.White);
                }
                // If neither case matches, nothing draws, even though main_msg_time is positive.
                return;
            }

            int len1, len2;
            MsgShownLengths(out len1, out len2);
            // man_msg switches both the drawing and the measuring to font2.
            SpriteFont f = man_msg ? font2 : font;
            // Long lines are scaled down to the window.
            float widest = Math.Max(f.MeasureString(m1).X, f.MeasureString(m2).X);
            // The scale is measured on the full strings, so it stays fixed while the typewriter
            // reveals them. A widest line of 1325 px gives 1060/1325 = 0.8; Math.Max keeps the
            // division off zero.
            float scale = Math.Min(1f, 1060f / Math.Max(1f, widest));
            MsgWindow(60, 590, 6);
            // Only the revealed prefixes are drawn, with lengths from MsgShownLengths.
            Text(f, m1.Substring(0, len1), 100, 604, Color.White, scale);
            Text(f, m2.Substring(0, len2), 100, 644, Color.White, scale);
        }

        // ---------------------------------------------------------------- menu

        void DrawMenuScreens()
        {
            if (sub_screen == 1)
            {
                // While the status view is open, the menu shows no cursor (-1).
                float y = Menu(40, 40, 0, "MENU", new string[] { "Items", "Status", "Options", "Close" }, showbody ? -1 : yubi_y);
                Text("Money " + money, 80, y, Color.White);
                if (levelup)
                {
                    // old_para holds the level-up gains in the order HP, KI, ATK, DEF, as the text
                    // reads.
                    Text("LEVEL UP!  HP+" + old_para[0] + "  KI+" + old_para[1] + "  ATK+" + old_para[2] + "  DEF+" + old_para[3], 40, 420, Color.Yellow);
                }
                if (showbody)
                {
                    DrawStatus();
                }
            }
            else if (sub_screen == 2 || sub_screen == 200 || sub_screen == 3 || sub_screen == 4 || sub_screen == 22)
            {
                // In the action list yubi_y is the action and yubi_y_sub the list row; elsewhere
                // yubi_y is the list row.
                DrawItemList((sub_screen == 200) ? yubi_y_sub : yubi_y, sub_screen == 2);
                // The list row is offset by the scroll start: itemlist_start 8 with row 3 is entry
                // 11.
                int entry = itemlist_start + ((sub_screen == 200) ? yubi_y_sub : yubi_y);
                // Past the end, the entry reads as 99, the empty marker the list uses.
                int item = (entry < shozihin.Length) ? shozihin[entry] : 99;
                // A shozihin_soubi of 99 marks an entry as not worn.
                bool worn = (entry < shozihin.Length) && shozihin_soubi[entry] != 99;
                string yes = KeyName(keyOk, "A") + ": yes", no = KeyName(keyCancel, "B") + ": no";
                if (sub_screen == 200)
                {
                    // Row 0 equips an equipable entry not worn, or uses items 1..19.
                    string use = (item >= 21 && item < 99) ? (worn ? "-" : "Equip") : ((item > 0 && item < 20) ? "Use" : "-");
                    // Row 1 reads Unequip for a worn entry and Discard otherwise. Here yubi_y is
                    // the action cursor while the list keeps yubi_y_sub.
                    Menu(700, 60, 0, "ITEM " + item, new string[] { use, worn ? "Unequip" : "Discard", "Back" }, yubi_y);
                }
                else if (sub_screen == 3)
                {
                    // The yes/no confirmations pass cursor -1 and mark no row, since the choice is
                    // the Ok or Cancel key itself.
                    Menu(700, 60, 1, "Discard item " + item + "?", new string[] { yes, no }, -1);
                }
                else if (sub_screen == 4)
                {
                    // The sale price comes from ItemPPrice, the same call as the list's Sell
                    // column, not ItemPrice from the buy list.
                    Menu(700, 60, 1, "Sell item " + item + " for " + ItemPPrice(item) + "?", new string[] { yes, no }, -1);
                }
                else if (sub_screen == 22)
                {
                    Menu(700, 60, 1, "Use item " + item + "?", new string[] { yes, no }, -1);
                }
            }
            else if (sub_screen == 12)
            {
                DrawEquipPicker();
            }
            else if (sub_screen == 5)
            {
                DrawOptions();
            }
        }

        /// <summary>
        /// The status view of the main menu: the values as digits and as text, and the worn
        /// equipment.
        /// </summary>
        void DrawStatus()
        {
            // labels, values and texts are parallel nine-entry arrays, and each row shows a value
            // as digit art and again as text.
            string[] labels = { "LV", "HP", "KI", "ATK", "DEF", "LUK", "EXP", "NEXT", "MONEY" };
            // NEXT reads nextlv[lv], or 0 once lv runs past the table.
            int next = (lv < nextlv.Length) ? nextlv[lv] : 0;
            int[] values = { lv, hp, ki, atk, def, luk, exp, next, money };
            string[] texts = { "" + lv, hp + " / " + hpmax, ki + " / " + kimax, "" + atk, "" + def, "" + luk, "" + exp, "" + next, "" + money };
            MsgWindow(420, 40, 1, 4);
            Text("STATUS   " + Ailments(), 460, 64, Color.LightSkyBlue);
            for (int i = 0; i < labels.Length; i++)
            {
                float y = 110 + i * rowHeight;
                Text(labels[i], 460, y, Color.White);
                // Digit art sits 80 px right of the label with negatives clamped to 0, and the
                // text copy sits at x 700.
                NumDrawRed(540, (int)y - 4, Math.Max(0, values[i]), 5);
                Text(texts[i], 700, y, Color.White);
            }
            DrawBody();
            // The status view shifts the slot labels 105 px right and marks no slot; the equip
            // picker passes no shift.
            DrawSlotLabels(105, -1);
        }

        /// <summary>
        /// The item numbers worn in the five slots, under their icons in DrawBody's panel.
        /// </summary>
        void DrawSlotLabels(int hosei, int cursor)
        {
            // x, y and item are parallel arrays in slotNames order.
            int[] x = { 893, 871, 915, 801, 982 };
            int[] y = { 160, 300, 300, 393, 393 };
            int[] item = { body_set_head, body_set_body1, body_set_body2, body_set_handR, body_set_handL };
            for (int i = 0; i < 5; i++)
            {
                bool on = (i == cursor);
                // The two body slots are 44 px apart, so their labels alternate above and below;
                // the hands' go above, clear of the blink tile.
                float ly = y[i] + ((i == 1 || i >= 3) ? -30 : 42);
                // Head and body 2 labels go 42 px below their points and the others 30 px above;
                // body 1 at y 300 reads at 270. An item of 0 or less shows "-".
                Text((on ? ">" : "") + ((item[i] > 0) ? "" + item[i] : "-"), x[i] + hosei, ly, on ? Color.Yellow : Color.White);
            }
        }

        /// <summary>
        /// The eight visible inventory entries: icon, item number, worn slot and, in the shop,
        /// the sale price.
        /// </summary>
        void DrawItemList(int cursor, bool active)
        {
            // The same list serves as the shop's sell list whenever shop_screen is non-zero.
            bool selling = (shop_screen != 0);
            MsgWindow(40, 40, 2, 3);
            // With start 8, end 16 and 20 entries, the header reads "9-16 / 20".
            Text((selling ? "SELL" : "ITEMS") + "   " + (itemlist_start + 1) + "-" + Math.Min(itemlist_end, shozihin.Length) + " / " + shozihin.Length,
                80, 64, Color.LightSkyBlue);
            // Eight rows always draw, and rows past the end or holding 99 show "-".
            for (int i = 0; i < 8; i++)
            {
                int entry = itemlist_start + i;
                float y = 110 + i * rowHeight;
                bool on = (i == cursor);
                // The cursor row is yellow while the list has focus and gold while an action menu
                // over it does.
                Color c = on ? (active ? Color.Yellow : Color.Gold) : Color.White;
                string row = "-";
                if (entry < shozihin.Length && shozihin[entry] != 99)
                {
                    int item = shozihin[entry];
                    ItemIcon(110, y - 4, item);
                    row = "No. " + item;
                    if (shozihin_soubi[entry] != 99)
                    {
                        row += "   E: " + slotNames[Math.Min(4, Math.Max(0, shozihin_soubi[entry]))];
                    }
                    if (selling)
                    {
                        row += "   Sell " + ItemPPrice(item);
                        // While selling, worn entries and items of rarity 6 or more are greyed, or
                        // gold under the cursor.
                        if (shozihin_soubi[entry] != 99 || ItemRarity(item) >= 6)
                        {
                            c = on ? Color.Gold : Color.Gray;
                        }
                    }
                }
                Text(on ? ">" : "", 80, y, c);
                Text(row, 160, y, c);
            }
            // Scroll bar: the thumb covers the visible eight of all the entries.
            float track = 8 * rowHeight;
            // Thumb top is 110 + 320*start/length and its height is 320*8/length. With 32 entries
            // and start 8, it runs from y 190 for 80 px.
            spriteBatch.Draw(sprite, new Rectangle(630, 110 + (int)(track * itemlist_start / shozihin.Length), 10, (int)(track * 8 / shozihin.Length)), Color.White);
            Text("Money " + money + (selling ? "   Free slots " + over_limit : ""), 80, 110 + track + 6, Color.White);
        }

        /// <summary>
        /// The slot picker for equipping sel_imp: the panel with the cursor slot, and the stats
        /// the item would give there against the current ones.
        /// </summary>
        void DrawEquipPicker()
        {
            // Both body slots share soubi_kanou_body, and a positive value means the slot accepts
            // sel_imp.
            int[] kanou = { soubi_kanou_head, soubi_kanou_body, soubi_kanou_body, soubi_kanou_handR, soubi_kanou_handL };
            // yubi_ichi is clamped so it always indexes the five-entry arrays.
            int slot = Math.Min(4, Math.Max(0, yubi_ichi));
            MsgWindow(40, 40, 2, 3);
            Text("EQUIP ITEM " + sel_imp + "   " + slotNames[slot] + ((kanou[slot] > 0) ? "" : ": cannot equip here"),
                80, 64, Color.LightSkyBlue);
            string[] labels = { "HP max", "KI max", "ATK", "DEF", "LUK" };
            int[] now = { hpmax, kimax, atk, def, luk };
            int[] then = { hpmax_before, kimax_before, atk_before, def_before, luk_before };
            for (int i = 0; i < 5; i++)
            {
                float y = 110 + i * rowHeight;
                Text(labels[i], 80, y, Color.White);
                Text("" + now[i], 260, y, Color.White);
                // The arrow column shows the *_before values, green above the current value and
                // red below, and only for a slot that accepts the item.
                if (kanou[slot] > 0)
                {
                    Color c = (then[i] > now[i]) ? Color.LightGreen : ((then[i] < now[i]) ? Color.OrangeRed : Color.White);
                    Text("->  " + then[i], 360, y, c);
                }
            }
            Text("Accepts:", 80, 110 + 5 * rowHeight + 10, Color.White);
            string accepts = "";
            for (int i = 0; i < 5; i++)
            {
                if (kanou[i] > 0)
                {
                    accepts += slotNames[i] + "  ";
                }
            }
            Text(accepts, 200, 110 + 5 * rowHeight + 10, Color.White);
            Text(KeyName(keyOk, "A") + ": equip   " + KeyName(keyCancel, "B") + ": back", 80, 110 + 6 * rowHeight + 10, Color.LightGray);
            DrawBody();
            // The picker marks its cursor slot among the labels, with no shift.
            DrawSlotLabels(0, slot);
        }

        // ---------------------------------------------------------------- shop and save

        void DrawShopScreens()
        {
            // The shop's top menu shows only while no item screen is open, since the sell list
            // runs through sub_screen.
            if (shop_screen == 100 && sub_screen == 0)
            {
                float y = Menu(40, 40, 0, "SHOP", new string[] { "Buy", "Sell", "Leave" }, yubi_y);
                Text("Money " + money, 80, y, Color.White);
            }
            else if (shop_screen == 1 || shop_screen == 2)
            {
                string[] rows = new string[shohin.Length];
                for (int i = 0; i < shohin.Length; i++)
                {
                    // A shohin of 99 is an empty shelf shown as "-"; other rows leave room for the
                    // icon drawn after the frame.
                    rows[i] = (shohin[i] != 99) ? "     No. " + shohin[i] + "    " + ItemPrice(shohin[i]) : "-";
                }
                float y = Menu(40, 40, 2, "BUY", rows, yubi_y);
                for (int i = 0; i < shohin.Length; i++)
                {
                    if (shohin[i] != 99)
                    {
                        // Icons go 4 px above each row's text, which Menu at y 40 places at 110 +
                        // i*40, and draw after Menu so they lie over the frame.
                        ItemIcon(100, 106 + i * rowHeight, shohin[i]);
                    }
                }
                Text("Money " + money + "    Free slots " + over_limit, 80, y, Color.White);
                NumDrawRed(460, (int)y - 4, Math.Max(0, money), 5);
                if (shop_screen == 2)
                {
                    // The quantity window reads the item under the clamped cursor, and the total
                    // is its price times quantity, for example 120 × 3 = 360.
                    int item = shohin[Math.Min(shohin.Length - 1, Math.Max(0, yubi_y))];
                    int total = ItemPrice(item) * quantity;
                    float qy = Menu(720, 60, 1, "Item " + item, new string[] {
                        "Quantity   " + quantity, "Total       " + total, "Money      " + money }, -1);
                    NumDrawRed(1000, 126, quantity, 2);
                    NumDrawRed(1000, 166, Math.Max(0, total), 4);
                    Text(KeyName(keyW, "Up") + " / " + KeyName(keyS, "Down") + ": quantity   " + KeyName(keyOk, "A") + ": buy", 760, qy, Color.LightGray);
                }
            }
        }

        void DrawSaveScreens()
        {
            // A save_screen of 0 means no save screen, so neither the slots nor the confirmations
            // draw.
            if (save_screen == 0)
            {
                return;
            }
            DrawSlots("SAVE");
            string yes = KeyName(keyOk, "A") + ": yes", no = KeyName(keyCancel, "B") + ": no";
            // The cursor is clamped to 0..3 and shown 1-based, so the Back row (4) would read as
            // slot 4.
            int slot = Math.Min(3, Math.Max(0, title_yubi_y)) + 1;
            if (save_screen == 2)
            {
                Menu(760, 80, 1, "Overwrite slot " + slot + "?", new string[] { yes, no }, -1);
            }
            else if (save_screen == 3)
            {
                Menu(760, 80, 1, "Delete slot " + slot + "?", new string[] { yes, no }, -1);
            }
            else if (save_screen == 10 || saving_time > 0f)
            {
                CenterText("Saving...", 560, Color.White);
            }
        }
    }
}
