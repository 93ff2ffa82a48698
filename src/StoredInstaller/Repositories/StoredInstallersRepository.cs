using Renlaza.Agent.Update.Client.StoredInstaller.Commands;
using Renlaza.Agent.Update.Client.StoredInstaller.Models;
using Renlaza.Agent.Update.Client.StoredInstaller.Repositories;
using Renlaza.Common.Exceptions;
using Renlaza.Common.Util;
using Microsoft.Extensions.Logging;
using System;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Migrations;
using System.Linq;
using System.Threading.Tasks;

namespace Renlaza.Agent.Update.Client.StoredInstaller.Infraestructure
{
    /// <summary>
    /// EF-backed record of which installer version is held locally. Each call creates and disposes
    /// its own context.
    /// </summary>
    internal class StoredInstallersRepository : RepositoryBase<Models.StoredInstallers, StoredInstallersDbContext>, IStoredInstallersRepository
    {
        #region Private
        private readonly ILogger Logger;
        #endregion

        #region Constructors
        public StoredInstallersRepository(IDbContextFactory<StoredInstallersDbContext> contextFactory,
                           IExceptionHandler exceptionHandler,
                           ILogger<StoredInstallersRepository> logger) : base(contextFactory,
                                              exceptionHandler)
        {
            Logger = logger;
        }
        #endregion

        #region Methods
        public async Task<GetStoredInstallerVersionCommand.Response> GetStoredInstaller(string installerIdentifier)
        {
            using var dbContext = CreateContext();

            // Matches case-insensitively through ToUpper on both sides, and yields null when
            // nothing matches. The returned identifier keeps the caller's spelling, not the stored
            // one.
            return await dbContext.StoredInstallers
                                 .Where(storedInstallers => storedInstallers.InstallerIdentifier.ToUpper() == installerIdentifier.ToUpper())
                                 .Select(storedInstallers => new GetStoredInstallerVersionCommand.Response
                                 {
                                     InstallerIdentifier = installerIdentifier,
                                     FileName = storedInstallers.FileName,
                                     Version = storedInstallers.Version
                                 })
                                 .FirstOrDefaultAsync();
        }

        public async Task<bool> UpdateStoredInstaller(UpdateStoredInstallerCommand.Request updateStoredInstaller)
        {
            try
            {
                Logger.LogInformation("About to update stored installer: {Identifier} - {FileName}", updateStoredInstaller.InstallerIdentifier, updateStoredInstaller.FileName);

                using var dbContext = CreateContext();
                // The case-insensitive lookup makes "agent" and "AGENT" update the same row
                // instead of adding a second one.
                Models.StoredInstallers storedInstaller = dbContext.StoredInstallers
                                                                   .FirstOrDefault(x => x.InstallerIdentifier.ToUpper() == updateStoredInstaller.InstallerIdentifier.ToUpper());
                // An existing row keeps its Id, so AddOrUpdate updates it. A new entity comes from
                // the explicit conversion with Id left at 0.
                if (storedInstaller != null)
                {
                    storedInstaller.FileName = updateStoredInstaller.FileName;
                    storedInstaller.Version = updateStoredInstaller.Version;
                    storedInstaller.ModificationDate = DateTime.UtcNow;
                }
                else
                {
                    storedInstaller = (Models.StoredInstallers)updateStoredInstaller;
                }

                dbContext.StoredInstallers.AddOrUpdate(storedInstaller);
                await dbContext.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                // Any failure, including a failed save, is logged and reported as false. Callers
                // never see the exception.
                Logger.LogError(ex, "Error updating stored installer: {message}", ex.Message);
                return false;
            }
            return true;
        }
        #endregion
    }
}
