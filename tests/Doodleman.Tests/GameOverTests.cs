using System;
using System.IO;
using System.Linq;
using System.Threading;
using Doodleman.Framework;
using Doodleman.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Doodleman.Tests
{
    /// <summary>
    /// The game-over name entry: the font filter, the length caps, a cancelled entry and the
    /// co-op submission.
    /// </summary>
    public class GameOverTests
    {
        /// <summary>
        /// Standard input holding one line (or none, for a cancelled entry) that tells when it
        /// has been read.
        /// </summary>
        class Input : StringReader
        {
            public readonly ManualResetEventSlim LineRead = new ManualResetEventSlim();

            public Input(string text) : base(text) { }

            public override string ReadLine()
            {
                try { return base.ReadLine(); }
                finally { LineRead.Set(); }
            }
        }

        static void Type(GameHarness game, string text, params Keys[] keys)
        {
            Input input = new Input(text);
            Console.SetIn(input);
            game.Send(keys);
            Assert.True(input.LineRead.Wait(5000));
        }

        [Fact]
        public void NamesKeepOnlyFontCharactersAreCappedAndSurviveACancel()
        {
            TextReader stdin = Console.In;
            try
            {
                GameHarness game = new GameHarness();
                GameOverScreen solo = new GameOverScreen(3, null, Difficulty.Easy, game.Screens[0], PlayerIndex.One, PlayerIndex.Two);
                game.Manager.AddScreen(solo);

                Type(game, "Ann\u2603Bee-Cee-Dee-E\n", Keys.Enter);
                GameHarness.WaitFor(() => GameHarness.Get<string>(solo, "playerName") == "AnnBee-Cee-Dee-");

                Type(game, "", Keys.Enter);
                Thread.Sleep(100);
                Assert.Equal("AnnBee-Cee-Dee-", GameHarness.Get<string>(solo, "playerName"));
                game.Manager.RemoveScreen(solo);

                // In co-op each name is capped at ten, and one entry joins the names and scores.
                GameOverScreen coop = new GameOverScreen(2, 4, Difficulty.Hardcore, game.Screens[0], PlayerIndex.One, PlayerIndex.Two);
                game.Manager.AddScreen(coop);
                Type(game, "Abcdefghijk\n", Keys.RightShift);
                Type(game, "Zed\n", Keys.LeftShift);
                GameHarness.WaitFor(() => GameHarness.Get<string>(coop, "playerName") == "Abcdefghij" && GameHarness.Get<string>(coop, "player2Name") == "Zed");

                game.Step(50);
                game.Send(Keys.Space);
                Assert.Contains(new Entry("Abcdefghij & Zed", 6, Difficulty.Hardcore, true), Leaderboard.CoopEntries);
            }
            finally
            {
                Console.SetIn(stdin);
            }
        }
    }
}
