// Stand-in for the maker's framework (Renlaza.Common), which is not to be had.
namespace Renlaza.Common.Entities
{
    public enum ApplicationCode
    {
        Unknown = 0
    }
}
