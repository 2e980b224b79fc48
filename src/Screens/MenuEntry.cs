/*
 * Defines a menu item with display text and a description, which is selected through a Selected
 * event. The event's arguments carry four player pad indices and whether X was pressed. Each frame
 * a menu screen calls Update to ease the entry's selection fade, and Draw turns that fade into a
 * text scale. GetHeight reports one font line as the space the entry needs.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Doodleman.Framework;

namespace Doodleman.Screens
{
    #region SelectedEventArgs

    /// <summary>
    /// Event arguments for the Selected event on MenuEntry.
    /// </summary>
    public class SelectedEventArgs : EventArgs
    {
        PlayerIndex playerIndex;

        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
            set { playerIndex = value; }
        }

        PlayerIndex player2Index;

        public PlayerIndex Player2Index
        {
            get { return player2Index; }
            set { player2Index = value; }
        }

        PlayerIndex player3Index;

        public PlayerIndex Player3Index
        {
            get { return player3Index; }
            set { player3Index = value; }
        }

        PlayerIndex player4Index;

        public PlayerIndex Player4Index
        {
            get { return player4Index; }
            set { player4Index = value; }
        }

        public bool IsXPressed;

        public SelectedEventArgs(PlayerIndex playerIndex, PlayerIndex player2Index, PlayerIndex player3Index, PlayerIndex player4Index, bool isXPressed)
        {
            this.playerIndex = playerIndex;
            this.player2Index = player2Index;
            this.player3Index = player3Index;
            this.player4Index = player4Index;
            IsXPressed = isXPressed;
        }
    }

    #endregion

    class MenuEntry
    {
        #region Fields

        string text, details;

        float selectionFade;
        #endregion

        #region Properties

        public string Text 
        { 
            get { return text; }
            set { text = value; }
        }

        public string Description
        {
            get { return details; }
            set { details = value; }
        }
        #endregion
        #region Selected Event

        public event EventHandler<SelectedEventArgs> Selected;

        /// <summary>
        /// Method for raising the Selected event.
        /// </summary>
        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex, PlayerIndex p2Index, PlayerIndex p3Index, PlayerIndex p4Index, bool isXPressed)
        {
            // The event is raised only when a handler is attached; with none, selecting the entry
            // does nothing.
            if (Selected != null)
                Selected(this, new SelectedEventArgs(playerIndex, p2Index, p3Index, p4Index, isXPressed));
        }

        #endregion

        #region Initialization

        public MenuEntry(string name)
        {
            // Both strings are looked up by resource key, and the description key is the name with
            // "Desc" appended, such as "Play" and "PlayDesc".
            this.text = DoodlemanGame.ResourceStrings[name];
            this.details = DoodlemanGame.ResourceStrings[name + "Desc"];
        }

        public MenuEntry(string text, string description)
        {
            this.text = text;
            this.details = description;
        }

        public virtual void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            // When the menu selection changes, entries gradually fade between
            // their selected and deselected appearance, rather than instantly
            // popping to the new state.
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            if (isSelected)
                this.selectionFade = Math.Min(this.selectionFade + fadeSpeed, 1);
            else
                this.selectionFade = Math.Max(this.selectionFade - fadeSpeed, 0);
        }
        #endregion

        #region Draw

        /// <summary>
        /// Draws the menu entry. This can be overridden to customize the appearance.
        /// </summary>
        public virtual void Draw(MenuScreen screen, Vector2 position,
                                 bool isSelected, GameTime gameTime)
        {
            // Draw the selected entry in white, otherwise black.
            Color color = isSelected ? Color.White : Color.Black;

            // Scale grows from 1 to 1 + 1/6 (about 1.17) as the fade reaches 1, while the colour
            // switches instantly.
            float scale = 1 + (this.selectionFade) / 6;

            // Alpha comes from the screen's transition, so entries fade with the menu.
            color = new Color(color.R, color.G, color.B, screen.TransitionAlpha);

            SpriteBatch spriteBatch = screen.ScreenManager.SpriteBatch;
            SpriteFont font = screen.ScreenManager.Font;

            // Draw text, centered on the middle of each line.
            Vector2 origin = new Vector2(0, font.LineSpacing / 2);

            // The origin makes position the text's left edge at half a line height, so scaling
            // grows the text rightward and evenly up and down. LineSpacing / 2 is integer
            // division.
            spriteBatch.DrawString(font, text, position, color, 0,
                                   origin, scale, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Queries how much space this menu entry requires.
        /// </summary>
        public virtual int GetHeight(MenuScreen screen)
        {
            // Reports one unscaled line, so it does not include the extra size while the entry is
            // selected.
            return screen.ScreenManager.Font.LineSpacing;
        }
        #endregion
    }
}
