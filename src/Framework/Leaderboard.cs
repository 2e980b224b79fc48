/*
 * Keeps two ranked high-score tables, one for single-player and one for co-op, as static lists of
 * Entry values shared by the whole game. Load reads both tables from XML files in the storage
 * container when a storage device is present. EvaluateEntry inserts a new score, ranks it with
 * CompareEntries, trims a full table back to ten and then calls Save to rewrite both files. Load
 * has to run before the first EvaluateEntry, because Save overwrites the files with whatever the
 * lists hold at that moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using Doodleman.Screens;
using Microsoft.Xna.Framework;

namespace Doodleman.Framework
{
    /// <summary>
    /// Mutable value type whose fields are exposed through public get/set properties, which is what
    /// XmlSerializer reads and writes; elements copied out through Entries or CoopEntries don't
    /// change the stored lists.
    /// </summary>
    public struct Entry
    {
        string name;
        public string Name { get { return name; } set { name = value; } }

        int score;
        public int Score { get { return score; } set { score = value; } }

        Difficulty difficulty;
        public Difficulty Difficulty { get { return difficulty; } set { difficulty = value; } }

        bool coop;
        public bool Coop { get { return coop; } set { coop = value; } }

        public Entry(string name, int score, Difficulty difficulty, bool coop)
        {
            this.name = name;
            this.score = score;
            this.difficulty = difficulty;
            this.coop = coop;
        }

    }

    public class Leaderboard
    {
        /// <summary>
        /// Sorted best-first by EvaluateEntry and cut back to ten once full; Entries builds a new
        /// array on each call, so callers cannot change the list through it.
        /// </summary>
        static List<Entry> entries = new List<Entry>();
        /// <summary>
        /// The entries for single screen.
        /// </summary>
        public static Entry[] Entries { get { return entries.ToArray(); } }


        static List<Entry> coopEntries = new List<Entry>();
        /// <summary>
        /// The entries for co-op.
        /// </summary>
        public static Entry[] CoopEntries { get { return coopEntries.ToArray(); } }

        /// <summary>
        /// Refreshed from the container path on every Load and Save, and combined with each file
        /// name.
        /// </summary>
        static string folderPath = ""; // The directory to save.



        /// <summary>
        /// A single serializer for List&lt;Entry&gt; serves both files, since both tables share one
        /// type and format.
        /// </summary>
        static XmlSerializer serializer = new XmlSerializer(typeof(List<Entry>));

        /// <summary>
        /// Loads both single-player and co-op leaderboards, if there are any, and sorts the single-player one.
        /// </summary>
        public static void Load()
        {
            // Without a storage device nothing is read, and the lists keep their current contents,
            // which are empty at start-up.
            if (DoodlemanGame.StorageDevice != null)
            {
                using (StorageContainer container = DoodlemanGame.StorageDevice.OpenContainer("Doodleman"))
                {
                    folderPath = container.Path;

                    // A missing file leaves the matching list as it was, so a first run starts
                    // with an empty table.
                    if (System.IO.File.Exists(Path.Combine(folderPath, "Leaderboard.dml")))
                    {
                        using Stream stream = System.IO.File.Open(Path.Combine(folderPath, "Leaderboard.dml"), FileMode.Open);
                        entries = (List<Entry>)serializer.Deserialize(stream);
                        stream.Close();
                    }

                    if (System.IO.File.Exists(Path.Combine(folderPath, "CoopLeaderboard.dml")))
                    {
                        using Stream stream = System.IO.File.Open(Path.Combine(folderPath, "CoopLeaderboard.dml"), FileMode.Open);
                        coopEntries = (List<Entry>)serializer.Deserialize(stream);
                        stream.Close();
                    }

                    entries.Sort(CompareEntries);                    
                }
            }
        }

        /// <summary>
        /// Saves both single player and co-op leaderboards.
        /// </summary>
        public static void Save()
        {
            // In trial mode nothing is written, so scores last only in memory until the game
            // exits.
            if (!Guide.IsTrialMode)
            {
                if (DoodlemanGame.StorageDevice != null)
                {
                    using (StorageContainer container = DoodlemanGame.StorageDevice.OpenContainer("Doodleman"))
                    {
                        folderPath = container.Path;

                        using Stream stream = System.IO.File.Create(Path.Combine(folderPath, "Leaderboard.dml"));
                        serializer.Serialize(stream, entries);
                        stream.Close();

                        using Stream stream2 = System.IO.File.Create(Path.Combine(folderPath, "CoopLeaderboard.dml"));
                        serializer.Serialize(stream2, coopEntries);
                        stream2.Close();

                    }
                }
            }
        }
        
        /// <summary>
        /// Evalutates the entry to the leaderboard. 
        /// </summary>
        /// <param name="name">The name of the player.</param>
        /// <param name="score">The score reached.</param>
        /// <param name="difficulty">The difficulty the score was reached on.</param>
        /// <param name="coop">Whether or not this is a co-op leaderboard entry.</param>
        public static void EvaluateEntry(string name, int score, Difficulty difficulty, bool coop)
        {
            Entry entry = new Entry(name, score, difficulty, coop);

            if (!coop)
            {
                if (entries.Count < 10)
                {
                    entries.Add(entry);
                    entries.Sort(CompareEntries);
                }
                else
                {
                    // A full table takes the new entry as an eleventh, sorts, and drops index 10,
                    // the lowest-ranked entry. If the tenth score is 500, a new 300 sorts to index
                    // 10 and is dropped at once, while a new 800 pushes the old tenth entry down
                    // and that one is dropped.
                    entries.Add(entry);
                    entries.Sort(CompareEntries);

                    entries.RemoveAt(10);
                }
            }
            else
            {
                if (coopEntries.Count < 10)
                {
                    coopEntries.Add(entry);
                    coopEntries.Sort(CompareEntries);
                }
                else
                {
                    coopEntries.Add(entry);
                    coopEntries.Sort(CompareEntries);

                    coopEntries.RemoveAt(10);
                }

            }
           
            Save();
        }
        /// <summary>
        /// Comparison for List.Sort in which a negative result puts x ahead of y. Equal score and
        /// difficulty return 0, and List.Sort does not keep such ties in insertion order.
        /// </summary>
        private static int CompareEntries(Entry x, Entry y)
        {
            int ret = 0;

            // Descending score
            if (x.Score > y.Score)
                ret = -1;
            if (y.Score > x.Score)
                ret = 1;

            // If the scores are tied, the higher difficulty ranks first.
            if (ret == 0)
            {
                // On a tied score, the larger underlying Difficulty value ranks first.
                int diffX = (int)x.Difficulty;
                int diffY = (int)y.Difficulty;

                if (diffX > diffY)
                    ret = -1;
                if (diffY > diffX)
                    ret = 1;
                
            }

            return ret;
        }

    }
}
