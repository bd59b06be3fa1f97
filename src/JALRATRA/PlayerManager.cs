/*
 * Runs the player character across the app's states. It keeps the saved progress record (gems, KO,
 * experience, level, belts, skin) and exposes it through properties, and it drives the player
 * model, the boss-fight double, the trails and the colored bomb effects during play. Init wires it
 * to the data and state managers. Once data loads, OnLoadStats copies the player record. Every
 * state change then goes through SetUpScene, which drops and re-adds the input, enemy, animation
 * and gameplay-state handlers and finds or spawns the right player object. During play, tapped
 * enemies are punched, colored enemies set off a bomb whose growing overlap sphere blows nearby
 * minions, and hits take lives until death. Clips are requested through PlayAnimationEvent, and
 * delayed work goes through the timer manager, whose pending callbacks are stopped on scene change
 * and on game over.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PigeonCoopToolkit.Effects.Trails;

namespace JALRATRA
{
    /// <summary>
    /// Update, the stat methods and the properties that read _playerData depend on Init having run
    /// and on OnLoadStats having copied the record.
    /// </summary>
    public class PlayerManager:IPlayerManager, IService
    {
        #region Private and protected variables

        #region Manager variables

        /// <summary>
        /// Service references fetched once in Init; SetUpScene and OnGameOver cast the input,
        /// enemy, animation and state managers to their concrete classes to subscribe to their
        /// events.
        /// </summary>
        IDataManager _dataManager;
        IInputManager _inputManager;
        IStateManager _stateManager;
        IEnemyManager _enemyManager;
        IAnimationManager _animationManager;
        ITimerManager _timerManager;
        ISoundManager _soundManager;
        /// <summary>
        /// Fetched through ITutorialManager and cast with as, so it is null if the registered
        /// service is another type; its IsActive flag keeps lives from dropping and skips the
        /// pre-wave popup in Update.
        /// </summary>
        TutorialManager _tutorialManager;
        #endregion

        #region Data variables

        /// <summary>
        /// Assigned in OnLoadStats from the data manager; most properties and all stat changes read
        /// or write its fields.
        /// </summary>
        PlayerData _playerData;

        #endregion

        #region End of manager variables
        
        /// <summary>
        /// Loaded once in Init; the main prefab is instantiated fresh on each TUTORIAL or GAME
        /// setup, and the boss prefab at most once per such setup.
        /// </summary>
        GameObject _playerPrefab;
        GameObject _playerBossFightPrefab;
        /// <summary>
        /// Cleared on each game setup, so the first FIGHT_WITH_BOSS after it spawns a new instance
        /// and later boss phases reuse it.
        /// </summary>
        GameObject _playerBoss;
        /// <summary>
        /// Belt model under the loadout player, found in LOADOUT_MENU setup; BelvitoGetBelt shows
        /// it and TimerToBeltOff hides it.
        /// </summary>
        GameObject _belt;
        /// <summary>
        /// Colored blast effects found by name on game setup and kept inactive until TimerToBlow
        /// shows the matching one.
        /// </summary>
        GameObject _redBomb;
        GameObject _blueBomb;
        GameObject _yellowBomb;
        GameObject _whiteBomb;
        GameObject _greenBomb;
        /// <summary>
        /// Points at a different object per state: the spawned player in TUTORIAL and GAME, and
        /// scene objects found by name in MAIN, LOADOUT_MENU and MINIGAME; it is null after
        /// OnGameOver.
        /// </summary>
        public GameObject _player;
        /// <summary>
        /// Taken from the spawned player's position at setup; the idle spot equals it and is where
        /// the player is snapped back for blasts, blocks and death.
        /// </summary>
        Vector3 _playerStartPos;
        Vector3 _playerIdlePos;
        Animation _playerAnim;
        Animation _playerBossAnim;
        Animator _playerLoadOutAnimator;

        /// <summary>
        /// Set to 5 on game setup and by OnRevieve and lowered only by OnHitPlayerEvent; the tap,
        /// hit and inactive handlers do nothing once it reaches 0.
        /// </summary>
        int _lives;
        /// <summary>
        /// Experience needed from the current level to the next, recomputed by CheckLevelUp after
        /// every level gained.
        /// </summary>
        int _expToNextLevel;
        int _levelXP;
        /// <summary>
        /// 1 with no belt, up to 6 for the highest belt earned, set by CheckIfGetBelt.
        /// </summary>
        int _beltMultyplier;
        /// <summary>
        /// Starts at 4 in Init; only read and written through GetShowAdMiniGameCounter here.
        /// </summary>
        int _showADMiniGameCounter;
        int _miniGameKOCounter;

        /// <summary>
        /// Set once OnLoadStats has copied the player record.
        /// </summary>
        bool _isLoadData;
        /// <summary>
        /// Makes Update play the start-up clip only once per game setup; cleared on setup and on
        /// game over.
        /// </summary>
        bool _isGameSceneWasStart;
        /// <summary>
        /// While true, further boss-fight taps don't restart the combo clip; the idle event and the
        /// minion phase clear it.
        /// </summary>
        bool _isPlayerComboStart;

        bool _isShieldPowerUpActive;
        /// <summary>
        /// True while the two-finger block is held; it stops the bomb-minion handler from playing
        /// the plain block clip over it.
        /// </summary>
        bool _isBlockedNow;

        /// <summary>
        /// Delay before the shield wears off, set to 3 seconds on game setup.
        /// </summary>
        float _shieldPowerUpTimer;
        /// <summary>
        /// Radius of the blast overlap sphere, grown by 1 per TimerSphereGrow tick from 0 up to 10.
        /// </summary>
        float _sphereRadius;

        /// <summary>
        /// Twelve entries filled on MAIN setup; the entry at GetCurrentTexture is the skin applied
        /// in every state, and index 11 is the shield look used by ShieldPowerUp.
        /// </summary>
        Texture[] _playerTexture;
        /// <summary>
        /// Five belt textures loaded on LOADOUT_MENU setup, used by the red, blue, yellow, white
        /// and green belts in that order in BelvitoGetBelt.
        /// </summary>
        Texture[] _beltTexture;

        /// <summary>
        /// Stored and returned through GetShopElement and GetPanelNumber without being read by this
        /// class.
        /// </summary>
        Enumerators.UIElementEnum _shopElement;
        int _panelNumber;

        /// <summary>
        /// Trail components of every object tagged Trail at game setup; they stay off until a punch
        /// restarts them.
        /// </summary>
        SmoothTrail[] _trail;

        /// <summary>
        /// Minions touched by the current blast sphere; a minion is blown only when it is met again
        /// while already in this list.
        /// </summary>
        List<GameObject> _explodedEnemies;
        #endregion

        #region Public events

        /// <summary>
        /// Raised with no arguments after the matching stat changes; listeners read the new value
        /// through the properties.
        /// </summary>
        public event ChangePlayerData onChangeGems;
        public event ChangePlayerData onChangeKO;
        public event ChangePlayerData onChangeExperience;
        /// <summary>
        /// Raised once per level gained, so a large experience gain can raise it several times in
        /// one CheckLevelUp call.
        /// </summary>
        public event ChangePlayerData onChangeLevel;

        /// <summary>
        /// Every clip in this class is played by raising this with the target object, its Animation
        /// and the clip name.
        /// </summary>
        public event PlayAnimationEventHandler PlayAnimationEvent;
        public event GameOverEventHandler GameOverEvent;
        /// <summary>
        /// Raised when lives reach 0; BelvitoReviveEvent is raised by OnRevieve before lives are
        /// restored.
        /// </summary>
        public event GameOverEventHandler BelvitoWasDieEvent;
        public event GameOverEventHandler BelvitoReviveEvent;

        /// <summary>
        /// Raised once per minion blown by the blast sphere, with the minion's root object and the
        /// collider's object.
        /// </summary>
        public event SphereBlow SphereBlowEvent;

        #endregion
        #endregion

        #region Public properties

        public int GetLevel
        {
            get{ return _playerData.level; }
        }

        public long GetExperience
        {
            get{ return _playerData.expirience; }
        }

        public long GetGems
        {
            get{ return _playerData.gems; }
        }

        public long GetKo
        {
            get{ return _playerData.ko; }
        }

        public Texture[] GetPlayerTextures
        {
            get { return _playerTexture; }
        }

        /// <summary>
        /// Index into GetPlayerTextures; every state setup and the shield timeout apply the texture
        /// at this index.
        /// </summary>
        public int GetCurrentTexture
        {
            get{ return _playerData.currentTexture; }
            set{ _playerData.currentTexture = value; }
        }

        public bool IsTutorialCompleted
        {
            get{ return _playerData.isTutorialCompleted; }
            set{ _playerData.isTutorialCompleted = value; }
        }

        public int GetAllHealthUp
        {
            get{ return _playerData.healthUpPowerup; }
            set{ _playerData.healthUpPowerup = value; }
        }

        public int GetAllShieldUp
        {
            get{ return _playerData.shieldUpPowerup; }
            set{ _playerData.shieldUpPowerup = value; }
        }

        public int GetCurrentHealthUp
        {
            get{ return _playerData.currentHealthUpPowerup; }
            set{ _playerData.currentHealthUpPowerup = value; }
        }

        public int GetCurrentShieldhUp
        {
            get{ return _playerData.currentShieldUpPowerup; }
            set{ _playerData.currentShieldUpPowerup = value; }
        }

        /// <summary>
        /// Reset to 0 on each game setup and otherwise changed only by callers.
        /// </summary>
        public int GetLevelXP
        {
            get{ return _levelXP; }
            set{ _levelXP = value; }
        }

        public int GetBestGameKO
        {
            get{ return _playerData.gameBestKO; }
            set{ _playerData.gameBestKO = value; }
        }

        public int GetBestMiniGameKO
        {
            get{ return _playerData.miniGameBestKO; }
            set{ _playerData.miniGameBestKO = value; }
        }

        public int GetMiniGameKOCounter
        {
            get{ return _miniGameKOCounter; }
            set{ _miniGameKOCounter = value; }
        }

        public float GetBestGameTime
        {
            get{ return _playerData.gameBestTime; }
            set{ _playerData.gameBestTime = value; }
        }

        /// <summary>
        /// Holds the value computed by the last CheckLevelUp; 0 until it first runs.
        /// </summary>
        public int GetXPToNextLevel
        {
            get{ return _expToNextLevel; }
        }

        public int GetBeltMultyple
        {
            get { return _beltMultyplier; }
        }

        /// <summary>
        /// The setter lets callers change lives outside the hit and revive paths.
        /// </summary>
        public int GetLives
        {
            get{ return _lives; }
            set{ _lives = value; }
        }

        /// <summary>
        /// Returns a new array of x, y and z on each call, so changing it doesn't move the stored
        /// idle position.
        /// </summary>
        public float[] GetPlayerIdlePos
        {
            get
            {
                float[] playerIdlePos = new float[3];
                playerIdlePos[0] = _playerIdlePos.x;
                playerIdlePos[1] = _playerIdlePos.y;
                playerIdlePos[2] = _playerIdlePos.z;
                return playerIdlePos;
            }
        }

        public bool GetIsShieldPoweredUp
        {
            get{ return _isShieldPowerUpActive; }
        }

        public bool GetIsBlockedNow
        {
            get{ return _isBlockedNow; }
        }

        /// <summary>
        /// Returns the array itself, so callers share the same trail components.
        /// </summary>
        public SmoothTrail[] GetTrail
        {
            get{ return _trail; }
        }

        /// <summary>
        /// Same object as the public _player field, so it follows the per-state assignments in
        /// SetUpScene.
        /// </summary>
        public GameObject GetPlayerGameobject
        {
            get{ return _player; }
        }

        public Enumerators.UIElementEnum GetShopElement
        {
            get{ return _shopElement; }
            set{ _shopElement = value; }
        }

        public int GetPanelNumber
        {
            get{ return _panelNumber; }
            set{ _panelNumber = value; }
        }

        public int GetShowAdMiniGameCounter
        {
            get { return _showADMiniGameCounter; }
            set { _showADMiniGameCounter = value; }
        }
        #endregion

        #region Public methods

        #region Behavior methods

        /// <summary>
        /// Only state changes and data loads after this call reach SetUpScene and OnLoadStats; the
        /// prefabs are loaded from Resources here so each game setup only has to instantiate them.
        /// </summary>
        public void Init()
        {
            _dataManager = AppJALRATRA.Get<IDataManager> ();
            _inputManager = AppJALRATRA.Get<IInputManager> ();
            _stateManager = AppJALRATRA.Get<IStateManager> ();
            _enemyManager = AppJALRATRA.Get<IEnemyManager> ();
            _animationManager = AppJALRATRA.Get<IAnimationManager>();
            _timerManager = AppJALRATRA.Get<ITimerManager>();
            _soundManager = AppJALRATRA.Get<ISoundManager>();
            _tutorialManager = AppJALRATRA.Get<ITutorialManager>() as TutorialManager;

            (_dataManager as DataManager).onLoadData+=OnLoadStats;

            (_stateManager as StateManager).OnStateChange+=SetUpScene;

            _playerPrefab = Resources.Load("Main game/Player")as GameObject;
            _playerBossFightPrefab = Resources.Load("Main game/PlayerBossFight")  as GameObject;

            _showADMiniGameCounter = 4;
        }

        /// <summary>
        /// Does work only in TUTORIAL and GAME, and only on the first call after a game setup has
        /// spawned the object named Player; the flag then blocks repeats until the next setup or
        /// game over.
        /// </summary>
        public void Update()
        {
            switch(_stateManager.State)
            {
                case Enumerators.ApplicationState.TUTORIAL:
                case Enumerators.ApplicationState.GAME:
                if(_player!=null && _player.name == "Player" && !_isGameSceneWasStart)
                {
                    _isGameSceneWasStart = true;
                    PlayAnimationEvent(_player,_playerAnim,"Start_Up");
                    if(!_tutorialManager.IsActive)
                    {
                        // Outside the tutorial the pre-wave popup is shown as soon as the start-up
                        // clip is requested.
                        AppJALRATRA.Get<IUIManager>().ShowPopup(Enumerators.UIElementEnum.POPUP_BEFORE_WAVE_START);
                    }
                }
                break;
            }
        }

        /// <summary>
        /// Hooked to the data manager's load event in Init; until it runs, _playerData has not been
        /// taken from the data manager.
        /// </summary>
        public void OnLoadStats()
        {
            _playerData = _dataManager.PlayerInfo;

            _isLoadData = true;
        }

        /// <summary>
        /// Adds a signed amount, so a negative value lowers the total before listeners are told.
        /// </summary>
        public void ChangeGems(int gems)
        {
            _playerData.gems += gems;

            onChangeGems();

            AppJALRATRA.Get<IDebugManager>().LogDebug("Set gems: " + gems +". Current gems: " + _playerData.gems);
        }

        /// <summary>
        /// Same pattern as ChangeGems, for the KO total.
        /// </summary>
        public void ChangeKO(int ko)
        {
            _playerData.ko += ko;

            onChangeKO();

            AppJALRATRA.Get<IDebugManager>().LogDebug("Set ko: " + ko +". Current ko: " + _playerData.ko);
        }

        /// <summary>
        /// Only adds experience; the level does not change until CheckLevelUp runs.
        /// </summary>
        public void ChangeExperience(int exp)
        {
            _playerData.expirience += exp;

            onChangeExperience();

            AppJALRATRA.Get<IDebugManager>().LogDebug("Set expirience: " + exp +". Current expirience: " + _playerData.expirience);
        }

        /// <summary>
        /// Converts experience into levels. The thresholds are 500 at level 1, 1000 at level 2,
        /// 2000 at level 3, 4000 for levels 4 to 10, 9000 for 11 to 15, 12000 for 16 to 20 and
        /// 15000 above 20. Each threshold is subtracted on a level-up, and the loop repeats until
        /// experience is below the current threshold. For example, level 1 with 1700 becomes level
        /// 2 with 1200, then level 3 with 200, and stops with _expToNextLevel at 2000 after raising
        /// onChangeLevel twice.
        /// </summary>
        public void CheckLevelUp()
        {
            // Jumping back here after each level-up recomputes _expToNextLevel for the new level,
            // so the stored threshold matches the final level; levels below 1 match no branch and
            // leave both the threshold and the level unchanged.
            CHECK_LVL:

            if(_playerData.level == 1)
            {
                _expToNextLevel = 500;
            }
            if(_playerData.level == 2)
            {
                _expToNextLevel = 1000;
            }
            if(_playerData.level == 3)
            {
                _expToNextLevel = 2000;
            }
            if(_playerData.level >= 4 && _playerData.level<=10)
            {
                _expToNextLevel = 4000;
            }
            if(_playerData.level > 10 && _playerData.level<=15)
            {
                _expToNextLevel = 9000;
            }
            if(_playerData.level > 15 && _playerData.level<=20)
            {
                _expToNextLevel = 12000;
            }
            if(_playerData.level > 20)
            {
                _expToNextLevel = 15000;
            }

            // At most one of these branches matches per pass, since each tests a distinct level
            // range; the goto then restarts with the raised level.
            if(_playerData.expirience >= 500 && _playerData.level == 1)
            {
                _playerData.expirience -= 500;
                _playerData.level++;
                onChangeLevel();
                goto CHECK_LVL;
            }
            if(_playerData.expirience >= 1000 && _playerData.level == 2)
            {
                _playerData.expirience -= 1000;
                _playerData.level++;
                onChangeLevel();
                goto CHECK_LVL;
            }
            if(_playerData.expirience >= 2000 && _playerData.level == 3)
            {
                _playerData.expirience -= 2000;
                 _playerData.level++;
                onChangeLevel();
                goto CHECK_LVL;
            }
            if(_playerData.expirience >= 4000 && _playerData.level >=4 && _playerData.level<=10)
            {
                _playerData.expirience -= 4000;
                _playerData.level++;
                onChangeLevel();
                goto CHECK_LVL;
            }
            if(_playerData.expirience >= 9000 && _playerData.level >10 && _playerData.level <=15)
            {
                _playerData.expirience -= 9000;
                _playerData.level++;
                onChangeLevel();
                goto CHECK_LVL;
            }
            if(_playerData.expirience >= 12000 && _playerData.level >15 && _playerData.level <=20)
            {
                _playerData.expirience -= 12000;
                _playerData.level++;
                onChangeLevel();
                goto CHECK_LVL;
            }
            if(_playerData.expirience >= 15000 && _playerData.level >20)
            {
                _playerData.expirience -= 15000;
                _playerData.level++;
                onChangeLevel();
                goto CHECK_LVL;
            }

            // Runs after all level-ups, so the belt tiers see the final level.
            CheckIfGetBelt();

        }

        /// <summary>
        /// Each belt needs a minimum level (2, 10, 15, 20 or 25) plus all three matching clothing
        /// flags. Tiers are checked from lowest to highest and each success overwrites the
        /// multiplier, so the highest earned tier wins; for example, at level 12 with the red and
        /// blue sets the multiplier ends at 3. Earned belt flags are only ever set here, while the
        /// multiplier is rebuilt from 1 on every call.
        /// </summary>
        public void CheckIfGetBelt()
        {
            _beltMultyplier = 1;

            if(_playerData.level >= 2 && _playerData.isGetRedTrousers && _playerData.isGetRedShoes && _playerData.isGetRedGlowes)
            {
                _playerData.isGetRedBelt = true;
                _beltMultyplier = 2;
            }

            if(_playerData.level >= 10 && _playerData.isGetBlueTrousers && _playerData.isGetBlueShoes && _playerData.isGetBlueGlowes)
            {
                _playerData.isGetBlueBelt = true;
                _beltMultyplier = 3;
            }

            if(_playerData.level >= 15 && _playerData.isGetYellowTrousers && _playerData.isGetYellowShoes && _playerData.isGetYellowGlowes)
            {
                _playerData.isGetYellowBelt = true;
                _beltMultyplier = 4;
            }

            if(_playerData.level >= 20 && _playerData.isGetWhiteTrousers && _playerData.isGetWhiteShoes && _playerData.isGetWhiteGlowes)
            {
                _playerData.isGetWhiteBelt = true;
                _beltMultyplier = 5;
            }

            if(_playerData.level >= 25 && _playerData.isGetGreenTrousers && _playerData.isGetGreenShoes && _playerData.isGetGreenGlowes)
            {
                _playerData.isGetGreenBelt = true;
                _beltMultyplier = 6;
            }
        }

        /// <summary>
        /// Only requests the consumable clip; no lives or stats change here.
        /// </summary>
        public void HealthPowerUp()
        {
            PlayAnimationEvent(_player,_playerAnim,"Consumables");
        }

        /// <summary>
        /// Needs the game-state player and the loaded textures: it swaps to texture 11 and the
        /// shield normal map, and TimerToDectivateShield undoes both after _shieldPowerUpTimer
        /// seconds.
        /// </summary>
        public void ShieldPowerUp()
        {
            PlayAnimationEvent(_player,_playerAnim,"Consumables");
            _isShieldPowerUpActive = true;
            _timerManager.AddTimer(TimerToDectivateShield,null,_shieldPowerUpTimer,false);
            _player.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = GetPlayerTextures[11];
            _player.GetComponentInChildren<SkinnedMeshRenderer>().material.SetTexture("_BumpMap", Resources.Load<Texture>("Textures/Belvito/Belvito_Game_Shield_Normals"));
        }

        /// <summary>
        /// Runs on every application state change. It first detaches every gameplay handler and
        /// stops the blast timers, because the objects they touch belong to the previous scene.
        /// Removing a handler that isn't attached has no effect in C#, so handlers are never
        /// stacked across repeated visits.
        /// </summary>
        private void SetUpScene(Enumerators.ApplicationState state)
        {
            (_inputManager as InputManager).PlayerHitColliderEvent-=OnPlayerTapColliderEvent;
            (_inputManager as InputManager).PlayerTapEvent-=OnPlayerTapEvent;
            (_inputManager as InputManager).PlayerIdleEvent-=OnPlayerIdleEvent;
            (_inputManager as InputManager).PlayerInactiveEvent-=OnPlayerInactiveEvent;
            (_inputManager as InputManager).PlayerTapHold -= OnPlayerTwoFingersTapEvent;
            (_enemyManager as EnemyManager).HitPlayerEvent-=OnHitPlayerEvent;
            (_enemyManager as EnemyManager).BombMinionExplosionEvent-=OnBombMinionExplosionEvent;
            (_enemyManager as EnemyManager).BossHitPlayerEvent-=OnPlayerInactiveEvent;
            (_enemyManager as EnemyManager).PlayerKillBossEvent-=OnPlayerKillBossEvent;
            (_animationManager as AnimationManager).HitPlayerEvent-=OnHitPlayerEvent;
            (_stateManager as StateManager).OnChangeGamePlayState-=OnChangeGamePlayState;
            _timerManager.StopTimer(TimerSphereGrow);
            _timerManager.StopTimer(TimerToBlow);
            _timerManager.StopTimer(TimerToStopExplode);
            // Cleared so no state keeps the previous scene's player; each case below assigns its
            // own.
            _player = null;

            switch(state)
            {
                // Tutorial and game share one setup; handlers are re-added only for these two
                // states, so taps, hits and gameplay-state changes are ignored in all others.
                case Enumerators.ApplicationState.TUTORIAL:
                case Enumerators.ApplicationState.GAME:
                (_inputManager as InputManager).PlayerHitColliderEvent+=OnPlayerTapColliderEvent;
                (_inputManager as InputManager).PlayerTapEvent+=OnPlayerTapEvent;
                (_inputManager as InputManager).PlayerIdleEvent+=OnPlayerIdleEvent;
                (_inputManager as InputManager).PlayerInactiveEvent+=OnPlayerInactiveEvent;
                (_inputManager as InputManager).PlayerTapHold += OnPlayerTwoFingersTapEvent;
                (_enemyManager as EnemyManager).HitPlayerEvent+=OnHitPlayerEvent;
                (_enemyManager as EnemyManager).BombMinionExplosionEvent+=OnBombMinionExplosionEvent;
                (_enemyManager as EnemyManager).BossHitPlayerEvent+=OnPlayerInactiveEvent;
                (_enemyManager as EnemyManager).PlayerKillBossEvent+=OnPlayerKillBossEvent;
                (_animationManager as AnimationManager).HitPlayerEvent+=OnHitPlayerEvent;
                (_stateManager as StateManager).OnChangeGamePlayState+=OnChangeGamePlayState;

                // Per-run reset: five lives, no shield or block, a three-second shield duration
                // and zero level XP, so every run starts from the same values.
                _isPlayerComboStart = false;

                _player = null;
                _playerBoss = null;
                _playerAnim = null;
                _isGameSceneWasStart = false;
                _lives = 5;
                _isShieldPowerUpActive = false;
                _isBlockedNow = false;
                _shieldPowerUpTimer = 3.0f;
                _levelXP = 0;
                // A new player instance is made each time; the name Player is what Update waits
                // for before playing the start-up clip.
                _player = UnityEngine.Object.Instantiate(_playerPrefab) as GameObject;

                _playerAnim = _player.GetComponent<Animation>();
                _player.name = "Player";
                _playerStartPos = _player.transform.position;
                _playerIdlePos = _playerStartPos;
                // Reads GetPlayerTextures, which is filled only in the MAIN case, so this relies
                // on MAIN having been set up earlier.
                _player.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = GetPlayerTextures[GetCurrentTexture];
                // The speed is set once per spawn and applies whenever the block clip plays later.
                _playerAnim["TwoFingerBlock"].speed = 1.2f;

                // Trails are cleared and muted at spawn; OnPlayerTapColliderEvent clears and
                // restarts them on each punch.
                GameObject[] allTrails = GameObject.FindGameObjectsWithTag("Trail");
                _trail = new SmoothTrail[allTrails.Length];
                for(int i = 0;i<allTrails.Length;i++)
                {
                    _trail[i] = allTrails[i].GetComponent<SmoothTrail>();
                    _trail[i].ClearSystem(true);
                    _trail[i].Emit = false;
                }

                _playerLoadOutAnimator = null;

                // GameObject.Find only returns active objects, so the bombs are looked up while
                // still active and then hidden; later code uses these references instead of
                // searching again.
                _redBomb = GameObject.Find("Big_Bang_Red");
                _blueBomb = GameObject.Find("Big_Bang_Blue");
                _yellowBomb = GameObject.Find("Big_Bang_Yellow");
                _whiteBomb = GameObject.Find("Big_Bang_White");
                _greenBomb = GameObject.Find("Big_Bang_Green");

                _redBomb.SetActive(false);
                _blueBomb.SetActive(false);
                _yellowBomb.SetActive(false);
                _whiteBomb.SetActive(false);
                _greenBomb.SetActive(false);
                break;

                case Enumerators.ApplicationState.MAIN:
                // The array is allocated once and reused, but its textures are reloaded on every
                // MAIN visit.
                if(_playerTexture == null)
                {
                    _playerTexture = new Texture[12];
                }

                _playerTexture[0] = Resources.Load("Textures/Belvito/Belvito_Game_Diffuse_001") as Texture;
                _playerTexture[1] = Resources.Load("Textures/Belvito/Shorts Skins/Belvito_Game_Red_Diffuse_003") as Texture;
                _playerTexture[2] = Resources.Load("Textures/Belvito/Shorts Skins/Belvito_Game_Blue_Diffuse_003") as Texture;
                _playerTexture[3] = Resources.Load("Textures/Belvito/Shorts Skins/Belvito_Game_Yellow_Diffuse_003") as Texture;
                _playerTexture[4] = Resources.Load("Textures/Belvito/Shorts Skins/Belvito_Game_White_Diffuse_003") as Texture;
                _playerTexture[5] = Resources.Load("Textures/Belvito/Shorts Skins/Belvito_Game_Green_Diffuse_001") as Texture;
                _playerTexture[6] = Resources.Load("Textures/Belvito/Buyable Skins/Belvito_Game_Argeela_Diffuse") as Texture;
                _playerTexture[7] = Resources.Load("Textures/Belvito/Buyable Skins/Belvito_Game_SuperShaolin_Diffuse") as Texture;
                _playerTexture[8] = Resources.Load("Textures/Belvito/Buyable Skins/Belvito_Game_KingBelvito_Diffuse") as Texture;
                _playerTexture[9] = Resources.Load("Textures/Belvito/Buyable Skins/Belvito_Game_Future_Diffuse") as Texture;
                _playerTexture[10] = Resources.Load("Textures/Belvito/Buyable Skins/Belvito_Game_Lava_Diffuse") as Texture;
                _playerTexture[11] = Resources.Load("Textures/Belvito/Belvito_Game_Shield_Diffuse_002") as Texture;

                // In the main menu the player reference points at the menu scene's object, here
                // only to apply the chosen skin.
                _player = GameObject.Find("Main_Menu");
                _player.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = GetPlayerTextures[GetCurrentTexture];

                _playerLoadOutAnimator = null;
                break;

                case Enumerators.ApplicationState.LOADOUT_MENU:
                // The loadout model's skin sits on a nested mesh, so the texture goes to that
                // child path; the belt is hidden until BelvitoGetBelt shows it.
                _player = GameObject.Find("BelvitoLoadout_NewBelvito");
                _player.transform.Find("BelvitoNew_LowRes:Belvito_Rig_TopNode_g/BelvitoNew_LowRes:Belvito/BelvitoNew_LowRes:ZBrushPolyMesh3D").GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = GetPlayerTextures[GetCurrentTexture];
                _belt = _player.transform.Find("greenBelt_lowPoly_Rig1:Belt_Rig_TopNode_g").gameObject;
                _belt.SetActive(false);

                if(_beltTexture == null)
                {
                    _beltTexture = new Texture[5];
                }

                _beltTexture[0] = Resources.Load("Textures/Belt_Textures/Fire_Belt_Diffuse") as Texture;
                _beltTexture[1] = Resources.Load("Textures/Belt_Textures/Water_Belt_Diffuse") as Texture;
                _beltTexture[2] = Resources.Load("Textures/Belt_Textures/Lightning_Belt_Diffuse") as Texture;
                _beltTexture[3] = Resources.Load("Textures/Belt_Textures/Wind_Belt_Diffuse") as Texture;
                _beltTexture[4] = Resources.Load("Textures/Belt_Textures/Earth_Belt_Diffuse") as Texture;

                // Only the loadout state keeps an Animator, and the other cases set it to null, so
                // BelvitoGetBelt depends on this state.
                _playerLoadOutAnimator = _player.GetComponent<Animator>();
                break;

                case Enumerators.ApplicationState.MINIGAME:
                // Each minigame visit resets the minigame KO count.
                _player = GameObject.Find("Minigame");
                _player.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = GetPlayerTextures[GetCurrentTexture];
                _miniGameKOCounter = 0;
                _playerLoadOutAnimator = null;
                break;
           }

            // Releases assets that are no longer referenced now that the previous scene's objects
            // and textures have been replaced.
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Requires the LOADOUT_MENU setup for _belt, _beltTexture and the Animator. Each earned
        /// belt flag runs the same steps with its own texture, in red, blue, yellow, white, green
        /// order. When several belts are earned, the last one checked sets the visible texture, and
        /// each one adds its own 4.25-second hide timer.
        /// </summary>
        public void BelvitoGetBelt()
        {
            SkinnedMeshRenderer[] allMeshs = _belt.GetComponentsInChildren<SkinnedMeshRenderer>(true);
            // Reapplies the current skin, so a skin changed on the loadout screen shows before the
            // win clip.
            _player.transform.Find("BelvitoNew_LowRes:Belvito_Rig_TopNode_g/BelvitoNew_LowRes:Belvito/BelvitoNew_LowRes:ZBrushPolyMesh3D").GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = GetPlayerTextures[GetCurrentTexture];

            if(_playerData.isGetRedBelt)
            {
                _playerLoadOutAnimator.Play("Belt_Win");
                foreach(SkinnedMeshRenderer sm in allMeshs)
                {
                    sm.material.mainTexture = _beltTexture[0];
                }
                _belt.SetActive(true);
                _timerManager.AddTimer(TimerToBeltOff,null,4.25f,false);
            }
            if(_playerData.isGetBlueBelt)
            {
                _playerLoadOutAnimator.Play("Belt_Win");
                foreach(SkinnedMeshRenderer sm in allMeshs)
                {
                    sm.material.mainTexture = _beltTexture[1];
                }
                _belt.SetActive(true);
                _timerManager.AddTimer(TimerToBeltOff,null,4.25f,false);
            }
            if(_playerData.isGetYellowBelt)
            {
                _playerLoadOutAnimator.Play("Belt_Win");
                foreach(SkinnedMeshRenderer sm in allMeshs)
                {
                    sm.material.mainTexture = _beltTexture[2];
                }
                _belt.SetActive(true);
                _timerManager.AddTimer(TimerToBeltOff,null,4.25f,false);
            }
            if(_playerData.isGetWhiteBelt)
            {
                _playerLoadOutAnimator.Play("Belt_Win");
                foreach(SkinnedMeshRenderer sm in allMeshs)
                {
                    sm.material.mainTexture = _beltTexture[3];
                }
                _belt.SetActive(true);
                _timerManager.AddTimer(TimerToBeltOff,null,4.25f,false);
            }
            if(_playerData.isGetGreenBelt)
            {
                _playerLoadOutAnimator.Play("Belt_Win");
                foreach(SkinnedMeshRenderer sm in allMeshs)
                {
                    sm.material.mainTexture = _beltTexture[4];
                }
                _belt.SetActive(true);
                _timerManager.AddTimer(TimerToBeltOff,null,4.25f,false);
            }
        }

        /// <summary>
        /// Switches between the minion phase, which uses the normal player, and the boss phase,
        /// which uses a separate boss-fight player; PAUSE changes nothing.
        /// </summary>
        private void OnChangeGamePlayState (Enumerators.GamePlayState gamePlayState)
        {
            Animation camAnim = new Animation();
            switch(gamePlayState)
            {
                case Enumerators.GamePlayState.FIGHT_WITH_MINIONS:
                // The tutorial keeps its camera; other states play the minion camera clip.
                if(_stateManager.State != Enumerators.ApplicationState.TUTORIAL)
                {
                    camAnim = Camera.main.gameObject.GetComponent<Animation>();
                    camAnim.Play("MinionGamePlay");
                }
                if(_playerBoss!=null)
                {
                    _playerBoss.SetActive(false);
                }
                _player.SetActive(true);
                _isPlayerComboStart = false;
                // The popup comes through a 0.1-second timer whose callback shows it only if the
                // state is still GAME, so the tutorial gets none.
                _timerManager.AddTimer(TimerToShowBeforeWavePopUp,null,0.1f,false);
                break;
                case Enumerators.GamePlayState.FIGHT_WITH_BOSS:
                camAnim = Camera.main.gameObject.GetComponent<Animation>();
                camAnim.Play("BossGamePlay");
                _player.SetActive(false);
                // Spawned on the first boss phase after each game setup, since setup clears
                // _playerBoss; later boss phases reactivate the same instance.
                if(_playerBoss == null)
                {
                    _playerBoss = GameObject.Instantiate(_playerBossFightPrefab) as GameObject;
                    _playerBossAnim = _playerBoss.GetComponent<Animation>();
                    _playerBoss.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = GetPlayerTextures[GetCurrentTexture];
                }
                else
                {
                    _playerBoss.SetActive(true);
                }
                PlayAnimationEvent(_playerBoss,_playerBossAnim,"Boss_Idle");
                break;
                case Enumerators.GamePlayState.PAUSE:
                break;
            }
        }

        private void TimerToShowBeforeWavePopUp (object[] param)
        {
            if(_stateManager.State == Enumerators.ApplicationState.GAME)
            {
                AppJALRATRA.Get<IUIManager>().ShowPopup(Enumerators.UIElementEnum.POPUP_BEFORE_WAVE_START);
            }
        }

        /// <summary>
        /// Acts only while lives remain and the tapped enemy has reached waypoint 3 or beyond; taps
        /// on enemies that haven't come that far do nothing.
        /// </summary>
        private void OnPlayerTapColliderEvent (GameObject enemy,GameObject realEnemy, bool blocked)
        {
            if(_lives>0 && enemy.GetComponent<Enemy>().currentWayPoint>=3)
            {
                foreach(SmoothTrail trail in _trail)
                {
                    trail.ClearSystem(true);
                    trail.Emit = true;
                }

                // Moves the player next to the tapped enemy, offset by -0.1 on x and +0.1 on z.
                // For example, an enemy at (1.0, 2.0, -1.0) puts the player at (0.9, 2.0, -0.9),
                // which lies inside the x at most 1.46 and z at least -1.46 area, so y becomes
                // 0.6.
                Vector3 newBelvitoPos =realEnemy.transform.position;
                newBelvitoPos.x -= 0.1f;
                newBelvitoPos.z += 0.1f;
                _player.transform.position = newBelvitoPos;

                if(_player.transform.position.x<=1.46f && _player.transform.position.z>=-1.46f)
                {
                    newBelvitoPos.y = 0.6f;
                    _player.transform.position = newBelvitoPos;
                }

                // Random.Range with integers excludes the maximum, so rand is 1 to 4, matching the
                // four clip and sound variants.
                int rand = UnityEngine.Random.Range(1,5);
                // The exact 0.6 assigned above selects the ground clips; any other height uses the
                // air clips.
                if(_player.transform.position.y == 0.6f)
                {
                    PlayAnimationEvent(_player,_playerAnim,"Ground_Punch_"+rand);
                    switch(rand)
                    {
                        case 1:
                        _soundManager.PlaySound(Enumerators.SoundCode.BELVITO_PUNCH_5,false);
                        break;
                        case 2:
                        _soundManager.PlaySound(Enumerators.SoundCode.BELVITO_PUNCH_6,false);
                        break;
                        case 3:
                        _soundManager.PlaySound(Enumerators.SoundCode.BELVITO_PUNCH_7,false);
                        break;
                        case 4:
                        _soundManager.PlaySound(Enumerators.SoundCode.BELVITO_PUNCH_6,false);
                        break;
                    }
                }
                else
                {
                    PlayAnimationEvent(_player,_playerAnim,"Air_Punch_"+rand);
                    switch(rand)
                    {
                        case 1:
                        _soundManager.PlaySound(Enumerators.SoundCode.BELVITO_PUNCH_1,false);
                        break;
                        case 2:
                        _soundManager.PlaySound(Enumerators.SoundCode.BELVITO_PUNCH_2,false);
                        break;
                        case 3:
                        _soundManager.PlaySound(Enumerators.SoundCode.BELVITO_PUNCH_3,false);
                        break;
                        case 4:
                        _soundManager.PlaySound(Enumerators.SoundCode.BELVITO_PUNCH_4,false);
                        break;
                    }
                }
                // Enemies whose name contains Color also schedule a blast 0.75 seconds later,
                // passing the enemy object on to TimerToBlow.
                if(enemy.name.Contains("Color"))
                {
                    object[] param = new object[1];
                    param[0] = enemy;
                    _timerManager.AddTimer(TimerToBlow,param,0.75f,false);
                    return;
                }
            }
        }

        /// <summary>
        /// Shows the bomb whose color word appears in the enemy's name. If several words match, all
        /// those bombs turn on, and the last one checked is the one passed on to be hidden. With no
        /// match, param[0] stays null and TimerToStopExplode does nothing.
        /// </summary>
        private void TimerToBlow (object[] someParam)
        {
            if(someParam[0]!=null && someParam[0] is GameObject)
            {
                GameObject kaboom =someParam[0] as GameObject;
                object[] param = new object[1];
                if(kaboom.name.Contains("Red"))
                {
                    param[0] = _redBomb;
                    _redBomb.SetActive(true);
                }
                if(kaboom.name.Contains("Blue"))
                {
                    param[0] = _blueBomb;
                    _blueBomb.SetActive(true);
                }
                if(kaboom.name.Contains("Yellow"))
                {
                    param[0] = _yellowBomb;
                    _yellowBomb.SetActive(true);

                }
                if(kaboom.name.Contains("White"))
                {
                    param[0] = _whiteBomb;
                    _whiteBomb.SetActive(true);
                }
                if(kaboom.name.Contains("Green"))
                {
                    param[0] = _greenBomb;
                    _greenBomb.SetActive(true);
                }
                // The player returns to the idle spot before the clip, and that spot becomes the
                // center of the blast sphere.
                _player.transform.position = _playerIdlePos;
                PlayAnimationEvent(_player,_playerAnim,"Khanage");
                // The bomb is hidden again 5 seconds later.
                _timerManager.AddTimer(TimerToStopExplode,param,5f,false);
                // A fresh list and a zero radius start each blast; the sphere timer runs every 0.1
                // seconds until TimerSphereGrow stops it.
                _explodedEnemies = new List<GameObject>();
                _sphereRadius = 0.0f;
                _timerManager.AddTimer(TimerSphereGrow,null,0.1f,true);
            }
        }

        /// <summary>
        /// Each tick grows the radius by 1 and tests everything inside it. The tenth tick, about
        /// one second after the start, stops the timer and clears the list, so a minion first
        /// reached on that tick is never blown.
        /// </summary>
        private void TimerSphereGrow (object[] param)
        {
            _sphereRadius+=1;
            Collider[] thingsInTheSphere = Physics.OverlapSphere(_player.transform.position,_sphereRadius);
            foreach(Collider c in thingsInTheSphere)
            {
                // Minions are recognized by the word Minion in their root object's name. A root is
                // recorded the first time it is met and blown the next time, whether on a later
                // tick or through another of its colliders in the same tick; _isBlowing keeps it
                // from being blown twice.
                if(c.transform.root.gameObject.name.Contains("Minion"))
                {
                    if(!_explodedEnemies.Contains(c.transform.root.gameObject))
                    {
                        _explodedEnemies.Add(c.transform.root.gameObject);
                    }
                    else 
                    {
                        if(!c.transform.root.gameObject.GetComponent<Enemy>()._isBlowing)
                        {
                            c.transform.root.gameObject.GetComponent<Enemy>()._isBlowing = true;
                            SphereBlowEvent(c.transform.root.gameObject,c.gameObject);
                        }
                    }
                }
            }
            if(_sphereRadius>=10)
            {
                _sphereRadius = 0.0f;
                _timerManager.StopTimer(TimerSphereGrow);
                _explodedEnemies.Clear();
            }
        }

        /// <summary>
        /// Hides the bomb passed from TimerToBlow; a null or non-GameObject entry is ignored.
        /// </summary>
        private void TimerToStopExplode (object[] param)
        {
            if(param[0]!=null && param[0] is GameObject)
            {
                GameObject bomb = param[0] as GameObject;
                bomb.SetActive(false);
            }
        }

        /// <summary>
        /// Holding two fingers snaps the player to the idle spot and plays the block clip, and
        /// releasing returns to Idle; the flag set here is what OnBombMinionExplosionEvent checks.
        /// </summary>
        private void OnPlayerTwoFingersTapEvent(bool isInBlock)
        {
            if(isInBlock)
            {
                _isBlockedNow = true;
                _player.transform.position = _playerIdlePos;
                PlayAnimationEvent(_player,_playerAnim,"TwoFingerBlock");
            }
            else 
            {
                _isBlockedNow = false;
                PlayAnimationEvent(_player,_playerAnim,"Idle");
            }
        }

        /// <summary>
        /// In the boss fight the first tap starts the boss combo clip; further taps are ignored
        /// until the idle event clears the flag.
        /// </summary>
        private void OnPlayerTapEvent()
        {
            if(!_isPlayerComboStart)
            {
                _isPlayerComboStart = true;
                PlayAnimationEvent(_playerBoss,_playerBossAnim,"Boss_Combo");
            }
        }

        /// <summary>
        /// Returns the boss-fight player to idle and lets the next tap start a new combo.
        /// </summary>
        private void OnPlayerIdleEvent()
        {
            PlayAnimationEvent(_playerBoss,_playerBossAnim,"Boss_Idle");
            _isPlayerComboStart = false;
        }

        /// <summary>
        /// Lives are never lost during the tutorial. At zero, the death animation plays and
        /// BelvitoWasDieEvent is raised once, because further hits are ignored while _lives is 0.
        /// </summary>
        private void OnHitPlayerEvent()
        {
            if(_lives>0)
            {
                if(!_tutorialManager.IsActive)
                {
                    _lives--;
                }
                // Because lives never fall during the tutorial, every hit there plays the hit
                // clip.
                if(_lives>0)
                {
                    PlayAnimationEvent(_player,_playerAnim,"Belvito_Gets_Hits");
                }
                if(_lives == 0)
                {
                    // The player is moved back to the idle spot before the death clip.
                    _player.transform.position = _playerIdlePos;
                    PlayAnimationEvent(_player,_playerAnim,"Death");
                    BelvitoWasDieEvent();
                }
            }
        }

        /// <summary>
        /// Runs only while at least one life is missing. It raises the revive event before the
        /// clip, restores all 5 lives, turns input back on and hides the watch-ad popup.
        /// </summary>
        public void OnRevieve()
        {
            if(_lives<5)
            {
                BelvitoReviveEvent();
                PlayAnimationEvent(_player,_playerAnim,"Revive");
                _lives = 5;
                (_inputManager as InputManager)._isInputEnabled = true;
                ((AppJALRATRA.Get<IUIManager>() as UIManager).GetElement(Enumerators.UIElementEnum.POPUP_WATCH_AD) as WatchAnAdToContinuePopup).Hide();
            }
        }

        /// <summary>
        /// Raises GameOverEvent only if something listens, then detaches the same handlers
        /// SetUpScene attaches and turns input off, so no further taps or hits reach this class
        /// until the next setup.
        /// </summary>
        public void OnGameOver()
        {
            if(GameOverEvent!=null)
            {
                GameOverEvent();
            }

            (_inputManager as InputManager).PlayerHitColliderEvent-=OnPlayerTapColliderEvent;
            (_inputManager as InputManager).PlayerTapEvent-=OnPlayerTapEvent;
            (_inputManager as InputManager).PlayerIdleEvent-=OnPlayerIdleEvent;
            (_inputManager as InputManager).PlayerInactiveEvent-=OnPlayerInactiveEvent;
            (_inputManager as InputManager).PlayerTapHold -= OnPlayerTwoFingersTapEvent;
            (_enemyManager as EnemyManager).HitPlayerEvent-=OnHitPlayerEvent;
            (_enemyManager as EnemyManager).BombMinionExplosionEvent-=OnBombMinionExplosionEvent;
            (_enemyManager as EnemyManager).BossHitPlayerEvent-=OnPlayerInactiveEvent;
            (_enemyManager as EnemyManager).PlayerKillBossEvent-=OnPlayerKillBossEvent;
            (_animationManager as AnimationManager).HitPlayerEvent-=OnHitPlayerEvent;
            (_stateManager as StateManager).OnChangeGamePlayState-=OnChangeGamePlayState;
            // The blast and shield timers read _player, so they stop before it is cleared.
            _timerManager.StopTimer(TimerSphereGrow);
            _timerManager.StopTimer(TimerToBlow);
            _timerManager.StopTimer(TimerToDectivateShield);
            // Clearing these references means the boss is respawned and Update's start-up check
            // runs again on the next game setup.
            _isPlayerComboStart = false;

            _player = null;
            _playerBoss = null;
            _playerAnim = null;
            _isGameSceneWasStart = false;

            (_inputManager as InputManager)._isInputEnabled = false;


        }

        /// <summary>
        /// Hooked to both the input inactive event and the enemy manager's boss-hit event; while
        /// lives remain, it plays the boss-fight player's death clip.
        /// </summary>
        private void OnPlayerInactiveEvent()
        {
            if(_lives>0)
            {
                PlayAnimationEvent(_playerBoss,_playerBossAnim,"Boss_Death");
            }
        }

        /// <summary>
        /// The plain block clip plays on a bomb-minion explosion unless a two-finger block is
        /// already held.
        /// </summary>
        private void OnBombMinionExplosionEvent()
        {
            if(!_isBlockedNow)
            {
                PlayAnimationEvent(_player,_playerAnim,"Block");
            }
        }

        /// <summary>
        /// Plays the boss-fight player's finishing clip when the enemy manager reports the boss
        /// killed.
        /// </summary>
        private void OnPlayerKillBossEvent()
        {
            PlayAnimationEvent(_playerBoss,_playerBossAnim,"Boss_Finish");
        }

        /// <summary>
        /// Undoes ShieldPowerUp: the shield flag clears and the current skin and the regular normal
        /// map come back.
        /// </summary>
        private void TimerToDectivateShield (object[] param)
        {
            _isShieldPowerUpActive = false;
            _player.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = GetPlayerTextures[GetCurrentTexture];
            _player.GetComponentInChildren<SkinnedMeshRenderer>().material.SetTexture("_BumpMap", Resources.Load<Texture>("Textures/Belvito/Belvito_New_Game_Normals"));
        }

        private void TimerToDectivateBlock(object[] param)
        {
            _isBlockedNow = false;
        }

        /// <summary>
        /// Hides the belt 4.25 seconds after BelvitoGetBelt shows it; the null check covers _belt
        /// never having been set.
        /// </summary>
        private void TimerToBeltOff(object[] param)
        {
            if(_belt!=null)
            {
                _belt.SetActive(false);
            }
        }

        #endregion

        /// <summary>
        /// Signature for the stat-change events, which carry no value.
        /// </summary>
        public delegate void ChangePlayerData();

        public delegate void GameOverEventHandler();

        /// <summary>
        /// Used by PlayAnimationEvent; the listener receives the object, its Animation component
        /// and the clip name.
        /// </summary>
        public delegate void PlayAnimationEventHandler(GameObject player,Animation anim,string clip);

        /// <summary>
        /// Receives the minion's root object and the object of the collider found inside the blast
        /// sphere.
        /// </summary>
        public delegate void SphereBlow(GameObject minion,GameObject realMinion);
        #endregion
    }
}
