/*
 * Popup credits panel drawn over the screens beneath it. Each entry of lines is a resource key
 * looked up in ResourceStrings at draw time, so a language switch shows at once. Select or cancel
 * fades this popup off and pushes a new MainMenu in the same update.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Doodleman.Screens
{
    /// <summary>
    /// Popup listing the credits. Select or cancel returns to a new main menu.
    /// </summary>
    class Credits : GameScreen
    {
        /// <summary>
        /// Resource keys, one per credit line, drawn top to bottom in this order; a key absent from
        /// ResourceStrings makes the Dictionary indexer throw during Draw.
        /// </summary>
        static readonly string[] lines = { "GameDeveloper", "GameConcept", "Gameplay", "DoodleDesign", "Menu", "Music",
            "VoiceActor", "SpanishTranslation", "GameAdvisors", "SpecialThanks", "XnaTeam", "XnaCommunity", "Downloaders" };

        Texture2D gradient;

        public Credits()
        {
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
            if (input.MenuSelect || input.MenuCancel)
            {
                ExitScreen();
                // ExitScreen only starts the half-second fade here, so the credits fade off while
                // the new menu transitions on above them.
                ScreenManager.AddScreen(new MainMenu(false));
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            const float scale = 0.75f;

            // Height is two title line spacings, plus each credit line at three-quarter scale,
            // plus 20 pixels of padding; with a LineSpacing of 40 and 13 lines that is 80 + 390 +
            // 20 = 490 pixels.
            Rectangle panel = new Rectangle(viewport.Width / 2 - 400, 40, 800, font.LineSpacing * 2 + (int)(font.LineSpacing * scale * lines.Length) + 20);
            Color textColor = new Color(0, 0, 0, TransitionAlpha);

            spriteBatch.Begin();
            spriteBatch.Draw(gradient, panel, new Color(255, 255, 255, TransitionAlpha));

            string title = DoodlemanGame.ResourceStrings["Credits"];
            Vector2 position = new Vector2(viewport.Width / 2 - font.MeasureString(title).X / 2, panel.Y + 10);
            spriteBatch.DrawString(font, title, position, new Color(192, 192, 192, TransitionAlpha));
            position.Y += font.LineSpacing * 1.5f;

            foreach (string line in lines)
            {
                string text = DoodlemanGame.ResourceStrings[line];
                // Centred by the scaled width, since DrawString below shrinks the text by scale.
                position.X = viewport.Width / 2 - font.MeasureString(text).X * scale / 2;
                spriteBatch.DrawString(font, text, position, textColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                position.Y += font.LineSpacing * scale;
            }

            Vector2 buttonPosition = new Vector2(viewport.Width / 2 - 100, viewport.Height - 80);
            spriteBatch.Draw(ScreenManager.AButton, buttonPosition, new Color(255, 255, 255, TransitionAlpha));
            spriteBatch.DrawString(font, DoodlemanGame.ResourceStrings["Back"], buttonPosition + new Vector2(ScreenManager.AButton.Width * 1.25f, 0), new Color(255, 255, 255, TransitionAlpha));
            spriteBatch.End();
        }
    }
}
