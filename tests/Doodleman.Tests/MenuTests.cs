/*
 * Drives a harness game through its menus with made-up keyboard and pad input, then reads private
 * fields by reflection to check what each choice did. Each test starts on the main menu, picks an
 * entry with Choose, and sends further input straight to the topmost screen that is on or coming
 * on. A Step or Settle comes between input and checks wherever the screens rebuild their entries
 * or finish a transition during Update.
 */
using System.Collections.Generic;
using System.Linq;
using Doodleman.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Doodleman.Tests
{
    /// <summary>
    /// The rules of the menus: which pads a selection carries, the rumble lobby's counters, the
    /// trial's top scores entry and the volume steps.
    /// </summary>
    public class MenuTests
    {
        /// <summary>
        /// Gives the first `connected` pad slots an empty, connected state so that a screen
        /// counting pads sees that many. Slots that are already connected, such as one holding
        /// pressed buttons, are left as they are.
        /// </summary>
        static InputState WithPads(InputState input, int connected)
        {
            for (int i = 0; i < connected; i++)
                if (!input.CurrentGamePadStates[i].IsConnected)
                    input.CurrentGamePadStates[i] = new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, new Buttons[0]);
            return input;
        }

        [Fact]
        public void SelectionCarriesThePadThatChoseTheNextConnectedPadAndX()
        {
            GameHarness game = GameHarness.AtMainMenu();
            // Entry 1 of the main menu leads to a GameplayScreen. Pad Three presses A and X while
            // slot 1 is connected with nothing pressed. Pad Three becomes the first player, pad
            // Two the second, and X turns on the intense music.
            game.Choose(1);
            InputState input = GameHarness.PadInput(PlayerIndex.Three, Buttons.A, Buttons.X);
            input.CurrentGamePadStates[1] = new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, new Buttons[0]);
            game.Send(input);
            game.Settle();

            GameplayScreen play = game.Top<GameplayScreen>();
            Assert.Equal(PlayerIndex.Three, GameHarness.Get<PlayerIndex>(play, "p1Index"));
            Assert.Equal(PlayerIndex.Two, GameHarness.Get<PlayerIndex>(play, "p2Index"));
            Assert.True(GameHarness.Get<bool>(play, "intenseMusic"));
        }

        [Fact]
        public void RumbleLobbyCountersWrapStayWithinSixteenAndShowPlayFromTwoFighters()
        {
            GameHarness game = GameHarness.AtMainMenu();
            game.Choose(2);
            RumbleLobbyScreen lobby = game.Top<RumbleLobbyScreen>();
            // The same list object is read again after later steps, so its Count shows each
            // rebuild of the lobby's entries.
            List<MenuEntry> entries = GameHarness.Get<List<MenuEntry>>(lobby, "menuEntries");
            game.Step();
            Assert.Equal(3, entries.Count);

            // Players wrap between one and the connected pads.
            game.Send(WithPads(GameHarness.KeyInput(Keys.Left), 2));
            Assert.Equal(2, GameHarness.Get<int>(lobby, "numPlayers"));
            game.Send(WithPads(GameHarness.KeyInput(Keys.Right), 2));
            Assert.Equal(1, GameHarness.Get<int>(lobby, "numPlayers"));
            game.Step();
            Assert.Equal(3, entries.Count);

            // Computers wrap between none and the slots left of sixteen.
            lobby.SelectedEntry = 1;
            game.Send(Keys.Left);
            Assert.Equal(15, GameHarness.Get<int>(lobby, "numComputers"));
            game.Step();
            Assert.Equal(4, entries.Count);
            game.Send(Keys.Right);
            Assert.Equal(0, GameHarness.Get<int>(lobby, "numComputers"));
            game.Step();
            Assert.Equal(3, entries.Count);

            // More players trim the computers back to sixteen fighters in all.
            game.Send(Keys.Left);
            lobby.SelectedEntry = 0;
            game.Send(WithPads(GameHarness.KeyInput(Keys.Left), 4));
            game.Step();
            Assert.Equal(4, GameHarness.Get<int>(lobby, "numPlayers"));
            Assert.Equal(12, GameHarness.Get<int>(lobby, "numComputers"));

            // Minutes step by a half and wrap between half a minute and an hour.
            lobby.SelectedEntry = 2;
            for (int i = 0; i < 6; i++)
                game.Send(Keys.Left);
            Assert.Equal(60, GameHarness.Get<double>(lobby, "numMinutes"));
            game.Send(Keys.Right);
            Assert.Equal(0.5, GameHarness.Get<double>(lobby, "numMinutes"));
        }

        [Fact]
        public void TrialModeOffersThePurchaseInsteadOfTheTopScores()
        {
            GameHarness game = GameHarness.AtMainMenu(true);
            game.Step();
            // The extra Step lets the menu set this entry's text for trial mode.
            Assert.Equal("Purchase Game", GameHarness.Get<MenuEntry>(game.Top<MainMenu>(), "topScores").Text);

            // Nobody is signed in, so nothing opens.
            game.Choose(3);
            // Choosing the entry opens no new screen, so the main menu stays on top.
            Assert.IsType<MainMenu>(game.Screens.Last());
        }

        [Fact]
        public void VolumeStepsStopAtTheEnds()
        {
            GameHarness game = GameHarness.AtMainMenu();
            // Volumes start at 1 from the options file the harness wrote, so Right cannot go above
            // 1.
            game.Choose(6);
            game.Send(Keys.Right);
            Assert.Equal(1f, Framework.Sound.SFXVolume);

            // Ten steps of 0.1 reach zero, and the eleventh press shows the floor holds. The
            // three-decimal tolerance absorbs float error from the repeated 0.1 steps.
            for (int i = 0; i < 11; i++)
                game.Send(Keys.Left);
            Assert.Equal(0f, Framework.Sound.SFXVolume, 3);
            game.Send(Keys.Right);
            Assert.Equal(0.1f, Framework.Sound.SFXVolume, 3);
        }
    }
}
