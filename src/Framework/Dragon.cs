/*
 * Runs a timed hazard that enters from a random side of the screen, breathes fire at whatever it
 * overlaps, and leaves. Update drives three phases from shared counters: it slides in one pixel
 * per call, then holds still while easing up and down with the flame flickering, and once time
 * runs out it slides back out and sets Done. HandleInput and Draw both read open and position and
 * use the same side-dependent flame offset, so change them together.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Doodleman.Screens;

namespace Doodleman.Framework
{
    class Dragon : Doodle
    {
        Texture2D dragonClosed, dragonOpen;
        Vector2 position;
        bool open;
        bool right;
        Texture2D fire;
        SpriteEffects flip;
        float yDestination;

        /// <summary>
        /// These counters count Update calls, not seconds: the active phase lasts 1000 calls, the
        /// flame flips every 5, and the mouth opens 50 calls after the dragon stops sliding in.
        /// </summary>
        private float time = 1000;
        private float flipTime = 5;
        private float openDelay = 50;

        ScreenManager manager;

        private Random random = new Random();

        public Dragon(ScreenManager manager)
        {
            this.manager = manager;

            dragonClosed = manager.Dragon0;
            dragonOpen = manager.Dragon1;

            fire = manager.Fire;

            // A coin flip. When right is true, the dragon starts fully past the left edge at x =
            // -width and moves with +X; otherwise it starts at the right edge and moves with -X.
            right = random.Next(2) == 0;

            position = new Vector2(right ? -dragonClosed.Width : manager.ScreenBounds.Width, manager.ScreenBounds.Height / 2 + (dragonClosed.Height * 0.75f));

            // Position is the sprite's bottom edge when drawn, so using the open height as the
            // lower bound keeps the top of the open sprite on screen.
            yDestination = random.Next(dragonOpen.Height, manager.ScreenBounds.Height);
        }

        public override void Update()
        {
            time--;

            if (time > 0)
            {
                if (right)
                {
                    // Stop point for the dragon entering from the left: it halts once no more than
                    // a quarter of its open width is off screen. The division is integer division.
                    if (position.X >= -dragonOpen.Width / 4)
                    {
                        openDelay--;

                        flipTime--;
                        if (flipTime <= 0)
                        {
                            flipTime = 5;
                            if (flip == 0)
                                flip = SpriteEffects.FlipVertically;
                            else
                                flip = SpriteEffects.None;
                        }
                        
                        if (openDelay <= 0)
                        {
                            open = true;
                            position.Y = MathHelper.SmoothStep(position.Y, yDestination, 0.1f);
                            // HundredsRound truncates both values to a multiple of 100, so a new
                            // target is picked once they share a hundred band rather than on exact
                            // arrival. For example, Y 312 and target 389 both give 300.
                            if (HundredsRound(position.Y) == HundredsRound(yDestination))
                                yDestination = random.Next(dragonOpen.Height, manager.ScreenBounds.Height);
                        }
                        
                    }
                    else
                    {
                        if (time > 0)
                            position.X += 1;
                    }
                }
                else
                {
                    // Stop point for the dragon entering from the right: it halts once three
                    // quarters of its closed width is on screen.
                    if (position.X <= manager.ScreenBounds.Width - (dragonClosed.Width * 0.75f))
                    {
                        openDelay--;

                        flipTime--;
                        if (flipTime <= 0)
                        {
                            flipTime = 5;
                            if (flip == 0)
                                flip = SpriteEffects.FlipVertically;
                            else
                                flip = SpriteEffects.None;
                        }

                        if (openDelay <= 0)
                        {
                            open = true;
                            position.Y = MathHelper.SmoothStep(position.Y, yDestination, 0.1f);
                            if (HundredsRound(position.Y) == HundredsRound(yDestination))
                                yDestination = random.Next(dragonOpen.Height, manager.ScreenBounds.Height);
                        }

                    }
                    else
                    {
                        if (time > 0)
                            position.X -= 1;
                    }
                }
            }
            else
            {
                // Exit phase. The mouth closes and the dragon backs out the way it came; Done is
                // set once it is wholly past its starting edge.
                open = false;

                if (right)
                {
                    if (position.X <= -dragonClosed.Width)
                        Done = true;
                    position.X -= 1;
                }
                else
                {
                    if (position.X >= manager.ScreenBounds.Width)
                        Done = true;
                    position.X += 1;
                }
            }
        }

        public override void HandleInput(IList<Player> players, IList<Enemy> enemies)
        {
            base.HandleInput(players, enemies);

            if (open)
            {
                // A dragon entering from the right puts its flame 479 pixels to the left of
                // position, the same offset Draw uses. The hit box covers the flame texture's full
                // size above that point.
                Vector2 fireOrigin = right ? position : new Vector2(position.X - 479, position.Y);

                fireOrigin.Y -= fire.Height;

                Rectangle fireBounds = new Rectangle((int)fireOrigin.X, (int)fireOrigin.Y, fire.Width, fire.Height);

                foreach (Player player in players)
                {
                    if (player.Health > 0 && fireBounds.Intersects(player.Bounds))
                    {
                        // Damage applies on every call while a living target overlaps the flame. A
                        // target standing in it loses 100 health and triggers the cue each time.
                        player.Health -= 100;
                        Sound.PlayCue("Fire");
                    }
                }

                foreach (Enemy enemy in enemies)
                {
                    if (enemy.Health > 0 && fireBounds.Intersects(enemy.Bounds))
                    {
                        enemy.Health -= 100;
                        Sound.PlayCue("Fire");
                    }
                }
            }
        }

        public override void Draw()
        {
            base.Draw();

            SpriteBatch spriteBatch = manager.SpriteBatch;

            spriteBatch.Begin();

            // With the origin at the texture's bottom-left, position is the sprite's bottom-left
            // corner. The sprite is mirrored when it enters from the left.
            spriteBatch.Draw(open ? dragonOpen : dragonClosed, position + manager.ScreenOffset, null, Color.White, 0f,
                new Vector2(0, open ? dragonOpen.Height : dragonClosed.Height), 1f,
                right ? SpriteEffects.FlipHorizontally : SpriteEffects.None, 0f);

            // The flame shares the dragon's mirroring and ORs in the vertical flip that Update
            // toggles every 5 calls.
            if (open)
            spriteBatch.Draw(fire, (right ? position : new Vector2(position.X - 479, position.Y)) + manager.ScreenOffset, null, Color.Red, 0f,
                 new Vector2(0, dragonOpen.Height), 1f,
                 (right ? SpriteEffects.FlipHorizontally : SpriteEffects.None) | flip, 0f);

            spriteBatch.End();
        }

        private int HundredsRound(float value)
        {
            // The int cast truncates toward zero, so 357.8 gives 3 and returns 300. For the
            // non-negative Y values used here, that is a floor to the hundred.
            int rounder = (int)(value / 100.0f);

            return rounder * 100;
        }
    }
}
