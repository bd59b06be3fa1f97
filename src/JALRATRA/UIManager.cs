/*
 * Shows and hides UI pages and popups held in the inherited _elements table, keyed by
 * UIElementEnum. Each application state maps to one page. Showing a page hides every element, and
 * if the table is empty it is first filled with that page and the popups its scene uses. A scene
 * change hides and clears the table, so the next page shown builds a fresh set for the new scene.
 * Popups are shown on top without hiding anything.
 */
using JALRATRA;
using UnityEngine;
using UnityEngine.UI;

namespace JALRATRA
{
	public class UIManager : UIElementControllerBase, IService, IUIManager
	{
		private Enumerators.UIElementEnum _currentPage;

		public UIManager()
		{
		}

        /// <summary>
        /// Both handlers hook the state manager. OnSceneChange clears the elements before a scene
        /// loads, and OnStateChange shows the page for the new state.
        /// </summary>
        public override void Init()
        {
            (AppJALRATRA.Get<IStateManager>() as StateManager).OnStateChange += ChangeState;
			(AppJALRATRA.Get<IStateManager>() as StateManager).OnSceneChange += ChangeScene;
		}

		public void ChangeState(Enumerators.ApplicationState state)
		{
			// After a scene change the table is empty, so nothing is hidden and ShowPage rebuilds
			// it.
			if (_elements.Count > 0)
			{
				HidePage(_currentPage);
			}
            
			// A state with no case keeps _currentPage at its last value, and that page is shown
			// again.
			switch (state)
			{
				case Enumerators.ApplicationState.LOADER:
					_currentPage = Enumerators.UIElementEnum.PAGE_LOADING;
					break;
				case Enumerators.ApplicationState.MAIN:
					_currentPage = Enumerators.UIElementEnum.PAGE_MAIN;
					break;
				case Enumerators.ApplicationState.LOADOUT_MENU:
					_currentPage = Enumerators.UIElementEnum.PAGE_LOADOUT_MENU;
					break;
				case Enumerators.ApplicationState.TUTORIAL:
					_currentPage = Enumerators.UIElementEnum.PAGE_TUTORIAL;
					break;
				case Enumerators.ApplicationState.GAME:
					_currentPage = Enumerators.UIElementEnum.PAGE_GAME;
					break;
				case Enumerators.ApplicationState.MINIGAME:
					_currentPage = Enumerators.UIElementEnum.PAGE_MINIGAME;
					break;
			}
			ShowPage(_currentPage);
		}

		private void ChangeScene()
		{
			// Hides before clearing so the elements are hidden while they can still be reached
			// through the table.
			HideAllElements();
			_elements.Clear();
        }

        private void InitPages(Enumerators.UIElementEnum UIElement)
        {
            // Fills the table with one page's group of elements. Dictionary.Add throws on a
            // duplicate key, so this runs only on an empty table, as both callers check. A key
            // that is not a page, such as a popup, matches no case and adds nothing. base.Init
            // runs after the table is filled.
            switch (UIElement)
            {
                case Enumerators.UIElementEnum.PAGE_LOADING:
                    _elements.Add(Enumerators.UIElementEnum.PAGE_LOADING, new LoaderPage());
                    break;
                // MAIN and LOADOUT_MENU each build their own BuyGems and PleaseWait popups, since
                // the table is rebuilt for every scene.
                case Enumerators.UIElementEnum.PAGE_MAIN:
                    _elements.Add(Enumerators.UIElementEnum.PAGE_MAIN, new MainPage());
                    _elements.Add(Enumerators.UIElementEnum.POPUP_OPTIONS, new OptionsPopup());
					_elements.Add(Enumerators.UIElementEnum.POPUP_BUY_GEMS, new BuyGemsPopup());
					_elements.Add(Enumerators.UIElementEnum.POPUP_PLEASE_WAIT, new PleaseWaitPopup());
					break;
                case Enumerators.UIElementEnum.PAGE_LOADOUT_MENU:
                    _elements.Add(Enumerators.UIElementEnum.PAGE_LOADOUT_MENU, new LoadOutMenuPage());
                    _elements.Add(Enumerators.UIElementEnum.POPUP_LOADOUT_CLOTHES, new LoadOutClothesPopup());
                    _elements.Add(Enumerators.UIElementEnum.POPUP_LOADOUT_POWERUP, new LoadOutPowerUpPopup());
                    _elements.Add(Enumerators.UIElementEnum.POPUP_SHOP, new ShopPopup());
                    _elements.Add(Enumerators.UIElementEnum.POPUP_SHOP_ITEMS, new ShopItemsPopup());
                    _elements.Add(Enumerators.UIElementEnum.POPUP_SHOP_BELTS, new ShopBeltsPopup());
                    _elements.Add(Enumerators.UIElementEnum.POPUP_SHOP_ASSETS, new ShopAssetsPopup());
					_elements.Add(Enumerators.UIElementEnum.POPUP_BUY_GEMS, new BuyGemsPopup());
					_elements.Add(Enumerators.UIElementEnum.POPUP_PLEASE_WAIT, new PleaseWaitPopup());
					break;
                case Enumerators.UIElementEnum.PAGE_GAME:       
                    _elements.Add(Enumerators.UIElementEnum.PAGE_GAME, new GamePage());
					_elements.Add(Enumerators.UIElementEnum.POPUP_GET_GEMS, new GetGemsPopup());
					_elements.Add(Enumerators.UIElementEnum.PAGE_BOSS_GAME, new BossGamePage());
					_elements.Add(Enumerators.UIElementEnum.POPUP_BEFORE_WAVE_START, new BeforeWaveStartPopUp());
					_elements.Add(Enumerators.UIElementEnum.POPUP_PAUSE, new PausePopup());
					_elements.Add(Enumerators.UIElementEnum.POPUP_WATCH_AD, new WatchAnAdToContinuePopup());
					_elements.Add(Enumerators.UIElementEnum.POPUP_GAMEOVER, new GameOverPopup());
					break;
                // Each tutorial phase popup is a TutorialGenericPopup created with its own name.
                // TutorialManager shows them by these keys and casts POPUP_TUTORIAL_FINISHED to
                // TutorialFinishedPopup.
                case Enumerators.UIElementEnum.PAGE_TUTORIAL:
                    _elements.Add(Enumerators.UIElementEnum.PAGE_TUTORIAL, new TutorialPage());
                    _elements.Add(Enumerators.UIElementEnum.PAGE_BOSS_GAME, new BossGamePage());
                    _elements.Add(Enumerators.UIElementEnum.TUTORIAL_POPUP_PAUSE, new TutorialPausePopup());
					_elements.Add(Enumerators.UIElementEnum.POPUP_BEFORE_WAVE_START, new BeforeWaveStartPopUp());
					_elements.Add(Enumerators.UIElementEnum.POPUP_GET_GEMS, new GetGemsPopup());
					_elements.Add(Enumerators.UIElementEnum.POPUP_TUTORIAL_ATTACK, 
                        new TutorialGenericPopup("TutorialAttackPopup"));
                    _elements.Add(Enumerators.UIElementEnum.POPUP_TUTORIAL_BLOCK, 
                        new TutorialGenericPopup("TutorialBlockPopup"));
                    _elements.Add(Enumerators.UIElementEnum.POPUP_TUTORIAL_POWER_UP, 
                        new TutorialGenericPopup("TutorialPowerUpPopup"));
                    _elements.Add(Enumerators.UIElementEnum.POPUP_TUTORIAL_FILL_KHANAGE, 
                        new TutorialGenericPopup("TutorialFillKhanagePopup"));
                    _elements.Add(Enumerators.UIElementEnum.POPUP_TUTORIAL_BOSS, 
                        new TutorialGenericPopup("TutorialBossPopup"));
                    _elements.Add(Enumerators.UIElementEnum.POPUP_TUTORIAL_FINISHED, 
                        new TutorialFinishedPopup());
					_elements.Add(Enumerators.UIElementEnum.POPUP_COUNTDOWN_MESSAGE_BOX, new CountdownMessageDialog());
					_elements.Add(Enumerators.UIElementEnum.POPUP_WATCH_AD, new WatchAnAdToContinuePopup());
					_elements.Add(Enumerators.UIElementEnum.POPUP_GAMEOVER, new GameOverPopup());
					break;
                case Enumerators.UIElementEnum.PAGE_MINIGAME:
                    _elements.Add(Enumerators.UIElementEnum.PAGE_MINIGAME, new MinigamePage());
                    _elements.Add(Enumerators.UIElementEnum.POPUP_GET_GEMS, new GetGemsPopup());
                    _elements.Add(Enumerators.UIElementEnum.POPUP_MINIGAME_OVER, new MiniGameOverPopup());
                    break;
                default:
                    break;
            }
			base.Init();
		}

		/// <summary>
		/// Shows the page.
		/// </summary>
		/// <returns>The page.</returns>
		/// <param name="UIElement">Element enum.</param>
		public UIElement ShowPage(Enumerators.UIElementEnum UIElement)
		{
			// Hiding first leaves only the requested page visible once ShowElement runs.
			HideAllElements();
			if (_elements.Count == 0)
			{
				InitPages(UIElement);
			}
			return ShowElement(UIElement);
		}

		/// <summary>
		/// Shows the popup.
		/// </summary>
		/// <returns>The popup.</returns>
		/// <param name="UIElement">Element enum.</param>
		public UIElement ShowPopup(Enumerators.UIElementEnum UIElement)
		{
            // NONE means no popup; TutorialManager passes it for FINISHED, and null is returned
            // without touching the table.
            if (UIElement == Enumerators.UIElementEnum.NONE)
            {
                return null;
            }
			if (_elements.Count == 0)
			{
				InitPages(UIElement);
			}
			return ShowElement(UIElement);
		}

        /// <summary>
        /// Hides the page.
        /// </summary>
        /// <param name="UIElement">UIElement</param>
        public void HidePage(Enumerators.UIElementEnum UIElement)
        {
            HideElement(UIElement);
        }

		/// <summary>
		/// Hides the popup.
		/// </summary>
		/// <param name="UIElement">UIElement.</param>
		public void HidePopup(Enumerators.UIElementEnum UIElement)
        {
            // Uses the same NONE guard as ShowPopup, so hiding the NONE popup set by
            // TutorialManager.Reset does nothing.
            if (UIElement == Enumerators.UIElementEnum.NONE)
            {
                return;
            }
            HideElement(UIElement);
        }

		/// <summary>
		/// Update this instance.
		/// </summary>
		public override void Update()
		{
			base.Update();
		}
	}
}
