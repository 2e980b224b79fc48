/*
 * Animates a boot that drops from above the screen, stomps to the bottom, rises until its top is
 * at y 50, slides to a random x and stomps again, five times in all, then climbs off the top and
 * sets Done. Update runs that cycle through the stomping flag and the stomps counter. HandleInput
 * hurts whatever the boot overlaps while it is descending, and Draw renders it tilted around its
 * top centre.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Doodleman.Screens;

namespace Doodleman.Framework
{
    class Boot : Doodle
    {
        ScreenManager manager = null;

        Texture2D boot = null;
        float rotation = 0;
        Vector2 position = Vector2.Zero;
        float xDestination = 0;
        float force = 0;
        /// <summary>
        /// Stomps left; decremented on each landing, and at zero the boot climbs off screen instead
        /// of stopping at y 50.
        /// </summary>
        int stomps = 5;
        bool stomping = true;
        Random random = new Random();

        public Boot(ScreenManager manager)
        {
            this.manager = manager;

            boot = manager.Boot;

            // Starts one boot height above the top edge, centred horizontally.
            position.Y = -boot.Height + manager.ScreenOffset.Y;
            position.X = manager.ScreenOffset.X + (manager.ScreenBounds.Width / 2);
        }

        public override void Update()
        {
            if (stomping)
            {
                rotation = MathHelper.SmoothStep(rotation, 0, .5f);
                position.Y += 15;

                // Landing test: the top has reached the screen height minus the boot height, so
                // the bottom meets the lower edge.
                if (position.Y >= manager.ScreenBounds.Height - boot.Height)
                {
                    stomping = false;
                    stomps--;

                    xDestination = random.Next(manager.ScreenBounds.Width);
                    // Signed distance to travel, used for tilt; e.g. x 400 to a destination of 100
                    // gives force 300 and a target rotation of -0.3 rad.
                    force = position.X - xDestination;
                }
            }
            else
            {
                if (stomps > 0)
                {
                    if (position.Y > 50)
                    {
                        position.Y -= 2;
                    }
                }
                else
                    position.Y -= 2;

                if (position.Y <= 50 && stomps > 0)
                {
                    rotation = MathHelper.SmoothStep(rotation, -force / 1000f, .2f);
                    position.X = MathHelper.SmoothStep(position.X, xDestination, .2f);

                    // SmoothStep only approaches the whole-number destination, so the rounded x is
                    // compared to decide when to drop again.
                    if (Math.Round(position.X) == xDestination)
                    {
                        stomping = true;
                    }
                }
            }

            // Finishes only after the last stomp, once the boot is wholly above the top edge.
            if (stomps == 0 && position.Y <= -boot.Height)
                Done = true;
        }

        public override void HandleInput(IList<Player> players, IList<Enemy> enemies)
        {
            base.HandleInput(players, enemies);

            // Do the hit detection
            if (stomping)
            {
                // Shifted left by half the width because Draw uses the top centre as its origin.
                Rectangle stompBounds = new Rectangle((int)(position.X - boot.Width / 2), (int)position.Y, boot.Width, boot.Height);

                foreach (Player stompPlayer in players)
                {
                    if (stompPlayer.Bounds.Intersects(stompBounds) && stompPlayer.Health > 0)
                    {
                        // Damage repeats on every frame the overlap lasts while stomping; the
                        // health check skips those already at zero.
                        stompPlayer.Health -= 100;
                        Sound.PlayCue("Hit");
                    }
                }

                foreach (Enemy enemy in enemies)
                {
                    if (enemy.Bounds.Intersects(stompBounds) && enemy.Health > 0)
                    {
                        enemy.Health -= 100;
                        Sound.PlayCue("Hit");
                    }
                }
            }
        }

        public override void Draw()
        {
            base.Draw();

            // Draw everything
            SpriteBatch spriteBatch = manager.SpriteBatch;
            spriteBatch.Begin();
            spriteBatch.Draw(boot, position + manager.ScreenOffset, null, Color.White, rotation, new Vector2(boot.Width / 2, 0), 1, SpriteEffects.None, 0);
            spriteBatch.End();
        }
    }
}
