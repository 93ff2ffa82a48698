using System.Collections.Generic;
using System.Linq;

namespace Renlaza.Update.Client.Tasks
{
    public class DownloadAgentTask : DownloadAgentBaseTask
    {
        #region Overridden protected methods

        /// <summary>
        /// Takes ApplicationCode (a number), ApplicationVersion and InstallerList (identifiers separated by commas)
        /// from the task's parameters, then runs the download.
        /// </summary>
        protected override void RunTask(Dictionary<string, string> parameters)
        {
            // A missing key throws KeyNotFoundException and a non-numeric code throws
            // FormatException, before anything downloads.
            CurrentApplicationCode = int.Parse(parameters["ApplicationCode"]);
            CurrentApplicationVersion = parameters["ApplicationVersion"];
            // No trimming: "agent, service" yields " service", and a trailing comma adds an empty
            // identifier.
            InstallerList = parameters["InstallerList"].Split(',').ToList();
            base.RunTask(parameters);
        }

        #endregion
    }
}
