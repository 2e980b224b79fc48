/*
 * Runs one endless round for one or two players. The constructor tunes spawn speed, enemy odds,
 * health recovery, item timing and music pitch from the difficulty, and it starts the music.
 * LoadContent creates the players. Each active Update then moves players and enemies, detects game
 * over, spawns enemies on an accelerating timer and drops a collectible item that starts a random
 * doodle. HandleInput forwards input to players, enemies and the doodle and opens the pause
 * screen. Draw fades the music after death, revives a fallen co-op partner, and renders the HUD,
 * the actors and black bars outside ScreenBounds.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Doodleman.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace Doodleman.Screens
{
    class GameplayScreen : GameScreen
    {

        /// <summary>
        /// Replaced during each active Update by a copy that leaves out dead enemies.
        /// </summary>
        List<Enemy> enemies = new List<Enemy>();
        Player player;
        Player player2;
        bool coop;
        /// <summary>
        /// Converted with (int) + 1 into a number for Player.HandleInput, and passed on to
        /// GameOverScreen.
        /// </summary>
        PlayerIndex p1Index = PlayerIndex.One;
        PlayerIndex p2Index = PlayerIndex.Two;
        
        Texture2D background;
        Texture2D healthBar;
        SpriteFont font;

        Difficulty difficulty;

        /// <summary>
        /// The current helper drawing; while it is not Done, no new item falls.
        /// </summary>
        Doodle doodle = new Doodle();
        /// <summary>
        /// Frames left before an item may fall, counted down only during active updates; each reset
        /// draws a random value around baseItemTime.
        /// </summary>
        int itemTime = 0;
        int baseItemTime = 0;

        Cue music;
        /// <summary>
        /// With intense music the pitch starts at -6 and Update eases it toward destPitch;
        /// otherwise the constructor sets the pitch once.
        /// </summary>
        float slowPitch = -6;
        float destPitch = 0f;
        float volume = 0.9f;

        bool intenseMusic;

        Texture2D item;
        /// <summary>
        /// -Vector2.One marks that no item is on screen; any other value is the item's position
        /// relative to ScreenBounds.
        /// </summary>
        Vector2 itemPos = -Vector2.One;

        float healthRecoveryRate = 0.1f;

        /// <summary>
        /// Threshold that respawnTime must reach before an enemy spawns, so a smaller value spawns
        /// enemies faster.
        /// </summary>
        int respawnTimer = 500;

        /// <summary>
        /// Passed as the chances argument to CreateOdds, so a larger value makes that enemy type
        /// rarer.
        /// </summary>
        int oddsNinja = 25;
        int oddsBrute = 25;
        int oddsGnatman = 25;

        /// <summary>
        /// All-players-dead state from the previous Update; comparing against it adds the game-over
        /// screen on a change instead of every frame.
        /// </summary>
        bool dead = false;

        double respawnTime = 0;
        /// <summary>
        /// Grows by 0.005 each active Update and is added to respawnTime, so spawns speed up over a
        /// round. On Normal the first spawn comes after about 290 updates, since 1.005 + 1.010 +
        /// ... passes 500 there; after 800 updates each step adds about 5, so a spawn comes about
        /// every 100 updates.
        /// </summary>
        double elapsedTime = 1;

        Random random = new Random();

        public GameplayScreen(Difficulty difficulty, bool coop, PlayerIndex p1Index, PlayerIndex p2Index, bool intenseMusic)
        {
            this.intenseMusic = intenseMusic;
            
            this.difficulty = difficulty;
            this.p1Index = p1Index;
            this.p2Index = p2Index;

            music = Sound.GetCue(intenseMusic ? "Intensity" : "EndlessMusic");

            float pitch = 0;
            // Any value matching no case keeps the field initializers and a pitch of 0.
            switch (difficulty)
            {
                case Difficulty.Easy:
                    respawnTimer = 1000;
                    
                    oddsNinja = 40;
                    oddsBrute = 150;
                    oddsGnatman = 10;
                    healthRecoveryRate = 0.1f;
                    baseItemTime = 1200;
                    break;
                case Difficulty.Normal:
                    respawnTimer = 500;
                    
                    oddsNinja = 20;
                    oddsBrute = 125;
                    oddsGnatman = 8;
                    pitch = 2;
                    healthRecoveryRate = 0.05f;
                    baseItemTime = 1800;
                    break;
                case Difficulty.Hardcore:
                    respawnTimer = 250;

                    oddsNinja = 15;
                    oddsBrute = 100;
                    oddsGnatman = 5;
                    pitch = 4;
                    healthRecoveryRate = 0.01f;
                    baseItemTime = 2400;
                    break;
                case Difficulty.Impossible:
                    respawnTimer = 50;

                    oddsNinja = 10;
                    oddsBrute = 50;
                    oddsGnatman = 3;
                    pitch = 6;
                    healthRecoveryRate = 0.0f;
                    baseItemTime = 3600;
                    break;
            }

            this.coop = coop;

            // Normal music gets its pitch at once; intense music starts at half volume and at
            // slowPitch, and Update ramps both up.
            if (!intenseMusic)
                music.SetVariable("Pitch", pitch);
            else
            {
                destPitch = pitch;
                volume = 0.5f;
            }

            // Playback starts here, before LoadContent stops the menu music.
            music.Play();

            TransitionOnTime = TimeSpan.FromSeconds(1);
            TransitionOffTime = TimeSpan.FromSeconds(1);

        }

        public override void LoadContent()
        {
            player = new Player(ScreenManager, healthRecoveryRate);
            // In co-op, player 2 starts at one third of the width and uses A, D, W and G; player 1
            // starts at two thirds and attacks with right Control.
            if (coop)
            {
                player2 = new Player(ScreenManager, healthRecoveryRate);

                player.Color = Color.Blue;
                player2.Color = Color.Green;

                player2.Position = new Vector2(ScreenManager.ScreenBounds.Width / 3, 0);
                player.Position = new Vector2(ScreenManager.ScreenBounds.Width * (2f / 3f), 0);

                player.Attack = Keys.RightControl;
                player2.MoveLeft = Keys.A;
                player2.MoveRight = Keys.D;
                player2.Jump = Keys.W;
                player2.Attack = Keys.G;
            }

            background = ScreenManager.Game.Content.Load<Texture2D>("Sprites/Notebook");
            healthBar = ScreenManager.Game.Content.Load<Texture2D>("Sprites/HealthBar");
            item = ScreenManager.Game.Content.Load<Texture2D>("Sprites/DoodleItem");
            font = ScreenManager.Font;

            // Random.Next excludes its upper bound, so on Normal the first item waits 1300 to 2299
            // frames.
            itemTime = random.Next(baseItemTime - 500, baseItemTime + 500);

            ScreenManager.MenuMusic.Stop(AudioStopOptions.Immediate);
            
            base.LoadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {

            // Lerp with 0.005 closes 0.5% of the remaining gap per update, so going from -6 toward
            // 2 the first step is 0.04 and later steps shrink.
            if (intenseMusic && slowPitch < destPitch)
            {
                slowPitch = MathHelper.Lerp(slowPitch, destPitch, 0.005f);

                // Volume is raised only while every player is alive, so it does not fight the
                // fade-out that Draw applies after death.
                if (!player.Dead && !(coop && player2.Dead))
                {
                    volume = MathHelper.Lerp(volume, 1f, 0.005f);
                    music.SetVariable("Volume", volume);
                }
                music.SetVariable("Pitch", slowPitch);                
            }

            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                GamerPresenceMode diff = 0;
                switch (difficulty)
                {
                    case Difficulty.Easy:
                        diff = GamerPresenceMode.DifficultyEasy;
                        break;
                    case Difficulty.Normal:
                        diff = GamerPresenceMode.DifficultyMedium;
                        break;
                    case Difficulty.Hardcore:
                        diff = GamerPresenceMode.DifficultyHard;
                        break;
                    case Difficulty.Impossible:
                        diff = GamerPresenceMode.DifficultyExtreme;
                        break;
                }
                // Each signed-in gamer's presence shows the score, summed across both players in
                // co-op.
                gamer.Presence.PresenceMode = GamerPresenceMode.Score;
                gamer.Presence.PresenceValue = coop ? player.Score + player2.Score : player.Score;
            }

            // When either check fails, timers, spawning and the item all freeze, for example while
            // another screen has focus.
            if (ScreenManager.Game.IsActive && IsActive)
            {
                player.Update();
                if (coop)
                {
                    player2.Update();

                    // In co-op the round ends only when both players are dead; a GameOverScreen is
                    // added on each change of that state.
                    if (dead != (player.Dead && player2.Dead))
                        ScreenManager.AddScreen(new GameOverScreen(player.Score, player2.Score, difficulty, this, p1Index, p2Index));
                    dead = player.Dead && player2.Dead;
                }
                else
                {
                    if (dead != player.Dead)
                        ScreenManager.AddScreen(new GameOverScreen(player.Score, null, difficulty, this, p1Index, p2Index));
                    dead = player.Dead;                    
                }

                elapsedTime += 0.005;

                respawnTime += elapsedTime;

                if (respawnTime >= respawnTimer) 
                {
                    // Enemy types are tried in order, each with its own CreateOdds roll, and a
                    // plain Enemy is the fallback. On Normal a Ninja comes 2 times in 20,
                    // otherwise a Giant 2 in 125, then a Gnatman 2 in 8.
                    if(CreateOdds(1, oddsNinja))
                        enemies.Add(new Ninja(ScreenManager));
                    else if(CreateOdds(1, oddsBrute))
                        enemies.Add(new Giant(ScreenManager));                        
                    else if (CreateOdds(1, oddsGnatman))
                        enemies.Add(new Gnatman(ScreenManager));
                    else
                        enemies.Add(new Enemy(ScreenManager));
                    respawnTime = 0;
                }

                // Music paused when the pause screen opened resumes on the first active update
                // after it closes.
                if (music.IsPaused)
                    music.Resume();
                

                // Dead enemies are removed from a copy because removing them from enemies inside
                // its own foreach would throw.
                List<Enemy> temp = new List<Enemy>();
                temp.AddRange(enemies);

                foreach (Enemy enemy in enemies)
                {
                    enemy.Update();
                    if (enemy.Dead)
                        temp.Remove(enemy);
                }
                enemies = temp;

                itemTime--;

                // An item drops only once its timer has run out and no doodle is running, so
                // pickups cannot stack.
                if (itemTime <= 0 && doodle.Done)
                {
                    // The item starts just above the top edge, at a random x at least one item
                    // width from the left edge and within one item width of the right edge.
                    if (itemPos == -Vector2.One)
                        itemPos = new Vector2(random.Next(item.Width, ScreenManager.ScreenBounds.Width - item.Width), -item.Height);
                    else
                    {
                        // The item falls one pixel per active update.
                        itemPos.Y += 1;

                        Rectangle itemRec = new Rectangle((int)itemPos.X, (int)itemPos.Y, item.Width, item.Height);
                        if (player.Bounds.Intersects(itemRec) || (coop && player2.Bounds.Intersects(itemRec)))
                        {
                            // After a pickup the next wait is wider, base ±1000 frames, and each
                            // of the six doodles is equally likely; clearing Done blocks further
                            // items until that doodle finishes.
                            itemTime = random.Next(baseItemTime - 1000, baseItemTime + 1000);
                            
                            itemPos = -Vector2.One;

                            int index = random.Next(6);
                            if (index == 0)
                                doodle = new Cookie(ScreenManager);
                            if (index == 1)
                                doodle = new Worm(ScreenManager);
                            if (index == 2)
                                doodle = new Shkrigglynuft(ScreenManager);
                            if (index == 3)
                                doodle = new Boot(ScreenManager);
                            if (index == 4)
                                doodle = new SuperScienceMan(ScreenManager);
                            if (index == 5)
                                doodle = new Dragon(ScreenManager);
                            doodle.Done = false;
                        }

                        // An uncollected item that falls past the bottom resets the timer to base
                        // ±500 and grants nothing.
                        if (itemPos.Y >= ScreenManager.ScreenBounds.Height)
                        {
                            itemTime = random.Next(baseItemTime - 500, baseItemTime + 500);
                            itemPos = -Vector2.One;
                        }
                    }
                }

                doodle.Update();

                if (doodle.Done)
                    doodle = new Doodle();
            }


            // Called outside the active check so that screen transitions keep advancing.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void HandleInput(InputState input)
        {
            // PlayerIndex.One is 0, so adding 1 numbers the players from 1.
            player.HandleInput(input, enemies, null, (int)p1Index + 1);
            if(coop)
                player2.HandleInput(input, enemies, null, (int)p2Index + 1);
            foreach (Enemy enemy in enemies)
                enemy.HandleInput(player, coop ? player2 : null);

            if (input.PauseGame)
            {
                ScreenManager.AddScreen(new PauseScreen(this));
                music.Pause();
            }

            // The doodle receives the enemy list and an empty player list.
            doodle.HandleInput(new List<Player>(), enemies);

            base.HandleInput(input);
        }

        public override void Draw(GameTime gameTime)
        {
            // Once every player is dead, the volume drops by 0.001 per frame, about 1000 frames
            // from full to silent.
            if (player.Dead && !coop)
            {
                volume -= 0.001f;
                music.SetVariable("Volume", volume);
            }
            if (coop)
            {
                if (player.Dead && player2.Dead)
                {
                    volume -= 0.001f;
                    music.SetVariable("Volume", volume);
                }
                // A downed co-op partner is set back to 100 health once the surviving player has
                // recovered to 100.
                if (player.Dead && !player2.Dead)
                {
                    if (player2.Health >= 100)
                        player.Health = 100;
                }
                if (player2.Dead && !player.Dead)
                {
                    if (player.Health >= 100)
                        player2.Health = 100;
                }
            }

            // While transitioning off, the volume follows 1 - TransitionPosition, and the cue
            // stops once silent or 90% of the way through.
            if (ScreenState == Screens.ScreenState.TransitionOff && music.IsPlaying)
                music.SetVariable("Volume", 1f - TransitionPosition);
            if ((volume <= 0 || TransitionPosition >= 0.9f) && ScreenState == Screens.ScreenState.TransitionOff)
                music.Stop(AudioStopOptions.AsAuthored);

            // Draw the background
            Rectangle safeArea = ScreenManager.ScreenBounds;
            DrawTiledSprite(background, Vector2.Zero, safeArea, Color.White);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin();

            spriteBatch.DrawString(font, player.Score.ToString(), Vector2.One * 10 + ScreenManager.ScreenOffset, coop ? Color.Blue : Color.White);

            // The source width scales with health, so a 200-pixel bar at 45 health shows 90
            // pixels.
            Rectangle healthRec = new Rectangle(0, 0, (int)(healthBar.Width * player.Health / 100), healthBar.Height);
            spriteBatch.Draw(healthBar, new Vector2(ScreenManager.ScreenBounds.Width - healthBar.Width, 10) + ScreenManager.ScreenOffset, healthRec, coop ? Color.Blue : Color.Black);
            
            // Co-op
            if (coop)
            {
                spriteBatch.DrawString(font, player2.Score.ToString(), new Vector2(10, 10 + font.LineSpacing) + ScreenManager.ScreenOffset, Color.Green);
                
                Rectangle healthRec2 = new Rectangle(0, 0, (int)(healthBar.Width * player2.Health / 100), healthBar.Height);
                spriteBatch.Draw(healthBar, new Vector2(ScreenManager.ScreenBounds.Width - healthBar.Width, 10 + healthBar.Height) + ScreenManager.ScreenOffset, healthRec2, Color.Green);
            }

            spriteBatch.End();

            foreach (Enemy enemy in enemies)
                enemy.Draw(true);

            player.Draw();

            if (coop)
                player2.Draw();

            // The item position is relative to ScreenBounds, so the bounds' corner is added when
            // drawing it.
            if (itemPos != -Vector2.One)
            {
                spriteBatch.Begin();
                spriteBatch.Draw(item, itemPos + new Vector2(ScreenManager.ScreenBounds.X, ScreenManager.ScreenBounds.Y), Color.White);
                spriteBatch.End();
            }

            doodle.Draw();

            // If the game is transitioning on or off, fade it out to black.
            ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);

            
            Texture2D blankTexture = ScreenManager.BlankTexture;

            // The black bars are drawn last to cover everything outside ScreenBounds; the right
            // bar reuses the left margin's width and the bottom bar the top margin's height, so
            // they match when the bounds are centred.
            Rectangle top = new Rectangle(0, 0, ScreenManager.GraphicsDevice.Viewport.Width, (int)ScreenManager.ScreenOffset.Y);
            Rectangle bottom = new Rectangle(0, ScreenManager.ScreenBounds.Height + ScreenManager.ScreenBounds.Y, ScreenManager.GraphicsDevice.Viewport.Width, (int)ScreenManager.ScreenOffset.Y);

            Rectangle left = new Rectangle(0, 0, ScreenManager.ScreenBounds.X, ScreenManager.GraphicsDevice.Viewport.Height);
            Rectangle right = new Rectangle(ScreenManager.ScreenBounds.X + ScreenManager.ScreenBounds.Width, 0, ScreenManager.ScreenBounds.X, ScreenManager.GraphicsDevice.Viewport.Height);

            spriteBatch.Begin();
            spriteBatch.Draw(blankTexture, top, Color.Black);
            spriteBatch.Draw(blankTexture, bottom, Color.Black);
            spriteBatch.Draw(blankTexture, left, Color.Black);
            spriteBatch.Draw(blankTexture, right, Color.Black);
            spriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// Draws a sprite tiled across the given area.
        /// </summary>
        void DrawTiledSprite(Texture2D sprite, Vector2 offset, Rectangle tileArea, Color color)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // Tiling implies wrapping, so this spritebatch must use a wrapping sampler state.
            // Wrap addressing lets a source rectangle larger than the texture repeat it.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend,
                              SamplerState.LinearWrap, null, null);

            // Subtracting offset from the source position scrolls the pattern; a zero offset
            // starts the tiles at tileArea's corner.
            Rectangle texCoords = new Rectangle(tileArea.X - (int)offset.X, tileArea.Y - (int)offset.Y, tileArea.Width, tileArea.Height);
            Vector2 origin = new Vector2(tileArea.X + texCoords.Width / 2, tileArea.Y + texCoords.Height / 2);
            // Drawing at the area's centre with an origin of half its size places the sprite
            // exactly over tileArea.
            spriteBatch.Draw(sprite, origin, texCoords, color,
                0, new Vector2(tileArea.Width / 2, tileArea.Height / 2), 
                1.0f, SpriteEffects.None, 1.0f);
            spriteBatch.End();
        }

        /// <summary>
        /// random.Next(0, chances) yields 0 to chances - 1, and both 0 and 1 pass, so the chance is
        /// 2 in chances: 20 gives 10% and 125 gives 1.6%. A chances of 1 always returns true.
        /// </summary>
        bool CreateOdds(int odds, int chances)
        {
            bool ret = false;
            int next = random.Next(0, chances);
            if(next <= odds)
                ret = true;

            return ret;
        }

    }
}
