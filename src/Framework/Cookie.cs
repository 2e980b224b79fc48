/*
 * Runs a one-off cookie event: the cookie rolls in from the left along the bottom of the screen,
 * turning as it goes, and stops at the centre. After a pause it bursts into a grid of crumbs that
 * fall off the screen. Update drives these phases in order, GenerateCrumbs builds the crumbs once,
 * and UpdateCrumbs moves them each frame. While crumbs exist, HandleInput sets the health of any
 * living player or enemy that a crumb touches to zero. Draw shows the whole cookie until it has
 * crumbled and the crumbs after that, and Done is set once the last crumb has fallen out of view.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Doodleman.Screens;

namespace Doodleman.Framework
{
    class Cookie : Doodle
    {
        ScreenManager manager;
        Texture2D cookie;
        bool hasCrumbled = false;
        /// <summary>
        /// Three crumb textures from the manager; the W value of each crumb picks one of them.
        /// </summary>
        private Texture2D[] crumbTextures = new Texture2D[3];
        /// <summary>
        /// Each crumb packs its centre position in X and Y, its sideways drift per frame in Z, and
        /// its index into crumbTextures (0 to 2) in W.
        /// </summary>
        List<Vector4> crumbs = new List<Vector4>();
        float rotation = 0;
        Vector2 position = Vector2.Zero;
        /// <summary>
        /// Number of updates to pause at the centre before the cookie bursts.
        /// </summary>
        float waitTime = 50;
        /// <summary>
        /// Set together with hasCrumbled; Update reads this one to tell "not yet burst" from "all
        /// crumbs gone", while Draw reads hasCrumbled.
        /// </summary>
        bool crumbsGenerated = false;
        Random random = new Random();
        public Cookie(ScreenManager manager)
            : base()
        {
            this.manager = manager;
            cookie = manager.Cookie;
            crumbTextures[0] = manager.CookieCrumb0;
            crumbTextures[1] = manager.CookieCrumb1;
            crumbTextures[2] = manager.CookieCrumb2;
            // The centre sits half a height above the bottom, so the cookie rests on the bottom
            // edge, and it starts half a width left of the screen, so it enters fully hidden.
            position.Y = manager.ScreenBounds.Height - cookie.Height / 2;
            position.X = -cookie.Width / 2;
        }

        public override void Update()
        {
            // Moves one pixel and turns 0.005 radians per update until the centre reaches
            // mid-screen.
            if (position.X < manager.ScreenBounds.Width / 2)
            {
                rotation += 0.005f;
                position.X++;
            }
            else
            {
                waitTime--;
                if (waitTime <= 0)
                {
                    // GenerateCrumbs always adds at least one crumb, so an empty list after
                    // generation means every crumb has fallen away.
                    if (crumbs.Count == 0)
                    {
                        if (!crumbsGenerated)
                        {
                            GenerateCrumbs();
                            Sound.PlayCue("Explosion");
                        }
                        else
                            Done = true;
                    }
                    else
                        UpdateCrumbs();
                }
            }
        }

        private void GenerateCrumbs()
        {
            float yPos = 0;
            float xPos = 0;
            bool reachedLimit = false;
            while (!reachedLimit)
            {
                // Next(20) gives 0 to 19: 1 picks texture 1 (1 in 20), 11 to 19 pick texture 2 (9
                // in 20), and the other ten values keep texture 0.
                int type = random.Next(20);

                float crumbType = 0;
                if (type == 1) crumbType = 1;
                if (type > 10) crumbType = 2;

                // Grid offsets are measured from the cookie's top-left corner, and the drift in Z
                // lies between -5 and 5 pixels per update.
                Vector4 newCrumb = new Vector4(xPos + position.X - cookie.Width / 2, yPos + position.Y - cookie.Height / 2, ((float)random.NextDouble() - 0.5f) * 10, crumbType);
                crumbs.Add(newCrumb);

                xPos += 40;
                // Steps 40 pixels across, then on to the next row; for a 100 by 100 cookie the
                // offsets run 0, 40, 80 on rows 0, 40, 80, giving nine crumbs.
                if (xPos >= cookie.Width)
                {
                    xPos = 0;
                    yPos += 40;
                }
                if (yPos >= cookie.Height)
                    reachedLimit = true;
            }

            crumbsGenerated = true;
            hasCrumbled = true;
        }

        private void UpdateCrumbs()
        {
            List<Vector4> newCrumbs = new List<Vector4>();
            foreach (Vector4 crumb in crumbs)
            {
                Vector4 newCrumb = crumb;
                newCrumb.Y += 5;
                newCrumb.X += crumb.Z;
                // A crumb is kept until its top edge passes the bottom of the screen.
                if (newCrumb.Y < manager.ScreenBounds.Height + this.crumbTextures[(int)newCrumb.W].Height / 2)
                    newCrumbs.Add(newCrumb);
            }
            crumbs = newCrumbs;
        }

        public override void HandleInput(IList<Player> players, IList<Enemy> enemies)
        {
            base.HandleInput(players, enemies);
            foreach (Vector4 crumb in crumbs)
            {
                bool killed = false;

                // The bounds are centred on the crumb, matching the origin that Draw uses.
                Rectangle crumbBounds = new Rectangle((int)(crumb.X - this.crumbTextures[(int)crumb.W].Width / 2), (int)(crumb.Y - this.crumbTextures[(int)crumb.W].Height / 2), this.crumbTextures[(int)crumb.W].Width, this.crumbTextures[(int)crumb.W].Height); 

                foreach (Player player in players)
                {
                    // Only living targets are checked, and touching a crumb kills them outright.
                    if (player.Health > 0)
                    {
                        if (crumbBounds.Intersects(player.Bounds))
                            player.Health = 0;
                        // The flag keeps the Powerup cue to one play per crumb per call, on a hit.
                        if (!killed && crumbBounds.Intersects(player.Bounds))
                        {
                            Sound.PlayCue("Powerup");
                            killed = true;
                        }
                    }
                }
                foreach (Enemy enemy in enemies)
                {
                    if (enemy.Health > 0)
                    {
                        if (crumbBounds.Intersects(enemy.Bounds))
                            enemy.Health = 0;
                        if (!killed && crumbBounds.Intersects(enemy.Bounds))
                        {
                            Sound.PlayCue("Powerup");
                            killed = true;
                        }
                    }
                }
            }
        }

        public override void Draw()
        {
            base.Draw();
            SpriteBatch spriteBatch = manager.SpriteBatch;
            spriteBatch.Begin();

            if (!hasCrumbled)
                spriteBatch.Draw(cookie, position + manager.ScreenOffset, null, Color.White, rotation, new Vector2(cookie.Width / 2, cookie.Height / 2), 1.0f, SpriteEffects.None, 0);
            else
            {
                // Each crumb is drawn centred on its position and shifted by the screen offset, as
                // the cookie is.
                foreach (Vector4 crumb in crumbs)
                {
                    spriteBatch.Draw(this.crumbTextures[(int)crumb.W], new Vector2(crumb.X, crumb.Y) + manager.ScreenOffset, null, Color.White, 0, new Vector2(this.crumbTextures[(int)crumb.W].Width / 2, this.crumbTextures[(int)crumb.W].Height / 2), 1.0f, SpriteEffects.None, 0);
                }
            }

            spriteBatch.End();
        }
    }
}
