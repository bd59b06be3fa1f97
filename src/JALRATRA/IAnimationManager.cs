/*
 * An empty service interface that lets the animation manager be held and looked up by this type.
 */
namespace JALRATRA
{
    public interface IAnimationManager : IService
    {
    }
}
