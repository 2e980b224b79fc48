using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Doodleman.Framework;
using Doodleman.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Doodleman.Tests
{
    /// <summary>
    /// A real DoodlemanGame with its own empty documents folder, stepped by hand: Step runs the
    /// ScreenManager's Update and Draw, and Send hands input to the screen that has the focus.
    /// Games are never disposed: disposing one shuts MonoGame's OpenAL down for the rest of the
    /// process, and the next game would have no sound. They are kept alive too, since their
    /// windows must not be finalized on another thread.
    /// </summary>
    sealed class GameHarness
    {
        static readonly List<DoodlemanGame> games = new List<DoodlemanGame>();

        public readonly DoodlemanGame Game;
        public readonly ScreenManager Manager;
        public readonly string SaveFolder;
        TimeSpan total;

        public GameHarness(bool trial = true, params Entry[] soloBoard)
        {
            SaveFolder = FreshSaveFolder(soloBoard);
            Guide.SimulateTrialMode = trial;

            Game = new DoodlemanGame();
            games.Add(Game);
            Game.RunOneFrame();
            Manager = Game.Components.OfType<ScreenManager>().Single();
        }

        /// <summary>
        /// Points the documents folder at a new temporary one. The leaderboards and volumes are
        /// static, so they start from the files written here, which the game's Load calls read.
        /// </summary>
        public static string FreshSaveFolder(params Entry[] soloBoard)
        {
            string home = Path.Combine(Path.GetTempPath(), "doodleman-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("HOME", home);
            string folder = Path.Combine(home, "Documents", "SavedGames", "Doodleman");
            WriteBoard(Path.Combine(folder, "Leaderboard.dml"), soloBoard);
            WriteBoard(Path.Combine(folder, "CoopLeaderboard.dml"));
            WriteOptions(folder, 1f, 1f);
            return folder;
        }

        public static void WriteOptions(string folder, float sfxVolume, float musicVolume)
        {
            using (BinaryWriter writer = new BinaryWriter(File.Create(Path.Combine(folder, "Options.sav"))))
            {
                writer.Write(sfxVolume);
                writer.Write(musicVolume);
            }
        }

        /// <summary>
        /// A game past the title screen, on the main menu.
        /// </summary>
        public static GameHarness AtMainMenu(bool trial = true)
        {
            GameHarness game = new GameHarness(trial);
            game.Send(PlayerIndex.One, Buttons.A);
            game.Settle();
            return game;
        }

        public static void WriteBoard(string path, params Entry[] entries)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (Stream stream = File.Create(path))
                new XmlSerializer(typeof(List<Entry>)).Serialize(stream, entries.ToList());
        }

        public void Step(int updates = 1, double seconds = 1 / 60.0, bool draw = true)
        {
            TimeSpan elapsed = TimeSpan.FromSeconds(seconds);
            for (int i = 0; i < updates; i++)
            {
                total += elapsed;
                GameTime time = new GameTime(total, elapsed);
                Manager.Update(time);
                if (draw)
                    Manager.Draw(time);
            }
        }

        /// <summary>
        /// Lets every transition finish, a frame at a time, since screens act part way through
        /// their transitions.
        /// </summary>
        public void Settle()
        {
            Step(75);
        }

        public GameScreen[] Screens { get { return Manager.GetScreens(); } }

        public T Top<T>() where T : GameScreen
        {
            return Screens.OfType<T>().Single();
        }

        /// <summary>
        /// As the ScreenManager does: the topmost screen that is on or coming on gets the input.
        /// </summary>
        public void Send(InputState input)
        {
            Screens.Last(s => s.ScreenState == ScreenState.TransitionOn || s.ScreenState == ScreenState.Active).HandleInput(input);
        }

        public void Send(params Keys[] keys)
        {
            Send(KeyInput(keys));
        }

        public void Send(PlayerIndex player, params Buttons[] buttons)
        {
            Send(PadInput(player, buttons));
        }

        /// <summary>
        /// Moves the topmost menu's highlight down to the entry, then selects it with Enter.
        /// </summary>
        public void Choose(int entry)
        {
            MenuScreen menu = Screens.OfType<MenuScreen>().Last();
            for (int i = 0; menu.SelectedEntry != entry; i++)
            {
                Assert.True(i < 20, "the menu has no entry " + entry);
                Send(Keys.Down);
            }
            Send(Keys.Enter);
            Settle();
        }

        public static InputState KeyInput(params Keys[] keys)
        {
            InputState input = new InputState();
            for (int i = 0; i < InputState.MaxInputs; i++)
                input.CurrentKeyboardStates[i] = new KeyboardState(keys);
            return input;
        }

        public static InputState PadInput(PlayerIndex player, params Buttons[] buttons)
        {
            InputState input = new InputState();
            input.CurrentGamePadStates[(int)player] = new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, buttons);
            return input;
        }

        /// <summary>
        /// Waits for what another thread does, such as the Guide keyboard's callback.
        /// </summary>
        public static void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(5);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                System.Threading.Thread.Sleep(10);
            }
        }

        public static T Get<T>(object target, string field)
        {
            return (T)FieldOf(target, field).GetValue(target);
        }

        public static void Set(object target, string field, object value)
        {
            FieldOf(target, field).SetValue(target, value);
        }

        static FieldInfo FieldOf(object target, string field)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (info != null)
                    return info;
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }
    }
}
