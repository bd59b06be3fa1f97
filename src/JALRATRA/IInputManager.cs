
/*
 * A service whose IsInputEnabled flag InputManager sets when a game or tutorial begins.
 */
namespace JALRATRA
{
    public interface IInputManager : IService
    {
        bool IsInputEnabled { get; set; }
    }
}
