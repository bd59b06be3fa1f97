
/*
 * A service that gives access to the player's saved PlayerData, a flag telling whether it has
 * loaded, and a save call.
 */
namespace JALRATRA
{
    public interface IDataManager : IService
    {
        bool IsDataLoad { get; }
        PlayerData PlayerInfo { get; set; }
        void SavePlayerData();
    }
}
