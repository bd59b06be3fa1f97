/*
 * An empty service interface. InputManager looks up TouchEventManager by this type to get its
 * swipe events.
 */
namespace JALRATRA
{
    public interface ITouchEventManager : IService
    {
    }
}
