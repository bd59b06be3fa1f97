
/*
 * A service that takes debug messages through LogDebug.
 */
namespace JALRATRA
{
    public interface IDebugManager : IService
    {
        void LogDebug(string message);
    }
}
