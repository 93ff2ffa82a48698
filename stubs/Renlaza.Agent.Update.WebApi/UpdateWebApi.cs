// Stand-in for the maker's update web API, which is not to be had: it serves the installers of a folder
// laid out as <folder>/<installerIdentifier>/<version>/<file name>, every answer computed from that folder.
// Start: dotnet run --project stubs/Renlaza.Agent.Update.WebApi -- --urls http://127.0.0.1:5080 --folder <folder>
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using System;
using System.IO;
using System.Linq;

namespace Renlaza.Agent.Update.WebApi
{
    public static class UpdateWebApi
    {
        #region Public methods

        public static void Main(string[] args)
        {
            Build(args).Run();
        }

        public static WebApplication Build(string[] args)
        {
            var app = WebApplication.CreateBuilder(args).Build();
            var folder = app.Configuration["folder"] ?? throw new ArgumentException("--folder is required");

            app.MapGet("api/Installer/latest", (string installerIdentifier) =>
            {
                var installers = List(folder, installerIdentifier);
                return installers.Length == 0 ? Results.NotFound() : Results.Ok(new { content = installers.Last() });
            });
            app.MapGet("api/Installer/list", (string installerIdentifier) =>
            {
                var installers = List(folder, installerIdentifier);
                return installers.Length == 0 ? Results.NotFound() : Results.Ok(new { content = installers });
            });
            app.MapGet("api/Installer", (string version, string installerIdentifier) =>
            {
                var installer = List(folder, installerIdentifier).FirstOrDefault(installer => installer.Version == version);
                return installer == null
                    ? Results.NotFound()
                    : Results.File(Path.Combine(folder, installerIdentifier, version, installer.FileName), "application/octet-stream", installer.FileName);
            });
            return app;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Each version of the installer that holds a file, lowest version first.
        /// </summary>
        private static Installer[] List(string folder, string installerIdentifier)
        {
            var path = Path.Combine(folder, installerIdentifier);
            if (!Directory.Exists(path))
            {
                return [];
            }

            return Directory.GetDirectories(path)
                .Select(versionPath => (Version: Path.GetFileName(versionPath), File: Directory.GetFiles(versionPath).FirstOrDefault()))
                .Where(entry => entry.File != null)
                .OrderBy(entry => Version.Parse(entry.Version))
                .Select(entry => new Installer(Path.GetFileName(entry.File!), installerIdentifier, $"api/Installer?version={entry.Version}&installerIdentifier={installerIdentifier}", entry.Version))
                .ToArray();
        }

        private record Installer(string FileName, string Identifier, string Url, string Version);

        #endregion
    }
}
