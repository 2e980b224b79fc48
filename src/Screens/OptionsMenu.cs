/*
 * Lets the player set sound-effect and music volume and switch between English and Spanish. Both
 * volumes start from Sound's current values and move in steps of 0.1 between 0 and 1 with left or
 * right while their entry is highlighted. Each change is sent through ChangeVolume to the matching
 * audio category. Update rebuilds the volume entry texts every frame from the localized labels, so
 * they show the current percentage and follow a language change. Cancelling adds the main menu
 * back.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Doodleman.Framework;

namespace Doodleman.Screens
{
    class OptionsMenu : MenuScreen
    {
        /// <summary>
        /// The language entries keep fixed text in their own language, so they read the same
        /// whatever language is set.
        /// </summary>
        MenuEntry englishEntry = new MenuEntry("English", "Play Doodleman in English (US).");
        MenuEntry spanishEntry = new MenuEntry("Español", "Juegue Doodleman en Español (España).");
        
        MenuEntry sfxVolumeEntry = new MenuEntry("SFXVolume");
        MenuEntry musicVolumeEntry = new MenuEntry("MusicVolume");

        /// <summary>
        /// Read once when the menu is built; later changes reach Sound only through ChangeVolume.
        /// </summary>
        float sfxVolume = Sound.SFXVolume;
        float musicVolume = Sound.MusicVolume;

        public OptionsMenu()
            : base(DoodlemanGame.ResourceStrings["Options"])
        {
            
            englishEntry.Selected += new EventHandler<SelectedEventArgs>(englishEntry_Selected);
            spanishEntry.Selected += new EventHandler<SelectedEventArgs>(spanishEntry_Selected);

            MenuEntries.Add(sfxVolumeEntry);
            MenuEntries.Add(musicVolumeEntry);
            MenuEntries.Add(englishEntry);
            MenuEntries.Add(spanishEntry);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // Shown as a whole percentage: 0.7 gives the label followed by 70.
            sfxVolumeEntry.Text = DoodlemanGame.ResourceStrings["SFXVolume"] + " " + ((int)Math.Round(sfxVolume * 100)).ToString();
            musicVolumeEntry.Text = DoodlemanGame.ResourceStrings["MusicVolume"] + " " + ((int)Math.Round(musicVolume * 100)).ToString();
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            // Only the highlighted volume entry reacts to left and right.
            if (MenuEntries[SelectedEntry] == sfxVolumeEntry)
            {
                if (input.IsNewKeyPress(Keys.Left) || input.IsNewButtonPress(Buttons.DPadLeft) || input.IsNewButtonPress(Buttons.LeftThumbstickLeft))
                {
                    // A step is only applied while the value stays in range. Stepping below 0
                    // sends nothing, and the clamp below resets the value to 0. Steps are rounded
                    // to tenths, so that ten of them reach 0 or 1 exactly.
                    sfxVolume = (float)Math.Round(sfxVolume - .1f, 1);
                    if (sfxVolume >= 0)
                        ChangeVolume(true);
                }
                if (input.IsNewKeyPress(Keys.Right) || input.IsNewButtonPress(Buttons.DPadRight) || input.IsNewButtonPress(Buttons.LeftThumbstickRight))
                {
                    // From 1.0 a step gives 1.1, which is not sent, and the clamp below brings it
                    // back to 1.
                    sfxVolume = (float)Math.Round(sfxVolume + .1f, 1);
                    if (sfxVolume <= 1)
                        ChangeVolume(true);
                }
            }
            if (MenuEntries[SelectedEntry] == musicVolumeEntry)
            {
                if (input.IsNewKeyPress(Keys.Left) || input.IsNewButtonPress(Buttons.DPadLeft) || input.IsNewButtonPress(Buttons.LeftThumbstickLeft))
                {
                    musicVolume = (float)Math.Round(musicVolume - .1f, 1);
                    if (musicVolume >= 0)
                        ChangeVolume(false);
                }
                if (input.IsNewKeyPress(Keys.Right) || input.IsNewButtonPress(Buttons.DPadRight) || input.IsNewButtonPress(Buttons.LeftThumbstickRight))
                {
                    musicVolume = (float)Math.Round(musicVolume + .1f, 1);
                    if (musicVolume <= 1)
                        ChangeVolume(false);
                }
            }
            // Clamping after both entries keeps the stored values between 0 and 1 for the next
            // step and for the displayed text.
            sfxVolume = MathHelper.Clamp(sfxVolume, 0f ,1f);
            musicVolume = MathHelper.Clamp(musicVolume, 0f, 1f);
        }

        void ChangeVolume(bool sfx)
        {
            if (sfx)
            {
                // Sound effects belong to the Default category, and the Hit cue plays so the new
                // level can be heard at once.
                Sound.SetCategoryVolume("Default", MathHelper.Clamp(sfxVolume, 0f, 1f), true);
                Sound.PlayCue("Hit");
            }
            else
            {
                Sound.SetCategoryVolume("Music", MathHelper.Clamp(musicVolume, 0f, 1f), true);
            }
        }

        void spanishEntry_Selected(object sender, SelectedEventArgs e)
        {
            // Only the language code changes here; the volume labels pick up the new strings on
            // the next Update.
            DoodlemanGame.InitializeLanguage("es");
        }

        void englishEntry_Selected(object sender, SelectedEventArgs e)
        {
            DoodlemanGame.InitializeLanguage("en");
        }

        protected override void OnCancel()
        {
            base.OnCancel();
            ScreenManager.AddScreen(new MainMenu(false));
        }
    }
}
