/*
 * Declares the HTTP operations that the installer commands use: a JSON GET, a file download
 * returning a finished command response, and the base URL used in log messages.
 */
using Renlaza.Agent.Update.Client.Installer.Commands;
using System.Threading.Tasks;

namespace Renlaza.Agent.Update.Client.Installer.RestClient
{
    internal interface IRestClient
    {
        Task<TResult> GetAsync<TResult>(string endpoint);

        Task<GetInstallerCommand.Response> GetAsyncFile(string endpoint);

        string GetBaseUrl();
    }
}
