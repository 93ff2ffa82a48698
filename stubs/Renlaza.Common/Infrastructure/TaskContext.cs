// Stand-in for the maker's framework (Renlaza.Common), which is not to be had:
// the base of a scheduled task and the one call that a task host makes to run it.
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Renlaza.Common.Exceptions;
using Renlaza.Common.Interfaces;
using Renlaza.Extensions.Builder;
using System;
using System.Collections.Generic;

namespace Renlaza.Common.Infrastructure
{
    public abstract class TaskContext
    {
        #region Properties

        public IServiceProvider Services { get; private set; } = null!;

        #endregion

        #region Public methods

        public abstract void Configure(DefaultApplicationBuilder builder);

        /// <summary>
        /// Builds the services from the host's configuration: section "Task" holds the task's own settings, "Common" the global ones.
        /// </summary>
        public void Build(IConfiguration configuration)
        {
            var builder = new DefaultApplicationBuilder();
            builder.Services.AddLogging(logging => logging.AddConsole().SetMinimumLevel(LogLevel.Debug))
                   .AddSingleton<ISetting>(new Setting(configuration.GetSection("Task")))
                   .AddSingleton<ICommonConfiguration<ISetting>>(new Setting(configuration.GetSection("Common")))
                   .AddSingleton<IStorage, FileStorage>()
                   .AddSingleton<IExceptionHandler, ExceptionHandler>();
            Configure(builder);
            Services = builder.Services.BuildServiceProvider();
        }

        /// <summary>
        /// What a task host does: build the services, initialize the task, then run it with the parameters.
        /// </summary>
        public void Execute(IConfiguration configuration, Dictionary<string, string> parameters)
        {
            Build(configuration);
            try
            {
                Initialize();
                RunTask(parameters);
            }
            finally
            {
                ((IDisposable)Services).Dispose();
            }
        }

        #endregion

        #region Protected methods

        protected abstract void Initialize();

        protected abstract void RunTask(Dictionary<string, string> parameters);

        #endregion
    }
}
