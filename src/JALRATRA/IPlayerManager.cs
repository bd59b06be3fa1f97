/*
 * A service exposing the player's progress and fight state: level, experience, gems and KO totals,
 * lives, power-up counts, best scores, the player object with its textures, idle positions and
 * trails, and UI choices such as the shop element. Level, experience, gems and KO are read-only,
 * so outside code changes the totals only through ChangeExperience, ChangeGems and ChangeKO. Those
 * methods take an int while the totals they change are long.
 */
using PigeonCoopToolkit.Effects.Trails;
using UnityEngine;

namespace JALRATRA
{
    public interface IPlayerManager : IService
    {
        int GetLevel { get; }
        int GetLevelXP { get; set; }
        long GetExperience { get; }
        int GetXPToNextLevel { get; }
        long GetGems { get; }
        long GetKo { get; }
        int GetLives { get; set; }
        int GetBeltMultyple { get; }
        int GetCurrentTexture { get; set; }
        Texture[] GetPlayerTextures { get; }
        GameObject GetPlayerGameobject { get; }
        float[] GetPlayerIdlePos { get; }
        /// <summary>
        /// SmoothTrail is PigeonCoopToolkit's trail component, which is why that namespace is
        /// imported.
        /// </summary>
        SmoothTrail[] GetTrail { get; }
        int GetAllHealthUp { get; set; }
        int GetAllShieldUp { get; set; }
        int GetCurrentHealthUp { get; set; }
        int GetCurrentShieldhUp { get; set; }
        bool GetIsBlockedNow { get; }
        bool GetIsShieldPoweredUp { get; }
        int GetBestGameKO { get; set; }
        float GetBestGameTime { get; set; }
        int GetBestMiniGameKO { get; set; }
        int GetMiniGameKOCounter { get; set; }
        int GetShowAdMiniGameCounter { get; set; }
        int GetPanelNumber { get; set; }
        Enumerators.UIElementEnum GetShopElement { get; set; }
        bool IsTutorialCompleted { get; set; }
        void ChangeExperience(int exp);
        void ChangeGems(int gems);
        void ChangeKO(int ko);
        void CheckLevelUp();
    }
}
