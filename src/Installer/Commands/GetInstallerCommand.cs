/*
 * Defines the request, response and handler that download one installer file through MediatR. The
 * handler builds a query path from the requested version and identifier and logs the full address,
 * which is the client's base URL joined to that path. It then hands the download to the REST
 * client, which returns the finished response holding the file name and the content stream.
 */
using Renlaza.Agent.Update.Client.Installer.RestClient;
using MediatR;
using Microsoft.Extensions.Logging;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Renlaza.Agent.Update.Client.Installer.Commands
{
    internal static class GetInstallerCommand
    {
        #region Public classes

        public class Request : IRequest<Response>
        {
            #region Properties

            public string InstallerIdentifier { get; set; } = string.Empty;
            public string Version { get; set; } = string.Empty;

            #endregion
        }

        public class Response
        {
            #region Properties

            public string FileName { get; set; } = string.Empty;
            /// <summary>
            /// Starts as Stream.Null rather than null, so a response that was never filled reads as
            /// an empty stream.
            /// </summary>
            public Stream Installer { get; set; } = Stream.Null;
            public bool Success { get; set; }

            #endregion
        }

        [ExcludeFromCodeCoverage]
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

                // Both values are placed into the query string exactly as given, so the empty
                // defaults reach the server as empty parameters.
                string endPoint = $"api/Installer?version={message.Version}&installerIdentifier={message.InstallerIdentifier}";
                Logger.LogInformation("About to download file on url {BaseUrl}{Path}", RestClient.GetBaseUrl(), endPoint);
                return await RestClient.GetAsyncFile(endPoint);
            }
        }

        #endregion
    }
}
