/*
 * Defines the request, response and handler that record a newly stored installer's file name,
 * identifier and version in the database. The request has an explicit conversion into the
 * StoredInstallers entity, which stamps the current UTC time. The handler passes the request to
 * the repository and wraps the repository's boolean result in Success. StorageManager sends this
 * request only after the downloaded file has been moved to its final name.
 */
using Renlaza.Agent.Update.Client.StoredInstaller.Repositories;
using MediatR;
using System;
using System.Threading;
using System.Threading.Tasks;
using Models =  Renlaza.Agent.Update.Client.StoredInstaller.Models;

namespace Renlaza.Agent.Update.Client.StoredInstaller.Commands
{
    public static class UpdateStoredInstallerCommand
    {
        #region Public classes

        public class Request : IRequest<Response>
        {
            #region Properties

            public string FileName { get; set; } = string.Empty;
            public string InstallerIdentifier { get; set; } = string.Empty;
            public string Version { get; set; } = string.Empty;

            #endregion

            #region Explicit operators

            /// <summary>
            /// A null request converts to an empty entity. A non-null request copies its three
            /// values and sets ModificationDate to DateTime.UtcNow at the moment of conversion. Id
            /// is not set, so it stays 0.
            /// </summary>
            public static explicit operator Models.StoredInstallers(Request obj)
            {
                if (obj == null)
                {
                    return new Models.StoredInstallers();
                }

                return new Models.StoredInstallers
                {
                    InstallerIdentifier = obj.InstallerIdentifier,
                    Version = obj.Version,
                    FileName = obj.FileName,
                    ModificationDate = DateTime.UtcNow
                };
            }

            #endregion
        }

        public class Response
        {
            #region Properties

            public bool Success { get; set; }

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
                // The request object itself is passed to the repository. Success is exactly the
                // repository's returned value.
                return new Response() { Success = await StoredInstallersRepository.UpdateStoredInstaller(message) };
            }
        }

        #endregion
    }
}
