// Stand-in for the maker's framework (Renlaza.Common), which is not to be had.
using Renlaza.Common.Entities;
using System.IO;

namespace Renlaza.Common.Interfaces
{
    public interface IStorage
    {
        string Get(string key, ApplicationCode applicationCode);

        IStorageProvider Instance(string setting);
    }

    public interface IStorageProvider
    {
        Stream OpenFile(string path, FileAccess fileAccess);

        void DeleteFile(string path);

        void MoveFile(string sourcePath, string destinationPath);
    }
}
