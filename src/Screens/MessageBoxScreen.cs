/*
 * Popup that darkens the screens beneath and draws a message on a padded gradient panel centred in
 * the viewport, optionally with two button rows for accept and cancel. Select raises Accepted,
 * cancel raises Cancelled, and either then starts the 0.2-second fade off. The handlers run while
 * the box is still on the stack.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Doodleman.Screens
{
    /// <summary>
    /// Popup message box. Select raises Accepted and cancel raises Cancelled; either closes the
    /// box. With usage text, the A and B buttons are shown beside the accept and cancel texts.
    /// </summary>
    class MessageBoxScreen : GameScreen
    {
        string message;
        bool includeUsageText;
        string acceptText;
        string cancelText;

        Texture2D gradient;

        public event EventHandler<EventArgs> Accepted;
        public event EventHandler<EventArgs> Cancelled;

        public MessageBoxScreen(string message, bool includeUsageText, string acceptText, string cancelText)
        {
            this.message = message;
            this.includeUsageText = includeUsageText;
            this.acceptText = acceptText;
            this.cancelText = cancelText;

            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        public override void LoadContent()
        {
            gradient = ScreenManager.Game.Content.Load<Texture2D>("Sprites/Gradient");
        }

        public override void HandleInput(InputState input)
        {
            // Select is checked first, so a frame with both select and cancel counts as accept.
            if (input.MenuSelect)
            {
                // Both events are optional; with no subscriber the box only closes.
                if (Accepted != null)
                    Accepted(this, EventArgs.Empty);
                ExitScreen();
            }
            else if (input.MenuCancel)
            {
                if (Cancelled != null)
                    Cancelled(this, EventArgs.Empty);
                ExitScreen();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            // Dims the screens beneath to two thirds of the transition alpha.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            Vector2 textSize = font.MeasureString(message);
            // Room for the two button rows: two button heights, plus 10 pixels of gap below the
            // text and 10 between rows.
            int buttonsHeight = includeUsageText ? ScreenManager.AButton.Height * 2 + 20 : 0;
            // Centres the text and button block together. In a 1280x720 viewport, 400x100 text
            // with 40-pixel buttons gives a buttonsHeight of 100 and a top-left of (440, 260).
            Vector2 textPosition = new Vector2(viewport.Width - textSize.X, viewport.Height - textSize.Y - buttonsHeight) / 2;

            const int hPad = 32;
            const int vPad = 16;
            // The panel extends 32 pixels left and right and 16 above and below the block; the
            // width check in the feature tests relies on this 64-pixel total.
            Rectangle background = new Rectangle((int)textPosition.X - hPad, (int)textPosition.Y - vPad,
                (int)textSize.X + hPad * 2, (int)textSize.Y + buttonsHeight + vPad * 2);

            Color color = new Color(255, 255, 255, TransitionAlpha);

            spriteBatch.Begin();
            spriteBatch.Draw(gradient, background, color);
            spriteBatch.DrawString(font, message, textPosition, new Color(0, 0, 0, TransitionAlpha));

            if (includeUsageText)
            {
                // The accept line, then the cancel line, each a button picture and its text.
                Vector2 buttonPosition = new Vector2(textPosition.X, textPosition.Y + textSize.Y + 10);
                // The cancel row reuses the A button's width for its text offset, so both texts
                // line up even if the B picture differs.
                Vector2 textOffset = new Vector2(ScreenManager.AButton.Width * 1.25f, 0);
                spriteBatch.Draw(ScreenManager.AButton, buttonPosition, color);
                spriteBatch.DrawString(font, acceptText, buttonPosition + textOffset, color);

                buttonPosition.Y += ScreenManager.AButton.Height + 10;
                spriteBatch.Draw(ScreenManager.BButton, buttonPosition, color);
                spriteBatch.DrawString(font, cancelText, buttonPosition + textOffset, color);
            }

            spriteBatch.End();
        }
    }
}
