// Stand-in for PCLStorage (not served by NuGet): the app's local storage as a real folder, DEVICE_DATA_DIR
// or else a folder in the temp path.
using System;
using System.IO;
using System.Threading.Tasks;

namespace PCLStorage
{
    /// <summary>
    /// PCLStorage's enum also has GenerateUniqueName and FailIfExists, and neither is here.
    /// </summary>
    public enum CreationCollisionOption
    {
        ReplaceExisting,
        OpenIfExists
    }

    public enum FileAccess
    {
        Read,
        ReadAndWrite
    }

    public interface IFile
    {
        string Name { get; }

        string Path { get; }

        Task<Stream> OpenAsync(FileAccess fileAccess);
    }

    public interface IFolder
    {
        string Name { get; }

        string Path { get; }

        Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option);

        Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option);

        Task<IFile> GetFileAsync(string name);
    }

    public class FileSystem
    {
        public static FileSystem Current { get; } = new FileSystem();

        public IFolder LocalStorage => new Folder(Environment.GetEnvironmentVariable("DEVICE_DATA_DIR") ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "device-data"));

        private class Folder : IFolder
        {
            public Folder(string path)
            {
                Directory.CreateDirectory(path);
                Path = path;
            }

            public string Name => System.IO.Path.GetFileName(Path);

            public string Path { get; }

            public Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option)
            {
                var path = System.IO.Path.Combine(Path, desiredName);
                if (option == CreationCollisionOption.ReplaceExisting && Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
                return Task.FromResult<IFolder>(new Folder(path));
            }

            public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option)
            {
                var path = System.IO.Path.Combine(Path, desiredName);
                if (option == CreationCollisionOption.ReplaceExisting || !File.Exists(path))
                {
                    File.WriteAllBytes(path, new byte[0]);
                }
                return Task.FromResult<IFile>(new StorageFile(path));
            }

            public Task<IFile> GetFileAsync(string name)
            {
                var path = System.IO.Path.Combine(Path, name);
                if (!File.Exists(path))
                {
                    // This throws when the method is called. PCLStorage's async method reports a
                    // missing file through the returned task instead.
                    throw new FileNotFoundException("No such file", path);
                }
                return Task.FromResult<IFile>(new StorageFile(path));
            }
        }

        private class StorageFile : IFile
        {
            public StorageFile(string path)
            {
                Path = path;
            }

            public string Name => System.IO.Path.GetFileName(Path);

            public string Path { get; }

            public Task<Stream> OpenAsync(FileAccess fileAccess)
            {
                return Task.FromResult<Stream>(fileAccess == FileAccess.Read ? File.OpenRead(Path) : File.Open(Path, FileMode.Open, System.IO.FileAccess.ReadWrite));
            }
        }
    }
}
