using Renlaza.Agent.Update.Client.Installer.Commands;
using Renlaza.Agent.Update.Client.StoredInstaller.Commands;
using System.Threading.Tasks;

namespace Renlaza.Agent.Update.Client.StoredInstaller
{
    /// <summary>
    /// Defines the contract for managing the storage and retrieval of installer versions, both from the local storage and the server.
    /// </summary>
    internal interface IStorageManager
    {
        /// <summary>
        /// Retrieves the latest version of the installer from the server.
        /// </summary>
        /// <param name="installerIdentifier">The identifier of the installer to check.</param>
        /// <param name="applicationCode">The application code used to retrieve the installer.</param>
        /// <param name="productVersion">The current version of the product.</param>
        /// <returns>A task that represents the asynchronous operation, containing the latest version response from the server.</returns>
        Task<GetLatestVersionCommand.Response> GetLatestVersionFromServer(string installerIdentifier, int applicationCode, string productVersion);

        /// <summary>
        /// Downloads the latest version of the installer from the server.
        /// </summary>
        /// <param name="installerIdentifier">The identifier of the installer to download.</param>
        /// <param name="version">The version of the installer to download.</param>
        /// <returns>A task that represents the asynchronous operation, containing the downloaded installer response from the server.</returns>
        Task<GetInstallerCommand.Response> DownloadLatestVersionFromServer(string installerIdentifier, string version);

        /// <summary>
        /// Retrieves the latest stored version of an installer from local storage.
        /// </summary>
        /// <param name="installerIdentifier">The identifier for the installer being checked.</param>
        /// <returns>A task that represents the asynchronous operation, containing the latest stored version response.</returns>
        Task<GetStoredInstallerVersionCommand.Response> GetLatestVersionFromStorage(string installerIdentifier);

        /// <summary>
        /// Updates the latest version of the installer in local storage with the version retrieved from the server.
        /// </summary>
        /// <param name="latestServerVersion">The latest version retrieved from the server.</param>
        /// <param name="storedVersion">The currently stored version of the installer.</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        Task UpdateLatestVersionInStorage(GetLatestVersionCommand.Response latestServerVersion, GetStoredInstallerVersionCommand.Response storedVersion);
    }
}
