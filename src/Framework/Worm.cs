/*
 * Runs a worm that slides along the bottom of the screen from the right edge to the left at 10
 * pixels per update, and is Done once its tail has left the screen. While it overlaps a living
 * player or enemy, HandleInput takes 100 health from it and plays the Hit cue on every update the
 * overlap lasts. Draw places the head at the worm's position and the tail length body widths after
 * it, and fills the gap with the body texture repeated length times.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Doodleman.Screens;

//Oh snap a worm!!!
namespace Doodleman.Framework
{
    class Worm : Doodle
    {
        Texture2D head, body, tail;
        Vector2 pos;
        ScreenManager manager;
        /// <summary>
        /// Number of body segments; it sets the worm's total width for leaving the screen,
        /// collision and drawing.
        /// </summary>
        float length = 10;
        public Worm(ScreenManager manager)
        {
            this.manager = manager;
            head = manager.WormHead;
            body = manager.WormBody;
            tail = manager.WormTail;
            // Starts just past the right edge, with the head's bottom on the screen's bottom.
            pos = new Vector2(manager.ScreenBounds.Width, manager.ScreenBounds.Height - head.Height);
        }
        public override void Update()
        {
            pos.X -= 10;
            // Finished once the tail has fully left the left edge of the screen.
            if (pos.X <= -(head.Width + body.Width * length + tail.Width))
                Done = true;
        }
        public override void HandleInput(IList<Player> players, IList<Enemy> enemies)
        {
            // One box covers head, body and tail and is as high as the head; with 10 segments of a
            // 20-pixel body, the body part is 200 pixels wide.
            Rectangle wormBounds = new Rectangle((int)pos.X, (int)pos.Y, head.Width + (int)(body.Width * length) + tail.Width, head.Height);
            if (players != null)
            {
                foreach (Player player in players)
                {
                    if (player.Bounds.Intersects(wormBounds))
                    {
                        if (player.Health > 0)
                        {
                            player.Health -= 100;
                            Sound.PlayCue("Hit");
                        }
                    }
                }
            }
            if (enemies != null)
            {
                foreach (Enemy enemy in enemies)
                {
                    if (enemy.Bounds.Intersects(wormBounds))
                    {
                        if (enemy.Health > 0)
                        {
                            enemy.Health -= 100;
                            Sound.PlayCue("Hit");
                        }
                    }
                }
            }
            base.HandleInput(players, enemies);
        }
        public override void Draw()
        {
            Vector2 newPos = pos + manager.ScreenOffset;
            Vector2 bodyPos = new Vector2(newPos.X + head.Width, newPos.Y);
            Vector2 tailPos = new Vector2(bodyPos.X + body.Width * length, bodyPos.Y);
            
            SpriteBatch spriteBatch = manager.SpriteBatch;
            spriteBatch.Begin();
            spriteBatch.Draw(head, newPos, Color.White);
            spriteBatch.Draw(tail, tailPos, Color.White);
            spriteBatch.End();

            // The body needs its own batch because it uses a wrapping sampler.
            DrawTiledSprite(body, bodyPos, length, Color.White);
            base.Draw();
        }

        private void DrawTiledSprite(Texture2D sprite, Vector2 pos, float xTile, Color color)
        {
            SpriteBatch spriteBatch = manager.SpriteBatch;
            // The wrapping sampler state lasts only for this batch.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.LinearWrap, null, null);
            // A source rectangle wider than the texture makes LinearWrap repeat it; xTile is
            // truncated, so 10.5 would draw 10 copies.
            Rectangle dest = new Rectangle(0, 0, sprite.Width * (int)xTile, sprite.Height);
            spriteBatch.Draw(sprite, pos, dest, color, 0, Vector2.Zero, 1.0f, SpriteEffects.None, 1f);
            spriteBatch.End();
        }
    }
}
