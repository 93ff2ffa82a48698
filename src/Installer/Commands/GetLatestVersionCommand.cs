/*
 * Defines the request, response and handler that ask the server for the newest installer matching
 * a product version, application code and identifier. The handler logs the full address it will
 * call and then deserializes the JSON reply into a single response. StorageManager passes that
 * response on, comparing its Version with the stored one and using its Identifier and FileName for
 * the download and the database record.
 */
using Renlaza.Agent.Update.Client.Installer.RestClient;
using MediatR;
using Microsoft.Extensions.Logging;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;

namespace Renlaza.Agent.Update.Client.Installer.Commands
{
    [ExcludeFromCodeCoverage]
    internal static class GetLatestVersionCommand
    {
        #region Public classes

        public class Request : IRequest<Response>
        {
            #region Properties

            public int ApplicationCode { get; set; }
            public string InstallerIdentifier { get; set; } = string.Empty;
            public string ProductVersion { get; set; } = string.Empty;

            #endregion
        }

        public class Response
        {
            #region Properties

            public string FileName { get; set; } = string.Empty;
            public string Identifier { get; set; } = string.Empty;
            public string Url { get; set; } = string.Empty;
            /// <summary>
            /// This is the only nullable property. A reply that lacks a version or sends null
            /// leaves it null, which StorageManager then compares against the stored version.
            /// </summary>
            public string? Version { get; set; } = string.Empty;

            #endregion
        }

        public class Handler : IRequestHandler<Request, Response>
        {
            private readonly ILogger Logger;

            private readonly IRestClient RestClient;

            public Handler(IRestClient restClient, ILogger<Handler> logger)
            {
                RestClient = restClient;
                Logger = logger;
            }
            public async Task<Response> Handle(Request message, CancellationToken cancellationToken)
            {
                var endpoint = $"api/Installer/latest?productVersion={message.ProductVersion}&applicationCode={message.ApplicationCode}&installerIdentifier={message.InstallerIdentifier}";
                Logger.LogInformation("About to request on url {BaseUrl}{Path}", RestClient.GetBaseUrl(), endpoint);

                // The base URL is logged here only; the client joins it to the endpoint again on
                // its own when it sends the request.
                return await RestClient.GetAsync<Response>(endpoint);
            }
        }

        #endregion
    }
}
