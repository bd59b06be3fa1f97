/*
 * An empty service interface that lets LeaderboardManager be held and looked up by this type.
 */
namespace JALRATRA
{
    public interface ILeaderboardManager : IService
    {
    }
}
