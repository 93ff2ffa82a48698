/*
 * Checks the stored-installer side against a TestClient's SQLite database: finding the stored
 * version, recording a download, and failing when the table is absent. It also checks how settings
 * are looked up. The database tests create AAU_INSTALLER with TestClient.CreateDatabase, except
 * the one that must find no table. The settings test needs neither the server's answers nor the
 * database; it only builds the container from an in-memory configuration.
 */
using MediatR;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Renlaza.Agent.Update.Client.Installer.Infrastructure;
using Renlaza.Agent.Update.Client.StoredInstaller;
using Renlaza.Agent.Update.Client.StoredInstaller.Commands;
using Renlaza.Update.Client.Tasks;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xunit;

namespace Renlaza.Agent.Update.Client.Tests
{
    /// <summary>
    /// The stored installers in table AAU_INSTALLER, and the settings, through the container that AddContainerAgentUpdateClient fills.
    /// </summary>
    public class StoredInstallerTests
    {
        [X64Fact]
        public async Task StoredVersionIsFoundWhateverTheCaseAndNullWhenNoneIsStored()
        {
            await using var client = await TestClient.StartAsync();
            client.CreateDatabase();
            // The row is inserted as 'Agent' and looked up as 'AGENT', so the lookup must ignore
            // case.
            client.Query("INSERT INTO AAU_INSTALLER (installer_identifier, file_name, version, modification_date) VALUES ('Agent', 'agent.msi', '1.2.0', '2026-01-01 00:00:00')");
            var storageManager = client.Services.GetRequiredService<IStorageManager>();

            var stored = await storageManager.GetLatestVersionFromStorage("AGENT");

            Assert.Equal(("agent.msi", "1.2.0"), (stored.FileName, stored.Version));
            // An identifier with no row must give null rather than throw.
            Assert.Null(await storageManager.GetLatestVersionFromStorage("other"));
        }

        [X64Fact]
        public async Task RecordAddsANewInstallerAndUpdatesAKnownOne()
        {
            await using var client = await TestClient.StartAsync();
            client.CreateDatabase();
            var mediator = client.Services.GetRequiredService<IMediator>();

            var added = await mediator.Send(new UpdateStoredInstallerCommand.Request { InstallerIdentifier = "agent", FileName = "agent-1.msi", Version = "1.0.0" });
            // The date of the first write is kept to show that the second command rewrites it.
            var addedDate = client.Query("SELECT CAST(modification_date AS TEXT) FROM AAU_INSTALLER");
            // The case differs on purpose. 'AGENT' must match the 'agent' row and update it rather
            // than add a second row, which the single-row result below checks.
            var updated = await mediator.Send(new UpdateStoredInstallerCommand.Request { InstallerIdentifier = "AGENT", FileName = "agent-2.msi", Version = "2.0.0" });

            Assert.True(added.Success && updated.Success);
            // One row only. It keeps the identifier as first written, 'agent', and holds the
            // second file name and version.
            Assert.Equal(["agent|agent-2.msi|2.0.0"], client.Query("SELECT installer_identifier, file_name, version FROM AAU_INSTALLER"));
            Assert.NotEqual(addedDate, client.Query("SELECT CAST(modification_date AS TEXT) FROM AAU_INSTALLER"));
        }

        [X64Fact]
        public async Task RecordWithoutTheTableAnswersNoSuccess()
        {
            // CreateDatabase is not called, so the table is absent. The command must report
            // Success false rather than throw.
            await using var client = await TestClient.StartAsync();

            var response = await client.Services.GetRequiredService<IMediator>().Send(new UpdateStoredInstallerCommand.Request { InstallerIdentifier = "agent", FileName = "agent.msi", Version = "1.0.0" });

            Assert.False(response.Success);
        }

        /// <summary>
        /// A plain Fact, since reading settings opens no database.
        /// </summary>
        [Fact]
        public void SettingsTakeTheTasksOwnValueThenTheCommonOne()
        {
            var task = new DownloadAgentBaseTask();
            // RenlazaAgentUpdateWebApiUrl is set in both sections, while
            // AgentDownloadStorageConfiguration is set only in Common. One lookup therefore shows
            // the Task section winning, and the other shows the fallback to Common.
            task.Build(new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
            {
                ["Task:RenlazaAgentUpdateWebApiUrl"] = "http://127.0.0.1:5080/task",
                ["Common:RenlazaAgentUpdateWebApiUrl"] = "http://127.0.0.1:5080/common",
                ["Common:AgentDownloadStorageConfiguration"] = "storage",
            }).Build());
            var settings = task.Services.GetRequiredService<IConfigurationSettings>();

            Assert.Equal("http://127.0.0.1:5080/task", settings.Get<string>("RenlazaAgentUpdateWebApiUrl"));
            Assert.Equal("storage", settings.Get<string>("AgentDownloadStorageConfiguration"));
        }
    }
}
