// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices (Xbox sign-in, marketplace and the
// Guide), which MonoGame does not have. Nobody is signed in, there is no marketplace, the game
// answers as the unpaid trial, and the Guide keyboard reads a line from standard input.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        /// <summary>
        /// Nothing has been bought here, so this starts true; only a test's own call may clear it.
        /// </summary>
        public static bool SimulateTrialMode { get; set; } = true;

        public static bool IsTrialMode { get { return SimulateTrialMode; } }

        /// <summary>
        /// There is no marketplace behind this stand-in, so nothing opens.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player) { }

        /// <summary>
        /// Prints the title and description, then reads one line from standard input on a worker
        /// thread and calls back.
        /// </summary>
        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description, string defaultText, AsyncCallback callback, object state)
        {
            Console.WriteLine(title);
            Console.WriteLine(description);
            Task<string> task = Task.Factory.StartNew(s => Console.In.ReadLine(), state);
            if (callback != null)
                task.ContinueWith(t => callback(t));
            return task;
        }

        /// <summary>
        /// The line that was read, or null at the end of input (a cancelled entry).
        /// </summary>
        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            return ((Task<string>)result).Result;
        }

        /// <summary>
        /// This machine has one storage device, so it is chosen at once without asking.
        /// </summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            Task<StorageDevice> task = Task.FromResult(new StorageDevice());
            if (callback != null)
                callback(task);
            return task;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return ((Task<StorageDevice>)result).Result;
        }
    }

    /// <summary>
    /// The gamers signed in on this machine: always none.
    /// </summary>
    public class SignedInGamerCollection : List<SignedInGamer>
    {
        public SignedInGamer this[PlayerIndex index]
        {
            get { return Find(g => g.PlayerIndex == index); }
        }
    }

    public abstract class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();

        public string Gamertag { get; protected set; }
    }

    public class SignedInGamer : Gamer
    {
        public PlayerIndex PlayerIndex { get; protected set; }
        public bool IsSignedInToLive { get; protected set; }
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();
        public GamerPresence Presence { get; } = new GamerPresence();
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; internal set; }
    }

    public class GamerPresence
    {
        public GamerPresenceMode PresenceMode { get; set; }
        public int PresenceValue { get; set; }
    }

    public enum GamerPresenceMode
    {
        AtMenu,
        DifficultyEasy,
        DifficultyExtreme,
        DifficultyHard,
        DifficultyMedium,
        InGameMenu,
        LocalCoOp,
        MainMenu,
        Score,
        SinglePlayer,
    }
}
