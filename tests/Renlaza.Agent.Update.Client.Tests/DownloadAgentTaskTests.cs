/*
 * Runs DownloadAgentTask three times against one TestClient, as the example program does, and
 * checks the storage folder and the AAU_INSTALLER rows after each run. The first run must store
 * each installer's bytes under storage/AgentUpdate/<identifier> and add one row for each. The
 * second run, with nothing new on the server, must leave the rows and the files' write times as
 * they were. The third run comes after agent 1.10.0 appears, and must replace only the agent file
 * and the agent row.
 */
using Renlaza.Update.Client.Tasks;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace Renlaza.Agent.Update.Client.Tests
{
    /// <summary>
    /// The whole job, run as a task host runs it.
    /// </summary>
    public class DownloadAgentTaskTests
    {
        /// <summary>
        /// X64Fact skips this test on any architecture but x64, because the task opens the SQLite
        /// database.
        /// </summary>
        [X64Fact]
        public async Task RunsKeepTheNewestInstallersInStorageAndTheirRows()
        {
            await using var client = await TestClient.StartAsync();
            client.CreateDatabase();
            client.AddInstaller("agent", "1.9.0", "agent-1.9.0.msi", "agent 1.9.0");
            client.AddInstaller("service", "2.0.0", "service-2.0.0.msi", "service 2.0.0");
            var parameters = new Dictionary<string, string> { ["ApplicationCode"] = "1", ["ApplicationVersion"] = "1.0.0", ["InstallerList"] = "agent,service" };
            // TestClient.Query joins the columns with '|'. The date is cast to text so that the
            // rows of two runs compare as plain strings. Ordering by id keeps the rows in the
            // order the assertions index them: agent first, then service.
            const string Rows = "SELECT installer_identifier, file_name, version, CAST(modification_date AS TEXT) FROM AAU_INSTALLER ORDER BY id";
            string Stored(string identifier) => File.ReadAllText(Path.Combine(client.Folder, "storage", "AgentUpdate", identifier));
            DateTime Written(string identifier) => File.GetLastWriteTimeUtc(Path.Combine(client.Folder, "storage", "AgentUpdate", identifier));

            new DownloadAgentTask().Execute(client.Configuration, parameters);
            var first = client.Query(Rows);
            // The write times are read before the second run so that it can show the files were
            // not rewritten.
            var written = (Written("agent"), Written("service"));

            Assert.Equal(("agent 1.9.0", "service 2.0.0"), (Stored("agent"), Stored("service")));
            // StartsWith, because the last column holds the time of the run.
            Assert.StartsWith("agent|agent-1.9.0.msi|1.9.0|", first[0]);
            Assert.StartsWith("service|service-2.0.0.msi|2.0.0|", first[1]);
            Assert.Equal(2, first.Count);

            new DownloadAgentTask().Execute(client.Configuration, parameters);

            Assert.Equal(first, client.Query(Rows));
            Assert.Equal(written, (Written("agent"), Written("service")));

            // 1.10.0 must count as newer than 1.9.0. A comparison of the text would rank them the
            // other way, since '1.10.0' sorts before '1.9.0'.
            client.AddInstaller("agent", "1.10.0", "agent-1.10.0.msi", "agent 1.10.0");
            new DownloadAgentTask().Execute(client.Configuration, parameters);
            var last = client.Query(Rows);

            Assert.Equal(("agent 1.10.0", "service 2.0.0"), (Stored("agent"), Stored("service")));
            Assert.StartsWith("agent|agent-1.10.0.msi|1.10.0|", last[0]);
            // The service row, its date included, must not change when only the agent has a newer
            // version.
            Assert.Equal(first[1], last[1]);
        }
    }
}
