using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Renlaza.Agent.Update.Client.Installer.Commands;
using Renlaza.Agent.Update.Client.Installer.RestClient;
using Renlaza.Agent.Update.Client.StoredInstaller;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace Renlaza.Agent.Update.Client.Tests
{
    /// <summary>
    /// The client's calls to the update web API, through the container that AddContainerAgentUpdateClient fills.
    /// </summary>
    public class InstallerTests
    {
        private static async Task<TestClient> StartAsync()
        {
            var client = await TestClient.StartAsync();
            client.AddInstaller("agent", "1.9.0", "agent-1.9.0.msi", "old");
            client.AddInstaller("agent", "1.10.0", "agent-1.10.0.msi", "new");
            return client;
        }

        [Fact]
        public async Task LatestVersionFromServerIsTheHighestOneAndAnUnknownInstallerFails()
        {
            await using var client = await StartAsync();
            var services = client.Services;
            var storageManager = services.GetRequiredService<IStorageManager>();

            var latest = await storageManager.GetLatestVersionFromServer("agent", 1, "1.0.0");

            Assert.Equal(("agent-1.10.0.msi", "agent", "1.10.0"), (latest.FileName, latest.Identifier, latest.Version));
            // Url has no path after the host and port. The next check therefore shows that the
            // rest client's base URL is the configured Url with one '/' added.
            Assert.DoesNotContain("/", client.Url.Replace("http://", ""));
            Assert.Equal(client.Url + "/", services.GetRequiredService<IRestClient>().GetBaseUrl());
            await Assert.ThrowsAsync<HttpRequestException>(() => storageManager.GetLatestVersionFromServer("unknown", 1, "1.0.0"));
        }

        [Fact]
        public async Task DownloadGivesTheServersBytesAndFileName()
        {
            await using var client = await StartAsync();

            // Asks for 1.9.0, which is not the newest version, so the bytes read back must be
            // "old".
            var download = await client.Services.GetRequiredService<IStorageManager>().DownloadLatestVersionFromServer("agent", "1.9.0");

            Assert.True(download.Success);
            Assert.Equal("agent-1.9.0.msi", download.FileName);
            Assert.Equal("old", new StreamReader(download.Installer).ReadToEnd());
        }

        [Fact]
        public async Task ListGivesEachVersionOfTheInstaller()
        {
            await using var client = await StartAsync();

            // Goes through MediatR instead of IStorageManager, so this also checks that the
            // command's handler is registered in the container.
            var list = await client.Services.GetRequiredService<IMediator>().Send(new GetInstallerListCommand.Request { ApplicationCode = 1, InstallerIdentifier = "agent", ProductVersion = "1.0.0" });

            // The versions come back in the server's order, 1.9.0 before 1.10.0, which is numeric
            // order and not text order.
            Assert.Equal(["1.9.0", "1.10.0"], list.Select(installer => installer.Version));
            Assert.Equal(["agent-1.9.0.msi", "agent-1.10.0.msi"], list.Select(installer => installer.FileName));
        }
    }
}
