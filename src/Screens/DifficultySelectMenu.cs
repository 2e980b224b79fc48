/*
 * Offers four difficulties; picking one exits this menu and adds a GameplayScreen with that
 * difficulty, the coop flag, and the player indices and X-press flag carried by the selection.
 * Opening the menu plays a Solo cue, or a language-specific Coop cue for coop play. Cancelling
 * adds the main menu back, and the transitionOff flag then lets Draw keep fading this screen to
 * black while it leaves.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Doodleman.Framework;

namespace Doodleman.Screens
{
    class DifficultySelectMenu : MenuScreen
    {
        bool coop;
        MenuEntry easy = new MenuEntry("Easy");
        MenuEntry normal = new MenuEntry("Normal");
        MenuEntry hardcore = new MenuEntry("Hardcore");
        MenuEntry impossible = new MenuEntry("Impossible");
        /// <summary>
        /// Stays true when heading into gameplay, so Draw skips the fade during that exit; it is
        /// cleared when returning to the main menu.
        /// </summary>
        bool transitionOff = true;
        public DifficultySelectMenu(bool coop)
            : base(DoodlemanGame.ResourceStrings["DifficultySelection"])
        {
            easy.Selected += new EventHandler<SelectedEventArgs>(easy_Selected);
            normal.Selected += new EventHandler<SelectedEventArgs>(normal_Selected);
            hardcore.Selected += new EventHandler<SelectedEventArgs>(hardcore_Selected);
            impossible.Selected += new EventHandler<SelectedEventArgs>(impossible_Selected);

            this.coop = coop;

            MenuEntries.Add(easy);
            MenuEntries.Add(normal);
            MenuEntries.Add(hardcore);
            MenuEntries.Add(impossible);
            if(!coop)
                Sound.PlayCue("Solo");
            else
                Sound.PlayCue("Coop_" + DoodlemanGame.Language);
        }

        protected override void OnCancel()
        {
            // The flag is cleared here so that Draw keeps fading while this screen leaves for the
            // main menu.
            ScreenManager.AddScreen(new MainMenu(false));
            transitionOff = false;
            base.OnCancel();
        }

        void back_Selected(object sender, SelectedEventArgs e)
        {
            ExitScreen();
            ScreenManager.AddScreen(new MainMenu(false));
            transitionOff = false;
        }
        void impossible_Selected(object sender, SelectedEventArgs e)
        {
            ExitScreen();
            ScreenManager.AddScreen(new GameplayScreen(Difficulty.Impossible, coop, e.PlayerIndex, e.Player2Index, e.IsXPressed));
        }

        void hardcore_Selected(object sender, SelectedEventArgs e)
        {
            ExitScreen();
            ScreenManager.AddScreen(new GameplayScreen(Difficulty.Hardcore, coop, e.PlayerIndex, e.Player2Index, e.IsXPressed));
        }

        void normal_Selected(object sender, SelectedEventArgs e)
        {
            ExitScreen();
            ScreenManager.AddScreen(new GameplayScreen(Difficulty.Normal, coop, e.PlayerIndex, e.Player2Index, e.IsXPressed));
        }

        void easy_Selected(object sender, SelectedEventArgs e)
        {
            ExitScreen();
            ScreenManager.AddScreen(new GameplayScreen(Difficulty.Easy, coop, e.PlayerIndex, e.Player2Index, e.IsXPressed));
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            // The darkening is 255 minus TransitionAlpha, so it deepens as the alpha falls; it
            // runs while transitioning on and while active, but during transition off only when
            // going back to the main menu.
            if (ScreenState != ScreenState.TransitionOff || !transitionOff)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }
    }
}
