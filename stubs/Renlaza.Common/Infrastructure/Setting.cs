// Stand-in for the maker's framework (Renlaza.Common), which is not to be had:
// settings read from a section of the host's configuration (for example a JSON file).
using Microsoft.Extensions.Configuration;
using Renlaza.Common.Entities;
using Renlaza.Common.Interfaces;

namespace Renlaza.Common.Infrastructure
{
    public interface ICommonConfiguration<T>
    {
        T Value { get; }
    }

    public class Setting : ISetting, ICommonConfiguration<ISetting>
    {
        #region Private

        private readonly IConfiguration Configuration;

        #endregion

        #region Constructors

        public Setting(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        #endregion

        #region Methods

        public ISetting Value => this;

        public T GetValue<T>(string key, ApplicationCode applicationCode)
        {
            return Configuration.GetValue<T>(key)!;
        }

        #endregion
    }
}
