/*
 * Coordinates installer updates through MediatR. It asks the server for the newest version, reads
 * the stored version, and when the two differ downloads the file into the storage provider and
 * records the new version. The file is first written under a "TEMP_" name, then any previous file
 * is deleted and the temporary file is moved to the final name. The database record is updated
 * only after the move succeeds. The storage provider is resolved once in the constructor from the
 * "AgentDownloadStorageConfiguration" setting and reused for every call.
 */
using Renlaza.Agent.Update.Client.Installer.Commands;
using Renlaza.Agent.Update.Client.StoredInstaller.Commands;
using Renlaza.Common.Entities;
using Renlaza.Common.Interfaces;
using MediatR;
using Microsoft.Extensions.Logging;
using System.IO;
using System.Threading.Tasks;

namespace Renlaza.Agent.Update.Client.StoredInstaller
{
    internal class StorageManager : IStorageManager
    {
        #region Private
        private readonly ILogger Logger;
        private readonly IMediator Mediator;
        private readonly IStorageProvider StorageProvider;
        #endregion

        #region Constructor
        public StorageManager(IMediator mediator,
                              IStorage storage,
                              ILogger<StorageManager> logger)
        {
            Mediator = mediator;
            Logger = logger;
            // Both the setting and the provider are resolved when the object is constructed, so a
            // storage configuration problem surfaces as soon as the manager is created.
            var setting = storage.Get("AgentDownloadStorageConfiguration", ApplicationCode.Unknown);
            StorageProvider = storage.Instance(setting);
        }
        #endregion

        #region Methods
        public async Task<GetInstallerCommand.Response> DownloadLatestVersionFromServer(string installerIdentifier, string version)
        {
            GetInstallerCommand.Request request = new()
            {
                InstallerIdentifier = installerIdentifier,
                Version = version,
            };

            return await Mediator.Send(request);
        }

        public async Task<GetLatestVersionCommand.Response> GetLatestVersionFromServer(string installerIdentifier, int applicationCode, string productVersion)
        {
            GetLatestVersionCommand.Request request = new()
            {
                InstallerIdentifier = installerIdentifier,
                ApplicationCode = applicationCode,
                ProductVersion = productVersion,
            };

            return await Mediator.Send(request);
        }

        public async Task<GetStoredInstallerVersionCommand.Response> GetLatestVersionFromStorage(string installerIdentifier)
        {
            GetStoredInstallerVersionCommand.Request request = new()
            {
                InstallerIdentifier = installerIdentifier,
            };

            return await Mediator.Send(request);
        }

        public async Task UpdateLatestVersionInStorage(GetLatestVersionCommand.Response latestServerVersion, GetStoredInstallerVersionCommand.Response storedVersion)
        {
            // Any string difference counts as new, so a server version that is lower or formatted
            // differently (for example "2.0" against "2.0.0") also triggers a download. A null
            // server result never does, while a null stored result always does, provided the
            // server result is present.
            if (latestServerVersion != null && (storedVersion == null || storedVersion.Version != latestServerVersion.Version))
            {
                // The non-null assertion assumes the server's version is present; a null version
                // here would still be sent to the download command as null.
                var downloadResponse = await DownloadLatestVersionFromServer(latestServerVersion.Identifier, latestServerVersion.Version!);

                if (downloadResponse != null && downloadResponse.Success)
                {
                    // For identifier "agent", pathName becomes "AgentUpdate/TEMP_agent" and
                    // endName becomes "AgentUpdate/agent".
                    string tempName = "TEMP_" + latestServerVersion.Identifier;
                    string pathName = "AgentUpdate/" + tempName;
                    Logger.LogDebug("About to update installer to storage");
                    // The using block closes the written file before it is moved.
                    using (Stream fileStream = StorageProvider.OpenFile(pathName, FileAccess.Write))
                    {
                        downloadResponse.Installer.CopyTo(fileStream);
                    }
                    if (storedVersion != null)
                    {
                        // Swapping tempName for the identifier gives the final path,
                        // "AgentUpdate/agent" in the example. The old file is removed so the move
                        // can take its name, and this only happens when a version was already
                        // stored.
                        StorageProvider.DeleteFile(pathName.Replace(tempName, latestServerVersion.Identifier));
                    }
                    string endName = pathName.Replace("TEMP_", "");
                    StorageProvider.MoveFile(pathName, endName);

                    Logger.LogDebug("About to update data base installer");
                    UpdateStoredInstallerCommand.Request updateCommand = new()
                    {
                        FileName = latestServerVersion.FileName,
                        InstallerIdentifier = latestServerVersion.Identifier,
                        Version = latestServerVersion.Version!
                    };
                    // The record is written only after the file is in its final place. The
                    // command's Success result is not checked.
                    await Mediator.Send(updateCommand);
                }
                else
                {
                    Logger.LogWarning("Unable to download last installer from server");
                }
            }
            else
            {
                Logger.LogDebug("There is not need to update");
            }

        }
        #endregion
    }
}
