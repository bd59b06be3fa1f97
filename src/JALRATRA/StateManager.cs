/*
 * Holds the current application and gameplay states and announces changes through three events.
 * Moving to a state that has a scene raises OnSceneChange, then loads the scene, and leaves
 * OnStateChange to SceneChange. A state without a scene raises OnStateChange at once. The sound,
 * UI and tutorial managers subscribe to OnStateChange in their Init.
 */
using UnityEngine;

namespace JALRATRA
{
	internal class StateManager : IService, IStateManager
	{
		private Enumerators.ApplicationState _state;
		private Enumerators.GamePlayState _gamePlayState;

		private string _loadedLevelName;

        public bool _isLoadShop = false;

        public int backButtonState = 0;

		public StateManager()
		{
		}

		public delegate void ChangeAppState(Enumerators.ApplicationState state);

		public delegate void ChangeGPState(Enumerators.GamePlayState gamePlayState);

		public delegate void SceneChanged();

        public event ChangeAppState OnStateChange;

		public event ChangeGPState OnChangeGamePlayState;

		public event SceneChanged OnSceneChange;

		public Enumerators.ApplicationState State
		{
			get
			{
				return _state;
			}
			set
			{
				_state = value;
			}
		}

		public Enumerators.GamePlayState GamePlayState
		{
			get
			{
				return _gamePlayState;
			}
			set
			{
				_gamePlayState = value;
			}
		}

        public void Init()
		{
			// Starts in LOADER with gameplay paused.
			_state 			= Enumerators.ApplicationState.LOADER;	
			_gamePlayState 	= Enumerators.GamePlayState.PAUSE;
		}

		public void Update()
		{
		}



		public void ChangeGamePlayState(Enumerators.GamePlayState gamePlayState)
		{
			_gamePlayState = gamePlayState;
			// Only the two fight states raise OnChangeGamePlayState; PAUSE and any other value are
			// stored without an event. The event is invoked with no null check, so a handler must
			// be attached before a fight state is set.
			switch (_gamePlayState)
			{
				case Enumerators.GamePlayState.FIGHT_WITH_BOSS:
					OnChangeGamePlayState(_gamePlayState);
					break;
				case Enumerators.GamePlayState.FIGHT_WITH_MINIONS:
					OnChangeGamePlayState(_gamePlayState);
					break;
				case Enumerators.GamePlayState.PAUSE:
					break;
			}
		}

		public void ChangeApplicationState(Enumerators.ApplicationState state)
		{
			_state = state;
			// Cleared on every call so that a state with no case, such as LOADER, falls to the
			// else branch instead of reusing the previous scene name.
			_loadedLevelName = string.Empty;
			switch (_state)
			{
				case Enumerators.ApplicationState.LOADER:
					break;
				case Enumerators.ApplicationState.MAIN:
					_loadedLevelName = "Main";
					break;
				case Enumerators.ApplicationState.LOADOUT_MENU:
					_loadedLevelName = "LoadOutMenu";
					break;
				case Enumerators.ApplicationState.GAME:
					_loadedLevelName = "Game";
					break;
				case Enumerators.ApplicationState.TUTORIAL:
					_loadedLevelName = "Tutorial";
					break;
                case Enumerators.ApplicationState.MINIGAME:
                    _loadedLevelName = "Minigame";
                    break;
			}

			if (_loadedLevelName != string.Empty)
			{
				// Raised before loading so listeners can tear down per-scene objects first;
				// UIManager clears its element table here.
				this.OnSceneChange();
				SceneLoader.LoadScene(_loadedLevelName);
			}
			else
			{
				this.OnStateChange(_state);
			}
		}

		/// <summary>
		/// Raises OnStateChange for the state stored by the last ChangeApplicationState, which that
		/// call held back for states that have a scene.
		/// </summary>
		public void SceneChange()
		{
			this.OnStateChange(_state);
		}
	}
}
