// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Storage, which MonoGame lacks. The console's
// storage device is a folder per container under the user's local application data folder.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        public bool IsConnected { get { return true; } }

        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(titleName);
        }
    }

    public class StorageContainer : IDisposable
    {
        public string Path { get; private set; }

        internal StorageContainer(string name)
        {
            Path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), name);
            Directory.CreateDirectory(Path);
        }

        public void Dispose()
        {
        }
    }
}
