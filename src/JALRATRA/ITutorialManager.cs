/*
 * An empty service interface that lets the tutorial manager be held and looked up by type.
 */
namespace JALRATRA
{
    public interface ITutorialManager : IService
    {
    }
}
