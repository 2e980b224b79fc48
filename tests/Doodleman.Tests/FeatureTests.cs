/*
 * Drives a whole game through GameHarness as a player would. Each test sends keys or pad buttons,
 * steps or settles updates, and checks the screen stack from bottom to top, reading and writing
 * private fields by name where no public member shows the state. Static state such as
 * ResourceStrings, Language and Leaderboard.Entries is shared, and the tests that switch language
 * leave the English strings loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using Doodleman.Framework;
using Doodleman.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Doodleman.Tests
{
    /// <summary>
    /// One test for each feature of the game, reached the way a player reaches it.
    /// </summary>
    public class FeatureTests
    {
        /// <summary>
        /// Screen types from bottom to top of the stack, for comparing whole stacks with arrays.
        /// </summary>
        static Type[] Stack(GameHarness game)
        {
            return game.Screens.Select(s => s.GetType()).ToArray();
        }

        [Fact]
        public void StartShowsTheTitleAndPadAOpensTheMainMenu()
        {
            GameHarness game = new GameHarness();
            Assert.Equal(new Point(1280, 720), new Point(game.Game.GraphicsDevice.Viewport.Width, game.Game.GraphicsDevice.Viewport.Height));
            Assert.Equal(new[] { typeof(BackgroundScreen), typeof(TitleScreen) }, Stack(game));

            // The title answers only to a pad.
            game.Step(30);
            // Enter is a new key press, but the title stays on top; only the pad's A below moves
            // on.
            game.Send(Keys.Enter);
            game.Settle();
            Assert.IsType<TitleScreen>(game.Screens.Last());

            game.Send(PlayerIndex.One, Buttons.A);
            game.Settle();
            // Once the main menu has settled, the title is gone, not just covered.
            Assert.Equal(new[] { typeof(BackgroundScreen), typeof(MainMenu) }, Stack(game));
        }

        [Fact]
        public void MainMenuExitBoxContinueClosesItAndExitQuits()
        {
            GameHarness game = GameHarness.AtMainMenu();
            MainMenu menu = game.Top<MainMenu>();
            // Up from the first entry wraps to the last, Exit.
            game.Send(Keys.Up);
            // Eight entries, 0 to 7, so Up from 0 lands on 7, and Down from 7 wraps back to 0.
            Assert.Equal(7, menu.SelectedEntry);
            game.Send(Keys.Down);
            Assert.Equal(0, menu.SelectedEntry);

            bool exiting = false;
            // Cancelling the Exiting event keeps the test process alive while still recording that
            // the game tried to quit.
            game.Game.Exiting += (sender, e) => { exiting = true; e.Cancel = true; };

            game.Choose(7);
            Assert.IsType<MessageBoxScreen>(game.Screens.Last());
            // In this box, select means continue: the box closes over the main menu, and one more
            // tick raises no exit.
            game.Send(Keys.Enter);
            game.Settle();
            Assert.IsType<MainMenu>(game.Screens.Last());
            game.Game.Tick();
            Assert.False(exiting);

            game.Choose(7);
            // Cancel on the exit box is what quits, seen after the next tick.
            game.Send(Keys.Escape);
            game.Game.Tick();
            Assert.True(exiting);
        }

        [Fact]
        public void SoloFighterWalksPunchesScoresAndDiesIntoGameOver()
        {
            GameHarness game = GameHarness.AtMainMenu();
            game.Choose(0);
            Assert.IsType<DifficultySelectMenu>(game.Screens.Last());
            // The settled difficulty menu is drawn readable, not faded to black.
            Color[] pixels = new Color[1280 * 720];
            // Reads back the frame just drawn; one pixel with any colour shows the menu is not all
            // black.
            game.Game.GraphicsDevice.GetBackBufferData(pixels);
            Assert.Contains(pixels, p => p.R + p.G + p.B > 0);
            // Entry 1 of the difficulty menu; the gameplay screen it opens is found at the top of
            // the stack.
            game.Choose(1);
            GameplayScreen play = game.Top<GameplayScreen>();
            Player player = GameHarness.Get<Player>(play, "player");
            game.Step(60);

            float x = player.Position.X;
            for (int i = 0; i < 10; i++)
                game.Send(Keys.Right);
            // Ten Right presses moving 25 pixels means 2.5 pixels per sent press.
            Assert.Equal(x + 25, player.Position.X);

            Enemy enemy = new Enemy(game.Manager);
            // An enemy on the player's own position is within reach of the punch that Space sends.
            enemy.Position = player.Position;
            GameHarness.Get<List<Enemy>>(play, "enemies").Add(enemy);
            game.Step();
            game.Send(Keys.Space);
            Assert.True(enemy.Health <= 0);
            Assert.Equal(1, player.Score);

            // Health is set directly to zero; the next step marks the player dead and pushes the
            // game-over screen.
            player.Health = 0;
            game.Step();
            Assert.True(player.Dead);
            Assert.IsType<GameOverScreen>(game.Screens.Last());
        }

        [Fact]
        public void CoopHasTwoFightersWithTheirOwnKeysARevivalAndGameOverWhenBothDie()
        {
            GameHarness game = GameHarness.AtMainMenu();
            game.Choose(1);
            game.Choose(0);
            GameplayScreen play = game.Top<GameplayScreen>();
            Player player = GameHarness.Get<Player>(play, "player");
            Player player2 = GameHarness.Get<Player>(play, "player2");
            game.Step(60);

            Vector2 start = player.Position, start2 = player2.Position;
            // Right drives the first fighter and A the second, which moves left, so each has its
            // own keys.
            game.Send(Keys.Right, Keys.A);
            Assert.True(player.Position.X > start.X);
            Assert.True(player2.Position.X < start2.X);

            player.Health = 0;
            game.Step();
            Assert.True(player.Dead);
            // With a partner alive, one death does not end the game.
            Assert.DoesNotContain(game.Screens, s => s is GameOverScreen);
            // The dead fighter comes back once the partner is at full health.
            game.Step(2);
            Assert.False(player.Dead);
            Assert.Equal(100, player.Health);

            player.Health = 0;
            player2.Health = 0;
            game.Step();
            // The game-over screen appears only when both fighters are at zero health.
            Assert.IsType<GameOverScreen>(game.Screens.Last());
        }

        [Fact]
        public void PauseResumesShowsTheControlsAndQuitsToTheMainMenu()
        {
            GameHarness game = GameHarness.AtMainMenu();
            game.Choose(0);
            game.Choose(0);
            game.Send(Keys.Escape);
            game.Settle();
            // Escape during play pushes the pause screen; entry 0 resumes, entry 1 shows the
            // controls, and entry 2 quits.
            Assert.IsType<PauseScreen>(game.Screens.Last());
            game.Choose(0);
            Assert.IsType<GameplayScreen>(game.Screens.Last());

            game.Send(Keys.Escape);
            game.Settle();
            game.Choose(1);
            Assert.IsType<ControlsScreen>(game.Screens.Last());
            // Enter closes the controls screen back to the pause screen, not to play.
            game.Send(Keys.Enter);
            game.Settle();
            Assert.IsType<PauseScreen>(game.Screens.Last());

            game.Choose(2);
            game.Settle();
            // Quitting leaves only the background and a fresh main menu; the gameplay screen is
            // removed.
            Assert.Equal(new[] { typeof(BackgroundScreen), typeof(MainMenu) }, Stack(game));
        }

        [Fact]
        public void GameOverTakesANameAndSubmitsTheScoreToTheLeaderboard()
        {
            // Saved so the finally block can restore standard input for other tests.
            TextReader stdin = Console.In;
            try
            {
                GameHarness game = GameHarness.AtMainMenu();
                game.Choose(0);
                // Entry 2 is the third difficulty, matching the Hardcore value checked below.
                game.Choose(2);
                GameplayScreen play = game.Top<GameplayScreen>();
                GameHarness.Get<Player>(play, "player").Health = 0;
                game.Step();
                GameOverScreen over = game.Top<GameOverScreen>();

                // The name prompt reads one line from standard input on a worker thread, so the
                // test feeds "Ann" and waits for the field to change.
                Console.SetIn(new StringReader("Ann\n"));
                game.Send(Keys.Enter);
                GameHarness.WaitFor(() => GameHarness.Get<string>(over, "playerName") == "Ann");

                // Submitting waits out the screen's first 50 updates.
                game.Send(Keys.Space);
                // The early Space is ignored, so there is no entry yet.
                Assert.DoesNotContain(Leaderboard.Entries, e => e.Name == "Ann");
                game.Step(50);
                game.Send(Keys.Space);
                // A solo Hardcore entry with score 0 for Ann.
                Assert.Contains(new Entry("Ann", 0, Difficulty.Hardcore, false), Leaderboard.Entries);

                game.Settle();
                Assert.Equal(new[] { typeof(BackgroundScreen), typeof(MainMenu) }, Stack(game));
            }
            finally
            {
                Console.SetIn(stdin);
            }
        }

        [Fact]
        public void LeaderboardLoadsAtStartAndSavesEachEntry()
        {
            Entry low = new Entry("Low", 3, Difficulty.Easy, false);
            Entry high = new Entry("High", 9, Difficulty.Normal, false);
            // The harness is built with the two entries, and Entries comes back ordered highest
            // score first.
            GameHarness game = new GameHarness(false, low, high);
            Assert.Equal(new[] { high, low }, Leaderboard.Entries);

            Entry pair = new Entry("A & B", 5, Difficulty.Easy, true);
            // A coop entry goes to CoopLeaderboard.dml as its only entry, while the solo file
            // keeps just its two entries.
            Leaderboard.EvaluateEntry(pair.Name, pair.Score, pair.Difficulty, pair.Coop);
            XmlSerializer serializer = new XmlSerializer(typeof(List<Entry>));
            using (Stream stream = File.OpenRead(Path.Combine(game.SaveFolder, "CoopLeaderboard.dml")))
                Assert.Equal(new[] { pair }, (List<Entry>)serializer.Deserialize(stream));
            using (Stream stream = File.OpenRead(Path.Combine(game.SaveFolder, "Leaderboard.dml")))
                Assert.Equal(new[] { high, low }, (List<Entry>)serializer.Deserialize(stream));
        }

        [Fact]
        public void TopScoresTogglesSoloAndCoopAndReturnsToTheMainMenu()
        {
            GameHarness game = GameHarness.AtMainMenu(false);
            game.Step();
            // After one step, the entry reads Top Scores in English.
            Assert.Equal("Top Scores", GameHarness.Get<MenuEntry>(game.Top<MainMenu>(), "topScores").Text);
            game.Choose(3);
            TopScoresScreen scores = game.Top<TopScoresScreen>();
            Assert.False(GameHarness.Get<bool>(scores, "coop"));
            // Right shows the coop scores, and Left shows the solo scores again.
            game.Send(Keys.Right);
            Assert.True(GameHarness.Get<bool>(scores, "coop"));
            game.Send(Keys.Left);
            Assert.False(GameHarness.Get<bool>(scores, "coop"));

            // Enter leaves the scores for a new main menu.
            game.Send(Keys.Enter);
            game.Settle();
            Assert.Equal(new[] { typeof(BackgroundScreen), typeof(MainMenu) }, Stack(game));
        }

        [Fact]
        public void RumbleLobbyStartsATimedBrawlThatEndsInTheResults()
        {
            GameHarness game = GameHarness.AtMainMenu();
            game.Choose(2);
            RumbleLobbyScreen lobby = game.Top<RumbleLobbyScreen>();
            // In the lobby, entry 1 then Right changes a setting, and entry 3 starts the brawl;
            // the rumble then holds one player and one computer with three minutes on the clock.
            game.Choose(1);
            game.Send(Keys.Right);
            game.Step();
            game.Choose(3);

            RumbleModeScreen rumble = game.Top<RumbleModeScreen>();
            List<Player> players = GameHarness.Get<List<Player>>(rumble, "players");
            List<Enemy> enemies = GameHarness.Get<List<Enemy>>(rumble, "enemies");
            Assert.Single(players);
            Assert.Single(enemies);
            Assert.Equal(TimeSpan.FromMinutes(3), GameHarness.Get<TimeSpan>(rumble, "time"));

            // Leaves one millisecond, and the 5 ms sleep lets more than that pass before the step
            // that ends the round.
            GameHarness.Set(rumble, "time", TimeSpan.FromMilliseconds(1));
            Thread.Sleep(5);
            game.Step();
            RumbleResultsScreen results = game.Top<RumbleResultsScreen>();
            // The same instances, not copies, so the results show the final scores.
            Assert.Same(players, GameHarness.Get<List<Player>>(results, "players"));
            Assert.Same(enemies, GameHarness.Get<List<Enemy>>(results, "enemies"));

            // Lets the results popup finish its half-second fade in before Enter.
            game.Settle();
            game.Send(Keys.Enter);
            game.Settle();
            Assert.Equal(new[] { typeof(BackgroundScreen), typeof(MainMenu) }, Stack(game));
        }

        [Fact]
        public void HowToPlayShowsTheInstructionsAndTheControllerGuide()
        {
            GameHarness game = GameHarness.AtMainMenu();
            game.Choose(4);
            game.Choose(0);
            MessageBoxScreen box = game.Top<MessageBoxScreen>();
            Assert.Equal(DoodlemanGame.ResourceStrings["InstructionText"], GameHarness.Get<string>(box, "message"));
            // The box does not wrap: the instructions fit the window with its 32-pixel padding.
            foreach (string language in new[] { "es", "en" })
            {
                // Spanish is measured first and English last, so the English strings stay loaded
                // for the rest of the test, including the guide name checked below.
                DoodlemanGame.InitializeLanguage(language);
                Assert.True(game.Manager.Font.MeasureString(DoodlemanGame.ResourceStrings["InstructionText"]).X + 64 <= 1280, language);
            }
            game.Send(Keys.Enter);
            game.Settle();

            game.Choose(1);
            ControlsScreen controls = game.Top<ControlsScreen>();
            // The guide texture's name carries the current language suffix, here _en.
            Assert.Equal("Sprites/ControllerGuide_en", GameHarness.Get<Microsoft.Xna.Framework.Graphics.Texture2D>(controls, "controllerGuide").Name);
            game.Send(Keys.Enter);
            game.Settle();

            // Escape cancels the How to Play menu, which pushes a new main menu.
            game.Send(Keys.Escape);
            game.Settle();
            Assert.Equal(new[] { typeof(BackgroundScreen), typeof(MainMenu) }, Stack(game));
        }

        [Fact]
        public void CreditsReturnToTheMainMenu()
        {
            GameHarness game = GameHarness.AtMainMenu();
            game.Choose(5);
            Assert.IsType<Credits>(game.Screens.Last());
            // Enter is select, which closes the credits.
            game.Send(Keys.Enter);
            game.Settle();
            Assert.Equal(new[] { typeof(BackgroundScreen), typeof(MainMenu) }, Stack(game));
        }

        [Fact]
        public void OptionsSaveTheVolumesAndSwitchTheLanguage()
        {
            GameHarness game = GameHarness.AtMainMenu();
            game.Choose(6);
            // Left lowers the first volume; after choosing entry 1, two Lefts lower the second
            // volume twice. The file then holds the two volumes as singles in that order, checked
            // to three decimal places.
            game.Send(Keys.Left);
            game.Choose(1);
            game.Send(Keys.Left);
            game.Send(Keys.Left);
            using (BinaryReader reader = new BinaryReader(File.OpenRead(Path.Combine(game.SaveFolder, "Options.sav"))))
            {
                Assert.Equal(0.9f, reader.ReadSingle(), 3);
                Assert.Equal(0.8f, reader.ReadSingle(), 3);
            }

            game.Choose(3);
            // Entry 3 switches to Spanish, reloading ResourceStrings, and entry 2 after it brings
            // back the English strings.
            Assert.Equal("es", DoodlemanGame.Language);
            Assert.Equal("Menú principal", DoodlemanGame.ResourceStrings["MainMenu"]);
            game.Choose(2);
            Assert.Equal("Main Menu", DoodlemanGame.ResourceStrings["MainMenu"]);
        }

        [Fact]
        public void EveryCueTheGameNamesPlaysInItsCategory()
        {
            GameHarness game = new GameHarness();
            // Music and effect cues, plus the _en and _es pair of each language cue.
            string[] cues = { "Menu", "EndlessMusic", "Intensity", "Hit", "Explosion", "Powerup", "Fire", "Solo", "SuperScienceMan",
                "Title_en", "Title_es", "Exit_en", "Exit_es", "Coop_en", "Coop_es", "Rumble_en", "Rumble_es", "TopScores_en", "TopScores_es" };
            foreach (string name in cues)
            {
                Microsoft.Xna.Framework.Audio.Cue cue = Sound.GetCue(name);
                cue.Play();
                // Each cue must accept the Volume and Pitch variables and still be playing after
                // them.
                cue.SetVariable("Volume", 0.5f);
                cue.SetVariable("Pitch", 4f);
                Assert.True(cue.IsPlaying, name);
                cue.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate);
                cue.Dispose();
            }
            // Category volumes set here read back through SFXVolume for Default and MusicVolume
            // for Music.
            Sound.SetCategoryVolume("Default", 0.4f, false);
            Sound.SetCategoryVolume("Music", 0.6f, false);
            Assert.Equal(0.4f, Sound.SFXVolume);
            Assert.Equal(0.6f, Sound.MusicVolume);
            // An unknown cue name throws ArgumentException rather than returning null.
            Assert.Throws<ArgumentException>(() => Sound.GetCue("Missing"));
        }
    }
}
