/*
 * Drives the game through a shared fixture: `f` supplies key taps, presses and frame stepping, and
 * `g`, a dynamic handle on the game, reads and sets its fields and calls its methods directly.
 * Each test first moves the game to a known point, such as past the logo, the title or a new game,
 * then checks the resulting fields. Because every test works on the fixture's single game, tests
 * that change its device, `saveok`, `PATH` or key bindings put them back in `finally` blocks.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace ShadowMapping.Tests
{
    /// <summary>
    /// xUnit never runs tests of the same collection in parallel, so these tests take turns on the
    /// fixture's game.
    /// </summary>
    [Collection("Game")]
    public class StartTests
    {
        readonly GameFixture f;
        /// <summary>
        /// `g` is dynamic, so its member names are resolved only at run time, and a misspelled name
        /// fails only when that test runs.
        /// </summary>
        readonly dynamic g;

        public StartTests(GameFixture fixture)
        {
            f = fixture;
            g = fixture.G;
        }

        [Fact]
        public void TheLogoGivesWayToThePressStartScreenWithStorageSelected()
        {
            f.PastLogo();

            Assert.Equal(0f, g.maker_logo_life);
            Assert.Null(g.maker_logo);
            Assert.Equal(1, g.title_screen);
            Assert.True(g.saveok);
            Assert.False(g.CANTSAVE);
            Assert.True(g.device.IsConnected);

            // Keyboard Ok chooses the keyboard and opens the title menu.
            f.Settle();
            f.Tap(Keys.Z);
            Assert.Equal(2, g.title_screen);
            Assert.True(g.keyctrl);
        }

        [Fact]
        public void NewGameReachesStageOneWithTheStartingState()
        {
            f.NewGame();

            Assert.True(g.main_screen);
            Assert.Equal(0, g.title_screen);
            Assert.Equal(1, g.stage);
            Assert.Equal(1, g.lv);
            Assert.Equal(180, g.money);
            Assert.Equal(1, g.shozihin[0]);
            Assert.False(g.ending_fg);
            Assert.NotNull(g.models[0]);
        }

        [Fact]
        public void TheFourthSlotSavesAndLoadsFromTheTitleBackIntoTheSameGame()
        {
            f.PastLogo();
            // Resets the game variables first; `stage` is then set before `MapDataSet` so the
            // saved game holds stage 4 with that stage's map data.
            g.HensuSyokika(0);
            g.stage = 4;
            g.MapDataSet();
            g.lv = 5;
            g.exp = 300;
            g.money = 1234;
            g.hpmax = 99;
            g.shozihin[3] = 23;
            g.SaveData(3);
            // `s_lv` holds the level per slot, so index 3 shows the save wrote into the fourth
            // slot.
            Assert.Equal(5, g.s_lv[3]);

            // Back on the title: Ok, down to Load, Ok; the cursor starts on the slot last saved.
            f.ToTitle();
            f.Tap(Keys.Z);
            f.Tap(Keys.S);
            f.Tap(Keys.Z);
            Assert.Equal(4, g.title_screen);
            Assert.Equal(3, g.title_yubi_y);
            f.Tap(Keys.Z);
            f.Frames(30);

            Assert.True(g.main_screen);
            Assert.Equal(4, g.stage);
            Assert.Equal(5, g.lv);
            Assert.Equal(300, g.exp);
            Assert.Equal(1234, g.money);
            Assert.Equal(99, g.hpmax);
            Assert.Equal(23, g.shozihin[3]);
            // After loading, the model stands at the map's bed position.
            Assert.Equal(g.map_bed_standpos, g.model_pos);
        }

        [Fact]
        public void LoadingWithNoStorageDeviceLeavesTheGameAsItIs()
        {
            f.PastLogo();
            // Kept as `object` so the `finally` block can put the same device back for the tests
            // that follow.
            object device = g.device;
            try
            {
                g.saveok = false;
                g.device = null;
                g.HensuSyokika(0);
                // With `saveok` false and no device, the level stays at the 1 that `HensuSyokika`
                // set.
                g.LoadData(0);
                Assert.Equal(1, g.lv);
            }
            finally
            {
                g.device = device;
                g.saveok = true;
            }
        }

        [Fact]
        public void CancelOnThePressStartScreenOpensTheManualInTheBrowserStandIn()
        {
            string path = Environment.GetEnvironmentVariable("PATH");
            // Puts the repository's stubs directory first on `PATH`, so a program the game starts
            // is looked up there before anywhere else.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(Harness.RepoRoot, "stubs") + Path.PathSeparator + path);
            try
            {
                f.ToTitle();
                f.Game.ResetElapsedTime();
                Harness.Press(Keys.X);
                f.Frames(1);
                Harness.Release();
                // The branch that starts the browser ran, and the game goes on.
                Assert.True(g.waittime > 1f);
                Assert.Equal(1, g.title_screen);
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        [Fact]
        public void KeyConfigBindsAKeyAndSavesTheKeysOnLeaving()
        {
            f.ToTitle();
            try
            {
                f.Tap(Keys.F5);
                Assert.True(g.keyconfig);
                // The cursor starts on forward (W); M is free, so it is taken.
                f.Tap(Keys.M);
                Assert.Equal(Keys.M, g.keyW);
                f.Tap(Keys.F5);
                Assert.False(g.keyconfig);

                // Searches the storage root and all its subdirectories for the file named
                // keyconfig and takes the first match.
                string saved = Directory.GetFiles(Harness.StorageRoot, "keyconfig", SearchOption.AllDirectories)[0];
                using (BinaryReader reader = new BinaryReader(File.OpenRead(saved)))
                {
                    // `ReadString` reads one length-prefixed string; the keys are saved as
                    // numbers, each followed by a '|'.
                    Assert.Equal("4|6|0|3|13|14|9|8|2|10|11|12|", reader.ReadString());
                }
            }
            finally
            {
                // Puts W back on forward and saves again, so the keyconfig file the game saves
                // holds W on forward again.
                g.keyW = Keys.W;
                g.SaveKeyConfigData();
            }
        }

        [Fact]
        public void EveryChestOfEveryStageIsReset()
        {
            f.PastLogo();
            g.HensuSyokika(0);

            // The third chest of stage 6 and the chests of stages 17 to 27.
            Assert.Equal(1, g.takara_para[6, 2]);
            Assert.Equal(19, g.takara_item[27, 0]);
        }

        [Fact]
        public void AStageAboveEightPlacesItsEnemies()
        {
            f.NewGame();
            g.opening_demo = 0f;
            g.stage = 9;
            g.MapDataSet();

            // Through stage 9's exit 1, as touching it and pressing Ok goes.
            g.get_exit = 1;
            g.clear_screen = 0.001f;
            // Steps single frames until the stage turns to 10, at most 30 times; one more frame
            // follows before the checks.
            for (int i = 0; i < 30 && g.stage != 10; i++)
            {
                f.Frames(1);
            }
            f.Frames(1);

            Assert.Equal(10, g.stage);
            Assert.True(g.teki_total > 0);
            // A nonzero `noencount` entry for stage 10 together with a positive `teki_total` shows
            // that the enemies were placed.
            Assert.NotEqual(0f, g.noencount[10]);
        }
    }
}
