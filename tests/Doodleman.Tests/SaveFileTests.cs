/*
 * Covers the leaderboard's ranking and ten-entry limit, shows that trial mode keeps a score in
 * memory without writing it to the save file, and checks how the options file saves two volumes
 * and is rebuilt on load. Leaderboard and Sound are used as static state, so each test starts from
 * a new save folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Doodleman.Framework;
using Doodleman.Screens;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace Doodleman.Tests
{
    /// <summary>
    /// The leaderboard's rules and the files that the leaderboard and the options keep.
    /// </summary>
    public class SaveFileTests
    {
        /// <summary>
        /// Sets the folder, storage device and trial flag before Leaderboard.Load runs, so the load
        /// starts from this test's empty folder and not from state left by an earlier test.
        /// </summary>
        static string FreshLeaderboard(bool trial)
        {
            string folder = GameHarness.FreshSaveFolder();
            DoodlemanGame.StorageDevice = new StorageDevice();
            Guide.SimulateTrialMode = trial;
            Leaderboard.Load();
            return folder;
        }

        [Fact]
        public void EntriesRankByScoreThenDifficultyAndOnlyTheTopTenStay()
        {
            FreshLeaderboard(false);
            for (int score = 1; score <= 10; score++)
                Leaderboard.EvaluateEntry("E" + score, score, Difficulty.Normal, false);
            // The expected order puts Tie just before E5, so at equal scores the Hardcore entry
            // ranks above the Normal one.
            Leaderboard.EvaluateEntry("Tie", 5, Difficulty.Hardcore, false);
            // With Tie added, E1 drops out of the top ten, and a score of 0 ranks too low to get
            // in at all.
            Leaderboard.EvaluateEntry("Low", 0, Difficulty.Impossible, false);

            Assert.Equal(new[] { "E10", "E9", "E8", "E7", "E6", "Tie", "E5", "E4", "E3", "E2" }, Leaderboard.Entries.Select(e => e.Name));
            Assert.Empty(Leaderboard.CoopEntries);
        }

        [Fact]
        public void TrialModeKeepsScoresForTheSessionOnly()
        {
            string folder = FreshLeaderboard(true);
            Leaderboard.EvaluateEntry("Trial", 7, Difficulty.Easy, false);

            Assert.Equal("Trial", Leaderboard.Entries.Single().Name);
            // The file opens, so it exists after Load, but the list read from it is empty even
            // though the trial entry is in memory.
            using (Stream stream = File.OpenRead(Path.Combine(folder, "Leaderboard.dml")))
                Assert.Empty((List<Entry>)new XmlSerializer(typeof(List<Entry>)).Deserialize(stream));
        }

        [Fact]
        public void OptionsFileLoadsSavesAndIsCreatedWhenMissing()
        {
            string folder = GameHarness.FreshSaveFolder();
            string path = Path.Combine(folder, "Options.sav");
            // The first float written is the SFX volume and the second is the music volume.
            GameHarness.WriteOptions(folder, 0.3f, 0.6f);
            Sound.Initialize();

            Sound.Load(new StorageDevice());
            Assert.Equal(0.3f, Sound.SFXVolume);
            Assert.Equal(0.6f, Sound.MusicVolume);

            Sound.SetCategoryVolume("Music", 0.2f, true);
            File.Delete(path);
            // Passing false changes the volume without writing it, so the deleted file is not
            // recreated.
            Sound.SetCategoryVolume("Default", 0.1f, false);
            Assert.False(File.Exists(path));

            // With no file present, Load writes the current volumes in the same order: SFX 0.1
            // from "Default", then music 0.2.
            Sound.Load(new StorageDevice());
            using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
            {
                Assert.Equal(0.1f, reader.ReadSingle());
                Assert.Equal(0.2f, reader.ReadSingle());
            }
        }
    }
}
