using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Doodleman.Screens
{
    /// <summary>
    /// Scrolling paper backdrop shown behind the other screens.
    /// </summary>
    class BackgroundScreen : GameScreen
    {
        Texture2D background;

        public override void LoadContent()
        {

            background = ScreenManager.Game.Content.Load<Texture2D>("Sprites/Paper");

            
            base.LoadContent();
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            // The offset grows with game time, about 40 pixels per second on both axes. Because
            // the texture wraps, the paper scrolls diagonally without end.
            DrawTiledSprite(background, new Vector2((float)gameTime.TotalGameTime.TotalMilliseconds / 25f), new Rectangle(0, 0, ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height), Color.White);
        }


        /// <summary>
        /// Draws a sprite tiled across the given area.
        /// </summary>
        void DrawTiledSprite(Texture2D sprite, Vector2 offset, Rectangle tileArea, Color color)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // Tiling implies wrapping, so this spritebatch must use a wrapping sampler state.
            // Wrap addressing lets the source rectangle run past the texture edges and repeat it.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend,
                              SamplerState.LinearWrap, null, null);

            Rectangle texCoords = new Rectangle(tileArea.X - (int)offset.X, tileArea.Y - (int)offset.Y, tileArea.Width, tileArea.Height);
            Vector2 origin = new Vector2(tileArea.X + texCoords.Width / 2, tileArea.Y + texCoords.Height / 2);
            spriteBatch.Draw(sprite, origin, texCoords, color,
                0, new Vector2(tileArea.Width / 2, tileArea.Height / 2), 
                1.0f, SpriteEffects.None, 1.0f);
            spriteBatch.End();
        }


    }
}
