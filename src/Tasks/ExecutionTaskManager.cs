/*
 * Walks a list of installer identifiers one at a time. For each one it fetches the newest server
 * version and the stored version through StorageManager, logs both, and lets StorageManager decide
 * whether to download. Init must be called before Run, because Run reads the list, application
 * code and product version that Init stores.
 */
using Renlaza.Agent.Update.Client.StoredInstaller;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Renlaza.Agent.Update.Client.Tasks
{
    internal class ExecutionTaskManager : IExecutionTaskManager
    {
        #region Private
        private readonly ILogger Logger;
        private readonly IStorageManager StorageManager;
        private int ApplicationCode;
        private List<string>? InstallerList;
        private string? ProductVersion;
        #endregion

        #region Constructor
        public ExecutionTaskManager(IStorageManager storageManager,
                                    ILogger<ExecutionTaskManager> logger)
        {
            StorageManager = storageManager;
            Logger = logger;
        }
        #endregion
        #region Public methods
        /// <summary>
        /// A second call simply replaces the values from the earlier one.
        /// </summary>
        public void Init(List<string> installerList, int applicationCode, string productVersion)
        {
            InstallerList = installerList;
            ApplicationCode = applicationCode;
            ProductVersion = productVersion;
        }
        public async Task Run()
        {
            // Identifiers are handled in order and each one is awaited fully, so an exception on
            // one installer stops the rest. A null list, left over when Init was not called,
            // throws as soon as the loop starts.
            foreach (var installerIdentifier in InstallerList)
            {
                Logger.LogInformation("About to check installer for identifier {Identifier}", installerIdentifier);
                //Get latest version from web service
                var latestServerVersion = await StorageManager.GetLatestVersionFromServer(installerIdentifier, ApplicationCode, ProductVersion!);

                Logger.LogInformation("Latest version: {@LatestServerVersion}", latestServerVersion);

                //Get latest version from database

                var storedVersion = await StorageManager.GetLatestVersionFromStorage(installerIdentifier);
                // The same application code and product version apply to every identifier; only
                // the identifier changes from one pass to the next.
                Logger.LogInformation("Installed version: {@StoredVersion}", storedVersion);


                //Update if the server version is new
                await StorageManager.UpdateLatestVersionInStorage(latestServerVersion, storedVersion);
            }
        }
        #endregion
    }
}
