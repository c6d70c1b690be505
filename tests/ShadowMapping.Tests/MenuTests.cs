using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace ShadowMapping.Tests
{
    /// <summary>
    /// What the player does in the menus, the shop, the options, the pause and the quick KI,
    /// driven with the default keys (W/S/A/D, Z Ok, X Cancel, C KI, Enter Start, RightShift RB)
    /// through the game's own HandleInput, frame by frame.
    /// </summary>
    [Collection("Game")]
    public class MenuTests
    {
        readonly GameFixture f;
        readonly dynamic g;

        public MenuTests(GameFixture fixture)
        {
            f = fixture;
            g = fixture.G;
        }

        /// <summary>
        /// The fixture's new game in play, with no message showing.
        /// </summary>
        void Play()
        {
            f.Play();
            g.main_msg_time = 0f;
            f.Frames(5);
        }

        /// <summary>
        /// The inventory holds these items, none worn.
        /// </summary>
        void Carry(params int[] items)
        {
            Array.Fill((int[])g.shozihin, 99);
            Array.Fill((int[])g.shozihin_soubi, 99);
            items.CopyTo((int[])g.shozihin, 0);
        }

        int[] Items(int count) => ((int[])g.shozihin).Take(count).ToArray();

        int[] Marks(int count) => ((int[])g.shozihin_soubi).Take(count).ToArray();

        int[] Stats() => new int[] { g.hpmax, g.kimax, g.atk, g.def, g.luk };

        int[] Preview() => new int[] { g.hpmax_before, g.kimax_before, g.atk_before, g.def_before, g.luk_before };

        /// <summary>
        /// The stats plus an item's bonus from soubi_data: the _plus columns, or _plusb.
        /// </summary>
        int[] With(int[] stats, int item, bool plusb)
        {
            int[,] data = g.soubi_data;
            return stats.Select((s, i) => s + data[item - 20, (plusb ? 9 : 4) + i]).ToArray();
        }

        /// <summary>
        /// Taps each key in turn, as f.Tap does one.
        /// </summary>
        void Taps(params Keys[] keys) => Array.ForEach(keys, key => f.Tap(key));

        void Hold(Keys key, int frames)
        {
            Harness.Press(key);
            f.Frames(frames);
            Harness.Release();
        }

        /// <summary>
        /// The fields of the savedata file, as SaveOption wrote them.
        /// </summary>
        static string[] Saved()
        {
            string file = Directory.GetFiles(Harness.StorageRoot, "savedata", SearchOption.AllDirectories)[0];
            using (BinaryReader reader = new BinaryReader(File.OpenRead(file)))
            {
                return reader.ReadString().Split('|');
            }
        }

        /// <summary>
        /// Back to Initialize's options, saved.
        /// </summary>
        void DefaultOptions()
        {
            Harness.Release();
            g.option_y_change = 1;
            g.option_x_change = 1;
            g.option_rs_sensitivity = 5;
            g.option_vol = 10;
            g.option_bgm_vol = 5;
            g.option_language = 2;
            g.option_quit = false;
            g.option_changed = true;
            g.SaveOption();
        }

        [Fact]
        public void AnItemIsUsedFromTheMenuAndItsEntryRemoved()
        {
            Play();
            Carry(1, 1, 7);

            // The menu opens with Cancel only after stage 4's intro and with no message showing.
            int[] ivtfg = g.ivtfg;
            ivtfg[59] = 0;
            Taps(Keys.X);
            Assert.Equal(0, g.sub_screen);
            ivtfg[59] = 3;
            g.main_msg = "Hello";
            g.main_msg_time = 1f;
            Taps(Keys.X);
            Assert.Equal(0, g.sub_screen);
            g.main_msg = "";
            g.main_msg_time = 0f;
            Taps(Keys.X);
            Assert.Equal(1, g.sub_screen);

            // Items, the first entry (item 1: hp +50), Use, Ok.
            g.hpmax = 100;
            g.hp = 10;
            Taps(Keys.Z, Keys.Z, Keys.Z);
            Assert.Equal(22, g.sub_screen);
            Taps(Keys.Z);
            Assert.Equal(2, g.sub_screen);
            Assert.Equal(60, g.hp);
            Assert.Equal(new[] { 1, 7, 99 }, Items(3));

            // A cure with nothing to cure (item 7, no poison) keeps the item.
            Taps(Keys.S, Keys.Z, Keys.Z, Keys.Z);
            Assert.Equal(2, g.sub_screen);
            Assert.Equal(new[] { 1, 7, 99 }, Items(3));
        }

        [Fact]
        public void AnItemIsEquippedOnlyInASlotThatTakesItAndUnequippedToTheSameStats()
        {
            Play();
            Carry(7, 23);
            int[] start = Stats();

            // Menu, Items, down to item 23, Equip: the slot picker opens on the head.
            Taps(Keys.X, Keys.Z, Keys.S, Keys.Z, Keys.Z);
            Assert.Equal(12, g.sub_screen);

            // Item 23 goes only in the right hand: the body slot takes nothing.
            Taps(Keys.S);
            Assert.Equal(1, g.yubi_ichi);
            Taps(Keys.Z);
            Assert.Equal(12, g.sub_screen);
            Assert.Equal(start, Stats());
            Assert.Equal(new[] { 99, 99 }, Marks(2));

            // The right hand previews and takes it.
            Taps(Keys.S);
            Assert.Equal(3, g.yubi_ichi);
            Assert.Equal(With(start, 23, false), Preview());
            Taps(Keys.Z);
            Assert.Equal(2, g.sub_screen);
            Assert.Equal(With(start, 23, false), Stats());
            Assert.Equal(23, g.body_set_handR);
            Assert.Equal(new[] { 99, 3 }, Marks(2));
            Assert.Equal(1, g.shot_powerup);

            // The same entry, Unequip (row 1).
            Taps(Keys.Z, Keys.S, Keys.Z);
            Assert.Equal(2, g.sub_screen);
            Assert.Equal(start, Stats());
            Assert.Equal(0, g.body_set_handR);
            Assert.Equal(new[] { 99, 99 }, Marks(2));
            Assert.Equal(0, g.shot_powerup);
        }

        [Fact]
        public void EquippingAnOccupiedSlotPreviewsAndSwapsTheNewItemForTheOld()
        {
            Play();
            Carry(25, 28);
            int[] start = Stats();

            // Item 28 into the right hand (its _plus bonus).
            Taps(Keys.X, Keys.Z, Keys.S, Keys.Z, Keys.Z, Keys.S, Keys.S, Keys.Z);
            Assert.Equal(28, g.body_set_handR);
            Assert.Equal(With(start, 28, false), Stats());

            // Item 25 on the same slot (the picker stays on it; the right hand takes 25 with its
            // _plusb bonus): the preview leaves 28 out, and Ok swaps them.
            Taps(Keys.W, Keys.Z, Keys.Z);
            Assert.Equal(12, g.sub_screen);
            Assert.Equal(With(start, 25, true), Preview());
            Taps(Keys.Z);
            Assert.Equal(With(start, 25, true), Stats());
            Assert.Equal(25, g.body_set_handR);
            Assert.Equal(new[] { 3, 99 }, Marks(2));
            Assert.Equal(0, g.shot_powerup);
            Assert.Equal(25, g.anti_venom);
        }

        [Fact]
        public void AnItemIsDiscardedButAKeyItemIsNot()
        {
            Play();
            Carry(6, 7, 15);

            Taps(Keys.X, Keys.Z, Keys.Z, Keys.S, Keys.Z);
            Assert.Equal(3, g.sub_screen);
            Taps(Keys.Z);
            Assert.Equal(2, g.sub_screen);
            Assert.Equal(new[] { 7, 15, 99 }, Items(3));

            // Key item 15 opens no action list.
            Taps(Keys.S, Keys.Z);
            Assert.Equal(1, g.yubi_y);
            Assert.Equal(2, g.sub_screen);
            Assert.Equal(new[] { 7, 15, 99 }, Items(3));
        }

        [Fact]
        public void TheTraderSellsByQuantityWithinTheMoneyAndBuysUnwornItems()
        {
            Play();
            // Item 23 is worn in the right hand; stage 13's trader stands at shonin_pos.
            Carry(1, 7, 23);
            ((int[])g.shozihin_soubi)[2] = 3;
            g.body_set_handR = 23;
            Array.Fill((float[])g.noencount, 999999f);
            g.stage = 13;
            g.MapDataSet();
            g.model_pos = g.shonin_pos;
            g.model_gravity = 0f;
            f.Frames(10);
            Assert.True(g.shonin_talkable);

            // Ok at the trader, Buy, item 1 (20 each), three of them.
            Taps(Keys.Z);
            Assert.Equal(100, g.shop_screen);
            Assert.Equal(53, g.over_limit);
            Taps(Keys.Z, Keys.Z, Keys.W, Keys.W);
            Assert.Equal(3, g.quantity);
            Taps(Keys.Z);
            Assert.Equal(1, g.shop_screen);
            Assert.Equal(180 - 3 * 20, g.money);
            Assert.Equal(new[] { 1, 1, 1, 1, 7, 23, 99 }, Items(7));
            Assert.Equal(new[] { 99, 99, 99, 99, 99, 3, 99 }, Marks(7));
            Assert.Equal(50, g.over_limit);

            // The quantity stops at what the money pays for, and with less than one price
            // nothing can be bought.
            g.money = 50;
            Taps(Keys.Z, Keys.W, Keys.W);
            Assert.Equal(2, g.quantity);
            Taps(Keys.X);
            g.money = 10;
            Taps(Keys.Z);
            Assert.Equal(1, g.shop_screen);
            Assert.Equal(10, g.money);

            // Back, Sell, the first entry (item 1 sells for 8).
            Taps(Keys.X, Keys.S, Keys.Z, Keys.Z);
            Assert.Equal(4, g.sub_screen);
            Taps(Keys.Z);
            Assert.Equal(10 + 8, g.money);
            Assert.Equal(new[] { 1, 1, 1, 7, 23, 99 }, Items(6));
            Assert.Equal(51, g.over_limit);

            // The worn item 23 (RB jumps to it) is not for sale.
            Taps(Keys.RightShift);
            Assert.Equal(4, g.yubi_y);
            Taps(Keys.Z);
            Assert.Equal(2, g.sub_screen);
            Assert.Equal(18, g.money);

            Taps(Keys.X);
            Assert.Equal(100, g.shop_screen);
            Taps(Keys.X);
            Assert.Equal(0, g.shop_screen);
            Assert.True(g.main_screen);
        }

        [Fact]
        public void TitleOptionsAreSavedOnCancelAndReadAtTheNextStart()
        {
            f.ToTitle();
            try
            {
                // Press start, down to Options, Ok.
                Taps(Keys.Z, Keys.S, Keys.S, Keys.Z);
                Assert.Equal(3, g.title_screen);

                // Row 0 inverts Y; row 2 raises the sensitivity from 5 to 6; Cancel leaves.
                Taps(Keys.Z, Keys.S, Keys.S, Keys.D, Keys.X);
                Assert.Equal(2, g.title_screen);
                Assert.Equal("106", Saved()[0]);

                // The next start reads savedata once the storage selector completes.
                g.option_y_change = 1;
                g.option_rs_sensitivity = 5;
                g.storege_select = false;
                f.PastLogo();
                Assert.Equal(-1, g.option_y_change);
                Assert.Equal(6, g.option_rs_sensitivity);
            }
            finally
            {
                DefaultOptions();
            }
        }

        [Fact]
        public void InGameOptionsAreSavedOnCancelAndQuitToTheTitleAfterConfirming()
        {
            Play();
            try
            {
                // Menu, Options; row 5 switches the language to 1; Cancel saves and goes back.
                Taps(Keys.X, Keys.S, Keys.S, Keys.Z);
                Assert.Equal(5, g.sub_screen);
                Taps(Keys.S, Keys.S, Keys.S, Keys.S, Keys.S, Keys.Z, Keys.X);
                Assert.Equal(1, g.sub_screen);
                Assert.Equal(2, g.yubi_y);
                Assert.Equal("1", Saved()[3]);

                // Options again, row 8: the first Ok asks, Cancel takes the question back, and
                // Ok twice quits to the press-start screen with the game reset.
                g.money = 999;
                Taps(Keys.Z);
                Taps(Enumerable.Repeat(Keys.S, 8).ToArray());
                Assert.Equal(8, g.option_yubi_y);
                Taps(Keys.Z);
                Assert.True(g.option_quit);
                Taps(Keys.X);
                Assert.False(g.option_quit);
                Assert.Equal(5, g.sub_screen);
                Taps(Keys.Z, Keys.Z);
                Assert.Equal(1, g.title_screen);
                Assert.False(g.main_screen);
                Assert.Equal(0, g.sub_screen);
                Assert.Equal(180, g.money);
            }
            finally
            {
                DefaultOptions();
            }
        }

        [Fact]
        public void TheStatusViewOpensFromTheMenuAndStartPausesPlay()
        {
            Play();
            try
            {
                // Menu row 1 shows the status with the abilities recomputed (nothing is worn).
                g.shot_powerup = 3;
                Taps(Keys.X, Keys.S, Keys.Z);
                Assert.True(g.showbody);
                Assert.Equal(0, g.shot_powerup);
                f.Frames(60);
                Taps(Keys.X);
                Assert.False(g.showbody);
                Assert.Equal(1, g.sub_screen);
                Taps(Keys.X);
                Assert.Equal(0, g.sub_screen);
                Assert.True(g.main_screen);

                // Start pauses: walking and the menu stop; Start again resumes.
                g.model_pos = new Vector3(172, -20, 55);
                g.cameraForward = Vector3.Forward;
                f.Frames(10);
                Taps(Keys.Enter);
                Assert.True(g.paused);
                Vector3 at = g.model_pos;
                Hold(Keys.W, 20);
                Assert.Equal(at, g.model_pos);
                Taps(Keys.X);
                Assert.Equal(0, g.sub_screen);
                f.Frames(30);
                Taps(Keys.Enter);
                Assert.False(g.paused);
                Hold(Keys.W, 20);
                Vector3 now = g.model_pos;
                Assert.True(Vector2.Distance(new Vector2(at.X, at.Z), new Vector2(now.X, now.Z)) > 5, $"walked from {at} to {now}");
            }
            finally
            {
                Harness.Release();
                g.paused = false;
            }
        }

        [Fact]
        public void TheKIKeyUsesTheFirstKIItem()
        {
            Play();
            Carry(1, 4, 6);
            g.kimax = 100;
            g.ki = 0;
            g.ki_timer = 0f;

            // Item 4 (+30) comes before item 6 (full); its entry is emptied in place.
            Taps(Keys.C);
            Assert.Equal(30, g.ki);
            Assert.Equal(new[] { 1, 99, 6 }, Items(3));
            Assert.Equal(1, g.KI_nokori);

            // With no KI item the key uses nothing.
            f.Frames(60);
            Assert.Equal(0f, g.Ki_X_time);
            Carry(1);
            int ki = g.ki;
            g.ki_timer = 0f;
            Taps(Keys.C);
            Assert.Equal(ki, g.ki);
            Assert.Equal(new[] { 1, 99 }, Items(2));
        }
    }
}
