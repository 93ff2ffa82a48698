/*
 * Sends HTTP GET requests to the update web API, whose base URL comes from the
 * "RenlazaAgentUpdateWebApiUrl" setting. GetAsync reads JSON replies, while GetAsyncFile returns
 * the reply body as a stream together with a file name. Each call builds its own HttpClient from
 * GetBaseUrl, and a non-success status throws before any reading starts.
 */
using Renlaza.Agent.Update.Client.Installer.Commands;
using Renlaza.Agent.Update.Client.Installer.RestClient;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Renlaza.Agent.Update.Client.Installer.Infrastructure
{
    using System;

    internal class RestClient : IRestClient
    {
        #region Private

        private readonly IConfigurationSettings _configurationSettings;

        #endregion

        #region Constructors

        public RestClient(IConfigurationSettings configurationSettings)
        {
            _configurationSettings = configurationSettings;
        }

        #endregion

        #region Methods

        public async Task<TResult> GetAsync<TResult>(string endpoint)
        {
            // Case-insensitive matching lets a JSON name such as "fileName" fill a FileName
            // property.
            var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
            // Only this JSON call sets a five-minute timeout. The file download leaves HttpClient
            // at its default timeout.
            var client = new HttpClient
            {
                BaseAddress = new Uri(GetBaseUrl()),
                Timeout = TimeSpan.FromMinutes(5)
            };

            var response = await client.GetAsync(endpoint);
            response.EnsureSuccessStatusCode();
            var responseBody = JsonNode.Parse(await response.Content.ReadAsStringAsync());

            // When the body has a "content" property, only that value is deserialized. For
            // example, {"content":{"version":"2.1"}} is read as {"version":"2.1"}, and a body
            // without that property is read whole.
            return JsonSerializer.Deserialize<TResult>(responseBody["content"] == null ? responseBody.ToString() : responseBody["content"].ToString(), options);
        }

        public async Task<GetInstallerCommand.Response> GetAsyncFile(string endpoint)
        {
            var client = new HttpClient
            {
                BaseAddress = new Uri(GetBaseUrl()),
            };

            var response = await client.GetAsync(endpoint);
            response.EnsureSuccessStatusCode();

            // The server's Content-Disposition file name is used when present; otherwise the name
            // is "installer.exe".
            string fileName = response.Content.Headers.ContentDisposition?.FileName ?? "installer.exe";

            // The body is handed back as a stream without being read here; StorageManager later
            // copies it into storage.
            var fileStream = await response.Content.ReadAsStreamAsync();

            return new GetInstallerCommand.Response { FileName = fileName, Installer = fileStream, Success = true };
        }

        public string GetBaseUrl()
        {
            var url = _configurationSettings.Get<string>("RenlazaAgentUpdateWebApiUrl");
            if (!url.EndsWith("/"))
            {
                url += "/";
            }
            return url;
        }
        #endregion
    }
}
