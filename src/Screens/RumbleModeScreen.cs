/*
 * Runs a timed free-for-all round between local players and computer-controlled enemies, with
 * random doodles appearing between them. LoadContent builds one Player per joined pad index with
 * fixed colours and keys, plus the enemies, spreading everyone evenly across the screen width.
 * While the screen is active, Update advances a stopwatch, the fighters and the current doodle,
 * respawns defeated fighters, and spawns a new doodle after a countdown. When the stopwatch
 * reaches the round length, the screen hands its players and enemies lists to RumbleResultsScreen.
 * HandleInput gives each fighter its opponents, and Draw layers the background, fighters, HUD,
 * fade and a black border.
 */
using System;
using System.Collections.Generic;
using Doodleman.Framework;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using System.Diagnostics;
using Microsoft.Xna.Framework.GamerServices;

namespace Doodleman.Screens
{
    class RumbleModeScreen : GameScreen
    {
        List<Player> players = new List<Player>();
        /// <summary>
        /// Replaced by the constructor's list; entry i is the pad for players[i], and HandleInput
        /// relies on that shared order.
        /// </summary>
        List<PlayerIndex> playerIndicies = new List<PlayerIndex>();
        List<Enemy> enemies = new List<Enemy>();
        
        int numPlayers = 1;
        int numComputers = 0;

        Texture2D graphPaper;
        Doodle doodle;
        Texture2D healthBar;
        SpriteFont font;

        Stopwatch timer = new Stopwatch();
        TimeSpan time;

        /// <summary>
        /// These bounds are counted in Update calls, not milliseconds, since doodleTime drops by
        /// one per active Update; Random.Next(1000, 5000) yields 1000 to 4999.
        /// </summary>
        int minDoodleTime = 1000;
        int maxDoodleTime = 5000;
        int doodleTime = 0;

        Random random = new Random();

        public RumbleModeScreen(List<PlayerIndex> playerIndicies,int computers, double minutes)
	    {
            // Minutes may be fractional, for example 1.5 gives a round of 90 seconds.
            time = TimeSpan.FromMinutes(minutes);
            numPlayers = playerIndicies.Count;
            this.playerIndicies = playerIndicies;
            numComputers = computers;
            // Sets the delay before the first doodle may spawn.
            this.doodleTime = random.Next(minDoodleTime, maxDoodleTime);
            this.TransitionOnTime = TimeSpan.FromSeconds(1);
            this.TransitionOffTime = TimeSpan.FromSeconds(1);
	    }

        public override void LoadContent()
        {
            base.LoadContent();

            this.graphPaper = this.ScreenManager.Game.Content.Load<Texture2D>("Sprites/GraphPaper");
            this.healthBar = this.ScreenManager.Game.Content.Load<Texture2D>("Sprites/HealthBar");
            this.font = ScreenManager.Font;

            // Only indexes 0 to 3 get a colour and key overrides; index 0 overrides only Attack,
            // keeping whatever movement keys Player starts with.
            for (int i = 0; i < numPlayers; i++)
            {
                Player player = new Player(this.ScreenManager, 0.1f);

                switch (i)
                {
                    case 0:
                        player.Color = Color.Blue;
                        player.Attack = Microsoft.Xna.Framework.Input.Keys.RightControl;
                        break;
                    case 1:
                        player.Color = Color.Green;
                        player.MoveLeft = Microsoft.Xna.Framework.Input.Keys.A;
                        player.MoveRight = Microsoft.Xna.Framework.Input.Keys.D;
                        player.Jump = Microsoft.Xna.Framework.Input.Keys.W;
                        player.Attack = Microsoft.Xna.Framework.Input.Keys.F;
                        break;
                    case 2:
                        player.Color = Color.Red;
                        player.MoveLeft = Microsoft.Xna.Framework.Input.Keys.G;
                        player.MoveRight = Microsoft.Xna.Framework.Input.Keys.J;
                        player.Jump = Microsoft.Xna.Framework.Input.Keys.Y;
                        player.Attack = Microsoft.Xna.Framework.Input.Keys.K;
                        break;
                    case 3:
                        player.Color = Color.DimGray;
                        player.MoveLeft = Microsoft.Xna.Framework.Input.Keys.L;
                        player.MoveRight = Microsoft.Xna.Framework.Input.Keys.OemQuotes;
                        player.Jump = Microsoft.Xna.Framework.Input.Keys.P;
                        player.Attack = Microsoft.Xna.Framework.Input.Keys.Enter;
                        break;
                    default:
                        break;
                }
                player.Power = 1;
                player.Position = new Vector2(ScreenManager.ScreenBounds.Width * ((i + 1) / ((float)numPlayers + numComputers + 1)),0);
                players.Add(player);
                // AsAuthored lets the menu cue play its authored release instead of cutting off.
                ScreenManager.MenuMusic.Stop(AudioStopOptions.AsAuthored);
            }

            for (int i = 0; i < numComputers; i++)
            {
                Enemy enemy = new Enemy(this.ScreenManager);
                // Every enemy starts with the same fixed stats and colour; only its slot position
                // differs.
                enemy.Health = 100;
                enemy.Color = Color.Black;
                enemy.Speed = 2.5f;
                enemy.Power = 10;
                enemy.FallRate = 0.1f;
                enemy.Position = new Vector2(ScreenManager.ScreenBounds.Width * ((numPlayers + i + 1) / ((float)numPlayers + numComputers + 1)), 0);
                enemies.Add(enemy);
            }
            doodle = new Doodle();
            // Round time comes only from this stopwatch, which Update restarts when the screen
            // becomes active again.
            timer.Start();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Presence is reset for every signed-in gamer on each Update, including while
            // inactive.
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                gamer.Presence.PresenceMode = GamerPresenceMode.AtMenu;
            }

            if (IsActive)
            {
                if(!timer.IsRunning)
                    timer.Start();
                // Once elapsed time reaches the round length, the screen exits and the results
                // screen receives the live player and enemy lists; the rest of this Update still
                // runs.
                if (timer.Elapsed >= time)
                {
                    this.ExitScreen();
                    this.ScreenManager.AddScreen(new RumbleResultsScreen(players,enemies));
                }

                foreach (Player player in players)
                {
                    player.Update();
                    // A player respawns when fully transparent or at zero health: health returns
                    // to 100, x is random in [ScreenBounds.X, ScreenBounds.Width) and y is
                    // ScreenOffset.Y.
                    if (player.Color.A == 0 || player.Health <= 0)
                    {
                        player.Health = 100;
                        Random rand = new Random();
                        player.Position = new Vector2(rand.Next(ScreenManager.ScreenBounds.X, ScreenManager.ScreenBounds.Width), ScreenManager.ScreenOffset.Y);
                    }
                }

                //Move the enemies and respawn the dead ones.
                foreach (Enemy enemy in enemies)
                {
                    enemy.Update();
                    // Dead enemies return at the top with x in [0, ScreenBounds.Width); every
                    // enemy then regains 0.1 health per Update.
                    if (enemy.Dead)
                    {
                        enemy.Health = 100;
                        enemy.Position = new Vector2(random.Next(0, ScreenManager.ScreenBounds.Width), 0);
                    }
                    //Enemy regenerates health
                    enemy.Health += 0.1;
                }

                // The countdown keeps falling while a doodle is running, so if it expires first,
                // the next doodle spawns on the first Update after the current one reports Done.
                doodleTime--;
                if (doodleTime <= 0 && doodle.Done)
                {
                    // Next(6) returns 0 to 5, and each value picks exactly one doodle type, so
                    // every roll replaces the doodle.
                    int doodleSelect = random.Next(6);
                    if (doodleSelect == 0)
                        doodle = new Cookie(this.ScreenManager);
                    if (doodleSelect == 1)
                        doodle = new Worm(this.ScreenManager);
                    if (doodleSelect == 2)
                        doodle = new Shkrigglynuft(this.ScreenManager);
                    if (doodleSelect == 3)
                        doodle = new Boot(this.ScreenManager);
                    if (doodleSelect == 4)
                        doodle = new SuperScienceMan(this.ScreenManager);
                    if (doodleSelect == 5)
                        doodle = new Dragon(this.ScreenManager);

                    // Done is cleared so this doodle blocks further spawns until it finishes, and
                    // a new countdown starts.
                    doodle.Done = false;
                    doodleTime = random.Next(minDoodleTime,maxDoodleTime);
                }

                doodle.Update();

                // A finished doodle is swapped for a plain Doodle until the next spawn.
                if (doodle.Done)
                    doodle = new Doodle();
            }

            // Stopping the stopwatch while inactive, such as under the pause screen, keeps paused
            // time out of the round.
            if (!IsActive && timer.IsRunning)
                timer.Stop();
        }

        public override void HandleInput(InputState input)
        {
            //Get player input
            base.HandleInput(input);
            // i walks playerIndicies in step with players; casting PlayerIndex and adding 1 gives
            // 1 to 4, for example PlayerIndex.Two becomes 2.
            int i = 0;
            foreach (Player player in players)
            {
                //Send other players as parameters
                List<Player> temp = new List<Player>();
                // Each player gets a copy of the list without itself, so it is never passed as its
                // own opponent.
                temp.AddRange(players);
                temp.Remove(player);
                player.HandleInput(input, this.enemies, temp, (int)playerIndicies[i] + 1);
                i++;
            }

            //Get enemy input
            foreach (Enemy enemy in enemies)
            {
                //Send other enemies as parameters
                List<Enemy> temp = new List<Enemy>();
                // Each enemy likewise receives every other enemy but not itself.
                temp.AddRange(enemies);
                temp.Remove(enemy);
                enemy.HandleInput(players, temp);
            }

            // The single current doodle sees every player and enemy.
            doodle.HandleInput(players, enemies);

            // The pause screen covers this one, and the resulting loss of IsActive stops the round
            // timer in Update.
            if (input.PauseGame)
                this.ScreenManager.AddScreen(new PauseScreen(this));
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            Rectangle bg = this.ScreenManager.ScreenBounds;

            DrawTiledSprite(graphPaper, Vector2.Zero, bg, Color.White);

            float height = 0; //Used to keep track of health bar offset
            // Worked values: 1 or 2 players give (3.5 or 2.5) / 2, capped at 1; 3 players give
            // 0.75; 4 players give 0.25, raised to the 0.5 floor.
            float scale = (float)Math.Max(Math.Min((4.5 - numPlayers) / 2, 1), .5); //Size of health bar. Shrink the health bars with more players. However, make sure it doesn't get too small
            float fontScale = 1;
            foreach (Enemy enemy in enemies)
            {
                enemy.Draw(false);
            }
            foreach (Player player in players)
            {
                //Draw the health bars
                Rectangle healthBarSource = new Rectangle(0, 0, (int)(healthBar.Width * player.Health / 100), healthBar.Height);
                // The source rectangle above crops the bar to Health percent of its width, so 50
                // health shows the left half.
                ScreenManager.SpriteBatch.Begin();
                // The bar is right-aligned: x is the screen width minus the scaled bar width, plus
                // ScreenOffset, and each player's row sits lower by height.
                ScreenManager.SpriteBatch.Draw(healthBar, new Vector2(this.ScreenManager.ScreenBounds.Width - healthBar.Width * scale, 10 + height) + ScreenManager.ScreenOffset, healthBarSource, player.Color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                //Draw the score
                ScreenManager.SpriteBatch.DrawString(font, player.Score.ToString(), new Vector2(0, height) + ScreenManager.ScreenOffset, new Color(player.Color.R, player.Color.G, player.Color.B), 0, Vector2.Zero, fontScale, SpriteEffects.None, 0);
                //Draw the timer
                ScreenManager.SpriteBatch.DrawString(font, TimerString(), new Vector2(150, 0) + ScreenManager.ScreenOffset, Color.White);
                // Each player's HUD gets its own Begin/End pair, so the timer string is drawn once
                // per player at the same spot.
                ScreenManager.SpriteBatch.End();

                // The offset is already scaled, so scores and bars step down together, one bar
                // height and 10 pixels a row.
                height += healthBar.Height * scale + 10;
                // The player sprite is drawn after its HUD batch has ended.
                player.Draw();
            }
            doodle.Draw();
            
            // Fade the background out if another screen is on top of it.
            this.ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);

            //Black out everything outside our ScreenBounds
            ScreenManager.SpriteBatch.Begin();
            // Four black bands mask everything outside ScreenBounds: the top band is
            // ScreenOffset.Y tall, the bottom band starts at ScreenBounds.Y + Height, and the left
            // band is ScreenBounds.X wide. The right band starts at ScreenBounds.X + Width and
            // reuses ScreenBounds.X as its width.
            Texture2D texture = this.ScreenManager.BlankTexture;
            Rectangle top = new Rectangle(0, 0, this.ScreenManager.GraphicsDevice.Viewport.Width, (int)this.ScreenManager.ScreenOffset.Y);
            Rectangle bottom = new Rectangle(0, this.ScreenManager.ScreenBounds.Height + this.ScreenManager.ScreenBounds.Y, this.ScreenManager.GraphicsDevice.Viewport.Width, (int)this.ScreenManager.ScreenOffset.Y);
            Rectangle left = new Rectangle(0, 0, this.ScreenManager.ScreenBounds.X, this.ScreenManager.GraphicsDevice.Viewport.Height);
            Rectangle right = new Rectangle(this.ScreenManager.ScreenBounds.X + this.ScreenManager.ScreenBounds.Width, 0, this.ScreenManager.ScreenBounds.X, this.ScreenManager.GraphicsDevice.Viewport.Height);
            ScreenManager.SpriteBatch.Draw(texture, top, Color.Black);
            ScreenManager.SpriteBatch.Draw(texture, bottom, Color.Black);
            ScreenManager.SpriteBatch.Draw(texture, left, Color.Black);
            ScreenManager.SpriteBatch.Draw(texture, right, Color.Black);

            ScreenManager.SpriteBatch.End();
            
        }
        //Get the format for the timer nicely
        private string TimerString()
        {
            // Splitting the remaining TimeSpan's text on '.' and ':' puts seconds second to last
            // and the fraction last. For example, 00:01:23.4567890 gives "23" and "4567890", and
            // the fraction is cut to "45", producing "1:23.45".
            string[] parts = this.time.Subtract(timer.Elapsed).ToString().Split(new char[] { '.', ':' });
            parts[parts.Length - 1] = parts[parts.Length - 1].Substring(0, 2);
            // Only the Minutes component is printed, so any hours in the remaining time are not
            // shown.
            string result = String.Format("{0}:{1}.{2}", this.time.Subtract(timer.Elapsed).Minutes, parts[parts.Length - 2], parts[parts.Length - 1]);
            return result;
        }

        //Draws a Tiled background
        private void DrawTiledSprite(Texture2D sprite, Vector2 offset, Rectangle tileArea, Color color)
        {
            SpriteBatch batch = this.ScreenManager.SpriteBatch;
            // The LinearWrap sampler makes a source rectangle larger than the texture repeat it,
            // which is what produces the tiling.
            batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.LinearWrap, null, null);

            // The source origin is shifted by offset to scroll the tiling; drawing at the area's
            // centre with a centre origin places the image exactly over tileArea.
            Rectangle sourceRectangle = new Rectangle(tileArea.X - (int)offset.X, tileArea.Y - (int)offset.Y, tileArea.Width, tileArea.Height);
            Vector2 destPosition = new Vector2(tileArea.X + sourceRectangle.Width / 2, tileArea.Y + sourceRectangle.Height / 2);

            batch.Draw(sprite, destPosition, sourceRectangle, color, 0,
                new Vector2(tileArea.Width / 2, tileArea.Height / 2), 1, SpriteEffects.None, 1);

            batch.End();
        }

        /// <summary>
        /// Calculate the odds that something will be true
        /// </summary>
        /// <param name="odds">In how many cases does this happen</param>
        /// <param name="chances">In how many cases this could happen</param>
        private bool CreateOdds(int odds, int chances)
        {
            bool ret = false;
            // Next(0, chances) yields 0 to chances - 1, so the result is true with probability
            // odds/chances; CreateOdds(1, 4) succeeds a quarter of the time.
            if (random.Next(0, chances) < odds)
                ret = true;

            return ret;
        }
        
    }
}
