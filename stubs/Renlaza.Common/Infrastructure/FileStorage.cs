// Stand-in for the maker's framework (Renlaza.Common), which is not to be had:
// a file-system storage rooted at the folder that the named common setting holds.
using Renlaza.Common.Entities;
using Renlaza.Common.Interfaces;
using System.IO;

namespace Renlaza.Common.Infrastructure
{
    public class FileStorage : IStorage
    {
        #region Private

        private readonly ICommonConfiguration<ISetting> Configuration;

        #endregion

        #region Constructors

        public FileStorage(ICommonConfiguration<ISetting> configuration)
        {
            Configuration = configuration;
        }

        #endregion

        #region Methods

        public string Get(string key, ApplicationCode applicationCode)
        {
            return Configuration.Value.GetValue<string>(key, applicationCode);
        }

        public IStorageProvider Instance(string setting)
        {
            return new FileStorageProvider(setting);
        }

        #endregion
    }

    public class FileStorageProvider : IStorageProvider
    {
        #region Private

        private readonly string Root;

        #endregion

        #region Constructors

        public FileStorageProvider(string root)
        {
            Root = root;
        }

        #endregion

        #region Methods

        public Stream OpenFile(string path, FileAccess fileAccess)
        {
            var fullPath = Path.Combine(Root, path);
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath)!);
            return new FileStream(fullPath, fileAccess == FileAccess.Read ? FileMode.Open : FileMode.Create, fileAccess);
        }

        public void DeleteFile(string path)
        {
            File.Delete(Path.Combine(Root, path));
        }

        public void MoveFile(string sourcePath, string destinationPath)
        {
            File.Move(Path.Combine(Root, sourcePath), Path.Combine(Root, destinationPath));
        }

        #endregion
    }
}
