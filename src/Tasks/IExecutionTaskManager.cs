using System.Collections.Generic;
using System.Threading.Tasks;

namespace Renlaza.Agent.Update.Client.Tasks
{
    /// <summary>
    /// Interface for executing a list of scheduled tasks related to installer downloads.
    /// </summary>
    public interface IExecutionTaskManager
    {
        /// <summary>
        /// Takes the installer identifiers, application code and product version for the tasks.
        /// </summary>
        void Init(List<string> installerList, int applicationCode, string productVersion);
        Task Run();
    }
}
