/*
 * A Doodle that rises from below the screen to its vertical centre, sweeps a laser point back and
 * forth along the bottom edge, then flies off the top and sets Done. Update moves the figure and
 * the laser point, and raises the firing flag once the figure has arrived. That flag decides
 * whether HandleInput deals damage at the laser point. It also decides whether Draw shows the
 * laser-end sprite and the two lines drawn from the eyes to that point.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Doodleman.Screens;

namespace Doodleman.Framework
{
    class SuperScienceMan : Doodle
    {
        /// <summary>
        /// Eye offsets from the sprite's top-left corner; Draw starts the two laser lines here.
        /// </summary>
        private Vector2 leftEye = new Vector2(120, 58);
        private Vector2 rightEye = new Vector2(140, 58);

        /// <summary>
        /// Pixels the laser point moves horizontally on each Update while firing.
        /// </summary>
        private float laserSpeed = 10;
        /// <summary>
        /// Number of firing Updates between horizontal flips of the laser-end sprite.
        /// </summary>
        private float flipDelay = 2;

        private ScreenManager manager;

        private Texture2D man;
        private Texture2D laserEnd;

        private Vector2 position;
        private Vector2 laserPos;
        private float laserDirection;

        private float flipTime;
        private SpriteEffects endFlip = SpriteEffects.None;

        /// <summary>
        /// Counts down once per firing Update, so the laser runs for 1000 Updates before the figure
        /// leaves.
        /// </summary>
        private float time = 1000;
        private bool firing = false;

        public SuperScienceMan(ScreenManager manager)
        {
            this.manager = manager;
            man = manager.SuperScienceMan;
            laserEnd = manager.LaserEnd;

            // Starts horizontally centred with its top edge on the screen's bottom edge, just out
            // of view.
            position = new Vector2(manager.ScreenBounds.Width / 2 - man.Width / 2, manager.ScreenBounds.Height);
            // The laser point stays on the bottom edge and starts at the left side.
            laserPos = new Vector2(0, manager.ScreenBounds.Height);
            laserDirection = laserSpeed;
            flipTime = flipDelay;

            Doodleman.Framework.Sound.PlayCue("SuperScienceMan");
        }

        public override void Update()
        {
            float targetY = manager.ScreenBounds.Height / 2 - man.Height / 2;

            // SmoothStep at 0.1 moves about 2.8% of the remaining distance per Update (e.g. 200 px
            // away moves about 5.6 px). It is skipped once time runs out so it won't pull against
            // the upward exit.
            if (time>0)
            position.Y = MathHelper.SmoothStep(position.Y, targetY, 0.1f);

            // The smoothing only approaches the target, so rounded positions are compared to
            // decide the figure has arrived.
            if (System.Math.Round(position.Y) == System.Math.Round(targetY))
            {
                flipTime--;
                time--;
                firing = true;
                laserPos.X += laserDirection;
                // Direction flips once the point is at or past an edge, so it can overshoot by up
                // to laserSpeed before turning back.
                if (laserPos.X >= manager.ScreenBounds.Width)
                    laserDirection = -laserSpeed;
                if (laserPos.X <= 0)
                    laserDirection = laserSpeed;
                if (flipTime <= 0)
                {
                    if (endFlip == SpriteEffects.None)
                        endFlip = SpriteEffects.FlipHorizontally;
                    else
                        endFlip = SpriteEffects.None;

                    flipTime = flipDelay;
                }
                
            }

            // Climbs 2 pixels per Update and finishes once the whole sprite is above the top edge.
            if (time <= 0)
            {
                firing = false;
                position.Y -= 2;
                if (position.Y <= -man.Height)
                    Done = true;
            }
        }

        public override void HandleInput(IList<Player> players, IList<Enemy> enemies)
        {
            base.HandleInput(players, enemies);

            // Hits are tested 5 pixels above the laser point, just inside the screen's bottom
            // edge.
            Point target = new Point((int)laserPos.X, (int)laserPos.Y - 5);

            if (firing)
            {
                foreach (Player p in players)
                {
                    // Requiring positive health stops dead targets from being hit again and
                    // replaying the sound. Living targets lose 100 on every call while they cover
                    // the point.
                    if (p.Bounds.Contains(target) && p.Health > 0)
                    {
                        p.Health -= 100;
                        Sound.PlayCue("Fire");
                    }
                }

                foreach (Enemy e in enemies)
                {
                    if (e.Bounds.Contains(target) && e.Health > 0)
                    {
                        e.Health -= 100;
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
            spriteBatch.Draw(man, position + manager.ScreenOffset, Color.White);

            if (firing)
            {
                // The origin at the texture's bottom centre makes the red end sprite stand centred
                // on the laser point.
                spriteBatch.Draw(laserEnd,
                    laserPos + manager.ScreenOffset,
                    null,
                    Color.Red,
                    0,
                    new Vector2(laserEnd.Width / 2, laserEnd.Height),
                    1.0f,
                    endFlip,
                    0);
            }

            // The sprite batch is closed before the primitive batch opens, since the two batches
            // draw separately.
            spriteBatch.End();

            if (firing)
            {
                PrimitiveBatch primitiveBatch = manager.PrimitiveBatch;
                // LineList pairs vertices into separate lines, one from each eye to the laser
                // point, each shading orange to red.
                primitiveBatch.Begin(PrimitiveType.LineList);

                primitiveBatch.AddVertex(position + leftEye + manager.ScreenOffset, Color.Orange);
                primitiveBatch.AddVertex(laserPos + manager.ScreenOffset, Color.Red);

                primitiveBatch.AddVertex(position + rightEye + manager.ScreenOffset, Color.Orange);
                primitiveBatch.AddVertex(laserPos + manager.ScreenOffset, Color.Red);

                primitiveBatch.End();
            }
        }
    }
}
