/*
 * Draws the game's 2D screens into the back buffer and compares pixel buffers, so each test checks
 * that a screen renders and that changing a cursor, an amount or a message changes the picture.
 * The constructor and Dispose both call Reset, so every test starts from the same game state.
 * Dispose then sets ALL_STOP, main_screen and title_screen to fixed values. Render either runs the
 * full Draw or clears to black and calls only DrawScreens, then reads the back buffer. Differences
 * counts the pixels that differ between two such buffers.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace ShadowMapping.Tests
{
    /// <summary>
    /// The 2D overlay (DrawScreens): each screen is set up as the update code leaves it and the
    /// overlay is drawn and read back. ALL_STOP keeps the 3D scene out of a whole frame.
    /// </summary>
    [Collection("Game")]
    public class ScreenTests : IDisposable
    {
        readonly GameFixture f;
        /// <summary>
        /// g is dynamic, so game fields and methods are resolved at run time, and a misspelled
        /// member fails only when the test runs.
        /// </summary>
        readonly dynamic g;

        public ScreenTests(GameFixture fixture)
        {
            f = fixture;
            g = fixture.G;
            f.PastLogo();
            Reset();
        }

        public void Dispose()
        {
            Reset();
            g.ALL_STOP = 0f;
            g.main_screen = false;
            g.title_screen = 1;
        }

        /// <summary>
        /// A fresh game on stage 1 and no screen, as a quit leaves it, with the 3D scene held
        /// by ALL_STOP.
        /// </summary>
        void Reset()
        {
            g.HensuSyokika(0);
            g.MapDataSet();
            g.SetTekiModel();
            g.ALL_STOP = 1f;
            g.title_screen = 0;
            g.main_screen = true;
            g.keyctrl = true;
            g.keyconfig = false;
            g.paused = false;
            g.showbody = false;
            g.option_quit = false;
            g.save_screen = 0;
            g.saving_time = 0f;
            g.takara_openable = 99;
            g.save_able = false;
        }

        /// <summary>
        /// Draws the whole frame (Draw), or only the overlay over black, without presenting it,
        /// and returns the back buffer.
        /// </summary>
        Color[] Render(bool wholeFrame = false)
        {
            GraphicsDevice device = f.Game.GraphicsDevice;
            if (wholeFrame)
            {
                // The same total and elapsed times go into every call, so two renders of unchanged
                // state can be compared pixel for pixel.
                g.Draw(new GameTime(TimeSpan.FromSeconds(10), TimeSpan.FromMilliseconds(16)));
            }
            else
            {
                // Clearing to black first keeps every pixel outside the overlay identical between
                // calls, so Differences counts only overlay changes.
                device.Clear(Color.Black);
                g.DrawScreens();
            }
            int w = device.PresentationParameters.BackBufferWidth;
            int h = device.PresentationParameters.BackBufferHeight;
            // One Color per back-buffer pixel; GetBackBufferData fills the whole array, so its
            // length must match the buffer.
            Color[] data = new Color[w * h];
            device.GetBackBufferData(data);
            return data;
        }

        /// <summary>
        /// Both arrays come from Render on the same device, so their lengths match. The result is
        /// the number of positions with unequal colours, 0 for identical frames.
        /// </summary>
        static int Differences(Color[] a, Color[] b)
        {
            int n = 0;
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                {
                    n++;
                }
            }
            return n;
        }

        [Fact]
        public void TheTitleMenuMarksTheCursorRow()
        {
            g.title_screen = 2;
            g.title_yubi_y = 0;
            Color[] first = Render(true);
            Color[] again = Render(true);
            g.title_yubi_y = 2;
            Color[] options = Render(true);

            // The two renders with the cursor on row 0 must match exactly, so the difference found
            // after moving title_yubi_y from 0 to 2 can only come from the cursor, and it must
            // exceed 100 pixels.
            Assert.Equal(0, Differences(first, again));
            Assert.True(Differences(first, options) > 100);
        }

        [Fact]
        public void TheShopShowsTheGoodsTheCursorAndTheMoney()
        {
            g.main_screen = true;
            g.shop_screen = 1;
            g.shohin = new int[] { 1, 2, 6, 7, 8, 9, 99 };
            g.money = 500;
            g.over_limit = 10;
            g.yubi_y = 0;
            Color[] first = Render();
            g.yubi_y = 3;
            Color[] fourth = Render();
            g.money = 80;
            Color[] poorer = Render();
            g.shop_screen = 2;
            g.quantity = 2;
            Color[] quantity = Render();

            // Moving yubi_y from 0 to 3 must change more than 100 pixels.
            Assert.True(Differences(first, fourth) > 100);
            // Dropping money from 500 to 80 must change at least 21 pixels, a lower bar than the
            // cursor and screen changes.
            Assert.True(Differences(fourth, poorer) > 20);
            // Switching shop_screen from 1 to 2 with quantity 2 must change more than 100 pixels.
            Assert.True(Differences(poorer, quantity) > 100);
        }

        [Fact]
        public void TheMessageWindowTypesAsTheUpdateCodeCounts()
        {
            g.main_screen = true;
            g.main_msg = "He got caught as well...";
            g.main_msg2 = "Run!";
            // 0.015 characters per ms: 400 ms show 6 characters, 1700 ms the first line and 1
            // of the second, 20000 ms everything.
            g.main_msg_time = 400f;
            Assert.Equal("He got", g.MsgShown(0));
            Assert.Equal("", g.MsgShown(1));
            Color[] early = Render();

            g.main_msg_time = 1700f;
            Assert.Equal("He got caught as well...", g.MsgShown(0));
            Assert.Equal("R", g.MsgShown(1));
            Color[] later = Render();

            g.main_msg_time = 20000f;
            Assert.Equal("Run!", g.MsgShown(1));
            // The frame at 400 ms and the frame with the first line complete must differ by more
            // than 100 pixels.
            Assert.True(Differences(early, later) > 100);
        }

        [Fact]
        public void EveryScreenDrawsAFrame()
        {
            // Each action sets only the fields one screen needs, and the loop runs Reset before
            // each one, so no action's settings carry into the next. Nothing is asserted: the test
            // passes when every Render finishes without throwing.
            Action[] screens =
            {
                () => { g.title_screen = 1; g.onoff = true; },
                () => { g.title_screen = 1; g.keyconfig = true; g.keyconfig_yazi = 7; g.keyconfig_return = false; },
                () => { g.title_screen = 3; g.option_yubi_y = 5; },
                () => { g.title_screen = 4; g.title_yubi_y = 1; g.s_lv[1] = 5; g.s_exp[1] = 300; g.s_money[1] = 1234; },
                () => { g.title_screen = 7; },
                () => { g.sub_screen = 1; g.levelup = true; g.old_para = new int[] { 12, 4, 2, 1 }; },
                () => { g.sub_screen = 1; g.showbody = true; g.body_set_head = 21; },
                () => { g.sub_screen = 2; g.yubi_y = 2; g.shozihin_soubi[1] = 3; },
                () => { g.sub_screen = 200; g.yubi_y_sub = 1; g.yubi_y = 1; },
                () => { g.sub_screen = 4; g.shop_screen = 100; },
                () => { g.sub_screen = 12; g.sel_imp = 21; g.SoubiKanouCheck(21); g.hpmax_before = 55; },
                () => { g.sub_screen = 5; g.option_yubi_y = 8; g.option_quit = true; },
                () => { g.shop_screen = 100; },
                () => { g.save_screen = 3; g.title_yubi_y = 2; },
                () => { g.save_screen = 10; g.saving_time = 100f; },
                () => { g.stage = 4; g.main_msg_time = 0.1f; },
                () => { g.ivtfg[58] = 99; g.main_msg_time = 0.1f; },
                () => { g.main_msg = "\u3042\u306e\u4eba\u3082"; g.main_msg_time = 20000f; g.man_msg = true; },
                () =>
                {
                    // Play (ALL_STOP hides it): pop-ups, a bar, prompts, notices and ailments.
                    g.ALL_STOP = 0f;
                    // Only slot 0 of each pop-up array is filled, each with a nonzero timer and a
                    // screen position.
                    g.dmgscore_time[0] = 0.2f; g.dmgscore[0] = 35; g.dmgscore_weakness_hit[0] = true;
                    g.dmgscore_pos[0] = new Vector3(600, 300, 0.5f);
                    g.my_dmg_time[0] = 0.2f; g.my_dmg[0] = 7; g.my_dmg_pos[0] = new Vector3(640, 400, 0.5f);
                    g.get_exp_time[0] = 0.5f; g.get_exp[0] = 12; g.get_exp_pos[0] = new Vector3(700, 300, 0.5f);
                    g.hp_show[0] = true; g.hp_point[0] = 30f; g.hp_pos[0] = new Vector2(500, 200);
                    g.takara_openable = 0; g.save_able = true;
                    g.get_item = 22; g.get_item_timer = 100f; g.dame_msg_timer2 = 100f;
                    g.ijo = 3; g.ijo2 = 2; g.highspeed = 10f;
                },
                () => { g.paused = true; },
                () => { g.hp = 0; g.gameover_time = 500f; },
            };
            // One action writes s_lv[1]. The copy taken here is written back after the loop, so
            // that value does not outlast the test.
            int[] lv = (int[])((int[])g.s_lv).Clone();
            for (int i = 0; i < screens.Length; i++)
            {
                Reset();
                screens[i]();
                Render();
            }
            g.s_lv = lv;
        }
    }
}
