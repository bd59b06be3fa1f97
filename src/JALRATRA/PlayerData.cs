/*
 * Holds everything DataManager saves: level, experience, gems and KO totals, the selected texture
 * and the tutorial flag. It also holds flags for owned skins and for trousers, Glowes, shoes and
 * belts in five colours, power-up counts, volumes, best results and first-visit flags.
 * Newtonsoft.Json writes each property under its own name. The constructor sets a new player's
 * values, and these remain for any key absent from a loaded file.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace JALRATRA
{
    public class PlayerData
    {
        /// <summary>
        /// JsonProperty marks each property for serialisation under its name. Renaming a property
        /// leaves its saved value unread and falls back to the constructor default.
        /// </summary>
        [JsonProperty]
        public int level { get; set; }
        [JsonProperty]
        public int expirience { get; set; }
        [JsonProperty]
        public int gems { get; set; }
        [JsonProperty]
        public int ko { get; set; }
        /// <summary>
        /// Index of the selected texture, starting at 0.
        /// </summary>
        [JsonProperty]
        public int currentTexture { get; set; }
        [JsonProperty]
        public bool isTutorialCompleted { get; set; }

        /// <summary>
        /// Skin ownership flags, all false for a new player.
        /// </summary>
        [JsonProperty]
        public bool isGetArgeelaSkin { get; set; }
        [JsonProperty]
        public bool isGetSuperShaolinSkin { get; set; }
        [JsonProperty]
        public bool isGetKingSkin { get; set; }
        [JsonProperty]
        public bool isGetFutureSkin { get; set; }
        [JsonProperty]
        public bool isGetLavaSkin { get; set; }

        /// <summary>
        /// Clothing ownership flags, grouped by colour, all false for a new player.
        /// </summary>
        [JsonProperty]
        public bool isGetRedTrousers { get; set; }
        [JsonProperty]
        public bool isGetRedGlowes { get; set; }
        [JsonProperty]
        public bool isGetRedShoes { get; set; }

        [JsonProperty]
        public bool isGetBlueTrousers { get; set; }
        [JsonProperty]
        public bool isGetBlueGlowes { get; set; }
        [JsonProperty]
        public bool isGetBlueShoes { get; set; }

        [JsonProperty]
        public bool isGetYellowTrousers { get; set; }
        [JsonProperty]
        public bool isGetYellowGlowes { get; set; }
        [JsonProperty]
        public bool isGetYellowShoes { get; set; }

        [JsonProperty]
        public bool isGetWhiteTrousers { get; set; }
        [JsonProperty]
        public bool isGetWhiteGlowes { get; set; }
        [JsonProperty]
        public bool isGetWhiteShoes { get; set; }

        [JsonProperty]
        public bool isGetGreenTrousers { get; set; }
        [JsonProperty]
        public bool isGetGreenGlowes { get; set; }
        [JsonProperty]
        public bool isGetGreenShoes { get; set; }

        /// <summary>
        /// Belt ownership flags for the same five colours.
        /// </summary>
        [JsonProperty]
        public bool isGetRedBelt { get; set; }
        [JsonProperty]
        public bool isGetBlueBelt { get; set; }
        [JsonProperty]
        public bool isGetYellowBelt { get; set; }
        [JsonProperty]
        public bool isGetWhiteBelt { get; set; }
        [JsonProperty]
        public bool isGetGreenBelt { get; set; }

        /// <summary>
        /// The first two counts start at 3 and the current counts at 0.
        /// </summary>
        [JsonProperty]
        public int healthUpPowerup { get; set; }
        [JsonProperty]
        public int shieldUpPowerup { get; set; }
        [JsonProperty]
        public int currentHealthUpPowerup { get; set; }
        [JsonProperty]
        public int currentShieldUpPowerup { get; set; }

        /// <summary>
        /// Volumes start at 1.
        /// </summary>
        [JsonProperty]
        public float volumeMusic { get; set; }
        [JsonProperty]
        public float volumeSound { get; set; }

        /// <summary>
        /// DataManager submits gameBestKO and miniGameBestKO to the leaderboards on every save.
        /// </summary>
        [JsonProperty]
        public float gameBestTime { get; set; }
        [JsonProperty]
        public int gameBestKO { get; set; }
        [JsonProperty]
        public int miniGameBestKO { get; set; }

        /// <summary>
        /// First-visit flags start true for a new player.
        /// </summary>
        [JsonProperty]
        public bool isFirstStart { get; set; }
        [JsonProperty]
        public bool isFirstShopEnter { get; set; }
        [JsonProperty]
        public bool isFirstMiniGameEnter { get; set; }

        /// <summary>
        /// Newtonsoft.Json also runs this constructor before applying saved values, so these are
        /// the fallbacks for missing keys.
        /// </summary>
        public PlayerData()
        {
            level = 1;
            expirience = 0;
            gems = 0;
            ko = 0;
            currentTexture = 0;
            isTutorialCompleted = false;

            isGetArgeelaSkin = false;
            isGetSuperShaolinSkin = false;
            isGetKingSkin = false;
            isGetFutureSkin = false;
            isGetLavaSkin = false;

            // Trousers
	        isGetRedTrousers = false;
            isGetRedGlowes = false;
	        isGetRedShoes = false;

	        isGetBlueTrousers = false;
	        isGetBlueGlowes = false;
	        isGetBlueShoes = false;

	        isGetYellowTrousers = false;
	        isGetYellowGlowes = false;
	        isGetYellowShoes = false;

	        isGetWhiteTrousers = false;
	        isGetWhiteGlowes = false;
	        isGetWhiteShoes = false;

	        isGetGreenTrousers = false;
	        isGetGreenGlowes = false;
	        isGetGreenShoes = false;

	        isGetRedBelt = false;
	        isGetBlueBelt = false;
	        isGetYellowBelt = false;
	        isGetWhiteBelt = false;
	        isGetGreenBelt = false;

            // Power-up counts: 3 and 3 in stock, 0 and 0 current.
            healthUpPowerup = 3;
            shieldUpPowerup = 3;
            currentHealthUpPowerup = 0;
            currentShieldUpPowerup = 0;

            // Best results start at zero, so any completed game sets a new best.
            gameBestTime = 0;
            gameBestKO = 0;
            miniGameBestKO = 0;

            isFirstStart = true;
            isFirstShopEnter = true;
            isFirstMiniGameEnter = true;

            volumeMusic = 1;
            volumeSound = 1;
        }
    }
}
