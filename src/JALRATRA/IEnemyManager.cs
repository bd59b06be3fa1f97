/*
 * A service exposing the fight's counters (wave, knockouts, boss knockouts, kills and gems) and
 * two explosion objects. Only the wave, KO, kill and Khanage-maximum values can be set from
 * outside.
 */
using UnityEngine;

namespace JALRATRA
{
    public interface IEnemyManager : IService
    {
        int CurrentWaveNumber { get; set; }
        int KOCounter { get; set; }
        int BossKOCounter { get; }
        int KilledEnemies { get; set; }
        int KhanageMaxValue { get; set; }
        int GainedGems { get; }
        int GetBossLives { get; }
        int GetEnemyTypeSwitcher { get; }
        GameObject GetNormalMinionExplosion { get; }
        GameObject GetBombMinionExplosion { get; }
    }
}
