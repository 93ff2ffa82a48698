/*
 * Registers everything the update client needs in the dependency container. This covers the EF
 * context factory, settings lookup, repository and REST client, the MediatR handlers, the storage
 * manager and the execution task manager. All registrations are scoped, so within one scope the
 * managers and the REST client share the same settings and repository instances.
 */
using Renlaza.Agent.Update.Client.Installer.Commands;
using Renlaza.Agent.Update.Client.Installer.Infrastructure;
using Renlaza.Agent.Update.Client.Installer.RestClient;
using Renlaza.Agent.Update.Client.StoredInstaller.Repositories;
using Renlaza.Agent.Update.Client.Tasks;
using Renlaza.Common.Infrastructure;
using Renlaza.Extensions.MediatR;
using Microsoft.Extensions.DependencyInjection;
using System.Data.Entity.Infrastructure;

namespace Renlaza.Agent.Update.Client.StoredInstaller.Infraestructure
{
    public static class ServiceCollectionExtension
    {
        #region Public methods

        public static IServiceCollection AddContainerAgentUpdateClient(this IServiceCollection services)
        {
            // The discard only drops the returned collection; the registrations on the chain still
            // take effect.
            _ = services.AddScoped<IDbContextFactory<StoredInstallersDbContext>, DbContextFactory<StoredInstallersDbContext>>()
                .AddScoped<IConfigurationSettings, ConfigurationSettings>()
                .AddScoped<IStoredInstallersRepository, StoredInstallersRepository>()
                .AddScoped<IRestClient, RestClient>();

            // Handlers are found by scanning the assembly that contains GetInstallerCommand.
            services.AddMediatR(typeof(GetInstallerCommand).Assembly);
            services.AddScoped<IStorageManager, StorageManager>();

            services.AddScoped<IExecutionTaskManager, ExecutionTaskManager>();

            return services;
        }
        #endregion
    }
}
