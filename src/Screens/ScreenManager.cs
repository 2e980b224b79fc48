/*
 * Owns the stack of game screens and the art they share: it loads the font, sprites, a 1x1 white
 * texture and the menu music cue, exposes them through read-only properties, and drives every
 * screen's LoadContent, Update, HandleInput, Draw and UnloadContent. The screens list runs bottom
 * to top. Each frame Update walks a copy of it from the top down, giving input only to the topmost
 * screen that is transitioning on or active and telling lower screens when a non-popup covers
 * them. Draw then paints the list bottom to top, skipping hidden screens, while Update also pulses
 * the shared font's letter spacing and counts frames per second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Doodleman.Framework;
using System.Diagnostics;

namespace Doodleman.Screens
{
	public class ScreenManager : DrawableGameComponent
	{
		SpriteBatch spriteBatch;
		PrimitiveBatch primitiveBatch;
		SpriteFont font;
		Texture2D blankTexture;

		Texture2D head;
		Texture2D ninjaHead;
		Texture2D giantHead;
		Texture2D gnatmanHead;

		Texture2D wormHead;
		Texture2D wormBody;
		Texture2D wormTail;

		Texture2D shkrigglynuft0;
		Texture2D shkrigglynuft1;
		Texture2D shkrigglynuft2;

		Texture2D cookie;
		Texture2D cookieCrumb0;
		Texture2D cookieCrumb1;
		Texture2D cookieCrumb2;

		Texture2D boot;
		Texture2D superScienceMan;
		Texture2D laserEnd;

		Texture2D dragon0;
		Texture2D dragon1;
		Texture2D fire;

		Texture2D aButton;
		Texture2D bButton;
		Texture2D startButton;

		Texture2D bam;

		public SpriteBatch SpriteBatch { get { return spriteBatch; } }
		public PrimitiveBatch PrimitiveBatch { get { return primitiveBatch; } }
		public Texture2D BlankTexture { get { return blankTexture; } }

		public Texture2D Head { get { return head; } }
		public Texture2D NinjaHead { get { return ninjaHead; } }
		public Texture2D GiantHead { get { return giantHead; } }
		public Texture2D GnatmanHead { get { return gnatmanHead; } }

		public Texture2D WormHead { get { return wormHead; } }
		public Texture2D WormBody { get { return wormBody; } }
		public Texture2D WormTail { get { return wormTail; } }

		public Texture2D Shkrigglynuft0 { get { return shkrigglynuft0; } }
		public Texture2D Shkrigglynuft1 { get { return shkrigglynuft1; } }
		public Texture2D Shkrigglynuft2 { get { return shkrigglynuft2; } }

		public Texture2D Cookie { get { return cookie; } }
		public Texture2D CookieCrumb0 { get { return cookieCrumb0; } }
		public Texture2D CookieCrumb1 { get { return cookieCrumb1; } }
		public Texture2D CookieCrumb2 { get { return cookieCrumb2; } }

		public Texture2D Boot { get { return boot; } }
		public Texture2D SuperScienceMan { get { return superScienceMan; } }
		public Texture2D LaserEnd { get { return laserEnd; } }

		public Texture2D Dragon0 { get { return dragon0; } }
		public Texture2D Dragon1 { get { return dragon1; } }
		public Texture2D Fire { get { return fire; } }

		public Texture2D AButton { get { return aButton; } }
		public Texture2D BButton { get { return bButton; } }
		public Texture2D StartButton { get { return startButton; } }

		public Texture2D Bam { get { return bam; } }

		Cue menuMusic;
		public Cue MenuMusic { get { return menuMusic; } set { menuMusic = value; } }

		Rectangle screenBounds;
		public Rectangle ScreenBounds { get { return screenBounds; } }
		public Vector2 ScreenOffset { get { return new Vector2(screenBounds.X, screenBounds.Y); } }

		public SpriteFont Font { get { return font; } }

		/// <summary>
		/// Ordered bottom to top: AddScreen appends, so the most recently added screen is the
		/// topmost, is updated first and is drawn last.
		/// </summary>
		List<GameScreen> screens = new List<GameScreen>();
        /// <summary>
        /// Scratch list reused by every Update call; RemoveScreen also removes from it, so a screen
        /// dropped during the loop is not updated later in that frame.
        /// </summary>
        List<GameScreen> screensToUpdate = new List<GameScreen>();

		InputState input = new InputState();

		/// <summary>
		/// Step added to the shared font's Spacing on each Update; spacingDelta flips between plus
		/// and minus this value to bounce the spacing.
		/// </summary>
		float spacingSpeed = 0.01f;
		float spacingDelta;

		/// <summary>
		/// Set only after base.Initialize has returned; AddScreen and RemoveScreen use it to decide
		/// whether to load or unload a screen's content at once.
		/// </summary>
		bool isInitialized;

		bool traceEnabled;
        public bool TraceEnabled { get { return traceEnabled; } set { traceEnabled = value; } }

		int frames = 0;
		int frameTime = 0;
		int fps = 0;
		public int FPS { get { return fps; } }
        public ScreenManager(Game game) : base(game) { }

		public override void Initialize()
		{
			// In XNA, DrawableGameComponent.Initialize calls LoadContent, so screens added before
			// this point get their content loaded there, and isInitialized turns true only
			// afterwards so they are not loaded a second time.
			base.Initialize();

			isInitialized = true;
		}

		protected override void LoadContent()
		{
			ContentManager content = Game.Content;

			spriteBatch = new SpriteBatch(GraphicsDevice);
			primitiveBatch = new PrimitiveBatch(GraphicsDevice);

			font = content.Load<SpriteFont>("Fonts/Font");

			head = content.Load<Texture2D>("Sprites/Head");
			ninjaHead = content.Load<Texture2D>("Sprites/NinjaHead");
			giantHead = content.Load<Texture2D>("Sprites/GiantHead");
			gnatmanHead = content.Load<Texture2D>("Sprites/GnatmanHead");

			wormHead = content.Load<Texture2D>("Sprites/WormHead");
			wormBody = content.Load<Texture2D>("Sprites/WormBody");
			wormTail = content.Load<Texture2D>("Sprites/WormTail");

			shkrigglynuft0 = content.Load<Texture2D>("Sprites/Shkrigglynuft0");
			shkrigglynuft1 = content.Load<Texture2D>("Sprites/Shkrigglynuft1");
			shkrigglynuft2 = content.Load<Texture2D>("Sprites/Shkrigglynuft2");

			cookie = content.Load<Texture2D>("Sprites/Cookie");
			cookieCrumb0 = content.Load<Texture2D>("Sprites/CookieCrumb0");
			cookieCrumb1 = content.Load<Texture2D>("Sprites/CookieCrumb1");
			cookieCrumb2 = content.Load<Texture2D>("Sprites/CookieCrumb2");

			boot = content.Load<Texture2D>("Sprites/Boot");
			superScienceMan = content.Load<Texture2D>("Sprites/SuperScienceMan");
			laserEnd = content.Load<Texture2D>("Sprites/LaserEnd");

			dragon0 = content.Load<Texture2D>("Sprites/Dragon0");
			dragon1 = content.Load<Texture2D>("Sprites/Dragon1");
			fire = content.Load<Texture2D>("Sprites/Fire");

			aButton = content.Load<Texture2D>("Sprites/xboxControllerButtonA");
			bButton = content.Load<Texture2D>("Sprites/xboxControllerButtonB");
			startButton = content.Load<Texture2D>("Sprites/xboxControllerStart");

			bam = content.Load<Texture2D>("Sprites/Bam");

			menuMusic = Sound.GetCue("Menu");

			// Centres a fixed 1000x700 play area in the viewport: for a 1280x720 viewport X = 640
			// - 500 = 140 and Y = 360 - 350 = 10, and a viewport smaller than the area gives
			// negative offsets; ScreenOffset returns this corner.
			int screenWidth = 1000;
			int screenHeight = 700;
			screenBounds = new Rectangle(GraphicsDevice.Viewport.Width / 2 - screenWidth / 2, GraphicsDevice.Viewport.Height / 2 - screenHeight / 2, screenWidth, screenHeight);

			// One white pixel that callers can stretch and tint to fill rectangles, as
			// FadeBackBufferToBlack does.
			blankTexture = new Texture2D(GraphicsDevice, 1, 1, false, SurfaceFormat.Color);
			Color[] whiteColors = new Color[] { Color.White };
			blankTexture.SetData(whiteColors);

			spacingDelta = spacingSpeed;

			// Screens added before initialization had their LoadContent deferred by AddScreen and
			// are loaded here.
			foreach (GameScreen screen in screens)
			{
				screen.LoadContent();
			}
		}

		protected override void UnloadContent()
		{
			// Only screens still in the list are unloaded; RemoveScreen has already unloaded any
			// screen removed after initialization.
			foreach (GameScreen screen in screens)
			{
				screen.UnloadContent();
			}
		}

		public override void Update(GameTime gameTime)
		{
			// Input is sampled once per frame before any screen runs, so every screen sees the
			// same state during this frame.
			input.Update();

			// Make a copy of the master screen list, to avoid confusion if
			// the process of updating one screen adds or removes others.
			screensToUpdate.Clear();

			foreach (GameScreen screen in screens)
				screensToUpdate.Add(screen);

			// Starting as true when the game window is inactive means no screen receives
			// HandleInput this frame, and every screen is told that another has focus.
			bool otherScreenHasFocus = !Game.IsActive;
			bool coveredByOtherScreen = false;

			// Loop as long as there are screens waiting to be updated.
			while (screensToUpdate.Count > 0)
			{
				// Pop the topmost screen off the waiting list.
				GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];

				screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

				// Update the screen.
				screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

				// Only screens transitioning on or active claim input or cover others, so one that
				// is transitioning off or hidden lets those below carry on as if it were absent.
				// With [game, popup], the popup gets input and the game is updated with
				// otherScreenHasFocus true but not covered; a non-popup on top would also cover
				// the game.
				if (screen.ScreenState == ScreenState.TransitionOn ||
					screen.ScreenState == ScreenState.Active)
				{
					// If this is the first active screen we came across,
					// give it a chance to handle input.
					if (!otherScreenHasFocus)
					{
						screen.HandleInput(input);

						otherScreenHasFocus = true;
					}

					// If this is an active non-popup, inform any subsequent
					// screens that they are covered by it.
					if (!screen.IsPopup)
						coveredByOtherScreen = true;
				}
			}

			if (traceEnabled)
				TraceScreens();

			// Bounces the letter spacing of the font that all screens share: it rises by 0.01 per
			// update until it passes 1.5, then falls until it drops below 0.5, and then rises
			// again, so crossing a limit by one step is what flips the direction.
			font.Spacing += spacingDelta;

			if (font.Spacing < 0.5f) spacingDelta = spacingSpeed;
			if (font.Spacing > 1.5f) spacingDelta = -spacingSpeed;

			// Counts Update calls, so FPS measures the update rate rather than the number of
			// draws.
			frames++;
            // Sums elapsed game milliseconds. Once at least 1000 have passed, the frames counted
            // in that window become the FPS, and both counters restart from zero.
            frameTime += (int)gameTime.ElapsedGameTime.TotalMilliseconds;
			if (frameTime >= TimeSpan.FromSeconds(1).TotalMilliseconds)
			{
				fps = frames;
				frames = 0;
				frameTime = 0;
			}
		}

		void TraceScreens()
		{
			List<string> screenNames = new List<string>();

			foreach (GameScreen screen in screens)
				screenNames.Add(screen.GetType().Name);

			Trace.WriteLine(string.Join(", ", screenNames.ToArray()));
		}

		public override void Draw(GameTime gameTime)
		{
			// Walks bottom to top so that later screens paint over earlier ones.
			foreach (GameScreen screen in screens)
			{
				if (screen.ScreenState == ScreenState.Hidden)
					continue;

				screen.Draw(gameTime);
			}
		}

		public void AddScreen(GameScreen screen)
		{
			// ScreenManager is set before LoadContent runs, because screens read the shared assets
			// through it; IsExiting is cleared in case the same screen object is added again.
			screen.ScreenManager = this;
			screen.IsExiting = false;

			// Before initialization, the content is loaded later by this manager's LoadContent
			// instead.
			if (isInitialized)
			{
                screen.LoadContent();
			}

			screens.Add(screen);
		}

		public void RemoveScreen(GameScreen screen)
		{
			// Content is unloaded only if it could have been loaded; before initialization nothing
			// was.
			if (isInitialized)
			{
				screen.UnloadContent();
			}

			screens.Remove(screen);
			// Dropping the screen from the pending list keeps a screen removed in mid-Update from
			// being updated later in the same frame.
			screensToUpdate.Remove(screen);
		}

		public GameScreen[] GetScreens()
		{
			// Returns a copy, so callers can add or remove screens while iterating over the
			// result.
			return screens.ToArray();
		}

		public void FadeBackBufferToBlack(int alpha)
		{
			// Stretches the white pixel over the whole viewport, tinted black with the given alpha
			// (255 is fully opaque), inside its own Begin and End; calling it between another
			// Begin and End on the same SpriteBatch would throw.
			Rectangle viewport = new Rectangle(0, 0, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height);
			
			spriteBatch.Begin();
			spriteBatch.Draw(blankTexture, new Rectangle(0, 0, viewport.Width, viewport.Height), new Color(0, 0, 0, alpha));
			spriteBatch.End();
		}
	}
}
