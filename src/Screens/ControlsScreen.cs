/*
 * Pops up a localized controller guide centred on the screen over a darkened background, with an
 * A-button prompt labelled Confirm near the bottom, and the menu-select input closes it. The
 * guide, the prompt and the darkening all follow TransitionAlpha, so they fade in and out with the
 * screen's half-second transitions.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Doodleman.Framework;

namespace Doodleman.Screens
{
    class ControlsScreen : GameScreen
    {
        Texture2D controllerGuide;
        GameScreen parent;
        SpriteFont font;
        public ControlsScreen(GameScreen parent)
            : base()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(.5);
            IsPopup = true;
            this.parent = parent;
            
        }

        public override void LoadContent()
        {
            base.LoadContent();
            // The texture name ends in the current language code, so each language needs its own
            // guide image.
            controllerGuide = ScreenManager.Game.Content.Load<Texture2D>("Sprites/ControllerGuide_" + DoodlemanGame.Language);
            font = ScreenManager.Font;
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            if (input.MenuSelect)
                ExitScreen();
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            
            // The darkening is 60 percent of the transition alpha, so an alpha of 200 darkens by
            // 120 and what lies beneath still shows.
            ScreenManager.FadeBackBufferToBlack((int)(TransitionAlpha * .6));
            Vector2 pos = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2 - controllerGuide.Width / 2, ScreenManager.GraphicsDevice.Viewport.Height / 2 - controllerGuide.Height / 2);
            Color col = new Color(255, 255, 255, TransitionAlpha);
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin();
            spriteBatch.Draw(controllerGuide, pos, col);

            // The prompt sits 100 pixels left of centre and 150 above the bottom, and its text
            // begins 1.25 button widths to the right of the button.
            Vector2 aButtonPos = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2 - 100, ScreenManager.GraphicsDevice.Viewport.Height - 150);
            Vector2 textPos = new Vector2(aButtonPos.X + ScreenManager.AButton.Width * 1.25f, aButtonPos.Y);
            spriteBatch.Draw(ScreenManager.AButton, aButtonPos, col);
            spriteBatch.DrawString(font, DoodlemanGame.ResourceStrings["Confirm"], textPos, col);

            spriteBatch.End();
        }
    }
}
