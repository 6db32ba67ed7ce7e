// Stand-in for XNA 3.1 (see README): the storage device is the folder StorageDevice.RootPath ($HOME/SavedGames).
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        internal StorageDevice() { }

        // Tests point this at a folder of their own.
        public static string RootPath { get; set; } =
            System.IO.Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "SavedGames");

        public bool IsConnected => true;

        public StorageContainer OpenContainer(string titleName) => new StorageContainer(Directory.CreateDirectory(System.IO.Path.Combine(RootPath, titleName)).FullName);
    }

    public sealed class StorageContainer : IDisposable
    {
        internal StorageContainer(string path) { Path = path; }

        public string Path { get; }
        public bool IsDisposed { get; private set; }
        public void Dispose() => IsDisposed = true;
    }
}
