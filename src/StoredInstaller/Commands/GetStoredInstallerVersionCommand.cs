/*
 * Defines the request, response and handler that read the stored record of an installer by its
 * identifier. The handler has no logic of its own: the repository builds the response with its
 * file name, identifier and version. StorageManager compares that version with the server's newest
 * one to decide whether a download is needed.
 */
using Renlaza.Agent.Update.Client.StoredInstaller.Repositories;
using MediatR;
using System.Threading;
using System.Threading.Tasks;

namespace Renlaza.Agent.Update.Client.StoredInstaller.Commands
{
    public static class GetStoredInstallerVersionCommand
    {
        #region Public classes

        public class Request : IRequest<Response>
        {
            #region Properties

            public string InstallerIdentifier { get; set; } = string.Empty;

            #endregion
        }
        public class Response
        {
            #region Properties

            public string FileName { get; set; } = string.Empty;

            public string InstallerIdentifier { get; set; } = string.Empty;

            public string Version { get; set; } = string.Empty;

            #endregion
        }
        public class Handler : IRequestHandler<Request, Response>
        {
            private readonly IStoredInstallersRepository StoredInstallersRepository;

            public Handler(IStoredInstallersRepository storedInstallersRepository)
            {
                StoredInstallersRepository = storedInstallersRepository;
            }

            public async Task<Response> Handle(Request message, CancellationToken cancellationToken)
            {
                // The repository builds the Response object itself. StorageManager takes a null
                // result to mean nothing is stored yet, and a non-null result causes the old file
                // to be deleted before the new one is moved in.
                return await StoredInstallersRepository.GetStoredInstaller(message.InstallerIdentifier);
            }
        }

        #endregion
    }
}
