using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using Doodleman.Framework;
using Doodleman.Screens;

namespace Doodleman
{
    /// <summary>
    /// The game: a 1280x720 window holding the ScreenManager, which starts on the paper background
    /// and the title screen. It also owns the strings of the current language and the storage
    /// device.
    /// </summary>
    public class DoodlemanGame : Game
    {
        GraphicsDeviceManager graphics;
        ScreenManager screenManager;

        /// <summary>
        /// Resource name, without its language suffix, to the string of the current language.
        /// </summary>
        public static Dictionary<string, string> ResourceStrings = new Dictionary<string, string>();

        /// <summary>
        /// "en" or "es"; also the suffix of the language's cues and controller guide.
        /// </summary>
        public static string Language = "en";

        public static StorageDevice StorageDevice;

        public DoodlemanGame()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";

            InitializeLanguage(CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "es" ? "es" : "en");

            screenManager = new ScreenManager(this);
            Components.Add(screenManager);

            screenManager.AddScreen(new BackgroundScreen());
            screenManager.AddScreen(new TitleScreen());
        }

        /// <summary>
        /// Fills ResourceStrings from the Name_language entries of Resources.
        /// </summary>
        public static void InitializeLanguage(string language)
        {
            Language = language;
            ResourceStrings.Clear();

            string suffix = "_" + language;
            foreach (DictionaryEntry entry in Resources.ResourceManager.GetResourceSet(CultureInfo.InvariantCulture, true, true))
            {
                string name = (string)entry.Key;
                if (name.EndsWith(suffix))
                    ResourceStrings[name.Substring(0, name.Length - suffix.Length)] = (string)entry.Value;
            }
        }

        protected override void Initialize()
        {
            // The sound banks must be open before the ScreenManager loads the menu music.
            Sound.Initialize();

            Guide.BeginShowStorageDeviceSelector(StorageDeviceSelected, null);

            base.Initialize();
        }

        void StorageDeviceSelected(System.IAsyncResult result)
        {
            StorageDevice = Guide.EndShowStorageDeviceSelector(result);

            Leaderboard.Load();
            Sound.Load(StorageDevice);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            base.Draw(gameTime);
        }
    }
}
