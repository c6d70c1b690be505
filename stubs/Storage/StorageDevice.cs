// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Storage, which MonoGame does not have.
// A storage device is a folder on disk, each container a folder under it. The root is the
// folder that the environment variable XNA_STORAGE_ROOT names, else SavedGames/ShadowMapping
// under the user's local application data.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        readonly string rootPath;

        StorageDevice(string rootPath)
        {
            this.rootPath = rootPath;
        }

        /// <summary>
        /// Picks the storage device in the background: the root folder, made if missing.
        /// </summary>
        public static IAsyncResult BeginShowSelector(AsyncCallback callback, object state)
        {
            return Begin(() => new StorageDevice(Directory.CreateDirectory(RootPath()).FullName), callback);
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return ((Task<StorageDevice>)result).Result;
        }

        /// <summary>
        /// True while the device's folder exists.
        /// </summary>
        public bool IsConnected
        {
            get { return Directory.Exists(rootPath); }
        }

        /// <summary>
        /// Opens (and makes, the first time) the container's folder in the background.
        /// </summary>
        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            return Begin(() => new StorageContainer(Directory.CreateDirectory(Path.Combine(rootPath, displayName)).FullName), callback);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return ((Task<StorageContainer>)result).Result;
        }

        static string RootPath()
        {
            string root = Environment.GetEnvironmentVariable("XNA_STORAGE_ROOT");
            if (string.IsNullOrEmpty(root))
                root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "SavedGames", "ShadowMapping");
            return root;
        }

        // A Task is the IAsyncResult: the game polls IsCompleted and waits on AsyncWaitHandle.
        static Task<T> Begin<T>(Func<T> work, AsyncCallback callback)
        {
            Task<T> task = Task.Run(work);
            if (callback != null)
                task.ContinueWith(t => callback(t));
            return task;
        }
    }
}
