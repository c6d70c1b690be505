// Stand-in for XNA 4.0's StorageContainer (see StorageDevice.cs): one folder of save files.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>
    /// Each file name is joined to the container folder with Path.Combine and passed to
    /// System.IO.File. Dispose does nothing here, so a write is on disk as soon as its stream
    /// closes.
    /// </summary>
    public sealed class StorageContainer : IDisposable
    {
        readonly string path;

        internal StorageContainer(string path)
        {
            this.path = path;
        }

        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(path, file));
        }

        public Stream OpenFile(string file, FileMode fileMode)
        {
            return File.Open(Path.Combine(path, file), fileMode);
        }

        public void DeleteFile(string file)
        {
            File.Delete(Path.Combine(path, file));
        }

        public void Dispose()
        {
        }
    }
}
