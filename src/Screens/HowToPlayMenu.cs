/*
 * Submenu with two entries: one pushes the instructions as a plain message box, the other pushes
 * the controller guide screen; cancelling leaves for a new main menu.
 */
using System;

namespace Doodleman.Screens
{
    /// <summary>
    /// How to Play: the instructions text in a message box, and the controller guide.
    /// </summary>
    class HowToPlayMenu : MenuScreen
    {
        MenuEntry instructions = new MenuEntry("Instructions");
        MenuEntry controls = new MenuEntry("Controls");

        public HowToPlayMenu()
            : base(DoodlemanGame.ResourceStrings["HowToPlay"])
        {
            instructions.Selected += instructions_Selected;
            controls.Selected += controls_Selected;

            MenuEntries.Add(instructions);
            MenuEntries.Add(controls);
        }

        void instructions_Selected(object sender, SelectedEventArgs e)
        {
            // With no usage text and null accept and cancel texts, the box draws no buttons;
            // select or cancel both close it.
            ScreenManager.AddScreen(new MessageBoxScreen(DoodlemanGame.ResourceStrings["InstructionText"], false, null, null));
        }

        void controls_Selected(object sender, SelectedEventArgs e)
        {
            ScreenManager.AddScreen(new ControlsScreen(this));
        }

        protected override void OnCancel()
        {
            base.OnCancel();
            // A new MainMenu is pushed after the base cancel handling, so the menu is rebuilt
            // rather than uncovered.
            ScreenManager.AddScreen(new MainMenu(false));
        }
    }
}
