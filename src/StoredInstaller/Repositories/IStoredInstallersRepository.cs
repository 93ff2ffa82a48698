using Renlaza.Agent.Update.Client.StoredInstaller.Commands;
using System.Threading.Tasks;

namespace Renlaza.Agent.Update.Client.StoredInstaller.Repositories
{
    /// <summary>
    /// Interface for interacting with the stored Installer repository.
    /// </summary>
    public interface IStoredInstallersRepository
    {
        /// <summary>
        /// Retrieves the version of a stored installer based on the given identifier.
        /// </summary>
        /// <param name="installerIdentifier">The identifier of the installer to retrieve.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains the response of the installer version.</returns>
        Task<GetStoredInstallerVersionCommand.Response> GetStoredInstaller(string installerIdentifier);

        /// <summary>
        /// Updates the stored installer with the given information.
        /// </summary>
        /// <param name="updateStoredInstaller">The request object containing the details of the stored installer to update.</param>
        /// <returns>A task that represents the asynchronous operation. The task result contains a boolean value indicating whether the update was successful.</returns>
        Task<bool> UpdateStoredInstaller(UpdateStoredInstallerCommand.Request updateStoredInstaller);
    }
}
