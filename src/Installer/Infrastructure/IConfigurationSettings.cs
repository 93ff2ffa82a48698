/*
 * Abstracts typed lookup of configuration values by key, as the REST client does for its base URL.
 */
namespace Renlaza.Agent.Update.Client.Installer.Infrastructure
{
    public interface IConfigurationSettings
    {
        T Get<T>(string key);
    }
}
