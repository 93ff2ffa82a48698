/*
 * Runs the installer update task inside the shared task framework. Configure registers the update
 * client services, Initialize resolves the execution task manager, and RunTask passes it the
 * installer list, application code and version before blocking until all installers have been
 * checked. The three protected fields are never assigned here, so they must be set before RunTask
 * runs.
 */
using Renlaza.Agent.Update.Client.StoredInstaller.Infraestructure;
using Renlaza.Agent.Update.Client.Tasks;
using Renlaza.Common.Infrastructure;
using Renlaza.Extensions.Builder;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.Generic;

namespace Renlaza.Update.Client.Tasks
{
    public class DownloadAgentBaseTask : TaskContext
    {
        #region Properties

        /// <summary>
        /// These are passed to Init as they stand, so an unset list or version reaches the manager
        /// as null.
        /// </summary>
        protected int CurrentApplicationCode;
        protected string? CurrentApplicationVersion;
        protected List<string>? InstallerList;
        private IExecutionTaskManager? _executionTaskManager;

        #endregion

        #region Overridden protected methods

        public override void Configure(DefaultApplicationBuilder builder)
        {
            builder.Services.AddContainerAgentUpdateClient();
        }

        protected override void Initialize()
        {
            // GetRequiredService throws if the registration from Configure is missing, so
            // Configure must have run on the same service collection first.
            _executionTaskManager = Services.GetRequiredService<IExecutionTaskManager>();
        }

        protected override void RunTask(Dictionary<string, string> parameters)
        {
            _executionTaskManager!.Init(InstallerList!, CurrentApplicationCode, CurrentApplicationVersion!);
            // Wait blocks the task thread until every installer is processed. A failure comes out
            // wrapped in an AggregateException.
            _executionTaskManager.Run().Wait();
        }

        #endregion
    }
}
