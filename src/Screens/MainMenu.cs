/*
 * Builds the game's main menu of eight entries, wiring each entry's Selected event to a handler in
 * the constructor. Most handlers call ExitScreen and then add the next screen to ScreenManager, so
 * the menu transitions off as its successor arrives. Exit instead stacks a confirmation box over
 * the menu, and that box's Cancelled event closes the game. LoadContent restarts menu music if it
 * has stopped, Update relabels the top-scores entry for trial mode and zeroes gamepad vibration
 * every frame, and Draw can fade in from black.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Doodleman.Framework;

namespace Doodleman.Screens
{
    class MainMenu : MenuScreen
    {
        /// <summary>
        /// When true, Draw fades in from black while the screen transitions on.
        /// </summary>
        bool transition;

        MenuEntry endlessMode = new MenuEntry("SoloMode");
        MenuEntry coopEndlessMode = new MenuEntry("CoopMode");
        MenuEntry rumbleMode = new MenuEntry("RumbleMode");
        MenuEntry topScores = new MenuEntry("TopScores");
        MenuEntry howToPlay = new MenuEntry("HowToPlay");
        MenuEntry credits = new MenuEntry("Credits");
        MenuEntry options = new MenuEntry("Options");
        MenuEntry exit = new MenuEntry("Exit");

        /// <summary>
        /// One confirmation box is built per menu and reused, so every Exit selection adds this
        /// same instance; its Cancelled event, wired below, is what ends the game.
        /// </summary>
        MessageBoxScreen exitConfirmationBox = new MessageBoxScreen(DoodlemanGame.ResourceStrings["ExitConfirmationMessage"], true,
            DoodlemanGame.ResourceStrings["Continue"], DoodlemanGame.ResourceStrings["Exit"]);

        public MainMenu(bool transition)
            :base(DoodlemanGame.ResourceStrings["MainMenu"])
        {
            endlessMode.Selected += endlessMode_Selected;
            rumbleMode.Selected += rumbleMode_Selected;
            coopEndlessMode.Selected += coopEndlessMode_Selected;
            topScores.Selected += topScores_Selected;
            howToPlay.Selected += howToPlay_Selected;
            credits.Selected += credits_Selected;
            options.Selected += options_Selected;
            exit.Selected += exit_Selected;

            this.transition = transition;

            // With going back disabled and OnCancel overridden as empty, the cancel input has no
            // effect on this menu.
            CanGoBack = false;
            exitConfirmationBox.Cancelled += exitConfirmationBox_Cancelled;
            // The order of these Add calls is the order in which the entries are listed.
            MenuEntries.Add(endlessMode);
            MenuEntries.Add(coopEndlessMode);
            MenuEntries.Add(rumbleMode);
            MenuEntries.Add(topScores);
            MenuEntries.Add(howToPlay);
            MenuEntries.Add(credits);
            MenuEntries.Add(options);
            MenuEntries.Add(exit);
        }

        /// <summary>
        /// Navigation handlers exit this menu before adding the target screen, so the menu is not
        /// left underneath it.
        /// </summary>
        void howToPlay_Selected(object sender, SelectedEventArgs e)
        {
            ExitScreen();
            this.ScreenManager.AddScreen(new HowToPlayMenu());
        }

        void options_Selected(object sender, EventArgs e)
        {
            ExitScreen();
            this.ScreenManager.AddScreen(new OptionsMenu());
        }

        protected override void OnCancel()
        {
        }

        public override void LoadContent()
        {
            base.LoadContent();
            //Start menu music if not already playing it
            if (!this.ScreenManager.MenuMusic.IsPlaying)
            {
                // An XACT Cue cannot be replayed once it has stopped, so the old cue is disposed
                // and a fresh one is fetched before playing.
                this.ScreenManager.MenuMusic.Dispose();
                this.ScreenManager.MenuMusic = Sound.GetCue("Menu");
                this.ScreenManager.MenuMusic.Play();
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            //Edit the top scores menu if playing a trials version
            if (Guide.IsTrialMode)
            {
                // The label is reassigned on every Update, so a switch out of trial mode changes
                // the entry without rebuilding the menu.
                topScores.Text = DoodlemanGame.ResourceStrings["PurchaseGame"];
                topScores.Description = DoodlemanGame.ResourceStrings["PurchaseGameDesc"];
            }
            else
            {
                topScores.Text = DoodlemanGame.ResourceStrings["TopScores"];
                topScores.Description = DoodlemanGame.ResourceStrings["TopScoresDesc"];
            }

            //Make sure the gamepads are not vibrating
            for (int i = 0; i < InputState.MaxInputs; i++)
            {
                // Each pad index from 0 up to MaxInputs - 1 is cast to PlayerIndex and has both
                // motors set to zero.
                GamePad.SetVibration((PlayerIndex)i, 0, 0);
            }
        }

        void credits_Selected(object sender, SelectedEventArgs e)
        {
            this.ExitScreen();
            this.ScreenManager.AddScreen(new Credits());
        }

        void rumbleMode_Selected(object sender, SelectedEventArgs e)
        {
            //Start Rumblemode
            ExitScreen();
            this.ScreenManager.AddScreen(new RumbleLobbyScreen());
        }

        void coopEndlessMode_Selected(object sender, SelectedEventArgs e)
        {
            //start coop endless mode
            ExitScreen();
            this.ScreenManager.AddScreen(new DifficultySelectMenu(true));
        }

        void exitConfirmationBox_Cancelled(object sender, EventArgs e)
        {
            // Cancelled comes from the confirmation box shown by exit_Selected.
            ScreenManager.Game.Exit();
        }

        /// <summary>
        /// The menu stays open underneath the confirmation box, and a language-specific sound cue
        /// is played, named "Exit_" plus DoodlemanGame.Language.
        /// </summary>
        void exit_Selected(object sender, SelectedEventArgs e)
        {
            //Go to exit confirmation menu
            this.ScreenManager.AddScreen(exitConfirmationBox);
            //Play exit sound
            Sound.PlayCue("Exit_"+DoodlemanGame.Language);
        }

        void topScores_Selected(object sender, SelectedEventArgs e)
        {
            //Try to start a marketplace purchase if playing trials and there is no top screens menu
            if (Guide.IsTrialMode)
            {
                // The null check comes first so the && chain never reads properties of an empty
                // gamer slot; if any condition fails, the selection does nothing and the menu
                // stays open.
                if (Gamer.SignedInGamers[e.PlayerIndex] != null && Gamer.SignedInGamers[e.PlayerIndex].IsSignedInToLive &&
                    Gamer.SignedInGamers[e.PlayerIndex].Privileges.AllowPurchaseContent)
                    Guide.ShowMarketplace(e.PlayerIndex);
            }
            
            else
            {
                ExitScreen();
                this.ScreenManager.AddScreen(new TopScoresScreen());
            }
        }

        void endlessMode_Selected(object sender, SelectedEventArgs e)
        {
            //Start normal endless mode
            ExitScreen();
            this.ScreenManager.AddScreen(new DifficultySelectMenu(false));
        }

        public override void Draw(GameTime gameTime)
        {
            // The menu is drawn first so the fade below covers it; the fade strength is 255 -
            // TransitionAlpha, so it weakens as TransitionAlpha grows toward 255.
            base.Draw(gameTime);

            //Fade from black when starting the game for the first time
            if (ScreenState == ScreenState.TransitionOn && transition)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }
    }
}
