/*
 * Shows a popup at the end of a game with the final kill count and player names, lets players
 * rename themselves through the system keyboard, and submits the result to the leaderboard. Co-op
 * is chosen by whether a second score is passed in, and it changes the key bindings, the name
 * length limits, the panel size and the leaderboard entry. Confirming sets done and exits both
 * this screen and its parent; Update then adds the main menu once the exit transition is far
 * enough along. Name edits arrive asynchronously through KeyboardInputDone, which writes the same
 * fields that Draw and the leaderboard call read.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace Doodleman.Screens
{
    class GameOverScreen : GameScreen
    {
        #region Fields

        private Difficulty difficulty;

        private Texture2D gradient;
        SpriteFont font;

        GameScreen parent;

        int score = 0;
        int score2 = 0;

        bool coop = false;

        string playerName = DoodlemanGame.ResourceStrings["Player"];
        string player2Name = DoodlemanGame.ResourceStrings["Player"] + " 2";

        PlayerIndex p1Index = PlayerIndex.One, p2Index = PlayerIndex.Two;

        /// <summary>
        /// Counts down one per Update, and confirmation is ignored until it reaches zero, so the
        /// first 50 updates cannot confirm.
        /// </summary>
        int exitTimer = 50;

        /// <summary>
        /// HandleInput sets this on confirm, and Update clears it after adding the main menu, so
        /// the menu is added only once.
        /// </summary>
        bool done = false;
        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public GameOverScreen(int score, int? score2, Difficulty difficulty, GameScreen parent, PlayerIndex p1Index, PlayerIndex p2Index)
        {
            this.p1Index = p1Index;
            this.p2Index = p2Index;

            this.score = score;

            // A null second score means a solo game. score2 then stays 0, so the summed kill total
            // in Draw equals the single score.
            if (score2.HasValue)
                this.score2 = score2.Value;

            if (score2.HasValue)
                coop = true;

            this.difficulty = difficulty;

            this.parent = parent;

            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(1.0);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            gradient = ScreenManager.Game.Content.Load<Texture2D>("Sprites/Gradient");

            font = ScreenManager.Font;

            // Signed-in profiles replace the default names with their gamertags. A slot with no
            // signed-in gamer keeps the resource-string default.
            if (Gamer.SignedInGamers[p1Index] != null)
                playerName = Gamer.SignedInGamers[p1Index].Gamertag;

            if (Gamer.SignedInGamers[p2Index] != null)
                player2Name = Gamer.SignedInGamers[p2Index].Gamertag;
        }
        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Runs every frame and sets presence for every signed-in gamer, not only the two
            // players.
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                gamer.Presence.PresenceMode = GamerPresenceMode.InGameMenu;

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            exitTimer--;

            // Waits until the exit started by ExitScreen reaches a TransitionPosition of 0.9
            // before adding the main menu, then clears done so later frames do not add it again.
            if (done && TransitionPosition >= 0.9f)
            {
                ScreenManager.AddScreen(new MainMenu(true));
                done = false;
            }

            // Vibration is reset to zero every frame, and for player two only in co-op.
            GamePad.SetVibration(p1Index, 0f, 0f);

            if (coop)
                GamePad.SetVibration(p2Index, 0f, 0f);
        }

        public override void HandleInput(InputState input)
        {
            if (!coop)
            {
                // Solo: Enter, or A on any pad, opens the keyboard for player one. The state is
                // null because KeyboardInputDone does not read it in solo mode.
                if (input.IsNewKeyPress(Keys.Enter) ||
                    input.IsNewButtonPress(Buttons.A))
                {
                    Guide.BeginShowKeyboardInput(p1Index,
                                              string.Format(DoodlemanGame.ResourceStrings["PlayerNameEntry"], 1),
                                              DoodlemanGame.ResourceStrings["PlayerNameEntryDesc"],
                                              playerName,
                                              new AsyncCallback(KeyboardInputDone),
                                              null);
                }
            }
            else
            {
                // Co-op: each player has their own key and the A button on their own pad. The 1 or
                // 2 passed as state tells KeyboardInputDone which name to replace.
                if (input.IsNewKeyPress(Keys.RightShift) ||
                    input.IsNewButtonPress(Buttons.A, p1Index))
                {
                    Guide.BeginShowKeyboardInput(p1Index,
                                              string.Format(DoodlemanGame.ResourceStrings["PlayerNameEntry"], 1),
                                              DoodlemanGame.ResourceStrings["PlayerNameEntryDesc"],
                                              playerName,
                                              new AsyncCallback(KeyboardInputDone),
                                              1);
                }

                if (input.IsNewKeyPress(Keys.LeftShift) ||
                    input.IsNewButtonPress(Buttons.A, p2Index))
                {
                    Guide.BeginShowKeyboardInput(p2Index,
                                              string.Format(DoodlemanGame.ResourceStrings["PlayerNameEntry"], 2),
                                              DoodlemanGame.ResourceStrings["PlayerNameEntryDesc"],
                                              player2Name,
                                              new AsyncCallback(KeyboardInputDone),
                                              2);
                }
            }

            // Only player one's Start button, or Space, confirms. In co-op the leaderboard gets a
            // single entry with both names joined by " & " and the summed score; for example, 12
            // and 8 kills give 20.
            if ((input.IsNewKeyPress(Keys.Space) ||
                input.IsNewButtonPress(Buttons.Start, p1Index)) && exitTimer <= 0)
            {

                if (!coop)
                {
                    Framework.Leaderboard.EvaluateEntry(playerName, score, difficulty, coop);
                }
                else
                {
                    Framework.Leaderboard.EvaluateEntry(playerName + " & " + player2Name, score + score2, difficulty, coop);
                }

                done = true;

                // Both this popup and the screen beneath it exit. The main menu is added later,
                // from Update.
                ExitScreen();
                parent.ExitScreen();
            }

            base.HandleInput(input);
        }

        /// <summary>
        /// Runs asynchronously when the keyboard closes, and a null result leaves the name
        /// unchanged. Characters the sprite font lacks are dropped so every remaining character
        /// exists in the font Draw uses. Names are cut to 15 characters in solo or 10 each in
        /// co-op, so a joined co-op name is at most 23.
        /// </summary>
        void KeyboardInputDone(IAsyncResult result)
        {
            string newText = Guide.EndShowKeyboardInput(result);
            string filteredText = "";

            if (newText != null)
            {
                foreach (Char c in newText)
                    if (font.Characters.Contains(c))
                        filteredText += c;

                if (!coop)
                {
                    playerName = filteredText;
                    if (playerName.Length > 15)
                        playerName = playerName.Substring(0, 15);
                }
                else
                {
                    // AsyncState is the 1 or 2 passed in HandleInput; any value other than 1
                    // updates player two.
                    int index = (int)result.AsyncState;

                    if (index == 1)
                    {
                        playerName = filteredText;
                        if (playerName.Length > 10)
                            playerName = playerName.Substring(0, 10);
                    }
                    else
                    {
                        player2Name = filteredText;
                        if (player2Name.Length > 10)
                            player2Name = player2Name.Substring(0, 10);
                    }
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            Rectangle fullscreen = new Rectangle(0, 0, ScreenManager.GraphicsDevice.Viewport.Width,
                                                       ScreenManager.GraphicsDevice.Viewport.Height);

            int panelWidth = 600;
            // The panel is centred, and co-op adds 60 pixels of height for the second name line.
            // For example, a 1280x720 viewport gives a solo panel at (340, 110) that is 600 by
            // 500.
            int panelHeight = coop ? 560 : 500;

            Rectangle panel = new Rectangle(fullscreen.Width / 2 - panelWidth / 2, fullscreen.Height / 2 - panelHeight / 2, panelWidth, panelHeight);

            string gameOver = DoodlemanGame.ResourceStrings["GameOver"];
            float gameOverScale = 1.5f;
            Vector2 gameOverSize = font.MeasureString(gameOver) * gameOverScale;
            Vector2 gameOverPosition = new Vector2((fullscreen.Width / 2) - (gameOverSize.X / 2), panel.Y + 10);

            //Final Score String
            string finalScore = DoodlemanGame.ResourceStrings["FinalScore"];
            Vector2 finalScoreSize = font.MeasureString(finalScore);
            // Each text line is centred horizontally and placed below the previous one by
            // multiples of font.LineSpacing, so moving one line shifts every line after it.
            Vector2 finalScorePosition = new Vector2((fullscreen.Width / 2) - (finalScoreSize.X / 2), gameOverPosition.Y + gameOverSize.Y + (font.LineSpacing * 2) - (finalScoreSize.Y / 2));

            string kills = string.Format("{0} " + DoodlemanGame.ResourceStrings["Kills"], score + score2);
            Vector2 killsSize = font.MeasureString(kills);
            Vector2 killsPosition = new Vector2((fullscreen.Width / 2) - (killsSize.X / 2), finalScorePosition.Y + font.LineSpacing);

            // The label is the first character of the localized Player string, followed by the
            // player number and a colon.
            string player1InitialAndColon = DoodlemanGame.ResourceStrings["Player"][0] + "1: ";
            Vector2 player1DisplaySize = font.MeasureString(player1InitialAndColon + playerName);
            Vector2 player1DisplayPosition = new Vector2((fullscreen.Width / 2) - (player1DisplaySize.X / 2), killsPosition.Y + (font.LineSpacing * 2));

            string player2InitialAndColon = DoodlemanGame.ResourceStrings["Player"][0] + "2: ";
            Vector2 player2DisplaySize = font.MeasureString(player2InitialAndColon + player2Name);
            Vector2 player2DisplayPosition = new Vector2((fullscreen.Width / 2) - (player2DisplaySize.X / 2), player1DisplayPosition.Y + (font.LineSpacing * 2));

            float entryScale = 0.5f;

            string p1Entry = DoodlemanGame.ResourceStrings["PressAToChange"];
            Vector2 p1EntrySize = font.MeasureString(p1Entry) * entryScale;
            // Each change hint sits one line below its name and is drawn at half scale.
            Vector2 p1EntryPosition = new Vector2((fullscreen.Width / 2) - (p1EntrySize.X / 2), player1DisplayPosition.Y + (font.LineSpacing));

            string p2Entry = DoodlemanGame.ResourceStrings["PressAToChange"];
            Vector2 p2EntrySize = font.MeasureString(p2Entry) * entryScale;
            Vector2 p2EntryPosition = new Vector2((fullscreen.Width / 2) - (p2EntrySize.X / 2), player2DisplayPosition.Y + (font.LineSpacing));

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();

            // Every colour uses TransitionAlpha as its alpha, so the whole panel fades with the
            // screen transition.
            spriteBatch.Draw(gradient, panel, new Color(255, 255, 255, TransitionAlpha));

            //Game Over
            spriteBatch.DrawString(font, gameOver, gameOverPosition, new Color(255, 0, 0, TransitionAlpha), 0f, Vector2.Zero, gameOverScale, SpriteEffects.None, 0f);

            //Final Score
            spriteBatch.DrawString(font, finalScore, finalScorePosition, new Color(0, 0, 0, TransitionAlpha));
            spriteBatch.DrawString(font, kills, killsPosition, new Color(255, 255, 255, TransitionAlpha));

            //P1 Entry
            spriteBatch.DrawString(font, player1InitialAndColon + playerName, player1DisplayPosition, coop ? new Color(0, 0, 255, TransitionAlpha) : new Color(255, 215, 0, TransitionAlpha));

            if (coop)
            {
                //P2 Entry
                spriteBatch.DrawString(font, player2InitialAndColon + player2Name, player2DisplayPosition, new Color(0, 255, 0, TransitionAlpha));
                spriteBatch.DrawString(font, p2Entry, p2EntryPosition, new Color(0, 0, 0, TransitionAlpha), 0f, Vector2.Zero, entryScale, SpriteEffects.None, 0f);
            }

            spriteBatch.DrawString(font, p1Entry, p1EntryPosition, new Color(0, 0, 0, TransitionAlpha), 0f, Vector2.Zero, entryScale, SpriteEffects.None, 0f);

            Color buttonColor = new Color(255, 255, 255, TransitionAlpha);

            // The Start button icon sits 100 pixels left of centre and 75 pixels above the panel
            // bottom, with the Confirm label just to its right.
            Vector2 confirmButtonPosition = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2 - 100, panel.Y + panel.Height - 75);
            Vector2 confirmDescPosition = new Vector2(confirmButtonPosition.X + ScreenManager.StartButton.Width, confirmButtonPosition.Y);

            spriteBatch.Draw(ScreenManager.StartButton, confirmButtonPosition, buttonColor);
            spriteBatch.DrawString(font, DoodlemanGame.ResourceStrings["Confirm"], confirmDescPosition, buttonColor);


            spriteBatch.End();
        }

        #endregion
    }
}
