/*
 * Shows the leaderboard as a panel of ranked names and scores that toggles between the solo list
 * and the co-op list. LoadContent takes both entry arrays from Leaderboard once, so the panel
 * shows them as they were when the screen loaded. HandleInput returns to a new MainMenu on select
 * and flips the list on any left or right press. Draw eases the panel width toward the size for
 * the current list and slides the panel with the transition.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Doodleman.Framework;
using Microsoft.Xna.Framework.Input;

namespace Doodleman.Screens
{
	internal class TopScoresScreen : GameScreen
	{
		Texture2D gradient;
		SpriteFont font;
		Entry[] entries;
		Entry[] coopEntries;

		bool coop = false;
		/// <summary>
		/// Starts at 0, so the panel grows open over the first frames.
		/// </summary>
		float boundsWidth = 0;

		public TopScoresScreen()
		{
			IsPopup = true;
			TransitionOnTime = TimeSpan.FromSeconds(0.5);
			TransitionOffTime = TimeSpan.FromSeconds(0.5);
		}

		public override void LoadContent()
		{
			base.LoadContent();

			gradient = ScreenManager.Game.Content.Load<Texture2D>("Sprites/Gradient");
			font = ScreenManager.Font;

			entries = Leaderboard.Entries;
			coopEntries = Leaderboard.CoopEntries;

			Sound.PlayCue("TopScores_" + DoodlemanGame.Language);
		}

		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
		}

		public override void HandleInput(InputState input)
		{
			if (input.MenuSelect)
			{
				ExitScreen();

				ScreenManager.AddScreen(new MainMenu(false));
			}

			if (input.IsNewKeyPress(Keys.Right) || input.IsNewKeyPress(Keys.Left) ||
				input.IsNewButtonPress(Buttons.DPadRight) || input.IsNewButtonPress(Buttons.DPadLeft) ||
				input.IsNewButtonPress(Buttons.LeftThumbstickRight) || input.IsNewButtonPress(Buttons.LeftThumbstickLeft)) coop = !coop;

			base.HandleInput(input);
		}

		public override void Draw(GameTime gameTime)
		{
			Rectangle viewport = new Rectangle(0, 0, ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height);

			// Eases toward 850 for solo or 630 for co-op once per Draw; SmoothStep with amount 0.3
			// covers 0.216 of the remaining gap, so from 0 the first frame gives about 184, and
			// the easing speed depends on the frame rate.
			if (!coop) boundsWidth = MathHelper.SmoothStep(boundsWidth, 850, 0.3f);
			else boundsWidth = MathHelper.SmoothStep(boundsWidth, 630, 0.3f);

			int boundsWidthInt = (int)boundsWidth;

			int boundsHeight = 500;
			Rectangle bounds = new Rectangle(viewport.Width / 2 - boundsWidthInt / 2, viewport.Height / 2 - boundsHeight / 2, boundsWidthInt, boundsHeight);

			// Squaring TransitionPosition makes the slide ease out near rest: at 0.5 the panel
			// sits 64 pixels left while transitioning on, or 128 pixels right in any other state.
			float position = (float)Math.Pow(TransitionPosition, 2);
			if (ScreenState == ScreenState.TransitionOn) bounds.X -= (int)(position * 256);
			else bounds.X += (int)(position * 512);

			string title = "<- " + DoodlemanGame.ResourceStrings[coop ? "TopTenCoopScores" : "TopTenSoloScores"] + " ->";
			Vector2 titleSize = font.MeasureString(title);
			Vector2 titlePosition = new Vector2(bounds.X + bounds.Width / 2 - titleSize.X / 2, bounds.Y);

			SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
			spriteBatch.Begin();
			spriteBatch.Draw(gradient, bounds, new Color(255, 255, 255, TransitionAlpha));
			spriteBatch.DrawString(font, title, titlePosition, new Color(192, 192, 192, TransitionAlpha));

			Vector2 entryLabelPosition = new Vector2(bounds.X + 10, titlePosition.Y + font.LineSpacing * 1.5f);
			float entryScale = 0.75f;

			int i = 1;
			Entry[] shownEntries = coop ? coopEntries : entries;

			foreach (Entry entry in shownEntries)
			{
				Color color = Color.White;
				// Any difficulty not listed here keeps the white default.
				switch (entry.Difficulty)
				{
					case Difficulty.Easy:
						color = Color.White;
						break;
					case Difficulty.Normal:
						color = Color.Silver;
						break;
					case Difficulty.Hardcore:
						color = Color.Gold;
						break;
					case Difficulty.Impossible:
						color = Color.Red;
						break;
				}

				color = new Color(color.R, color.G, color.B, TransitionAlpha);
				Vector2 scoreTextSize = font.MeasureString(entry.Score.ToString());
				// Scores are right-aligned 10 pixels inside the panel's right edge.
				Vector2 scoreTextPosition = new Vector2(bounds.X + bounds.Width - 10 - scoreTextSize.X, entryLabelPosition.Y);

				// Ranks below 10 get extra spaces, so names start at similar offsets after
				// one-digit and two-digit ranks.
				spriteBatch.DrawString(font, string.Format(i < 10 ? "{0}.   {1}" : "{0}. {1}", i, entry.Name), entryLabelPosition, color, 0, Vector2.Zero, entryScale, SpriteEffects.None, 0);
				spriteBatch.DrawString(font, entry.Score.ToString(), scoreTextPosition, color, 0, Vector2.Zero, entryScale, SpriteEffects.None, 0);

				// Rows advance by 0.9 of the font's line spacing, closer than the font's own line
				// height.
				entryLabelPosition.Y += font.LineSpacing * 0.9f;
				i++;
			}

			Color hintColor = new Color(255, 255, 255, TransitionAlpha);

			// The hint sits 100 pixels left of centre and 150 pixels above the bottom, with its
			// label offset by 1.25 button widths.
			Vector2 hintPosition = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2 - 100, ScreenManager.GraphicsDevice.Viewport.Height - 150);
			Vector2 hintTextPos = new Vector2(hintPosition.X + ScreenManager.AButton.Width * 1.25f, hintPosition.Y);

			spriteBatch.Draw(ScreenManager.AButton, hintPosition, hintColor);
			spriteBatch.DrawString(font, DoodlemanGame.ResourceStrings["Confirm"], hintTextPos, hintColor);

			spriteBatch.End();

			base.Draw(gameTime);
		}
	}
}
