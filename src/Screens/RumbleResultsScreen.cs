/*
 * Results popup listing kills per side: a heading and one numbered line per player in that
 * player's colour, then a heading and one line per computer in black. It keeps the lists it was
 * given rather than copies, so it shows the scores as they stand when drawn. Only select leaves,
 * exiting this popup and pushing a new MainMenu; cancel is ignored.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Doodleman.Framework;

namespace Doodleman.Screens
{
    /// <summary>
    /// Popup shown when a rumble times out: every player's and every computer's kills. Select
    /// returns to a new main menu.
    /// </summary>
    class RumbleResultsScreen : GameScreen
    {
        /// <summary>
        /// The same list instances the rumble screen used.
        /// </summary>
        List<Player> players;
        List<Enemy> enemies;

        Texture2D gradient;

        public RumbleResultsScreen(List<Player> players, List<Enemy> enemies)
        {
            this.players = players;
            this.enemies = enemies;

            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            gradient = ScreenManager.Game.Content.Load<Texture2D>("Sprites/Gradient");
        }

        public override void HandleInput(InputState input)
        {
            if (input.MenuSelect)
            {
                ExitScreen();
                // As in the credits, the popup fades off while the new menu transitions on.
                ScreenManager.AddScreen(new MainMenu(false));
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            const float scale = 0.75f;
            float lineHeight = font.LineSpacing * scale;

            // Height is 1.5 line spacings for the title, one scaled line per player, per computer
            // and per heading, and 20 pixels of padding; with a LineSpacing of 40 (30 scaled), one
            // player and one computer it is 60 + 120 + 20 = 200.
            Rectangle panel = new Rectangle(viewport.Width / 2 - 300, 20, 600, (int)(font.LineSpacing * 1.5f + lineHeight * (players.Count + enemies.Count + 2)) + 20);

            spriteBatch.Begin();
            spriteBatch.Draw(gradient, panel, new Color(255, 255, 255, TransitionAlpha));

            string title = DoodlemanGame.ResourceStrings["RumbleResults"];
            Vector2 position = new Vector2(viewport.Width / 2 - font.MeasureString(title).X / 2, panel.Y + 10);
            spriteBatch.DrawString(font, title, position, new Color(192, 192, 192, TransitionAlpha));
            // Rows start 20 pixels inside the panel's left edge; entries are indented a further
            // 40.
            position = new Vector2(panel.X + 20, position.Y + font.LineSpacing * 1.5f);

            // Players in their own colours, then the computers in black, each with its kills.
            spriteBatch.DrawString(font, DoodlemanGame.ResourceStrings["Players"], position, new Color(0, 0, 0, TransitionAlpha), 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            for (int i = 0; i < players.Count; i++)
            {
                position.Y += lineHeight;
                // Keeps the player's RGB but replaces its alpha so the row fades with the screen.
                Color color = new Color(players[i].Color.R, players[i].Color.G, players[i].Color.B, TransitionAlpha);
                spriteBatch.DrawString(font, KillsLine(i, players[i].Score), position + new Vector2(40, 0), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            }

            position.Y += lineHeight;
            spriteBatch.DrawString(font, DoodlemanGame.ResourceStrings["Computers"], position, new Color(0, 0, 0, TransitionAlpha), 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            for (int i = 0; i < enemies.Count; i++)
            {
                position.Y += lineHeight;
                spriteBatch.DrawString(font, KillsLine(i, enemies[i].Score), position + new Vector2(40, 0), new Color(0, 0, 0, TransitionAlpha), 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            }

            Vector2 buttonPosition = new Vector2(viewport.Width / 2 - 100, viewport.Height - 80);
            spriteBatch.Draw(ScreenManager.AButton, buttonPosition, new Color(255, 255, 255, TransitionAlpha));
            spriteBatch.DrawString(font, DoodlemanGame.ResourceStrings["Confirm"], buttonPosition + new Vector2(ScreenManager.AButton.Width * 1.25f, 0), new Color(255, 255, 255, TransitionAlpha));
            spriteBatch.End();
        }

        static string KillsLine(int index, int kills)
        {
            // Numbers are one-based and restart for the computers; index 0 with 3 kills gives "1.
            // 3 " followed by the Kills string.
            return string.Format("{0}.  {1} {2}", index + 1, kills, DoodlemanGame.ResourceStrings["Kills"]);
        }
    }
}
