// Stand-in for XNA's Microsoft.Xna.Framework.Storage, which MonoGame does not have: a working
// replacement that keeps each container as a real folder, SavedGames/<name> under the user's
// documents folder ($HOME/Documents here).
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        public StorageContainer OpenContainer(string titleName)
        {
            string documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.DoNotVerify);
            return new StorageContainer(Directory.CreateDirectory(System.IO.Path.Combine(documents, "SavedGames", titleName)).FullName);
        }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        public void Dispose() { }
    }
}
