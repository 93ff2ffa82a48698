/*
 * Defines the request, response and handler that fetch the list of installers matching a product
 * version, an application code and an installer identifier. The handler puts all three values into
 * one query path. The REST client deserializes the JSON reply straight into a list of responses,
 * one entry per installer, each with its file name, identifier, URL and version.
 */
using Renlaza.Agent.Update.Client.Installer.RestClient;
using MediatR;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;

namespace Renlaza.Agent.Update.Client.Installer.Commands
{
    [ExcludeFromCodeCoverage]
    internal static class GetInstallerListCommand
    {
        #region Public classes

        public class Request : IRequest<List<Response>>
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
            public string Version { get; set; } = string.Empty;

            #endregion
        }

        public class Handler : IRequestHandler<Request, List<Response>>
        {
            private readonly IRestClient RestClient;

            public Handler(IRestClient restClient)
            {
                RestClient = restClient;
            }
            public async Task<List<Response>> Handle(Request message, CancellationToken cancellationToken)
            {
                // No logging happens here. The reply is read case-insensitively, and if it is
                // wrapped in a "content" property, only that inner part is read.
                return await RestClient.GetAsync<List<Response>>($"api/Installer/list?productVersion={message.ProductVersion}&applicationCode={message.ApplicationCode}&installerIdentifier={message.InstallerIdentifier}");
            }
        }

        #endregion
    }
}
