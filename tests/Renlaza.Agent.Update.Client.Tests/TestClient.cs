using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Renlaza.Agent.Update.WebApi;
using Renlaza.Update.Client.Tasks;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Xunit;

namespace Renlaza.Agent.Update.Client.Tests
{
    /// <summary>
    /// A temporary folder with the update web API stand-in serving its "server" folder on 127.0.0.1,
    /// a "storage" folder and a SQLite database, and the host configuration that points at them.
    /// </summary>
    internal sealed class TestClient : IAsyncDisposable
    {
        /// <summary>
        /// The folder is created when the instance is constructed, so each TestClient has one of
        /// its own: the prefix followed by a random part.
        /// </summary>
        public readonly string Folder = Directory.CreateTempSubdirectory("agent-update-").FullName;
        /// <summary>
        /// Stays empty until StartAsync reads the bound address. Configuration and Services read
        /// it, so they point at the server only after StartAsync.
        /// </summary>
        public string Url = string.Empty;
        private WebApplication? Server;

        public static async Task<TestClient> StartAsync()
        {
            var client = new TestClient();
            client.Server = UpdateWebApi.Build(["--urls", "http://127.0.0.1:0", "--folder", Path.Combine(client.Folder, "server")]);
            await client.Server.StartAsync();
            client.Url = client.Server.Urls.First();
            return client;
        }

        /// <summary>
        /// Built anew on each read, so it always carries the current Url. The Task section holds
        /// the web API URL, and the Common section holds the storage root and the connection
        /// string; these are the two sections that TaskContext.Build reads.
        /// </summary>
        public IConfiguration Configuration => new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["Task:RenlazaAgentUpdateWebApiUrl"] = Url,
            ["Common:AgentDownloadStorageConfiguration"] = Path.Combine(Folder, "storage"),
            ["Common:ConnectionString"] = $"Data Source={Path.Combine(Folder, "agentupdate.db")}",
        }).Build();

        /// <summary>
        /// The container of a task built on this configuration, as the task host builds it.
        /// </summary>
        public IServiceProvider Services
        {
            // Each read builds a new task and therefore a new container, separate from the
            // container of any other read.
            get
            {
                var task = new DownloadAgentBaseTask();
                task.Build(Configuration);
                return task.Services;
            }
        }

        public void AddInstaller(string identifier, string version, string fileName, string content)
        {
            Directory.CreateDirectory(Path.Combine(Folder, "server", identifier, version));
            File.WriteAllText(Path.Combine(Folder, "server", identifier, version, fileName), content);
        }

        public void CreateDatabase()
        {
            // Runs the AAU_INSTALLER script from the test output folder. Opening the connection in
            // Query creates the database file if it does not exist yet.
            Query(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "StoredInstaller", "Infraestructure", "AAU_INSTALLER.sql")));
        }

        public List<string> Query(string sql)
        {
            // A new connection is opened for each call and closed on return, so the test holds no
            // connection while the task runs.
            using var connection = new SQLiteConnection($"Data Source={Path.Combine(Folder, "agentupdate.db")}");
            connection.Open();
            // Statements that return no rows, such as the INSERT and the table script, also go
            // through the reader and give an empty list.
            using var reader = new SQLiteCommand(sql, connection).ExecuteReader();
            var rows = new List<string>();
            while (reader.Read())
            {
                // Each row becomes its columns joined by '|': agent, agent-1.9.0.msi and 1.9.0
                // give 'agent|agent-1.9.0.msi|1.9.0'.
                rows.Add(string.Join("|", Enumerable.Range(0, reader.FieldCount).Select(reader.GetValue)));
            }
            return rows;
        }

        public async ValueTask DisposeAsync()
        {
            // The server is stopped before the folder goes, so nothing serves from the folder
            // while it is deleted.
            if (Server != null)
            {
                await Server.DisposeAsync();
            }
            // A recursive delete removes the server files, the storage folder and the database
            // together.
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// A test that reaches SQLite: System.Data.SQLite ships its native SQLite.Interop for x64 only.
    /// </summary>
    public sealed class X64FactAttribute : FactAttribute
    {
        public X64FactAttribute()
        {
            // On any other architecture the test is reported as skipped, not failed.
            if (RuntimeInformation.ProcessArchitecture != Architecture.X64)
            {
                Skip = $"Reaches SQLite, whose native SQLite.Interop ships for x64 only; none is served for {RuntimeInformation.ProcessArchitecture}";
            }
        }
    }
}
