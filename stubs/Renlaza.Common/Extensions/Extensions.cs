// Stand-in for the maker's framework (Renlaza.Extensions), which is not to be had.
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using System.Reflection;

namespace Renlaza.Extensions.Builder
{
    public class DefaultApplicationBuilder
    {
        public IServiceCollection Services { get; } = new ServiceCollection();
    }
}

namespace Renlaza.Extensions.MediatR
{
    public static class ServiceCollectionExtension
    {
        /// <summary>
        /// Registers the handlers of the assembly through MediatR's own registration.
        /// </summary>
        public static IServiceCollection AddMediatR(this IServiceCollection services, Assembly assembly)
        {
            return services.AddMediatR(configuration => configuration.RegisterServicesFromAssembly(assembly));
        }
    }
}
