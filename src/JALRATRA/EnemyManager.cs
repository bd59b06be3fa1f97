/*
 * Runs the enemy side of a Unity fighting game: it spawns, moves and retires waves of minions,
 * then runs a boss fight between waves, both in the regular game and in the tutorial. Init hooks
 * SetUpScene to application state changes. SetUpScene loads the prefabs and scene anchors and
 * starts the minion fight. Update, called each frame, dispatches on the application state, the
 * gameplay state and the tutorial phase to the spawners, MoveEnemy and the boss-fight timing.
 * Minions are pooled by GameObject name in _enemyPool, while the ones on the field sit in
 * _enemies; input and player-manager callbacks count kills, award XP and raise this class's
 * events. A wave ends when net kills reach its size, which starts the boss fight; a boss win or a
 * player revive advances the wave, cycles _enemyTypeSwitcher and rearms the minion fight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace JALRATRA
{
    /// <summary>
    /// Keeps all wave and boss state in fields that are shared by the per-frame methods, the timer
    /// callbacks and the input and player handlers. Most methods read or write the same counters,
    /// and the scratch references _enemy and _enemyScript are reused between them.
    /// </summary>
    internal class EnemyManager : IEnemyManager, IService
    {
        /// <summary>
        /// HitPlayerEventHandler is shared by four of these events. The counter events below are
        /// raised from property setters, so assigning through a property notifies listeners, while
        /// writing the backing field does not.
        /// </summary>
        public event HitPlayerEventHandler HitPlayerEvent;
        public event HitPlayerEventHandler BombMinionExplosionEvent;
        public event HitPlayerEventHandler BossHitPlayerEvent;
        public event HitPlayerEventHandler PlayerKillBossEvent;
        public event PlayAnimationEventHandler PlayAnimationEvent;
        public event EnemyHitEventHandler EnemyHitEvent;
        public event EnemyBlockedEventHandler EnemyBlockedEvent;
        public event EnemyBlownUpEventHandler EnemyBlownUpEvent;
        public event BossBeatPlayerEventHandler BossBeatPlayerEvent;
        public event SetUpCounter SetWaveNumberCounter;
        public event SetUpCounter SetKOCounter;
        public event SetUpCounter SetKhanageMaxValue;
        public event SetUpSlider SetKhanageSliderValue;

        /// <summary>
        /// Returns the live list, not a copy, so callers see enemies as they are added and removed.
        /// It is null between ResetGameplayValues and the next SetUpScene into a play state.
        /// </summary>
        public List<GameObject> GetEnemiesList { get { return _enemies; } }
        /// <summary>
        /// Number of combo taps needed to beat the boss, set by CalculateBossHealth; it is 100
        /// right after ResetGameplayValues.
        /// </summary>
        public int GetBossLives { get { return _bossHealth; } }

        /// <summary>
        /// Any assignment, including ++CurrentWaveNumber, fires SetWaveNumberCounter.
        /// ResetGameplayValues writes _currentWaveNumber directly, so that reset sends no
        /// notification.
        /// </summary>
        public int CurrentWaveNumber
        {
            get { return _currentWaveNumber; }
            set
            {
                _currentWaveNumber = value;
                SetWaveNumberCounter();
            }
        }

        /// <summary>
        /// Every increment and decrement made through this property raises SetKOCounter. A bomb
        /// minion tapped in OnPlayerTapEvent is counted down and then up, so listeners get two
        /// notifications for a net change of zero.
        /// </summary>
        public int KOCounter
        {
            get { return _koCounter; }
            set
            {
                _koCounter = value;
                SetKOCounter();
            }
        }

        /// <summary>
        /// Sum of boss combo taps over all defeated bosses, added in WaitToBossDying.
        /// </summary>
        public int BossKOCounter { get { return _bossKOCounter; } }

        /// <summary>
        /// Gem total for the run: 1 per boss win, or 5 when the beaten wave is a multiple of 12.
        /// </summary>
        public int GainedGems { get { return _gainedGems; } }

        /// <summary>
        /// Net kills in the current wave, compared with the wave size in SpawningEnemyTime; the
        /// setter passes the new value to SetKhanageSliderValue.
        /// </summary>
        public int KilledEnemies
        {
            get { return _killedEnemiesCounter; }
            set
            {
                _killedEnemiesCounter = value;
                SetKhanageSliderValue(_killedEnemiesCounter);
            }
        }

        /// <summary>
        /// Wave-dependent limit sent to listeners through SetKhanageMaxValue after each boss fight
        /// ends, for example 20 at wave 1, 40 at wave 2 and 43 at wave 5.
        /// </summary>
        public int KhanageMaxValue
        {
            get { return _khanageMaxValue; }
            set
            {
                _khanageMaxValue = value;
                SetKhanageMaxValue();
            }
        }

        /// <summary>
        /// Maps _boss.name, which SpawnBoss sets to the prefab name, to a display name and falls
        /// back to a default for any other name. It reads _boss, so a boss must have been spawned
        /// since the last reset, because the reset sets _boss to null.
        /// </summary>
        public string GetBossName
        {
            get
            {
                string bossName = "Frankie";
                
                switch (_boss.name)
                {
                    case "CaneloBoss":
                        bossName = "Dan Ello";
                        break;
                    case "MannyBoss":
                        bossName = "Barry Mackyowl";
                        break;
                    case "DollarsJrBoss":
                        bossName = "Dollar Bills Jr";
                        break;
                }

                return bossName;
            }
        }

        public GameObject GetNormalMinionExplosion { get { return _normalMinionExplosion; } }
        public GameObject GetBombMinionExplosion { get { return _bombMinionExplosion; } }
        /// <summary>
        /// Index from 0 to 2 for the current enemy family: it selects the default minion prefab at
        /// that index, the bomb minion at the index plus 3 and the boss at the same index.
        /// </summary>
        public int GetEnemyTypeSwitcher { get { return _enemyTypeSwitcher; } }

        private IInputManager _inputManager;
        private IStateManager _stateManager;
        private IPlayerManager _playerManager;
        private ITimerManager _timerManager;
        private IDataManager _dataManager;

        /// <summary>
        /// Held as the concrete TutorialManager because Init subscribes to its events and Update
        /// reads CurrentPhase.
        /// </summary>
        private TutorialManager _tutorialManager;

        /// <summary>
        /// Indices 0 to 2 are default minions, 3 to 5 are bomb minions and 6 to 10 are the red,
        /// blue, yellow, white and green colored minions, as loaded in SetUpScene.
        /// </summary>
        private GameObject[] _minionsPrefabs;
        private GameObject[] _bossPrefabs;

        /// <summary>
        /// _enemy and _enemyScript are scratch references reused by every spawn method, by
        /// MoveEnemy and by the tap handlers. Their value only holds within the call that just set
        /// them.
        /// </summary>
        private GameObject _boss;
        private GameObject _enemy;
        /// <summary>
        /// Each explosion effect is one scene object shared by all explosions, moved and reused
        /// every time.
        /// </summary>
        private GameObject _normalMinionExplosion;
        private GameObject _bombMinionExplosion;

        private Enemy _enemyScript;
        private Animation _bossAnim;

        /// <summary>
        /// _enemies holds the minions on the field that MoveEnemy drives. _enemyPool holds every
        /// instantiated minion, active or not, matched by GameObject name when a spawner looks for
        /// one to reuse. _bossPool holds at most one boss per type.
        /// </summary>
        private List<GameObject> _enemies;
        private List<GameObject> _enemyPool;
        private List<GameObject> _bossPool;

        private Transform[] _spawnPositions;
        /// <summary>
        /// Indexed as [path type, spawn position, point]. Path type 0 is the climbing path and 1
        /// the jumping path; points 0 to 3 come from that path, and point 4 is the end-run position
        /// for that spawn.
        /// </summary>
        private Transform[,,] _wayPoints;
        private Transform _endRunTransform;

        /// <summary>
        /// Run speed applied when a minion reaches its last segment, taken from GetMinionSpeed for
        /// the current wave.
        /// </summary>
        private float _minionsSpeed;
        /// <summary>
        /// Seconds since the last spawn, compared with the per-wave delay in the game or with
        /// _spawnEnemieTimeInterval in the tutorial.
        /// </summary>
        private float _spawnEnemieTimeCounter;
        /// <summary>
        /// Seconds since the boss appeared or since the last outcome check, compared with
        /// bossAnimPeriod.
        /// </summary>
        private float _bossFightTimeCounter;
        private float _spawnEnemieTimeInterval;

        private int _currentWaveNumber;
        private int _spawningEnemyRandomizer;
        private int _killedEnemiesCounter;
        private int _bossHealth;
        private int _spawningEnemiesCounter;
        private int _enemyTypeSwitcher;
        private int _koCounter;
        private int _khanageMaxValue;
        private int _bossComboCounter;
        private int _bossKOCounter;
        private int _gainedGems;
        /// <summary>
        /// Counts spawns in the current wave and drives the colored, bomb and power-up cadence.
        /// InitEnemy and SpawnEnemy increment it; _killedEnemiesCounter counts net kills instead.
        /// </summary>
        private int _currentWaveEnemyCounter;
        /// <summary>
        /// A colored minion is considered whenever the spawn count is a nonzero multiple of this
        /// number, and the number is redrawn after each colored spawn.
        /// </summary>
        private int _coloredMinionSpawnNumber;

        /// <summary>
        /// _isBossWasSpawned makes SpawnBoss act once per fight. _isBossWasKilled makes
        /// WaitToBossDying act once, and it also blocks that method after a revive or a reset.
        /// </summary>
        private bool _isBossWasSpawned;
        private bool _isBossGetHitNow;
        private bool _isBossWasKilled;
        private bool _didShowBossGems;

        /// <summary>
        /// Each color can appear at most once per wave; the flags are cleared when a wave ends or
        /// when the tutorial clears enemies.
        /// </summary>
        private bool _isRedWasSpawned;
        private bool _isBlueWasSpawned;
        private bool _isYellowWasSpawned;
        private bool _isWhiteWasSpawned;
        private bool _isGreenWasSpawned;

        public delegate void HitPlayerEventHandler();
        /// <summary>
        /// Subscribers get the object, its Animation and a clip name; this file only names clips
        /// and raises the event, and never plays a clip itself.
        /// </summary>
        public delegate void PlayAnimationEventHandler(GameObject enemy, Animation anim, string clip);
        public delegate void EnemyHitEventHandler();
        public delegate void EnemyBlockedEventHandler();
        public delegate void EnemyBlownUpEventHandler();
        public delegate void BossBeatPlayerEventHandler();
        public delegate void SetUpCounter();
        public delegate void SetUpSlider(int value);

        /// <summary>
        /// Must run before Update and before any state change: it fetches the services every other
        /// method uses and subscribes SetUpScene, which builds the lists and scene references.
        /// </summary>
        public void Init()
        {
            _inputManager = AppJALRATRA.Get<IInputManager>();
            _stateManager = AppJALRATRA.Get<IStateManager>();
            _timerManager = AppJALRATRA.Get<ITimerManager>();
            _playerManager = AppJALRATRA.Get<IPlayerManager>();
            _dataManager = AppJALRATRA.Get<IDataManager>();
            _tutorialManager = AppJALRATRA.Get<ITutorialManager>() as TutorialManager;

            ((StateManager)_stateManager).OnStateChange += SetUpScene;
            // A tutorial phase change clears the field, and the start of Khanage sets the kill and
            // KO counters to zero.
            _tutorialManager.OnPhaseChange += ClearEnemies;
            _tutorialManager.OnStartKhanage += ResetEnemyCounters;
        }

        /// <summary>
        /// Nothing happens in MAIN or in PAUSE, so the spawn and boss counters only advance while a
        /// fight is running.
        /// </summary>
        public void Update()
        {
            switch (_stateManager.State)
            {
                case Enumerators.ApplicationState.TUTORIAL:
                    switch (_stateManager.GamePlayState)
                    {
                        case Enumerators.GamePlayState.FIGHT_WITH_MINIONS:
                            switch (_tutorialManager.CurrentPhase)
                            {
                                case TutorialManager.Phase.ATTACK:
                                    // The tutorial phases set their spawn interval again every
                                    // frame. POWER_UP leaves it to SpawnPowerUpEnemyWave, which
                                    // changes it after every spawn.
                                    _spawnEnemieTimeInterval = 1.5f;
                                    UpdateSpawner(SpawnDefaultMinions);
                                    break;

                                case TutorialManager.Phase.BLOCK:
                                    _spawnEnemieTimeInterval = 3.0f;
                                    UpdateSpawner(SpawnBombMinions);
                                    break;

                                case TutorialManager.Phase.POWER_UP:
                                    UpdateSpawner(SpawnPowerUpEnemyWave);
                                    break;

                                case TutorialManager.Phase.FILL_KHANAGE:
                                    _spawnEnemieTimeInterval = 1.5f;

                                    // While KOCounter is a nonzero multiple of 4, every due spawn
                                    // is a bomb. For example, at 8 KOs bombs spawn until the next
                                    // KO; at 9 default minions spawn again.
                                    if (KOCounter % 4 == 0 && KOCounter > 0)
                                    {
                                        UpdateSpawner(SpawnBombMinions);
                                    }
                                    else
                                    {
                                        UpdateSpawner(SpawnDefaultMinions);
                                    }
                                    break;
                            }

                            // Movement runs every frame of the minion fight in every phase,
                            // including frames with no spawn due.
                            MoveEnemy();
                            break;

                        case Enumerators.GamePlayState.FIGHT_WITH_BOSS:
                            UpdateTutorialBossFight();
                            break;
                    }
                    break;

                case Enumerators.ApplicationState.GAME:
                    switch (_stateManager.GamePlayState)
                    {
                        case Enumerators.GamePlayState.FIGHT_WITH_MINIONS:
                            // Time is added before the check, unlike in the tutorial spawner, so
                            // the first spawn of a wave comes only after one full delay.
                            _spawnEnemieTimeCounter += Time.deltaTime;
                            SpawnEnemies(CurrentWaveNumber);
                            break;

                        case Enumerators.GamePlayState.FIGHT_WITH_BOSS:
                            // SpawnBoss only does work on the first frame of the fight and returns
                            // at once on later frames.
                            SpawnBoss();

                            _bossFightTimeCounter += Time.deltaTime;

                            // Time allowed for each boss exchange. For example, a 2 s
                            // punched-combo clip and a 1.5 s entrance clip give 0.125 + 2 + 1.5 =
                            // 3.625 s before the outcome is checked.
                            float bossAnimPeriod = 0.125f + _bossAnim.GetClip("Boss_Getting_Punched_Combo").length + _bossAnim.GetClip("Boss_Entrance").length;

                            if (_bossFightTimeCounter > bossAnimPeriod)
                            {
                                // The reset means the outcome is checked again once per period for
                                // as long as the state stays FIGHT_WITH_BOSS.
                                _bossFightTimeCounter = 0;

                                // The player needs at least _bossHealth combo taps within the
                                // period. At wave 1 the health is 35, so 34 taps lose and 35 win.
                                if (_bossComboCounter < _bossHealth)
                                {
                                    OnPlayerInactiveEvent();
                                    BossHitPlayerEvent();
                                    _stateManager.ChangeGamePlayState(Enumerators.GamePlayState.PAUSE);
                                }
                                else if (_bossComboCounter >= _bossHealth)
                                {
                                    PlayAnimationEvent(_boss, _bossAnim, "Boss_Dying");
                                    PlayerKillBossEvent();
                                    
                                    // The rest of the win waits until the dying clip ends. If the
                                    // check passes again before then, the _isBossWasKilled guard
                                    // in WaitToBossDying stops the win from being counted twice.
                                    _timerManager.AddTimer(WaitToBossDying, null, _bossAnim.GetClip("Boss_Dying").length, false);
                                }
                            }
                            break;

                        case Enumerators.GamePlayState.PAUSE:
                            break;
                    }
                    break;

                case Enumerators.ApplicationState.MAIN:
                    break;
            }
        }

        #region Minions Spawn 

        /// <summary>
        /// Метод что очищает всех врагов при переключении этапов в комнате обучения
        /// </summary>        
        private void ClearEnemies()
        {
            // Tutorial reset, run on each phase change. It writes the backing field, so no slider
            // event is raised here.
            _killedEnemiesCounter = 0;

            // Loops over a copy; the null test also fails for Unity objects that were already
            // destroyed, so those entries are skipped.
            foreach (var enemy in _enemies.ToArray())
            {
                if (enemy != null)
                    enemy.SetActive(false);
            }

            _enemies.Clear();

            _spawnEnemieTimeCounter = 0f;
            _currentWaveEnemyCounter = 0;
            _isRedWasSpawned = false;
            _isBlueWasSpawned = false;
            _isYellowWasSpawned = false;
            _isWhiteWasSpawned = false;
            _isGreenWasSpawned = false;

            // The pooled minions are destroyed one second later through the timer manager, not
            // inline.
            _timerManager.AddTimer(ClearPoolTimer, null, 1f, false);
        }

        /// <summary>
        /// Спавн дефолтных, а с мешком и цветные врагов происходят рандомно, а по порядку.       
        /// </summary>
        /// <param name="spawningDelay">Таймер спавна врагов</param>
        /// <param name="enemiesInWave">Колл-во врагов в волне</param>
        private void SpawningEnemyTime(float spawningDelay, int enemiesInWave)
        {
            // Game-mode spawner. Once the counter reaches the wave delay, it resets the counter
            // and spawns one minion. A NullReferenceException from spawning is caught and ignored,
            // so movement and the wave-end check still run that frame.
            if (_spawnEnemieTimeCounter >= spawningDelay)
            {
                _spawnEnemieTimeCounter = 0;

                try
                {
                    SpawnEnemy();
                }

                catch (NullReferenceException)
                {
                }
            }

            MoveEnemy();

            // The wave ends once the count reaches its size, also when several kills in one frame
            // pass it. Bomb hits decrement _killedEnemiesCounter before KilledEnemies increments
            // it, so the net count only rises when a kill is kept.
            if (_killedEnemiesCounter >= enemiesInWave)
            {
                // Ends the wave. Field minions are hidden, the boss health is set from the current
                // wave number, the spawn counters and color flags are reset, the pool is destroyed
                // on the next timer tick, and the state moves to the boss fight, where Update
                // calls SpawnBoss.
                _killedEnemiesCounter = 0;

                foreach (var enemy in _enemies.ToArray())
                {
                    enemy.SetActive(false);
                }

                _bossHealth = CalculateBossHealth(CurrentWaveNumber);

                _enemies.Clear();
                _currentWaveEnemyCounter = 0;
                _isRedWasSpawned = false;
                _isBlueWasSpawned = false;
                _isYellowWasSpawned = false;
                _isWhiteWasSpawned = false;
                _isGreenWasSpawned = false;

                _timerManager.AddTimer(ClearPoolTimer, null, 0f, false);

                _stateManager.ChangeGamePlayState(Enumerators.GamePlayState.FIGHT_WITH_BOSS);

            }

        }
        #endregion

        #region SetUp Scene
        /// <summary>
        /// Runs on every application state change. Removing a handler that was never added has no
        /// effect in C#, so the removals can always run, and the handlers end up subscribed exactly
        /// once after they are added again below.
        /// </summary>
        private void SetUpScene(Enumerators.ApplicationState state)
        {
            (_inputManager as InputManager).PlayerHitColliderEvent -= OnPlayerTapEvent;  //видалення магіків(слухач подій) у разі якщо раптом залишились
            (_inputManager as InputManager).PlayerTapEvent -= OnBossHitEvent;   //видалення магіків(слухач подій) у разі якщо раптом залишились
            (_inputManager as InputManager).PlayerIdleEvent -= OnPlayerIdleEvent;   //видалення магіків(слухач подій) у разі якщо раптом залишились
            (_inputManager as InputManager).PlayerInactiveEvent -= OnPlayerInactiveEvent;   //видалення магіків(слухач подій) у разі якщо раптом залишились
            (_playerManager as PlayerManager).BelvitoWasDieEvent -= OnBelvitoWasDieEvent;  //видалення магіків(слухач подій) у разі якщо раптом залишились
            (_playerManager as PlayerManager).BelvitoReviveEvent -= OnBelvitoReviveEvent;   //видалення магіків(слухач подій) у разі якщо раптом залишились
            (_playerManager as PlayerManager).GameOverEvent -= OnGameOverEvent;   //видалення магіків(слухач подій) у разі якщо раптом залишились
            (_playerManager as PlayerManager).SphereBlowEvent -= OnSphereBlowEvent;   //видалення магіків(слухач подій) у разі якщо раптом залишились

            switch (state)
            {
                // Going to MAIN pauses gameplay and clears every field, which leaves the lists and
                // scene references null until a play state is entered.
                case Enumerators.ApplicationState.MAIN:
                    {
                        _stateManager.GamePlayState = Enumerators.GamePlayState.PAUSE;
                        ResetGameplayValues();     
                    }
                    break;

                case Enumerators.ApplicationState.TUTORIAL:
                case Enumerators.ApplicationState.GAME:
                    {
                        // The reset must come before the lists, prefabs and scene references below
                        // are built, because it sets all of them to null.
                        ResetGameplayValues();

                        (_inputManager as InputManager).PlayerHitColliderEvent += OnPlayerTapEvent;
                        (_inputManager as InputManager).PlayerTapEvent += OnBossHitEvent;

                        (_inputManager as InputManager).PlayerIdleEvent += OnPlayerIdleEvent;
                        (_inputManager as InputManager).PlayerInactiveEvent += OnPlayerInactiveEvent;

                        (_playerManager as PlayerManager).BelvitoWasDieEvent += OnBelvitoWasDieEvent;
                        (_playerManager as PlayerManager).BelvitoReviveEvent += OnBelvitoReviveEvent;
                        (_playerManager as PlayerManager).GameOverEvent += OnGameOverEvent;
                        (_playerManager as PlayerManager).SphereBlowEvent += OnSphereBlowEvent;

                        _minionsPrefabs = new GameObject[11];
                        _bossPrefabs = new GameObject[3];

                        // Resources.Load returns null when no resource exists at the path, and the
                        // as-cast gives null for a non-GameObject, so a bad entry only fails later
                        // when the prefab is used.
                        _minionsPrefabs[0] = Resources.Load("Main game/CaneloMinion") as GameObject;
                        _minionsPrefabs[1] = Resources.Load("Main game/MannyMinion") as GameObject;
                        _minionsPrefabs[2] = Resources.Load("Main game/DollarsJrMinion") as GameObject;
                        _minionsPrefabs[3] = Resources.Load("Main game/CaneloBombMinion") as GameObject;
                        _minionsPrefabs[4] = Resources.Load("Main game/MannyBombMinion") as GameObject;
                        _minionsPrefabs[5] = Resources.Load("Main game/DollarsJrBombMinion") as GameObject;
                        _minionsPrefabs[6] = Resources.Load("Main game/ColoredRedMinion") as GameObject;
                        _minionsPrefabs[7] = Resources.Load("Main game/ColoredBlueMinion") as GameObject;
                        _minionsPrefabs[8] = Resources.Load("Main game/ColoredYellowMinion") as GameObject;
                        _minionsPrefabs[9] = Resources.Load("Main game/ColoredWhiteMinion") as GameObject;
                        _minionsPrefabs[10] = Resources.Load("Main game/ColoredGreenMinion") as GameObject;

                        _bossPrefabs[0] = Resources.Load("Main game/CaneloBoss") as GameObject;
                        _bossPrefabs[1] = Resources.Load("Main game/MannyBoss") as GameObject;
                        _bossPrefabs[2] = Resources.Load("Main game/DollarsJrBoss") as GameObject;

                        _spawnPositions = new Transform[4];
                        _wayPoints = new Transform[2, 4, 5];
                        _enemies = new List<GameObject>();
                        _enemyPool = new List<GameObject>();
                        _bossPool = new List<GameObject>();

                        // Anchors are found by hierarchy path. GameObject.Find returns null when
                        // nothing matches, and reading .transform on that null throws, so these
                        // objects must exist under these names.
                        for (int i = 0; i < 4; i++)
                        {
                            _spawnPositions[i] = GameObject.Find("SpawnPositions/SpawnPosition" + (i + 1)).transform;
                        }

                        // Fills 2 path types by 4 spawns by 5 points. The inner loop reads points
                        // 0 to 3 from the path; point 4 is the end-run position for that spawn and
                        // is the same for both path types.
                        for (int i = 0; i < 2; i++)
                        {
                            for (int j = 0; j < 4; j++)
                            {
                                for (int k = 0; k < 4; k++)
                                {
                                    if (i == 0)
                                    {
                                        _wayPoints[0, j, k] = GameObject.Find("MinionClimbingPath/FromSpawnPosition" + (j + 1) + "/Point" + (k + 1)).transform;
                                    }

                                    if (i == 1)
                                    {
                                        _wayPoints[1, j, k] = GameObject.Find("MinionJumpingPath/FromSpawnPosition" + (j + 1) + "/Point" + (k + 1)).transform;
                                    }
                                }

                                _wayPoints[i, j, 4] = GameObject.Find("EndRunPositions/Position" + (j + 1)).transform;
                            }
                        }

                        // MoveEnemy decides the outcome for any minion that gets within 1 unit of
                        // this point.
                        _endRunTransform = GameObject.Find("EndRunPosition").transform;
                        // GameObject.Find only returns active objects, so both effects must be
                        // active in the scene when this runs. They are hidden straight away and
                        // shown again by Explosion.
                        _normalMinionExplosion = GameObject.Find("NM_Explosion");
                        _bombMinionExplosion = GameObject.Find("BM_Explosion");

                        _normalMinionExplosion.SetActive(false);
                        _bombMinionExplosion.SetActive(false);

                        // Integer Random.Range excludes its upper bound, so the first colored
                        // minion is checked at a spawn count between 5 and 11.
                        _coloredMinionSpawnNumber = UnityEngine.Random.Range(5, 12);

                        _stateManager.GamePlayState = Enumerators.GamePlayState.FIGHT_WITH_MINIONS;
                    }
                    break;
            }
        }

        #region Tutorial Methods

        //Метод что обрабатывает процесс боя в комнате обучения
        private void UpdateTutorialBossFight()
        {
            // Same timing as the game's boss fight, but when the period runs out the boss always
            // wins, whatever the combo count, and BossBeatPlayerEvent is raised if it has
            // listeners.
            SpawnBoss();

            _bossFightTimeCounter += Time.deltaTime;

            float bossAnimPeriod = 0.125f + _bossAnim.GetClip("Boss_Getting_Punched_Combo").length + _bossAnim.GetClip("Boss_Entrance").length;

            if (_bossFightTimeCounter > bossAnimPeriod)
            {
                _bossFightTimeCounter = 0;

                OnPlayerInactiveEvent();
                BossHitPlayerEvent();

                _stateManager.ChangeGamePlayState(Enumerators.GamePlayState.PAUSE);

                if (BossBeatPlayerEvent != null)
                {
                    BossBeatPlayerEvent();
                }
            }
        }

        //Метод что в обучении использует враги в которых есть 3д текст с сообщением от тренера
        private void UpdateSpawner(Action spawnMethod)
        {
            // Spawns when the interval has passed, or when the counter is exactly zero, so the
            // first call after ClearEnemies or a reset spawns at once. The counter advances after
            // the check, so the next frame starts above zero.
            if (_spawnEnemieTimeCounter >= _spawnEnemieTimeInterval || _spawnEnemieTimeCounter == 0.00f)
            {
                _spawnEnemieTimeCounter = 0;

                // A NullReferenceException from the spawn is caught and ignored. The counter is
                // already reset, so the next attempt waits a full interval.
                try
                {
                    spawnMethod();
                }

                catch (NullReferenceException)
                {
                }
            }

            _spawnEnemieTimeCounter += Time.deltaTime;
        }

        //Метод что в обучении спавнит врагов согласно схемы
        private void SpawnPowerUpEnemyWave()
        {
            // Tutorial wave of one colored minion followed by five default ones; the checks read
            // the count after InitEnemy has incremented it. Trace: count 0 spawns the colored
            // minion and becomes 1, so the next spawn waits 2.5 s. Counts 2 to 5 each wait 0.5 s.
            // At 6 the interval becomes 5 s and the count goes back to 0, which starts the pattern
            // again.
            float powerUpTime = 5;
            float afterColoredMinionDelay = 2.5f;
            float spawningDelay = 0.5f;
            int numberOfEnemiesWithoutBomb = 5;
            int firstMinionInWave = 1;

            if (_currentWaveEnemyCounter == 0)
            {
                SpawnPowerUpMinion();
            }
            else
            {
                SpawnDefaultMinions();
            }

            if (_currentWaveEnemyCounter < numberOfEnemiesWithoutBomb + firstMinionInWave)
            {
                if (_currentWaveEnemyCounter == 1)
                    _spawnEnemieTimeInterval = afterColoredMinionDelay;
                else
                    _spawnEnemieTimeInterval = spawningDelay;
            }
            else
            {
                _spawnEnemieTimeInterval = powerUpTime;
                _currentWaveEnemyCounter = 0;
            }
        }

        //Метод что в обучении спавнит цветного миньона
        private void SpawnPowerUpMinion()
        {
            // Reseeds Unity's global random generator from the low 32 bits of the current tick
            // count, then always creates a new red colored minion from prefab 6 instead of reusing
            // one from the pool.
            long time = DateTime.Now.Ticks;
            int intTimeForRandomizer = (int)time;

            UnityEngine.Random.seed = intTimeForRandomizer;

            _spawningEnemyRandomizer = UnityEngine.Random.Range(1, 101);
            _isRedWasSpawned = true;

            _enemy = GameObject.Instantiate(_minionsPrefabs[6], _spawnPositions[UnityEngine.Random.Range(0, _spawnPositions.Length)].position, Quaternion.identity) as GameObject;
            _enemy.SetActive(false);
            _enemy.name = _minionsPrefabs[6].name;
            _enemyPool.Add(_enemy);

            _coloredMinionSpawnNumber = UnityEngine.Random.Range(5, 12);

            InitEnemy();
        }

        #endregion

        /// <summary>
        /// Tutorial bomb spawner. It counts pooled instances named like the current bomb prefab and
        /// creates a new inactive one while there are fewer than 10. It then takes the first
        /// inactive instance with that name, which may be an older one rather than the new one, and
        /// passes it to InitEnemy.
        /// </summary>
        private void SpawnBombMinions()
        {
            long time = DateTime.Now.Ticks;
            int intTimeForRandomizer = (int)time;

            UnityEngine.Random.seed = intTimeForRandomizer;

            _spawningEnemyRandomizer = UnityEngine.Random.Range(1, 101);

            int bombEnemyIndexCounter = 0;

            for (int i = 0; i < _enemyPool.Count; i++)
            {
                if (_enemyPool[i].name == _minionsPrefabs[_enemyTypeSwitcher + 3].name)
                {
                    ++bombEnemyIndexCounter;
                }
            }

            if (bombEnemyIndexCounter < 10)
            {
                _enemy = GameObject.Instantiate(_minionsPrefabs[_enemyTypeSwitcher + 3], _spawnPositions[UnityEngine.Random.Range(0, _spawnPositions.Length)].position, Quaternion.identity) as GameObject;
                _enemy.SetActive(false);
                _enemy.name = _minionsPrefabs[_enemyTypeSwitcher + 3].name;
                _enemyPool.Add(_enemy);
            }

            for (int i = 0; i < _enemyPool.Count; i++)
            {
                if (!_enemyPool[i].activeInHierarchy && _enemyPool[i].name == _minionsPrefabs[_enemyTypeSwitcher + 3].name)
                {
                    _enemy = _enemyPool[i];
                    break;
                }
            }

            InitEnemy();
        }

        /// <summary>
        /// Same pooling as SpawnBombMinions, but for the default prefab at _enemyTypeSwitcher. For
        /// example, with 3 pooled instances of which one is inactive, a fourth is created inactive,
        /// and the loop then picks whichever inactive one comes first in the list.
        /// </summary>
        private void SpawnDefaultMinions()
        {
            long time = DateTime.Now.Ticks;
            int intTimeForRandomizer = (int)time;

            UnityEngine.Random.seed = intTimeForRandomizer;

            _spawningEnemyRandomizer = UnityEngine.Random.Range(1, 101);

            int defaultEnemyIndexCounter = 0;

            for (int i = 0; i < _enemyPool.Count; i++)
            {
                if (_enemyPool[i].name == _minionsPrefabs[_enemyTypeSwitcher].name)
                {
                    ++defaultEnemyIndexCounter;
                }
            }

            if (defaultEnemyIndexCounter < 10)
            {
                _enemy = GameObject.Instantiate(_minionsPrefabs[_enemyTypeSwitcher], _spawnPositions[UnityEngine.Random.Range(0, _spawnPositions.Length)].position, Quaternion.identity) as GameObject;
                _enemy.SetActive(false);
                _enemy.name = _minionsPrefabs[_enemyTypeSwitcher].name;
                _enemyPool.Add(_enemy);
            }

            for (int i = 0; i < _enemyPool.Count; i++)
            {
                if (!_enemyPool[i].activeInHierarchy && _enemyPool[i].name == _minionsPrefabs[_enemyTypeSwitcher].name)
                {
                    _enemy = _enemyPool[i];
                    break;
                }
            }

            InitEnemy();
        }

        /// <summary>
        /// Shared activation step for the tutorial spawners. It counts the spawn, clears state a
        /// previous life may have left on the Enemy component (waypoint index, speed 4.5, punch and
        /// blow flags, particle), assigns a path and registers the minion in _enemies.
        /// </summary>
        private void InitEnemy()
        {
            ++_currentWaveEnemyCounter;

            // The position is picked again here, independent of where Instantiate placed the
            // object. It must be an exact spawn point, because SetupWaypoints finds the path by
            // comparing positions.
            _enemy.transform.position = _spawnPositions[UnityEngine.Random.Range(0, _spawnPositions.Length)].position;

            // A previous death may have disabled the collider. The true argument lets
            // GetComponentInChildren find it while the object is still inactive.
            _enemy.GetComponentInChildren<CapsuleCollider>(true).enabled = true;

            _enemyScript = _enemy.GetComponent<Enemy>();
            _enemyScript.anim = _enemy.GetComponent<Animation>();
            _enemyScript._myTransform = _enemy.transform;
            _enemyScript.currentWayPoint = 0;
            _enemyScript.speed = 4.5f;
            _enemyScript.targetWayPoint = null;
            _enemyScript.isPunchedNow = false;
            _enemyScript._isBlowing = false;
            _enemyScript.particle.SetActive(false);

            SetupWaypoints(_enemy, _enemyScript);

            // Faces waypoint 1 at spawn, because MoveEnemy only turns the minion gradually toward
            // its target.
            _enemy.transform.LookAt(_enemyScript._waypoints[1].transform);

            _enemy.SetActive(true);

            _enemies.Add(_enemy);

            _spawningEnemiesCounter += 1;
        }

        /// <summary>
        /// Game-mode spawner that picks one of three kinds from the spawn count before it is
        /// incremented. A colored minion comes at nonzero multiples of _coloredMinionSpawnNumber if
        /// an unlocked color has not appeared yet; otherwise a bomb comes at nonzero multiples of
        /// 5; otherwise a default minion. With the number at 7: count 5 gives a bomb, count 7 a
        /// colored minion if one is available, and count 7 with none available gives a default
        /// minion.
        /// </summary>
        private void SpawnEnemy()
        {
            long time = DateTime.Now.Ticks;
            int intTimeForRandomizer = (int)time;

            UnityEngine.Random.seed = intTimeForRandomizer;

            _spawningEnemyRandomizer = UnityEngine.Random.Range(1, 101);

            int defaultEnemyIndexCounter = 0;
            int bombEnemyIndexCounter = 0;
            bool isColoredMinionSpawned = false;


            if (_currentWaveEnemyCounter % _coloredMinionSpawnNumber == 0 && _currentWaveEnemyCounter != 0)
            {
                // Colors are tried in the fixed order red, blue, yellow, white, green. Each needs
                // its belt flag in the player data and appears at most once per wave. A colored
                // minion is always newly created, never taken from the pool.
                if (!_isRedWasSpawned && _dataManager.PlayerInfo.isGetRedBelt)
                {
                    _isRedWasSpawned = true;
                    _enemy = GameObject.Instantiate(_minionsPrefabs[6], _spawnPositions[UnityEngine.Random.Range(0, _spawnPositions.Length)].position, Quaternion.identity) as GameObject;
                    _enemy.SetActive(false);
                    _enemy.name = _minionsPrefabs[6].name;
                    _enemyPool.Add(_enemy);

                    // Later colored minions come every 7 to 11 spawns, because integer
                    // Random.Range excludes 12.
                    _coloredMinionSpawnNumber = UnityEngine.Random.Range(7, 12);
                    isColoredMinionSpawned = true;
                }

                else if (!_isBlueWasSpawned && _dataManager.PlayerInfo.isGetBlueBelt)
                {
                    _isBlueWasSpawned = true;
                    _enemy = GameObject.Instantiate(_minionsPrefabs[7], _spawnPositions[UnityEngine.Random.Range(0, _spawnPositions.Length)].position, Quaternion.identity) as GameObject;
                    _enemy.SetActive(false);
                    _enemy.name = _minionsPrefabs[7].name;
                    _enemyPool.Add(_enemy);

                    _coloredMinionSpawnNumber = UnityEngine.Random.Range(7, 12);
                    isColoredMinionSpawned = true;
                }

                else if (!_isYellowWasSpawned && _dataManager.PlayerInfo.isGetYellowBelt)
                {
                    _isYellowWasSpawned = true;
                    _enemy = GameObject.Instantiate(_minionsPrefabs[8], _spawnPositions[UnityEngine.Random.Range(0, _spawnPositions.Length)].position, Quaternion.identity) as GameObject;
                    _enemy.SetActive(false);
                    _enemy.name = _minionsPrefabs[8].name;
                    _enemyPool.Add(_enemy);

                    _coloredMinionSpawnNumber = UnityEngine.Random.Range(7, 12);
                    isColoredMinionSpawned = true;
                }

                else if (!_isWhiteWasSpawned && _dataManager.PlayerInfo.isGetWhiteBelt)
                {
                    _isWhiteWasSpawned = true;
                    _enemy = GameObject.Instantiate(_minionsPrefabs[9], _spawnPositions[UnityEngine.Random.Range(0, _spawnPositions.Length)].position, Quaternion.identity) as GameObject;
                    _enemy.SetActive(false);
                    _enemy.name = _minionsPrefabs[9].name;
                    _enemyPool.Add(_enemy);

                    _coloredMinionSpawnNumber = UnityEngine.Random.Range(7, 12);
                    isColoredMinionSpawned = true;
                }

                else if (!_isGreenWasSpawned && _dataManager.PlayerInfo.isGetGreenBelt)
                {
                    _isGreenWasSpawned = true;
                    _enemy = GameObject.Instantiate(_minionsPrefabs[10], _spawnPositions[UnityEngine.Random.Range(0, _spawnPositions.Length)].position, Quaternion.identity) as GameObject;
                    _enemy.SetActive(false);
                    _enemy.name = _minionsPrefabs[10].name;
                    _enemyPool.Add(_enemy);

                    _coloredMinionSpawnNumber = UnityEngine.Random.Range(7, 12);
                    isColoredMinionSpawned = true;
                }
            }

            // A bomb is chosen only when no colored minion was spawned for this count.
            if (!isColoredMinionSpawned && _currentWaveEnemyCounter % 5 == 0 && _currentWaveEnemyCounter != 0)
            {
                for (int i = 0; i < _enemyPool.Count; i++)
                {
                    if (_enemyPool[i].name == _minionsPrefabs[_enemyTypeSwitcher + 3].name)
                    {
                        ++bombEnemyIndexCounter;
                    }
                }

                // Below 10 instances a new one is created on every call, so the pool first grows
                // to 10 of each kind. Once 10 exist, a new one is still created if none of them is
                // inactive, so the lookup below always finds an instance.
                if (bombEnemyIndexCounter < 10 || !_enemyPool.Any(e => !e.activeInHierarchy && e.name == _minionsPrefabs[_enemyTypeSwitcher + 3].name))
                {
                    _enemy = GameObject.Instantiate(_minionsPrefabs[_enemyTypeSwitcher + 3], _spawnPositions[UnityEngine.Random.Range(0, _spawnPositions.Length)].position, Quaternion.identity) as GameObject;
                    _enemy.SetActive(false);
                    _enemy.name = _minionsPrefabs[_enemyTypeSwitcher + 3].name;
                    _enemyPool.Add(_enemy);
                }

                for (int i = 0; i < _enemyPool.Count; i++)
                {
                    if (!_enemyPool[i].activeInHierarchy && _enemyPool[i].name == _minionsPrefabs[_enemyTypeSwitcher + 3].name)
                    {
                        _enemy = _enemyPool[i];
                        break;
                    }
                }
            }
            else if (!isColoredMinionSpawned)
            {
                for (int i = 0; i < _enemyPool.Count; i++)
                {
                    if (_enemyPool[i].name == _minionsPrefabs[_enemyTypeSwitcher].name)
                    {
                        ++defaultEnemyIndexCounter;
                    }
                }

                if (defaultEnemyIndexCounter < 10 || !_enemyPool.Any(e => !e.activeInHierarchy && e.name == _minionsPrefabs[_enemyTypeSwitcher].name))
                {
                    _enemy = GameObject.Instantiate(_minionsPrefabs[_enemyTypeSwitcher], _spawnPositions[UnityEngine.Random.Range(0, _spawnPositions.Length)].position, Quaternion.identity) as GameObject;
                    _enemy.SetActive(false);
                    _enemy.name = _minionsPrefabs[_enemyTypeSwitcher].name;
                    _enemyPool.Add(_enemy);
                }

                for (int i = 0; i < _enemyPool.Count; i++)
                {
                    if (!_enemyPool[i].activeInHierarchy && _enemyPool[i].name == _minionsPrefabs[_enemyTypeSwitcher].name)
                    {
                        _enemy = _enemyPool[i];
                        break;
                    }
                }
            }


            // The rest repeats InitEnemy's setup, including the freshly picked spawn position that
            // SetupWaypoints needs.
            ++_currentWaveEnemyCounter;
            _enemy.transform.position = _spawnPositions[UnityEngine.Random.Range(0, _spawnPositions.Length)].position;

            _enemy.GetComponentInChildren<CapsuleCollider>(true).enabled = true;
            _enemyScript = _enemy.GetComponent<Enemy>();
            _enemyScript.anim = _enemy.GetComponent<Animation>();
            _enemyScript._myTransform = _enemy.transform;
            _enemyScript.currentWayPoint = 0;
            _enemyScript.speed = 4.5f;
            _enemyScript.targetWayPoint = null;
            _enemyScript.isPunchedNow = false;
            _enemyScript._isBlowing = false;
            _enemyScript.particle.SetActive(false);

            SetupWaypoints(_enemy, _enemyScript);

            _enemy.transform.LookAt(_enemyScript._waypoints[1].transform);


            _enemy.SetActive(true);

            _enemies.Add(_enemy);

            _spawningEnemiesCounter += 1;
        }

        /// <summary>
        /// Picks jump type 0 (Low_Jump, climbing path) or 1 (High_Jump, jumping path) with equal
        /// odds, then copies that path's five points for the spawn point the enemy stands on. It
        /// writes indices 0 to 4, so the Enemy's _waypoints needs at least five slots.
        /// </summary>
        private void SetupWaypoints(GameObject enemy, Enemy enemyScript)
        {
            int jumpingTipe = UnityEngine.Random.Range(0, 2);

            switch (jumpingTipe)
            {
                case 0:
                    enemyScript._jump = "Low_Jump";
                    break;

                case 1:
                    enemyScript._jump = "High_Jump";
                    break;
            }

            for (int i = 0; i < 4; i++)
            {
                // Uses Unity's Vector3 ==, which tolerates tiny float differences. If the position
                // matches no spawn point, nothing is written and the array keeps its previous
                // contents.
                if (enemy.transform.position == _spawnPositions[i].transform.position)
                {
                    for (int k = 0; k < 4; k++)
                    {
                        enemyScript._waypoints[k] = _wayPoints[jumpingTipe, i, k];
                    }

                    enemyScript._waypoints[4] = _wayPoints[jumpingTipe, i, 4];
                }
            }
        }

        /// <summary>
        /// Moves every field minion toward its current waypoint and resolves those that reach the
        /// end. currentWayPoint is the index of the point being approached, so after an arrival the
        /// switch below sees the next index: 2 after reaching point 1, 3 after point 2 and 4 after
        /// point 3.
        /// </summary>
        private void MoveEnemy()
        {
            // Loops over a copy because minions are removed from _enemies inside the loop; the
            // null test also skips destroyed objects.
            foreach (var enemy in _enemies.ToArray())
            {
                if (enemy != null)
                {
                    _enemyScript = enemy.GetComponent<Enemy>();

                    if (_enemyScript.currentWayPoint < _enemyScript._waypoints.Length)
                    {
                        if (_enemyScript.targetWayPoint == null)
                        {
                            _enemyScript.targetWayPoint = _enemyScript._waypoints[_enemyScript.currentWayPoint];
                        }

                        // No turning while heading to points 2 and 3, so the minion keeps its
                        // facing through the jump segment.
                        if (_enemyScript.currentWayPoint != 2 && _enemyScript.currentWayPoint != 3)
                        {
                            enemy.transform.forward = Vector3.RotateTowards(enemy.transform.forward,
                                                                           _enemyScript.targetWayPoint.position - enemy.transform.position,
                                                                           _enemyScript.speed * Time.deltaTime, 0f);
                        }

                        enemy.transform.position = Vector3.MoveTowards(enemy.transform.position,
                                                                      _enemyScript.targetWayPoint.position,
                                                                      _enemyScript.speed * Time.deltaTime);

                        // MoveTowards lands exactly on the target once the remaining distance fits
                        // in one step, so this equality is reached rather than overshot.
                        if (enemy.transform.position == _enemyScript.targetWayPoint.position)
                        {
                            _enemyScript.currentWayPoint += 1;
                            // When the last waypoint is reached the index reaches
                            // _waypoints.Length and the target stays the last waypoint.
                            if (_enemyScript.currentWayPoint < _enemyScript._waypoints.Length)
                                _enemyScript.targetWayPoint = _enemyScript._waypoints[_enemyScript.currentWayPoint];
                            var param = new object[1] { _enemyScript };

                            switch (_enemyScript.currentWayPoint)
                            {
                                // At point 1 the minion stops for the jump clip. After 1 s,
                                // WaitToChangeSpeed resumes it at 4.5 if its speed is still 0.
                                case 2:
                                    _enemyScript.speed = 0;
                                    PlayAnimationEvent(enemy, enemy.GetComponent<Animation>(), _enemyScript._jump);
                                    _timerManager.AddTimer(WaitToChangeSpeed, param, 1.0f, false);

                                    break;


                                // At point 2 the jump segment to point 3 runs slowly: 0.5 for the
                                // low jump and 0.7 for the high jump.
                                case 3:
                                    if (_enemyScript._jump == "Low_Jump")
                                    {
                                        _enemyScript.speed = 0.5f;
                                    }

                                    if (_enemyScript._jump == "High_Jump")
                                    {
                                        _enemyScript.speed = 0.7f;
                                    }
                                    break;

                                // At point 3 the minion is snapped to ground height 0.6 and runs
                                // to the end-run point at the wave's minion speed.
                                case 4:
                                    Vector3 posA = enemy.transform.position;
                                    posA.y = 0.6f;
                                    enemy.transform.position = posA;
                                    _enemyScript.speed = _minionsSpeed;
                                    PlayAnimationEvent(enemy, enemy.GetComponent<Animation>(), "Run_Cycle");
                                    break;
                            }
                        }
                    }
                    // Checked every frame for every minion, not only on arrival. A minion within 1
                    // unit is removed from _enemies here, so it is resolved only once.
                    if (Vector3.Distance(enemy.transform.position, _endRunTransform.position) < 1f)
                    {
                        _enemies.Remove(enemy);

                        // A bomb that arrives is defeated when a shield is up or the player is
                        // blocking, with full kill and KO credit and 3 XP; otherwise the Explosion
                        // clip plays. Other minions are defeated only by the shield, which counts
                        // a kill but no KO; otherwise they also play the Explosion clip.
                        if (enemy.name.Contains("Bomb"))
                        {
                            if (_playerManager.GetIsShieldPoweredUp || _playerManager.GetIsBlockedNow)
                            {
                                PlayAnimationEvent(enemy, enemy.GetComponent<Animation>(), "Death");
                                BombMinionExplosionEvent();

                                enemy.GetComponentInChildren<CapsuleCollider>().enabled = false;
                                enemy.GetComponent<Enemy>().isPunchedNow = false;
                                ++KOCounter;
                                ++KilledEnemies;
                                _playerManager.GetLevelXP += 3;

                                if (_playerManager.GetIsBlockedNow && EnemyBlockedEvent != null)
                                {
                                    EnemyBlockedEvent();
                                }
                            }
                            else
                            {
                                PlayAnimationEvent(enemy, enemy.GetComponent<Animation>(), "Explosion");
                            }
                        }
                        else if (_playerManager.GetIsShieldPoweredUp)
                        {
                            PlayAnimationEvent(enemy, enemy.GetComponent<Animation>(), "Death");
                            BombMinionExplosionEvent();

                            enemy.GetComponentInChildren<CapsuleCollider>().enabled = false;
                            ++KilledEnemies;
                        }
                        else
                        {
                            PlayAnimationEvent(enemy, enemy.GetComponent<Animation>(), "Explosion");
                        }
                    }
                }
            }
        }

        #region Explosion methods
        /// <summary>
        /// Timer callback with param [minion, effect]. Unless both entries are live GameObjects,
        /// nothing happens. Otherwise it puts the shared effect at the minion's x and z at height
        /// 1.5, shows it, plays the attacked sound for bombs and schedules ToFinishExplosion 0.75 s
        /// later.
        /// </summary>
        private void Explosion (object[] param)
        {
            if (param[0] is GameObject && param[0] != null &&
                param[1] is GameObject && param[1] != null)
            {
                var actualEnemyGO = param[0] as GameObject;
                var explosionEffectGO = param[1] as GameObject;

                var actualEnemyPosition = actualEnemyGO.transform.position;
                actualEnemyPosition.y = 1.5f;
                explosionEffectGO.transform.position = actualEnemyPosition;

                explosionEffectGO.SetActive(true);

                var effectParams = new object[1] { explosionEffectGO };

                if (actualEnemyGO.name.Contains("Bomb"))
                {
                    AppJALRATRA.Get<ISoundManager>().PlaySound(Enumerators.SoundCode.GETS_ATTACKED_BY_A_MINION, false);
                }

                _timerManager.AddTimer(ToFinishExplosion, effectParams, 0.75f, false);
            }
        }

        /// <summary>
        /// Stops the particle system and hides the effect object passed through the timer.
        /// </summary>
        private void ToFinishExplosion(object[] param)
        {
            if (param[0] is GameObject && param[0] != null)
            {
                var explosionEffectGO = param[0] as GameObject;

                explosionEffectGO.GetComponent<ParticleSystem>().Stop();
                explosionEffectGO.SetActive(false);
            }
        }
        #endregion

        /// <summary>
        /// Timer callback from the jump. It restores running speed only while the speed is still 0,
        /// so a jump speed that MoveEnemy set at point 2 in the meantime is kept.
        /// </summary>
        private void WaitToChangeSpeed(object[] param)
        {
            if (param[0] is Enemy)
            {
                var currentEnemy = param[0] as Enemy;

                if (currentEnemy != null && currentEnemy.speed == 0)
                {
                    currentEnemy.speed = 4.500f;
                }
            }
        }

        /// <summary>
        /// Acts once per boss fight, guarded by _isBossWasSpawned. It keeps at most one instance
        /// per boss type, shows it, sets its health from the wave number, caches its Animation for
        /// the clip lengths Update reads, and starts the entrance clip.
        /// </summary>
        private void SpawnBoss()
        {
            if (!_isBossWasSpawned)
            {
                _bossFightTimeCounter = 0f;
                _isBossWasSpawned = true;
                _isBossWasKilled = false;
                _didShowBossGems = false;

                int bossIndexCounter = 0;

                for (int i = 0; i < _bossPool.Count; i++)
                {
                    if (_bossPool[i].name == _bossPrefabs[_enemyTypeSwitcher].name)
                    {
                        ++bossIndexCounter;
                    }
                }

                // A boss instance is created only the first time its type is needed; later fights
                // reuse the instance that was hidden after the previous fight.
                if (bossIndexCounter < 1)
                {
                    _boss = UnityEngine.Object.Instantiate(_bossPrefabs[_enemyTypeSwitcher]);
                    _boss.SetActive(false);
                    _boss.name = _bossPrefabs[_enemyTypeSwitcher].name;
                    _bossPool.Add(_boss);
                }

                for (int i = 0; i < _bossPool.Count; i++)
                {
                    if (!_bossPool[i].activeInHierarchy && _bossPool[i].name == _bossPrefabs[_enemyTypeSwitcher].name)
                    {
                        _boss = _bossPool[i];
                        break;
                    }
                }

                _boss.SetActive(true);
                _bossHealth = CalculateBossHealth(CurrentWaveNumber);
                _bossAnim = _boss.GetComponent<Animation>();

                // With Time.timeScale at 0, Time.deltaTime is 0, so _bossFightTimeCounter does not
                // advance until the time scale is raised again.
                Time.timeScale = 0f;
                AppJALRATRA.Get<IUIManager>().ShowPage(Enumerators.UIElementEnum.PAGE_BOSS_GAME);

                PlayAnimationEvent(_boss, _bossAnim, "Boss_Entrance");
            }
        }

        /// <summary>
        /// Destroys every pooled minion and empties the pool, so the next spawns create new
        /// instances.
        /// </summary>
        private void ClearPoolTimer(object[] param)
        {
            foreach (var enemy in _enemyPool.ToArray())
            {
                if (enemy != null)
                    UnityEngine.Object.Destroy(enemy);
            }

            _enemyPool.Clear();
        }

        /// <summary>
        /// Tap handler: enemy is the minion root with the Enemy component, and realEnemy provides
        /// the hit collider and position. A tap counts only once the minion has reached point 2
        /// (currentWayPoint 3 or more); earlier taps are ignored.
        /// </summary>
        private void OnPlayerTapEvent(GameObject enemy, GameObject realEnemy, bool blocked)
        {
            _enemyScript = enemy.GetComponent<Enemy>();
            if (_enemyScript.currentWayPoint >= 3)
            {
                // Moves the root to realEnemy's position, and down to ground height 0.6 once the
                // minion is on the final run segment.
                Vector3 posA = realEnemy.transform.position;
                enemy.transform.position = posA;
                if (_enemyScript.currentWayPoint >= 4)
                {
                    posA.y = 0.6f;
                    enemy.transform.position = posA;
                }

                if (enemy.name.Contains("Bomb"))
                {
                    // A tapped bomb hurts the player unless the shield is up. Both counters are
                    // lowered here, so the shared increments below cancel out for a bomb.
                    --_killedEnemiesCounter;
                    --KOCounter;

                    if (_playerManager.GetIsShieldPoweredUp)
                    {
                        BombMinionExplosionEvent();
                    }
                    else
                    {
                        HitPlayerEvent();

                        // The shared bomb explosion effect appears at the minion 0.75 s later.
                        var param = new object[2] { enemy, _bombMinionExplosion };
                        _timerManager.AddTimer(Explosion, param, 0.75f, false);
                    }
                }

                // XP is 1 for a default minion and 5 for a colored one; a bomb earns nothing on
                // this path.
                if (enemy.name == "CaneloMinion" || enemy.name == "MannyMinion" || enemy.name == "DollarsJrMinion")
                {
                    _playerManager.GetLevelXP++;
                }

                if (enemy.name.Contains("Colored"))
                {
                    _playerManager.GetLevelXP += 5;
                }

                _enemyScript.isPunchedNow = true;

                _enemyScript.speed = 0;

                // Turning off the hit collider stops further taps on this minion.
                realEnemy.GetComponent<CapsuleCollider>().enabled = false;

                PlayAnimationEvent(enemy, _enemyScript.anim, "Death");
                _enemies.Remove(enemy);

                ++KilledEnemies;
                ++KOCounter;

                _enemyScript.particle.SetActive(true);

                // The blocked flag from the input manager decides which of the two events is
                // raised.
                if (blocked)
                {
                    if (EnemyBlockedEvent != null)
                    {
                        EnemyBlockedEvent();
                    }
                }
                else
                {
                    if (EnemyHitEvent != null)
                    {
                        EnemyHitEvent();
                    }
                }
            }
        }

        /// <summary>
        /// In an active tutorial, the tutorial manager's value is used. Otherwise the value goes
        /// from 34 to 60 over waves 1 to 10, plus one per three waves, both rounded up: wave 1
        /// gives 34 + 1 = 35, wave 4 gives 43 + 2 = 45, wave 10 gives 60 + 4 = 64. Mathf.Lerp
        /// clamps after wave 10, so wave 13 gives 60 + 5 = 65.
        /// </summary>
        private int CalculateBossHealth(int currentWaveNumber)
        {
            if (_stateManager.State == Enumerators.ApplicationState.TUTORIAL && _tutorialManager.IsActive)
            {
                return _tutorialManager.BossHealth;
            }
            else
            {
                return Mathf.CeilToInt(Mathf.Lerp(34f, 60f, (currentWaveNumber - 1) / 9f)) + Mathf.CeilToInt(currentWaveNumber / 3f);
            }
        }

        /// <summary>
        /// Mathf.Lerp clamps its factor, so the speed rises linearly from 5 and stays at 50 from
        /// wave 40 on: wave 1 gives 6.125 and wave 2 gives 7.25.
        /// </summary>
        private float GetMinionSpeed(int currentWaveNumber)
        {
            float speed = Mathf.Lerp(5f, 50f, currentWaveNumber / 40f);

            return speed;
        }

        /// <summary>
        /// Turns the wave number into a spawn delay and a wave size. Waves 1 and 2 are fixed. Waves
        /// 3 to 15 interpolate; for example, wave 9 has progression 0.5, a 0.65 s delay and 100
        /// enemies, and wave 15 reaches 0.3 s and 150. From wave 16 on, the delay stays 0.3 s and
        /// the size is 140 plus the wave number, so 156 at wave 16.
        /// </summary>
        private void SpawnEnemies(int currentWaveNumber)
        {
            float spawningDelay;
            int enemiesInWave;

            if (currentWaveNumber == 1)
            {
                spawningDelay = 1.5f;
                enemiesInWave = 30;
            }
            else if (currentWaveNumber == 2)
            {
                spawningDelay = 1.25f;
                enemiesInWave = 40;
            }
            else if (3 <= currentWaveNumber && currentWaveNumber <= 15)
            {
                float progression = (currentWaveNumber - 3) / 12f;
                spawningDelay = Mathf.Lerp(1f, 0.3f, progression);
                enemiesInWave = Mathf.CeilToInt(Mathf.Lerp(50f, 150f, progression));
            }
            else
            {
                spawningDelay = 0.3f;
                enemiesInWave = 140 + currentWaveNumber;
            }

            SpawningEnemyTime(spawningDelay, enemiesInWave);
        }

        /// <summary>
        /// Every tap adds to the combo that Update compares with _bossHealth. The punched clip is
        /// requested only on the first tap since the last idle, so rapid taps don't raise it again.
        /// </summary>
        private void OnBossHitEvent()
        {
            if (!_isBossGetHitNow)
            {
                _isBossGetHitNow = true;
                PlayAnimationEvent(_boss, _bossAnim, "Boss_Getting_Punched_Combo");
            }

            ++_bossComboCounter;
        }

        /// <summary>
        /// Clearing the flag lets the next tap start the punched clip again.
        /// </summary>
        private void OnPlayerIdleEvent()
        {
            _isBossGetHitNow = false;
            PlayAnimationEvent(_boss, _bossAnim, "Boss_Idle");
        }

        /// <summary>
        /// Called on player inactivity and from both boss-fight timers. Only while the player has
        /// lives left, the boss punch clip plays, and when it ends WaitToKillPlayer runs.
        /// </summary>
        private void OnPlayerInactiveEvent()
        {
            if (_playerManager.GetLives > 0)
            {
                PlayAnimationEvent(_boss, _bossAnim, "Boss_Punches_Belvito");
                _timerManager.AddTimer(WaitToKillPlayer, null, _bossAnim.GetClip("Boss_Punches_Belvito").length, false);
            }
        }

        /// <summary>
        /// Raises HitPlayerEvent five times in a row; subscribers decide what each hit costs.
        /// </summary>
        private void WaitToKillPlayer(object[] param)
        {
            for (int i = 0; i < 5; i++)
            {
                HitPlayerEvent();
            }
        }

        /// <summary>
        /// Finishes a boss win after the dying clip. The guard makes it act once per fight:
        /// SpawnBoss clears the flag, and the revive handler and the reset set it, so timers still
        /// pending after those do nothing until the next SpawnBoss.
        /// </summary>
        private void WaitToBossDying(object[] param)
        {
            if (!_isBossWasKilled)
            {
                _isBossWasKilled = true;

                AppJALRATRA.Get<IUIManager>().ShowPopup(Enumerators.UIElementEnum.PAGE_BOSS_GAME);
                ((AppJALRATRA.Get<IUIManager>() as UIManager).GetElement(Enumerators.UIElementEnum.PAGE_BOSS_GAME) as BossGamePage).ShowWinPlaceholder();
                Time.timeScale = 0f;

                // Cycles the family through 0, 1, 2, 0 so the next wave uses the next minion, bomb
                // and boss prefabs.
                _enemyTypeSwitcher += 1;

                if (_enemyTypeSwitcher > 2)
                {
                    _enemyTypeSwitcher = 0;
                }

                _stateManager.ChangeGamePlayState(Enumerators.GamePlayState.FIGHT_WITH_MINIONS);
                // Clearing the flag lets SpawnBoss act at the next boss fight. The boss is only
                // hidden and stays in _bossPool for reuse.
                _isBossWasSpawned = false;
                _isBossGetHitNow = false;
                _boss.SetActive(false);

                ++KOCounter;

                PlayerEarnedGems = 1;

                // Checked before the wave number is incremented, so beating the boss of wave 12,
                // 24 and so on gives 5 gems instead of 1.
                if (_currentWaveNumber % 12 == 0) //каждый 12 раз
                {
                    PlayerEarnedGems = 5;         //дается 5 камней
                }
                _gainedGems += PlayerEarnedGems;

                ++CurrentWaveNumber;

                _minionsSpeed = GetMinionSpeed(CurrentWaveNumber);
                // Each combo tap is worth 2 XP and is added to the boss KO total; then the combo
                // starts over for the next fight.
                _playerManager.GetLevelXP += 2 * _bossComboCounter;
                _bossKOCounter += _bossComboCounter;
                _bossComboCounter = 0;

                // Khanage limit for the new wave: 20, then 40, then 40 plus one per wave after
                // wave 2, for example 41 at wave 3.
                if (CurrentWaveNumber == 1)
                {
                    KhanageMaxValue = 20;
                }
                else if (CurrentWaveNumber == 2)
                {
                    KhanageMaxValue = 40;
                }
                else
                {
                    KhanageMaxValue = 40 + (CurrentWaveNumber - 2);
                }

            }
        }

        /// <summary>
        /// Gems from the latest boss win, cleared by ClearPlayerEarnedGems and by
        /// ResetGameplayValues; _gainedGems keeps the run total.
        /// </summary>
        public int PlayerEarnedGems { get; private set; }

        public void ClearPlayerEarnedGems()
        {
            PlayerEarnedGems = 0;
        }

        /// <summary>
        /// Pauses the fight and freezes each minion's playing animation states at speed 0, leaving
        /// the minions in place for the revive handler.
        /// </summary>
        private void OnBelvitoWasDieEvent()
        {
            _stateManager.GamePlayState = Enumerators.GamePlayState.PAUSE;

            foreach (var enemy in _enemies)
            {
                foreach (AnimationState state in enemy.GetComponent<Animation>())
                {
                    if (enemy.GetComponent<Animation>().IsPlaying(state.name))
                    {
                        state.speed = 0f;
                    }
                }
            }
        }

        /// <summary>
        /// Removes all field minions and restores their animation speed. If a boss was up, the
        /// fight ends without a win: no gems or XP, but the family cycles, the wave advances and
        /// the Khanage limit is set as in WaitToBossDying. In both cases play resumes 5.5 s later
        /// through TimerFromPlayerRevive.
        /// </summary>
        private void OnBelvitoReviveEvent()
        {
            foreach (var enemy in _enemies)
            {
                enemy.SetActive(false);

                foreach (AnimationState state in enemy.GetComponent<Animation>())
                {
                    state.speed = 1f;
                }
            }

            _enemies.Clear();

            if (_isBossWasSpawned)
            {
                // Setting this stops a pending WaitToBossDying from also counting the fight.
                _isBossWasKilled = true;
                _enemyTypeSwitcher += 1;

                if (_enemyTypeSwitcher > 2)
                {
                    _enemyTypeSwitcher = 0;
                }

                // The state goes to FIGHT_WITH_MINIONS through ChangeGamePlayState and is then
                // written as PAUSE directly, so nothing spawns until the revive timer sets
                // FIGHT_WITH_MINIONS.
                _stateManager.ChangeGamePlayState(Enumerators.GamePlayState.FIGHT_WITH_MINIONS);

                _stateManager.GamePlayState = Enumerators.GamePlayState.PAUSE;

                _isBossGetHitNow = false;
                _boss.SetActive(false);

                ++CurrentWaveNumber;
                _bossComboCounter = 0;

                if (CurrentWaveNumber == 1)
                {
                    KhanageMaxValue = 20;
                }
                else if (CurrentWaveNumber == 2)
                {
                    KhanageMaxValue = 40;
                }
                else
                {
                    KhanageMaxValue = 40 + (CurrentWaveNumber - 2);
                }

                _timerManager.AddTimer(TimerFromPlayerRevive, null, 5.5f, false);
            }
            else
            {
                _timerManager.AddTimer(TimerFromPlayerRevive, null, 5.5f, false);
            }
        }

        /// <summary>
        /// Public end of a run: resets all gameplay fields and detaches the handlers SetUpScene
        /// added, including this one from GameOverEvent.
        /// </summary>
        public void OnGameOverEvent()
        {
            ResetGameplayValues();

            (_inputManager as InputManager).PlayerHitColliderEvent -= OnPlayerTapEvent;  //видалення магіків(слухач подій) на кінець гри
            (_inputManager as InputManager).PlayerTapEvent -= OnBossHitEvent;   //видалення магіків(слухач подій) на кінець гри
            (_inputManager as InputManager).PlayerIdleEvent -= OnPlayerIdleEvent;   //видалення магіків(слухач подій) на кінець гри
            (_inputManager as InputManager).PlayerInactiveEvent -= OnPlayerInactiveEvent;   //видалення магіків(слухач подій) на кінець гри
            (_playerManager as PlayerManager).BelvitoWasDieEvent -= OnBelvitoWasDieEvent;  //видалення магіків(слухач подій) на кінець гри
            (_playerManager as PlayerManager).BelvitoReviveEvent -= OnBelvitoReviveEvent;   //видалення магіків(слухач подій) на кінець гри
            (_playerManager as PlayerManager).GameOverEvent -= OnGameOverEvent;   //видалення магіків(слухач подій) на кінець гри
            (_playerManager as PlayerManager).SphereBlowEvent -= OnSphereBlowEvent;   //видалення магіків(слухач подій) на кінець гри
        }

        /// <summary>
        /// Ends the delay after a revive. It clears the boss flag so the next boss fight spawns a
        /// boss, and both branches restart minion spawning.
        /// </summary>
        private void TimerFromPlayerRevive(object[] param)
        {
            if (_isBossWasSpawned)
            {
                _isBossWasSpawned = false;
                _stateManager.GamePlayState = Enumerators.GamePlayState.FIGHT_WITH_MINIONS;
            }
            else
            {
                _stateManager.GamePlayState = Enumerators.GamePlayState.FIGHT_WITH_MINIONS;
            }
        }

        /// <summary>
        /// Returns every field to its start-of-run value by writing backing fields directly, so
        /// none of the counter events fire. The lists and scene references become null and are only
        /// rebuilt by SetUpScene.
        /// </summary>
        private void ResetGameplayValues()
        {
            if (_minionsPrefabs != null)
            {
                _minionsPrefabs = null;
            }

            if (_bossPrefabs != null)
            {
                _bossPrefabs = null;
            }

            if (_spawnPositions != null)
            {
                _spawnPositions = null;
            }

            if (_wayPoints != null)
            {
                _wayPoints = null;
            }

            _endRunTransform = null;
            _enemyTypeSwitcher = 0;
            _minionsSpeed = GetMinionSpeed(1);
            _spawnEnemieTimeCounter = 0;
            _bossFightTimeCounter = 0;
            _currentWaveNumber = 1;
            _spawnEnemieTimeInterval = 0;
            _spawningEnemyRandomizer = 0;
            _killedEnemiesCounter = 0;
            // Placeholder until SpawnBoss or the wave end computes the real value.
            _bossHealth = 100;
            _spawningEnemiesCounter = 0;
            _koCounter = 0;
            _bossComboCounter = 0;
            _gainedGems = 0;

            PlayerEarnedGems = 0;

            _bossKOCounter = 0;
            _isBossWasSpawned = false;
            _isBossGetHitNow = false;
            // True so that a WaitToBossDying timer still pending from before the reset does
            // nothing.
            _isBossWasKilled = true;
            _didShowBossGems = false;
            _boss = null;
            _enemy = null;
            _bombMinionExplosion = null;
            _normalMinionExplosion = null;
            _currentWaveEnemyCounter = 0;
            // Replaced by a value from 5 to 11 when SetUpScene enters a play state.
            _coloredMinionSpawnNumber = 7;
            _isRedWasSpawned = false;
            _isBlueWasSpawned = false;
            _isYellowWasSpawned = false;
            _isWhiteWasSpawned = false;
            _isGreenWasSpawned = false;

            if (_enemies != null)
            {
                _enemies.Clear();
                _enemies = null;
            }

            if (_enemyPool != null)
            {
                _enemyPool.Clear();
                _enemyPool = null;
            }

            if (_bossPool != null)
            {
                _bossPool.Clear();
                _bossPool = null;
            }
        }

        /// <summary>
        /// Handler for a minion destroyed by the sphere. Unlike a tap, there is no waypoint
        /// condition, and a bomb counts as a kill and a KO with 3 XP; default minions give 1 XP and
        /// colored ones 5. EnemyBlownUpEvent is raised if it has listeners.
        /// </summary>
        private void OnSphereBlowEvent(GameObject enemy, GameObject realEnemy)
        {
            _enemies.Remove(enemy);

            _enemyScript = enemy.GetComponent<Enemy>();
            if (enemy.name.Contains("Bomb"))
            {
                _playerManager.GetLevelXP += 3;
            }

            if (enemy.name == "CaneloMinion" || enemy.name == "MannyMinion" || enemy.name == "DollarsJrMinion")
            {
                _playerManager.GetLevelXP++;
            }

            if (enemy.name.Contains("Colored"))
            {
                _playerManager.GetLevelXP += 5;
            }

            _enemyScript.isPunchedNow = true;

            _enemyScript.speed = 0;

            realEnemy.GetComponent<CapsuleCollider>().enabled = false;

            PlayAnimationEvent(enemy, _enemyScript.anim, "Death");

            ++KilledEnemies;
            ++KOCounter;

            if (EnemyBlownUpEvent != null)
            {
                EnemyBlownUpEvent();
            }
        }

        /// <summary>
        /// Goes through the properties, so the slider and KO listeners receive the zeros.
        /// </summary>
        private void ResetEnemyCounters()
        {
            KilledEnemies = 0;
            KOCounter = 0;
        }
    }
    #endregion
}
