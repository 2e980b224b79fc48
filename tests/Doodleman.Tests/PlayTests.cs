/*
 * Sets up fighters, enemies, a worm, or a whole gameplay or rumble screen on a harness game, then
 * drives their Update and HandleInput by hand. Private state is read and forced by reflection so
 * each rule can be tested in isolation: regeneration, spawning, pickups, chasing, punching and the
 * clock. Screens are added to the ScreenManager and stepped once before use. Timing tests step
 * without drawing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Doodleman.Framework;
using Doodleman.Screens;
using Microsoft.Xna.Framework;
using Xunit;

namespace Doodleman.Tests
{
    /// <summary>
    /// The rules of a fight: difficulty, pickups, fighters, enemies and the rumble clock.
    /// </summary>
    public class PlayTests
    {
        /// <summary>
        /// The one Step lets the screen run its first update before any of its fields are read.
        /// </summary>
        static GameplayScreen Play(GameHarness game, Difficulty difficulty)
        {
            GameplayScreen play = new GameplayScreen(difficulty, false, PlayerIndex.One, PlayerIndex.Two, false);
            game.Manager.AddScreen(play);
            game.Step();
            return play;
        }

        [Fact]
        public void DifficultySetsRegenerationAndSpawnRate()
        {
            // Each difficulty gets its own game, so the two screens and their managers share no
            // frames.
            GameHarness easyGame = new GameHarness();
            GameplayScreen easy = Play(easyGame, Difficulty.Easy);
            GameHarness impossibleGame = new GameHarness();
            GameplayScreen impossible = Play(impossibleGame, Difficulty.Impossible);
            Player easyPlayer = GameHarness.Get<Player>(easy, "player");
            Player impossiblePlayer = GameHarness.Get<Player>(impossible, "player");
            easyPlayer.Health = impossiblePlayer.Health = 50;

            // After thirty updates of 1/60 s, half a second, Easy has regained three health from
            // 50 and Impossible none.
            easyGame.Step(30, draw: false);
            impossibleGame.Step(30, draw: false);
            Assert.Equal(53, easyPlayer.Health);
            Assert.Equal(50, impossiblePlayer.Health);

            // After one second in all, Impossible has spawned an enemy while Easy has spawned
            // none.
            easyGame.Step(30, draw: false);
            impossibleGame.Step(30, draw: false);
            Assert.Empty(GameHarness.Get<List<Enemy>>(easy, "enemies"));
            Assert.NotEmpty(GameHarness.Get<List<Enemy>>(impossible, "enemies"));
        }

        [Fact]
        public void CaughtPickupStartsAHelperDoodle()
        {
            GameHarness game = new GameHarness();
            GameplayScreen play = Play(game, Difficulty.Normal);
            Player player = GameHarness.Get<Player>(play, "player");
            game.Step(60);
            // (-1, -1) marks that no pickup is on the field. One second in, there is still none.
            Assert.Equal(-Vector2.One, GameHarness.Get<Vector2>(play, "itemPos"));

            // Forcing the item timer to zero makes the next update place a pickup.
            GameHarness.Set(play, "itemTime", 0);
            game.Step();
            Assert.NotEqual(-Vector2.One, GameHarness.Get<Vector2>(play, "itemPos"));

            // Moving the pickup onto the player's bounds makes the next update count it as caught.
            // The doodle becomes a subclass of Doodle that is still running, and the pickup is
            // cleared.
            GameHarness.Set(play, "itemPos", new Vector2(player.Bounds.X, player.Bounds.Y));
            game.Step();
            Doodle doodle = GameHarness.Get<Doodle>(play, "doodle");
            Assert.NotEqual(typeof(Doodle), doodle.GetType());
            Assert.False(doodle.Done);
            Assert.Equal(-Vector2.One, GameHarness.Get<Vector2>(play, "itemPos"));
        }

        [Fact]
        public void WormIsDoneOnceItHasCrawledPastTheLeftEdge()
        {
            GameHarness game = new GameHarness();
            Worm worm = new Worm(game.Manager) { Done = false };
            // The worm's full length is the head, ten body segments and the tail.
            int width = game.Manager.WormHead.Width + game.Manager.WormBody.Width * 10 + game.Manager.WormTail.Width;
            // Done is cleared at construction so the updates actually move the worm. The loop
            // stops when the worm flags itself done.
            for (int i = 0; i < 1000 && !worm.Done; i++)
                worm.Update();
            Assert.True(worm.Done);
            // At that point the tail end lies between ten pixels past the left edge and the edge
            // itself.
            Assert.InRange(GameHarness.Get<Vector2>(worm, "pos").X + width, -10, 0);
        }

        [Fact]
        public void FighterRegeneratesDiesAndRespawnsInTheMiddle()
        {
            GameHarness game = new GameHarness();
            Player player = new Player(game.Manager, 0.5f);
            player.Health = 50;
            // With 0.5 passed in, two updates add one point of health.
            player.Update();
            player.Update();
            Assert.Equal(51, player.Health);

            player.Health = 0;
            // Within five updates of reaching zero health, the player is dead, held at zero and
            // moved far above the screen.
            for (int i = 0; i < 5; i++)
                player.Update();
            Assert.True(player.Dead);
            Assert.Equal(0, player.Health);
            Assert.True(player.Position.Y < -1000000);

            // Any health revives the player on the next update, at the top centre of the screen.
            player.Health = 100;
            player.Update();
            Assert.False(player.Dead);
            Assert.Equal(new Vector2(game.Manager.ScreenBounds.Width / 2, 0), player.Position);
        }

        [Fact]
        public void EnemyHeadsForTheNearestLivingPlayer()
        {
            GameHarness game = new GameHarness();
            Player far = new Player(game.Manager, 0) { Position = new Vector2(100, 700) };
            Player near = new Player(game.Manager, 0) { Position = new Vector2(600, 700) };
            Enemy enemy = new Enemy(game.Manager) { Position = new Vector2(500, 700) };
            // The living player at 600 is nearer than the one at 100, so the enemy at 500 moves
            // right.
            enemy.HandleInput(new List<Player> { far, near });
            Assert.True(enemy.Position.X > 500);

            near.Dead = true;
            enemy = new Enemy(game.Manager) { Position = new Vector2(500, 700) };
            // With the near player dead, the enemy turns left toward the far one.
            enemy.HandleInput(new List<Player> { far, near });
            Assert.True(enemy.Position.X < 500);

            // The dead fighter first in the list: the enemy keeps after the living one.
            enemy = new Enemy(game.Manager) { Position = new Vector2(500, 700) };
            // Ten calls must carry the enemy more than ten pixels left, so a dead player listed
            // first does not hold it back.
            for (int i = 0; i < 10; i++)
                enemy.HandleInput(new List<Player> { near, far });
            Assert.True(enemy.Position.X < 490);
        }

        [Fact]
        public void RumbleComputerTurnsToANearerFighter()
        {
            GameHarness game = new GameHarness();
            List<Player> players = new List<Player> { new Player(game.Manager, 0) { Position = new Vector2(100, 700) } };
            List<Enemy> others = new List<Enemy> { new Enemy(game.Manager) { Position = new Vector2(560, 700) } };
            Enemy enemy = new Enemy(game.Manager) { Position = new Vector2(500, 700), Health = 100 };
            // The other computer at 560 is nearer than the player at 100, so it is chased first.
            enemy.HandleInput(players, others);

            // The chased computer runs off; at its next look round the fighter is the nearer.
            others[0].Position = new Vector2(1250, 700);
            // Now the player at 400 is 100 away and the computer at 1250 is 750 away. The hundred
            // calls give the enemy time to look round again. The twenty that follow must carry it
            // left, toward the player.
            players[0].Position = new Vector2(400, 700);
            for (int i = 0; i < 100; i++)
                enemy.HandleInput(players, others);
            float x = enemy.Position.X;
            for (int i = 0; i < 20; i++)
                enemy.HandleInput(players, others);
            Assert.True(enemy.Position.X < x);
        }

        [Fact]
        public void EnemyPunchHitsOnlyOnePlayerOnce()
        {
            GameHarness game = new GameHarness();
            List<Player> players = new List<Player>
            {
                new Player(game.Manager, 0) { Position = new Vector2(500, 700) },
                new Player(game.Manager, 0) { Position = new Vector2(500, 700) },
            };
            Enemy enemy = new Enemy(game.Manager) { Position = new Vector2(500, 700) };
            enemy.Draw(false);
            players.ForEach(p => p.Draw());

            // The enemy only sometimes decides to punch.
            for (int i = 0; i < 1000 && players.All(p => p.Health == 100); i++)
                enemy.HandleInput(players);
            for (int i = 0; i < 5; i++)
                enemy.HandleInput(players);
            // Of the 200 health the two players start with, exactly one punch's power is gone. So
            // only one of two players standing on the same spot was hit, and only once.
            Assert.Equal(200 - enemy.Power, players.Sum(p => p.Health));
        }

        [Fact]
        public void RumbleClockCountsDownInMinutesSecondsAndHundredths()
        {
            GameHarness game = new GameHarness();
            RumbleModeScreen rumble = new RumbleModeScreen(new List<PlayerIndex> { PlayerIndex.One }, 1, 3);
            game.Manager.AddScreen(rumble);
            game.Step();
            // TimerString is private, so it is called by reflection after one 1/60 s step of a
            // three-minute clock, which gives 2:59 and two hundredths digits.
            string text = (string)typeof(RumbleModeScreen).GetMethod("TimerString", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(rumble, null);
            Assert.Matches(@"^2:59\.\d\d$", text);
        }
    }
}
