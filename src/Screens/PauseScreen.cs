/*
 * A pause menu over a game screen with Resume, Controls and Quit entries. Resume or a new Start
 * press closes only this menu. Quit exits both this menu and the parent, and lengthens the
 * fade-out to one second. Update then adds the main menu once the transition position reaches 0.9.
 */
namespace Doodleman.Screens
{
    class PauseScreen : MenuScreen
    {
        private GameScreen parent;

        MenuEntry resume = new MenuEntry("Resume");
        MenuEntry controls = new MenuEntry("Controls");
        MenuEntry quit = new MenuEntry("Quit");

        /// <summary>
        /// Set by Quit so Update adds the main menu once during the fade-out.
        /// </summary>
        private bool exit = false;

        public PauseScreen(GameScreen parent)
            : base(DoodlemanGame.ResourceStrings["Pause"])
        {
            this.parent = parent;
            resume.Selected += resume_Selected;
            controls.Selected += controls_Selected;
            quit.Selected += quit_Selected;

            MenuEntries.Add(resume);
            MenuEntries.Add(controls);
            MenuEntries.Add(quit);
        }

        void controls_Selected(object sender, SelectedEventArgs e)
        {
            // The controls screen receives the paused game screen, not this menu.
            ScreenManager.AddScreen(new ControlsScreen(parent));
        }

        void quit_Selected(object sender, SelectedEventArgs e)
        {
            ExitScreen();
            parent.ExitScreen();
            exit = true;
            TransitionOffTime = System.TimeSpan.FromSeconds(1.0);
        }

        public override void Update(Microsoft.Xna.Framework.GameTime gameTime,
            bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (exit && TransitionPosition >= 0.9f)
            {
                ScreenManager.AddScreen(new MainMenu(true));
                // Cleared so later Updates in the same fade don't add a second main menu.
                exit = false;
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void HandleInput(InputState input)
        {
            if (input.IsNewButtonPress(Microsoft.Xna.Framework.Input.Buttons.Start))
                ExitScreen();
            base.HandleInput(input);
        }

        void resume_Selected(object sender, SelectedEventArgs e)
        {
            ExitScreen();
        }
    }
}
