/*
 * Shows the title image and a press-start prompt over a stream of enemies that spawn across the
 * top of the viewport. Update spawns an enemy on every tenth update and counts each one's health
 * down, dropping those that report Dead. HandleInput hands off to a new MainMenu on A or Start and
 * zeroes all enemy health, and Draw slides the title and prompt in with the transition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Doodleman.Framework;

namespace Doodleman.Screens
{
	internal class TitleScreen : GameScreen
	{
		SpriteFont font;

		Texture2D title;

		List<Enemy> enemies = new List<Enemy>();

		int respawnTime = 0;

		Random random = new Random();

		public TitleScreen()
		{
			// As a popup it does not set coveredByOtherScreen for the screens below it while it is
			// active.
			IsPopup = true;
			TransitionOnTime = TimeSpan.FromSeconds(1.5);
			TransitionOffTime = TimeSpan.FromSeconds(0.5);
		}

		public override void LoadContent()
		{
			font = ScreenManager.Font;

			title = ScreenManager.Game.Content.Load<Texture2D>("Sprites/Title");
            Sound.PlayCue("Title_" + DoodlemanGame.Language);

			base.LoadContent();
		}

		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			respawnTime++;

			// Every tenth update a new enemy starts with health equal to a sixth of the viewport
			// height (720 gives 120), at a random x across the viewport and at the viewport's top
			// edge; subtracting ScreenOffset expresses that point relative to the ScreenBounds
			// corner.
			if (respawnTime % 10 == 0)
			{
				Enemy enemy = new Enemy(ScreenManager);

				enemy.Health = ScreenManager.GraphicsDevice.Viewport.Height / 6;
				enemy.Position = new Vector2(random.Next(ScreenManager.GraphicsDevice.Viewport.Width) - ScreenManager.ScreenOffset.X, -ScreenManager.ScreenOffset.Y);

				enemies.Add(enemy);
			}

			// Removals go to a copy, because removing from the list being enumerated would make
			// the foreach throw.
			List<Enemy> tempEnemies = new List<Enemy>();
			tempEnemies.AddRange(enemies);

			foreach (Enemy enemy in enemies)
			{
				enemy.Update(false);
				enemy.Health--;
				if (enemy.Dead) tempEnemies.Remove(enemy);
			}

			enemies = tempEnemies;

			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
		}

		public override void HandleInput(InputState input)
		{
			if (input.IsNewButtonPress(Buttons.A) || input.IsNewButtonPress(Buttons.Start))
			{
				ExitScreen();

				ScreenManager.AddScreen(new MainMenu(false));

				foreach (Enemy enemy in enemies) enemy.Health = 0;
			}

			foreach (Enemy enemy in enemies)
			{
				enemy.HandleInput(null, null, false);
			}

			base.HandleInput(input);
		}

		public override void Draw(GameTime gameTime)
		{
			base.Draw(gameTime);

			SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

			spriteBatch.Begin();

			Rectangle viewport = new Rectangle(0, 0, ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height);

			// Fits the title within the viewport width less 100 pixels but never scales it above
			// its own size: an 800 wide viewport and a 1000 wide title give width 700 and scale
			// 0.7.
			float width = Math.Min(viewport.Width - 100, title.Width);
			float scale = width / title.Width;
			float topAnim = viewport.Height / 10;
			Rectangle titleBounds = new Rectangle((int)((viewport.Width / 2) - (title.Width * scale / 2)), (int)((1 - TransitionPosition) * topAnim), (int)width, (int)(title.Height * scale));

			// As TransitionPosition falls from 1 to 0, the title drops from y 0 to a tenth of the
			// viewport height and the prompt rises from the bottom edge to the middle; the
			// trailing space leaves a gap before the Start button icon.
			float botAnim = viewport.Height / 2;
			Vector2 startTextSize = font.MeasureString(DoodlemanGame.ResourceStrings["PressStart"] + " ");
			Vector2 startTextPos = new Vector2(viewport.Width / 2 - startTextSize.X / 2, viewport.Height - (1 - TransitionPosition) * botAnim);
			Vector2 startButtonPos = new Vector2(startTextPos.X + startTextSize.X, startTextPos.Y);

			spriteBatch.Draw(title, titleBounds, new Color(255, 255, 255, TransitionAlpha));
			spriteBatch.DrawString(font, DoodlemanGame.ResourceStrings["PressStart"] + " ", startTextPos, new Color(255, 255, 255, TransitionAlpha));
			spriteBatch.Draw(ScreenManager.StartButton, startButtonPos, new Color(255, 255, 255, TransitionAlpha));

			spriteBatch.End();

			foreach (Enemy enemy in enemies) enemy.Draw(false);
		}
	}
}
