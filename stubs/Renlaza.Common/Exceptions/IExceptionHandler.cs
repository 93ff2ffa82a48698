// Stand-in for the maker's framework (Renlaza.Common), which is not to be had.
namespace Renlaza.Common.Exceptions
{
    public interface IExceptionHandler
    {
    }

    public class ExceptionHandler : IExceptionHandler
    {
    }
}
