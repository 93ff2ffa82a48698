// Stand-in for the maker's framework (Renlaza.Common), which is not to be had.
using Renlaza.Common.Entities;

namespace Renlaza.Common.Interfaces
{
    public interface ISetting
    {
        T GetValue<T>(string key, ApplicationCode applicationCode);
    }
}
