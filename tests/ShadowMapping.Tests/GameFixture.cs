using System;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace ShadowMapping.Tests
{
    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }

    /// <summary>
    /// One running ShadowMappingGame for the tests of the "Game" collection, advanced frame by
    /// frame; G reaches its private state.
    /// </summary>
    public class GameFixture : IDisposable
    {
        public readonly ShadowMappingGame Game;
        public readonly dynamic G;

        public GameFixture()
        {
            Game = new ShadowMappingGame();
            G = new Privates(Game);
            Game.RunOneFrame();
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Game.RunOneFrame();
            }
        }

        /// <summary>
        /// Runs frames until the menus take input again (waittime back at 0).
        /// </summary>
        public void Settle()
        {
            Frames(2);
            for (int i = 0; i < 120 && G.waittime > 0f; i++)
            {
                Game.RunOneFrame();
            }
        }

        /// <summary>
        /// Holds the keys for one frame, releases them and waits for the menus to settle.
        /// </summary>
        public void Tap(params Keys[] keys)
        {
            // With the timer reset, the frame runs exactly one update: no catch-up of several
            // updates after a slow frame repeats the press.
            Game.ResetElapsedTime();
            Harness.Press(keys);
            Game.RunOneFrame();
            Harness.Release();
            Settle();
        }

        /// <summary>
        /// Runs the maker logo and the storage selector out, the first time, as the game does.
        /// </summary>
        public void PastLogo()
        {
            for (int i = 0; i < 600 && (G.maker_logo_life != 0f || G.GameSaveRequested || !G.storege_select); i++)
            {
                Game.RunOneFrame();
            }
        }

        /// <summary>
        /// Back to the press-start screen the way quitting a game goes there.
        /// </summary>
        public void ToTitle()
        {
            PastLogo();
            G.HensuSyokika(0);
            G.title_screen = 1;
            G.MapDataSet();
            G.SetTekiModel();
            Settle();
        }

        /// <summary>
        /// Starts a new game from the press-start screen with the keyboard, as a player does.
        /// </summary>
        public void NewGame()
        {
            ToTitle();
            Tap(Keys.Z);
            Tap(Keys.Z);
            for (int i = 0; i < 60 && !G.main_screen; i++)
            {
                Game.RunOneFrame();
            }
        }

        /// <summary>
        /// A new game past its opening with the early story done (stage 2's walk, the monologues,
        /// stage 4's pages), so that no event holds the player and the menu, aim and dash are open.
        /// A pause or a stop left behind by an earlier test is cleared first.
        /// </summary>
        public void Play()
        {
            G.paused = false;
            G.ALL_STOP = 0f;
            NewGame();
            G.opening_demo = 0f;
            int[] ivtfg = G.ivtfg;
            ivtfg[3] = 3;
            ivtfg[5] = ivtfg[6] = 99;
            ivtfg[59] = 3;
        }

        public void Dispose()
        {
            Harness.Release();
            Game.Dispose();
        }
    }
}
