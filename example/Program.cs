// Does the task host's part: turns the key=value arguments into the task's parameters and runs a DownloadAgentTask
// with the settings in appsettings.json of the folder it runs in.
// cd example && dotnet run -- ApplicationCode=1 ApplicationVersion=1.0.0 InstallerList=agent,agent-service
using Microsoft.Extensions.Configuration;
using Renlaza.Update.Client.Tasks;
using System.IO;
using System.Linq;

// Splitting at the first '=' only keeps later '=' signs in the value; an argument without '=' or a
// repeated key throws.
var parameters = args.Select(argument => argument.Split('=', 2)).ToDictionary(pair => pair[0], pair => pair[1]);
var configuration = new ConfigurationBuilder().AddJsonFile(Path.GetFullPath("appsettings.json")).Build();
new DownloadAgentTask().Execute(configuration, parameters);
