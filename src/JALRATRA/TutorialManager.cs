/*
 * Runs a scripted tutorial as a sequence of phases: ATTACK, BLOCK, POWER_UP, FILL_KHANAGE, BOSS
 * and FINISHED. It starts when the state manager enters TUTORIAL and resets when it enters MAIN.
 * Each phase first shows an instruction popup with gameplay paused for a short wait, then switches
 * to PLAYING and sets that phase's gameplay state. Enemy events from the enemy manager bump
 * per-phase counters, and Update advances the phase once a counter reaches its threshold. After
 * FINISHED, a click on the finished popup saves completion and returns to MAIN.
 */
using JALRATRA;
using JALRATRA.TimerControlling;
using UnityEngine;

namespace JALRATRA
{
	public class TutorialManager : IService, ITutorialManager
	{
		public delegate void OnPhaseChangeHandler();

		public delegate void OnStartKhanageHandler();

		public enum Phase
		{
			NONE,
			ATTACK,
			BLOCK,
			POWER_UP,
			FILL_KHANAGE,
			BOSS,
			FINISHED
        }

        public enum State
        {
            INSTRUCTION,
            PLAYING
        }

		public event OnPhaseChangeHandler OnPhaseChange;
		public event OnStartKhanageHandler OnStartKhanage;
        


        /// <summary>
        /// These counts move a phase on: 5 hits, 3 blocks, 1 blow-up, then 15 hits and blocks
        /// combined in FILL_KHANAGE. The value 15 is also passed to the enemy manager as its
        /// khanage maximum.
        /// </summary>
        private const int ATTACK_MIN =  5;
        private const int BLOCK_WARNING_MIN = 1;
        private const int BLOCK_FIGHT_MIN = 3;
        private const int POWER_UP_MIN = 1;
        private const int KHANAGE_VALUE = 15;

        private int _enemyHitCount;
        private int _blockCount;
        private int _playerHitCount;
        private int _powerUpCount;
        private int _enemyKOKhanageCount;
        private bool _didBossBeatPlayer;

        /// <summary>
        /// Seconds the instruction must exceed before play starts, and seconds waited so far; both
        /// are set per phase in StartInstruction.
        /// </summary>
        private float _gracePeriodWaitTime;
        private float _elapsedInstructionWaitTime;

		/// <summary>
		/// The current phase's popup, kept so that SetPhase and the pause handlers can hide or
		/// re-show it.
		/// </summary>
		private Enumerators.UIElementEnum _popup;


        public Phase CurrentPhase { get; private set; }
        public State CurrentState { get; private set; }

        /// <summary>
        /// True only in the TUTORIAL state with a phase other than NONE; CompleteTutorial and Reset
        /// set the phase to NONE.
        /// </summary>
        public bool IsActive
        {
            get { 
				return _stateManager.State == Enumerators.ApplicationState.TUTORIAL && 
					!(CurrentPhase == TutorialManager.Phase.NONE); }
        }



		public int BossHealth { get { return 100; } }


		private UIManager _uiManager;
		private StateManager _stateManager;
		private PlayerManager _playerManager;
		private EnemyManager _enemyManager;
		private AnimationManager _animationManager;


		public TutorialManager()
		{
		}

		public void Init()
		{
			// The services are cast to their concrete types. A failed cast yields null and the
			// subscriptions below would then throw, so these services must already be registered
			// as those classes.
			_uiManager 			= AppJALRATRA.Get<IUIManager>() as UIManager;
			_stateManager 		= AppJALRATRA.Get<IStateManager>() as StateManager;
			_playerManager 		= AppJALRATRA.Get<IPlayerManager>() as PlayerManager;
			_enemyManager 		= AppJALRATRA.Get<IEnemyManager>() as EnemyManager;
			_animationManager 	= AppJALRATRA.Get<IAnimationManager>()as AnimationManager;

			_enemyManager.EnemyHitEvent += OnEnemyHit;
			_enemyManager.EnemyBlockedEvent += OnEnemyBlocked;
			_enemyManager.EnemyBlownUpEvent += OnEnemyBlownUp;
			_enemyManager.BossBeatPlayerEvent += OnBossBeatPlayer;

			_stateManager.OnStateChange += CheckBeginTutorial;

			CurrentPhase = Phase.NONE;
		}

		public void Update()
		{
			if (_stateManager.State != Enumerators.ApplicationState.TUTORIAL)
            {
                return;
            }

            // The wait uses a strict comparison. With a 3 s wait at 60 frames per second, elapsed
            // first exceeds 3 after 181 frames of adding, and play starts on the following frame.
            if (CurrentState == State.INSTRUCTION)
            {
                if (_elapsedInstructionWaitTime > _gracePeriodWaitTime)
                {
                    _elapsedInstructionWaitTime = 0;
                    StartPlayingPhase();
                }
                else
                {
                    _elapsedInstructionWaitTime += Time.deltaTime;
                }
            }
            else
            {
                // SetPhase resets the counters, so each threshold counts only events from the
                // current phase, including any that arrive during its instruction wait.
                switch (CurrentPhase)
                {
                    case Phase.ATTACK:
                        if (_enemyHitCount >= ATTACK_MIN)
                        {
                            SetPhase(Phase.BLOCK);
                        }
                        break;
                    case Phase.BLOCK:
                        if (_blockCount >= BLOCK_FIGHT_MIN)
                        {
                            SetPhase(Phase.POWER_UP);
                        }
                        break;
                    case Phase.POWER_UP:
                        if (_powerUpCount >= POWER_UP_MIN)
                        {
                            SetPhase(Phase.FILL_KHANAGE);
                        }
                        break;
                    // Hits and blocks both count here: 10 hits plus 5 blocks reach 15 and start
                    // BOSS.
                    case Phase.FILL_KHANAGE:
                        if (_enemyKOKhanageCount >= KHANAGE_VALUE)
                        {
                            SetPhase(Phase.BOSS);
                        }
                        break;
                    // Completion is saved here when the boss wins, before the finished popup
                    // appears; CompleteTutorial saves it again on the click.
                    case Phase.BOSS:
                        if (_didBossBeatPlayer)
                        {
                            SetPhase(Phase.FINISHED);
                            _playerManager.IsTutorialCompleted = true;
                            AppJALRATRA.Get<IDataManager>().SavePlayerData();
                        }
                        break;
                    case Phase.FINISHED:
                        break;
                    default:
                        break;
                }
            }

		}



		/// <summary>
		/// Entering TUTORIAL resets and starts ATTACK. Entering MAIN only resets, leaving the phase
		/// at NONE so that IsActive turns false.
		/// </summary>
		private void CheckBeginTutorial(Enumerators.ApplicationState appState)
		{
			switch (appState)
			{
				case Enumerators.ApplicationState.TUTORIAL:
					Reset();
					SetPhase(Phase.ATTACK);
					break;
				case Enumerators.ApplicationState.MAIN:
					Reset();
					break;
				default:
					break;
			}
		}

        /// <summary>
        /// Hits count in ATTACK and, together with blocks, in FILL_KHANAGE; in the other phases
        /// these events change nothing.
        /// </summary>
        public void OnEnemyHit()
        {
            if (CurrentPhase == Phase.ATTACK)
            {
                _enemyHitCount++;
            }
            else if (CurrentPhase == Phase.FILL_KHANAGE)
            {
                _enemyKOKhanageCount++;
            }
        }

        public void OnEnemyBlocked()
        {
            if (CurrentPhase == Phase.BLOCK)
            {
                _blockCount++;
            }
            else if (CurrentPhase == Phase.FILL_KHANAGE)
            {
                _enemyKOKhanageCount++;
            }
        }

        public void OnEnemyBlownUp()
        {
            if (CurrentPhase == Phase.POWER_UP)
            {
                _powerUpCount++;
            }
        }

        public void OnBossBeatPlayer()
        {
            if (CurrentPhase == Phase.BOSS)
            {
                _didBossBeatPlayer = true;
            }
        }

		private void ResetPhaseCounters()
		{
			_enemyHitCount = 0;
			_blockCount = 0;
			_powerUpCount = 0;
			_enemyKOKhanageCount = 0;
			_didBossBeatPlayer = false;
		}

        /// <summary>
        /// Unlike SetPhase, this does not hide a popup. It sets _popup to NONE, so a later
        /// HidePopup with it does nothing.
        /// </summary>
        private void Reset()
        {
			ResetPhaseCounters();
			_popup = Enumerators.UIElementEnum.NONE;

            CurrentState = State.INSTRUCTION;
            CurrentPhase = Phase.NONE;

            _gracePeriodWaitTime = 0;
            _elapsedInstructionWaitTime = 0;
        }

        public void SetPhase(Phase phase)
        {
            // Order matters here. The old popup is hidden while _popup still names it, before
            // StartInstruction replaces it. Gameplay is set to PAUSE, which raises no gameplay
            // event, and OnPhaseChange is raised last, after the new popup is shown.
            _uiManager.HidePopup(_popup);
            ResetPhaseCounters();
            _stateManager.ChangeGamePlayState(Enumerators.GamePlayState.PAUSE);

            CurrentPhase = phase;
            CurrentState = State.INSTRUCTION;

            StartInstruction();

            if (OnPhaseChange != null)
            {
                OnPhaseChange();
            }
        }

        public void OnResumeClicked()
        {
            // Shows the current phase popup again; OnPauseClicked hides it.
            _uiManager.ShowPopup(_popup);
        }

        public void OnPauseClicked()
        {
            _uiManager.HidePopup(_popup);
        }

        private void StartInstruction()
        {
            // One second is the default, and each phase with a case sets its own wait and popup.
            // FINISHED waits 2 s with no popup, since ShowPopup returns at once for NONE. NONE
            // keeps the previous _popup.
            _gracePeriodWaitTime = 1f;
            _elapsedInstructionWaitTime = 0;
			
            switch (CurrentPhase)
            {
                case Phase.ATTACK:
                    _gracePeriodWaitTime = 3;
                    _popup = Enumerators.UIElementEnum.POPUP_TUTORIAL_ATTACK;
                    break;
                case Phase.BLOCK:
                    _gracePeriodWaitTime = 1f;
                    _popup = Enumerators.UIElementEnum.POPUP_TUTORIAL_BLOCK;
                    break;
                case Phase.POWER_UP:
                    _gracePeriodWaitTime = 1f;
                    _popup = Enumerators.UIElementEnum.POPUP_TUTORIAL_POWER_UP;
                    break;
                case Phase.FILL_KHANAGE:
                    _gracePeriodWaitTime = 1.5f;
                    _popup = Enumerators.UIElementEnum.POPUP_TUTORIAL_FILL_KHANAGE;
                    break;
                case Phase.BOSS:
                    _gracePeriodWaitTime = 0.5f;
                    _popup = Enumerators.UIElementEnum.POPUP_TUTORIAL_BOSS;
                    break;
                case Phase.FINISHED:
                    _gracePeriodWaitTime = 2;
                    _popup = Enumerators.UIElementEnum.NONE;
                    break;
                default:
                    break;
            }
			_uiManager.ShowPopup(_popup);
		}

        /// <summary>
        /// Unsubscribes itself first so the handler added in StartPlayingPhase does not run again
        /// on a later click. Switching to MAIN loads the Main scene, and once OnStateChange fires
        /// for MAIN, CheckBeginTutorial resets this manager.
        /// </summary>
        private void CompleteTutorial()
        {
			((TutorialFinishedPopup)_uiManager.GetElement(Enumerators.UIElementEnum.POPUP_TUTORIAL_FINISHED)).OnClickEvent -=
                CompleteTutorial;
            
            CurrentPhase = Phase.NONE;
            _playerManager.IsTutorialCompleted = true;
			AppJALRATRA.Get<IDataManager>().SavePlayerData();

			_stateManager.ChangeApplicationState(Enumerators.ApplicationState.MAIN);            
        }

        private void StartPlayingPhase()
        {
            CurrentState = State.PLAYING;

            switch (CurrentPhase)
            {
                case Phase.ATTACK:
                case Phase.BLOCK:
                case Phase.POWER_UP:
					_stateManager.ChangeGamePlayState(Enumerators.GamePlayState.FIGHT_WITH_MINIONS);

                    break;
                case Phase.FILL_KHANAGE:
                    // Set before the fight starts so the enemy manager's khanage maximum equals
                    // the count that Update waits for.
                    _enemyManager.KhanageMaxValue = KHANAGE_VALUE;
					_stateManager.ChangeGamePlayState(Enumerators.GamePlayState.FIGHT_WITH_MINIONS);
                    if (OnStartKhanage != null)
                    {
                        OnStartKhanage();
                    }

                    break;
                case Phase.BOSS:
					_stateManager.ChangeGamePlayState(Enumerators.GamePlayState.FIGHT_WITH_BOSS);
                    break;
                case Phase.FINISHED:
					// FINISHED only pauses and shows the finished popup. CompleteTutorial,
					// attached here, ends the tutorial when that popup's click event fires.
					_popup = Enumerators.UIElementEnum.POPUP_TUTORIAL_FINISHED;
					((TutorialFinishedPopup)_uiManager.GetElement(Enumerators.UIElementEnum.POPUP_TUTORIAL_FINISHED)).OnClickEvent += 
                        CompleteTutorial;
					_uiManager.ShowPopup(_popup);
					_stateManager.ChangeGamePlayState(Enumerators.GamePlayState.PAUSE);
					break;
                default:
                    break;
            }
        }
	}
}
