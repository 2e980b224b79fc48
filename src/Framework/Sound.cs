/*
 * Wraps the XACT audio engine, wave bank and sound bank in static members and keeps the effects
 * and music volumes in Options.sav as two floats, effects first. Initialize must run before any
 * cue or volume call, since those use the engine and banks it creates. Load remembers the storage
 * device and either applies the saved volumes or writes the defaults. SetCategoryVolume then
 * updates the engine and, when asked, saves through that remembered device.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using System.IO;

namespace Doodleman.Framework
{
    internal class Sound
    {
        #region Volume Controls

        /// <summary>
        /// Both volumes default to full, which is what Load writes when no settings file exists.
        /// </summary>
        private static float sfxVolume = 1f;
        private static float musicVolume = 1f;

        public static float SFXVolume { get { return sfxVolume; } }
        public static float MusicVolume { get { return musicVolume; } }

        #endregion

        public static void Initialize()
        {
            audioEngine = new AudioEngine(@"Content/Audio/Sound.xgs");
            waveBank = new WaveBank(audioEngine, @"Content/Audio/Wave Bank.xwb");
            soundBank = new SoundBank(audioEngine, @"Content/Audio/Sound Bank.xsb");
        }
        private static AudioEngine audioEngine;
        private static WaveBank waveBank;
        private static SoundBank soundBank;

        private static StorageDevice storageDevice;

        /// <summary>
        /// Loads the volume settings from disk.
        /// </summary>
        /// <param name="device">The device to load through.</param>
        public static void Load(StorageDevice device)
        {
            // Kept so SetCategoryVolume can save later without being handed a device.
            storageDevice = device;
            using (StorageContainer container = device.OpenContainer("Doodleman"))
            {
                string filePath = Path.Combine(container.Path, "Options.sav");
                if (File.Exists(filePath))
                {
                    using BinaryReader reader = new BinaryReader(File.Open(filePath, FileMode.Open));
                    sfxVolume = reader.ReadSingle();
                    musicVolume = reader.ReadSingle();
                    // save is false because these values were just read from the file.
                    SetCategoryVolume("Default", sfxVolume, false);
                    SetCategoryVolume("Music", musicVolume, false);
                    reader.Close();
                }
                else
                {
                    // With no file yet, one is created holding the current volumes, so later loads
                    // find it.
                    BinaryWriter writer = new BinaryWriter(File.Create(filePath));
                    writer.Write(sfxVolume);
                    writer.Write(musicVolume);
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// Saves the volume settings to disk.
        /// </summary>
        /// <param name="device">The device to save through.</param>
        public static void Save(StorageDevice device)
        {
            using (StorageContainer container = device.OpenContainer("Doodleman"))
            {
                string filePath = Path.Combine(container.Path, "Options.sav");
                // File.Create replaces any previous settings with the two floats, in the order
                // Load reads them.
                BinaryWriter writer = new BinaryWriter(File.Create(filePath));
                writer.Write(sfxVolume);
                writer.Write(musicVolume);
                writer.Close();
            }
        }

        public static void PlayCue(string cue)
        {
            try
            {
                // An InvalidOperationException from the sound bank is swallowed, so a failed play
                // is silently skipped.
                soundBank.PlayCue(cue);
            }
            catch (InvalidOperationException) { }
        }

        public static Cue GetCue(string cue)
        {
            return soundBank.GetCue(cue);
        }

        public static void SetCategoryVolume(string category, float volume, bool save)
        {
            audioEngine.GetCategory(category).SetVolume(volume);

            // Any category other than Music is stored as the effects volume.
            if (category == "Music")
                musicVolume = volume;
            else
                sfxVolume = volume;

            // Saving needs the device recorded by Load; before that, the change applies only to
            // the engine.
            if (save && storageDevice != null)
                Save(storageDevice);
        }
    }
}
