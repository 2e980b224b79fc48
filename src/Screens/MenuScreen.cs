/*
 * Base for popup menus that hold a list of entries and a wrapping selection. HandleInput moves the
 * selection, or on select finds which controller pressed and hands the choice on; cancel exits the
 * screen. Update and Draw tell each entry whether it is selected while the screen is active, and
 * Draw stacks the entries and adds the selected entry's description, the title and button hints,
 * all sliding and fading with the transition.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Doodleman.Screens
{
    abstract class MenuScreen : GameScreen
    {
        private List<MenuEntry> menuEntries = new List<MenuEntry>();
        private int selectedEntry = 0;
        private string menuTitle;
				private bool canGoBack = true;

        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }
        public int SelectedEntry
        {
            get { return selectedEntry; }
            set { selectedEntry = value; }
        }
				/// <summary>
				/// Draw shows the B button and Back hint only when this is true.
				/// </summary>
				public bool CanGoBack 
				{ 
							get { return canGoBack; } 
							set { canGoBack = value; } 
				}
        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;
            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }
        public override void HandleInput(InputState input)
        {
            if (input.MenuUp)
            {
                selectedEntry--;

                // Wraps around: with three entries, moving up from 0 gives -1, which becomes 2;
                // moving down from 2 gives 3, which becomes 0.
                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;
            }
            if (input.MenuDown)
            {
                selectedEntry++;

                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;
            }
            if (input.MenuSelect)
            {
                // Player One is the default when no controller in range reports the select;
                // otherwise the first one that does becomes the primary player.
                PlayerIndex playerIndex = PlayerIndex.One;
                for (int i = 0; i < InputState.MaxInputs; i++)
                    if (input.IsMenuSelect((PlayerIndex)i))
                    {
                        playerIndex = (PlayerIndex)i;
                        break;
                    }
                // The other three slots come from GetOtherIndex, each call given the indices
                // already chosen; all four plus whether X is pressed go to OnSelectEntry.
                PlayerIndex p2Index = input.GetOtherIndex(playerIndex);
                PlayerIndex p3Index = input.GetOtherIndex(playerIndex, p2Index);
                PlayerIndex p4Index = input.GetOtherIndex(playerIndex, p2Index, p3Index);

                OnSelectEntry(selectedEntry, playerIndex, p2Index, p3Index, p4Index, input.IsButtonPress(Buttons.X));
            }
            else if (input.MenuCancel)
            {
                OnCancel();
            }
        }
        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex, PlayerIndex p2Index, PlayerIndex p3Index, PlayerIndex p4Index, bool isXPressed)
        {
            // The default passes the choice on to the selected entry's own handler; subclasses can
            // override it.
            menuEntries[selectedEntry].OnSelectEntry(playerIndex, p2Index, p3Index, p4Index, isXPressed);
        }
        protected virtual void OnCancel() { ExitScreen(); }
        /// <summary>
        /// Matches an event-handler signature so cancelling can be attached to an event.
        /// </summary>
        protected void OnCancel(object sender, EventArgs e) { OnCancel(); }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // Sets the main-menu presence mode for every signed-in gamer on each update.
            foreach (Microsoft.Xna.Framework.GamerServices.SignedInGamer sg in Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers)
                sg.Presence.PresenceMode = Microsoft.Xna.Framework.GamerServices.GamerPresenceMode.MainMenu;
            for (int i = 0; i < menuEntries.Count; i++)
            {
                bool isSelected = IsActive && i == selectedEntry;
                menuEntries[i].Update(this, isSelected, gameTime);
            }
        }
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            Vector2 position = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2 - 200, 150);
            // Squaring eases the slide: at TransitionPosition 0.5 the offset is 0.25, shifting
            // entries 64 pixels left while transitioning on, or 128 right otherwise.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
            if (ScreenState == Screens.ScreenState.TransitionOn)
                position.X -= transitionOffset * 256;
            else
                position.X += transitionOffset * 512;
            spriteBatch.Begin();
            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];
                bool isSelected = IsActive && (i == selectedEntry);
                menuEntry.Draw(this, position, isSelected, gameTime);
                // Each entry reports its own height, so entries of different heights stack without
                // overlapping.
                position.Y += menuEntry.GetHeight(this);
            }
            string desc = MenuEntries[selectedEntry].Description;
            const float scale = .75f;
            // Centres the description using its width at 75 percent scale: a string measuring 400
            // pixels is drawn 300 wide, starting 150 left of the viewport centre.
            Vector2 descPosition = font.MeasureString(desc) * scale;
            descPosition = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2 - descPosition.X / 2, ScreenManager.GraphicsDevice.Viewport.Height - 250);
            spriteBatch.DrawString(font, desc, descPosition, new Color(0, 0, 0, TransitionAlpha), 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            Vector2 titlePosition = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2, 80);
            // The origin is the title's unscaled centre, so it stays centred on the point when
            // scaled; it rises by up to 100 pixels as the transition offset grows.
            Vector2 titleOrigin = font.MeasureString(menuTitle) / 2;
            Color titleColor = new Color(192, 192, 192, TransitionAlpha);
            const float titleScale = 1.25f; titlePosition.Y -= transitionOffset * 100;
            spriteBatch.DrawString(font, menuTitle, titlePosition, titleColor, 0, titleOrigin, titleScale, SpriteEffects.None, 0);
            Vector2 aButtonPos = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2 - 100, ScreenManager.GraphicsDevice.Viewport.Height - 150);
            // Hint text starts 1.25 widths of the A button texture to its right, and the B row
            // sits one font line below.
            Vector2 aButtonText = new Vector2(aButtonPos.X + ScreenManager.AButton.Width * 1.25f, aButtonPos.Y);
            Vector2 bButtonPos = new Vector2(aButtonPos.X, aButtonPos.Y + font.LineSpacing);
            Vector2 bButtonText = new Vector2(aButtonText.X, bButtonPos.Y);
            Color buttonColor = new Color(255, 255, 255, TransitionAlpha);
            spriteBatch.Draw(ScreenManager.AButton, aButtonPos, buttonColor);
            spriteBatch.DrawString(font, DoodlemanGame.ResourceStrings["Select"], aButtonText, buttonColor);
						if (canGoBack) 
						{
								spriteBatch.Draw(ScreenManager.BButton, bButtonPos, buttonColor);
								spriteBatch.DrawString(font, DoodlemanGame.ResourceStrings["Back"], bButtonText, buttonColor);
						}
            spriteBatch.End();
        }
    }
}
