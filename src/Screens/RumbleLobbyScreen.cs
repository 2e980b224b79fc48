/*
 * A popup lobby where the players pick human players, computer players and match minutes by
 * pressing left or right on the highlighted entry. HandleInput changes the counts with
 * wrap-around, and Update rewrites the entry texts and caps the total at sixteen. Update also
 * shows Play only when at least two combatants are set. Selecting Play closes the lobby and starts
 * a RumbleModeScreen with the chosen controller indices, and cancelling returns to the main menu.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Doodleman.Framework;

namespace Doodleman.Screens
{
    class RumbleLobbyScreen : MenuScreen
    {
        /// <summary>
        /// Human count moves between 1 and the connected controller count, and computers between 0
        /// and 16 minus humans.
        /// </summary>
        private int numPlayers = 1;
        private int numComputers = 0;
        /// <summary>
        /// Kept in half-minute steps between 0.5 and 60.
        /// </summary>
        private double numMinutes = 3;

        MenuEntry players = new MenuEntry("Players");
        MenuEntry computers = new MenuEntry("Computers");
        MenuEntry minutes = new MenuEntry("Minutes", "The number of minutes in the rumble.");
        MenuEntry play = new MenuEntry("Play");

        public RumbleLobbyScreen()
            : base(DoodlemanGame.ResourceStrings["Rumble"])
        {
            IsPopup = true;
            play.Selected += play_Selected;

            MenuEntries.Add(players);
            MenuEntries.Add(computers);
            MenuEntries.Add(minutes);

            // The cue name carries the current language as a suffix.
            Sound.PlayCue("Rumble_" + DoodlemanGame.Language);
        }

        void back_Selected(object sender, SelectedEventArgs e)
        {
            ExitScreen();
            ScreenManager.AddScreen(new MainMenu(false));
        }

        void play_Selected(object sender, SelectedEventArgs e)
        {
            ExitScreen();

            // The selecting player comes first, then one extra index per added human; e.g.
            // numPlayers 3 gives PlayerIndex, Player2Index and Player3Index.
            List<PlayerIndex> playerIndices = new List<PlayerIndex>();
            playerIndices.Add(e.PlayerIndex);
            if (numPlayers > 1)
                playerIndices.Add(e.Player2Index);
            if (numPlayers > 2)
                playerIndices.Add(e.Player3Index);
            if (numPlayers > 3)
                playerIndices.Add(e.Player4Index);

            ScreenManager.AddScreen(new RumbleModeScreen(
                playerIndices, numComputers, numMinutes));
        }

        protected override void OnCancel()
        {
            ScreenManager.AddScreen(new MainMenu(false));
            base.OnCancel();
        }

        public override void LoadContent()
        {
            base.LoadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            players.Text = DoodlemanGame.ResourceStrings["Players"] + numPlayers.ToString();
            computers.Text = DoodlemanGame.ResourceStrings["Computers"] + numComputers.ToString();
            minutes.Text = "Minutes:  " + numMinutes.ToString();

            // Raising humans can push the total past sixteen; e.g. 2 humans and 14 computers going
            // to 3 humans trims computers to 13.
            while (numPlayers + numComputers > 16)
                numComputers--;

            // Play appears only with two or more combatants, so 1 human and 0 computers hides it.
            // It is removed again if the count drops.
            if (numPlayers + numComputers > 1)
            {
                if (!MenuEntries.Contains(play))
                    MenuEntries.Add(play);
            }
            else
            {
                if (MenuEntries.Contains(play))
                    MenuEntries.Remove(play);
            }
        }

        public override void HandleInput(InputState input)
        {
            if (MenuEntries[SelectedEntry]==players)
            {
                // Move to the previous value when the left arrow is pressed.
                if (input.IsNewKeyPress(Microsoft.Xna.Framework.Input.Keys.Left) || input.IsNewButtonPress(Microsoft.Xna.Framework.Input.Buttons.LeftThumbstickLeft)
                    || input.IsNewButtonPress(Microsoft.Xna.Framework.Input.Buttons.DPadLeft))
                {
                    // Pressing left at one human wraps to the number of connected controllers.
                    if (numPlayers > 1)
                        numPlayers--;
                    else
                        numPlayers = input.ConnectedControllers;
                }

                // Move to the next value when the right arrow is pressed.
                if (input.IsNewKeyPress(Microsoft.Xna.Framework.Input.Keys.Right) || input.IsNewButtonPress(Microsoft.Xna.Framework.Input.Buttons.LeftThumbstickRight)
                    || input.IsNewButtonPress(Microsoft.Xna.Framework.Input.Buttons.DPadRight))
                {
                    // Pressing right at the controller count wraps back to one human.
                    if (numPlayers < input.ConnectedControllers)
                        numPlayers++;
                    else
                        numPlayers = 1;
                }
            }

            if (MenuEntries[SelectedEntry]==computers)
            {
                // Move to the previous value when the left arrow is pressed.
                if (input.IsNewKeyPress(Microsoft.Xna.Framework.Input.Keys.Left) || input.IsNewButtonPress(Microsoft.Xna.Framework.Input.Buttons.LeftThumbstickLeft)
                    || input.IsNewButtonPress(Microsoft.Xna.Framework.Input.Buttons.DPadLeft))
                {
                    // Pressing left at zero wraps to the most computers that still fit under
                    // sixteen.
                    if (numComputers > 0)
                        numComputers--;
                    else
                        numComputers = 16 - numPlayers;
                }

                // Move to the next value when the right arrow is pressed.
                if (input.IsNewKeyPress(Microsoft.Xna.Framework.Input.Keys.Right) || input.IsNewButtonPress(Microsoft.Xna.Framework.Input.Buttons.LeftThumbstickRight)
                    || input.IsNewButtonPress(Microsoft.Xna.Framework.Input.Buttons.DPadRight))
                {
                    // Pressing right at a total of sixteen wraps computers back to zero.
                    if (numComputers + numPlayers < 16)
                        numComputers++;
                    else
                        numComputers = 0;
                }
            }

            if (MenuEntries[SelectedEntry]==minutes)
            {
                // Move to the previous value when the left arrow is pressed.
                if (input.IsNewKeyPress(Microsoft.Xna.Framework.Input.Keys.Left) || input.IsNewButtonPress(Microsoft.Xna.Framework.Input.Buttons.LeftThumbstickLeft)
                    || input.IsNewButtonPress(Microsoft.Xna.Framework.Input.Buttons.DPadLeft))
                {
                    // Pressing left steps down by half a minute, e.g. 3 to 2.5, and wraps from 0.5
                    // to 60.
                    if (numMinutes > 0.5)
                        numMinutes -= 0.5;
                    else
                        numMinutes = 60;
                }

                // Move to the next value when the right arrow is pressed.
                if (input.IsNewKeyPress(Microsoft.Xna.Framework.Input.Keys.Right) || input.IsNewButtonPress(Microsoft.Xna.Framework.Input.Buttons.LeftThumbstickRight)
                    || input.IsNewButtonPress(Microsoft.Xna.Framework.Input.Buttons.DPadRight))
                {
                    // Pressing right at 60 wraps back to 0.5.
                    if (numMinutes < 60)
                        numMinutes += 0.5;
                    else
                        numMinutes = 0.5;
                }
            }
            // The base menu handles selection moves, Play and cancel after the values are
            // adjusted.
            base.HandleInput(input);
        }
    }
}
