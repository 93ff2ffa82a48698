/*
 * Looks up typed settings by key, first in the injected setting and then in the global
 * configuration. Both lookups use ApplicationCode.Unknown.
 */
using Renlaza.Common.Entities;
using Renlaza.Common.Infrastructure;
using Renlaza.Common.Interfaces;

namespace Renlaza.Agent.Update.Client.Installer.Infrastructure
{
    public class ConfigurationSettings : IConfigurationSettings
    {
        #region Private

        private readonly ICommonConfiguration<ISetting> _globalSetting;
        private readonly ISetting _setting;

        #endregion

        #region Constructors

        public ConfigurationSettings(ICommonConfiguration<ISetting> globalSetting, ISetting setting)
        {
            _globalSetting = globalSetting;
            _setting = setting;
        }

        #endregion

        #region Methods

        public T Get<T>(string key)
        {
            // The fallback only takes effect when this result is null. For a non-nullable value
            // type such as int, a missing key yields its default (for example 0), which is never
            // null, so the global lookup is skipped.
            var value = _setting.GetValue<T>(key, ApplicationCode.Unknown);
            if (value == null)
            {
                value = _globalSetting.Value.GetValue<T>(key, ApplicationCode.Unknown);
            }

            return value;
        }

        #endregion
    }
}
