/*
 * Loads and saves the player's progress as a JSON PlayerData record in a text file under the
 * application's persistent data folder. Update runs a small stepped loader: while nothing is
 * loaded, every 0.2 s it runs the next step. Step 0 reads the file, and the following step raises
 * onLoadData and sets the loaded flag. SavePlayerData writes only after that flag is set, so
 * defaults never overwrite a file that has not yet been read. It also submits the best KO scores
 * to two leaderboards.
 */
using UnityEngine;
using System.Text;
using System.IO;
using Newtonsoft.Json;

namespace JALRATRA
{
    public class DataManager : IDataManager
    {
        #region EVENTS
        /// <summary>
        /// Raised by the final loading step, just before the loaded flag is set.
        /// </summary>
        public event ChangeData onLoadData;
        public delegate void ChangeData();
        #endregion



        int _numData = 0;
        float _timer;
        private string allText;
        /// <summary>
        /// Static, so every DataManager instance shares the loaded state.
        /// </summary>
        public static bool _dataIsLoaded = false;
        public bool IsDataLoad { get { return _dataIsLoaded; } }
        PlayerData _playerData;

        public PlayerData PlayerInfo
        {
            get { return _playerData; }
            set { _playerData = value; }
        }

        /// <summary>
        /// Starts from default PlayerData, so PlayerInfo is usable before loading and stays at
        /// defaults when the file is missing or empty.
        /// </summary>
        public DataManager()
        {
            _playerData = new PlayerData();
        }

        #region IService
        public void Init()
        {
           
        }

        public void Update()
        {
            if (!_dataIsLoaded)
            {
                // At 60 fps about 13 frames pass before each step, so loading completes after two
                // steps, roughly 0.4 s.
                _timer += Time.deltaTime;
                if (_timer > 0.2f)
                {
                    _timer = 0;
                    LoadingData(_numData);
                    _numData++;
                }
            }
        }
        #endregion

        private void LoadingData(int step)
        {
            switch (step)
            {
                case 0:
                    LoadPlayerData();
                    break;
                default:
                    onLoadData();
                    _dataIsLoaded = true;
                    // Resetting the step means loading would restart at step 0 if the flag were
                    // cleared.
                    _numData = 0;
                    break;
            }
        }

        /// <summary>
        /// Get Save Data
        /// </summary>
        public void LoadPlayerData()
        {
            if (File.Exists(Application.persistentDataPath + "/" + "playerData" + ".txt"))
            {
                // Lines are joined without separators before parsing, which leaves JSON unchanged,
                // since line breaks in JSON are only whitespace between tokens.
                string[] fileData = File.ReadAllLines(Application.persistentDataPath + "/" + "playerData" + ".txt");
                allText = string.Empty;

                if (fileData.Length > 0)
                {
                    foreach (string line in fileData)
                    {
                        allText += line;
                    }

                    _playerData = JsonConvert.DeserializeObject<PlayerData>(allText);
                }
                else
                {
                    // An empty or missing file is created empty and the defaults are kept; the
                    // first save fills it.
                    new FileStream(Application.persistentDataPath + "/" + "playerData" + ".txt", FileMode.Create, FileAccess.Write).Close();
                }
            }
            else
            {
                new FileStream(Application.persistentDataPath + "/" + "playerData" + ".txt", FileMode.Create, FileAccess.Write).Close();
            }
        }

        /// <summary>
        /// Save player data
        /// </summary>
        public void SavePlayerData()
        {
            if(_dataIsLoaded) // если данные загружены, то сохраняем
            {
                // upload leaderboards
                (AppJALRATRA.Get<ILeaderboardManager>() as LeaderboardManager).OnAddScoreToLeaderBorad("YOUR_LEADERBOARD_ID_GAME", PlayerInfo.gameBestKO); // итоги рандомной игры
                (AppJALRATRA.Get<ILeaderboardManager>() as LeaderboardManager).OnAddScoreToLeaderBorad("YOUR_LEADERBOARD_ID_MINIGAME", PlayerInfo.miniGameBestKO); // итоги минигры

                // Следующие строки необходимо для FIXBUG #66928
                (AppJALRATRA.Get<ILeaderboardManager>() as LeaderboardManager).OnAddScoreToLeaderBorad("YOUR_LEADERBOARD_ID_GAME", PlayerInfo.gameBestKO); // итоги рандомной игры
                (AppJALRATRA.Get<ILeaderboardManager>() as LeaderboardManager).OnAddScoreToLeaderBorad("YOUR_LEADERBOARD_ID_MINIGAME", PlayerInfo.miniGameBestKO);

                // Compact JSON encoded as UTF-8. FileMode.Create truncates any existing file, so
                // the whole record is rewritten.
                var json = JsonConvert.SerializeObject(_playerData, Formatting.None); // preparate for save as json string
                var fs = new FileStream(Application.persistentDataPath + "/" + "playerData" + ".txt", FileMode.Create);
                var bytes = Encoding.UTF8.GetBytes(json);
                fs.Write(bytes, 0, bytes.Length);
                fs.Close();
            }
        }

        /// <summary>
        /// Reset playerdata file
        /// </summary>
        public void ResetPlayersData()
        {
            // Removes both save files, while the in-memory PlayerInfo is left unchanged.
            File.Delete(Application.persistentDataPath + "/" + "playerData" + ".txt");
            File.Delete(Application.persistentDataPath + "/" + "gamesData" + ".txt");
        }
    }
}
