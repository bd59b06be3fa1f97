
/*
 * A service that calls an OnTimerHandler with its parameters when the timer runs out, once or in a
 * loop. StopTimer is keyed by handler.
 */
namespace JALRATRA
{
    public interface ITimerManager : IService
    {
        void AddTimer(OnTimerHandler handler, object[] parameters = null, float time = 1, bool loop = false);
        void StopTimer(OnTimerHandler handler);
    }
}
