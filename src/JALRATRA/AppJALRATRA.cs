/*
 * Lazily builds one shared registry that creates fourteen manager objects and registers each under
 * its interface type. Static helpers then fetch a service by type, or show and hide UI pages
 * through the registered UI manager.
 */
using UnityEngine;

namespace JALRATRA {
	public class AppJALRATRA : ServiceLocatorBase {

		static AppJALRATRA _instance;

		/// <summary>
		/// Every manager is created here, in this order, the first time Instance is read.
		/// </summary>
		internal AppJALRATRA() {
			AddService<ITouchEventManager>(new TouchEventManager());
			AddService<IStateManager>(new StateManager());
			AddService<IDebugManager>(new DebugManager());
			AddService<IPlayerManager>(new PlayerManager());
			AddService<ISoundManager>(new SoundManager());
			AddService<IDataManager>(new DataManager());
			AddService<ITimerManager>(new TimerManager());
			AddService<IUIManager>(new UIManager());
			AddService<IInputManager>(new InputManager());
			AddService<IEnemyManager>(new EnemyManager());
			AddService<IAnimationManager>(new AnimationManager());
			AddService<IInAppPurchasesManager>(new InAppPurchasesManager());
			AddService<ILeaderboardManager>(new LeaderboardManager());
			AddService<ITutorialManager>(new TutorialManager());
		}

		public static AppJALRATRA Instance {
			get {
				// No locking: the first caller creates the instance and later calls reuse it.
				if (_instance == null) {
					_instance = new AppJALRATRA();
				}
				return _instance;
			}
		}

		/// <summary>
		/// Looks up by type argument, e.g. Get&lt;IUIManager&gt;() returns the UIManager added
		/// above.
		/// </summary>
		public static S Get<S>() {
			return Instance.GetService<S>();
		}

		/// <summary>
		/// Shortcut that routes to the registered UI manager, as HidePage does.
		/// </summary>
		public static void ShowPage (Enumerators.UIElementEnum page) {
			Instance.GetService<IUIManager>().ShowPage(page);
		}

		public static void HidePage (Enumerators.UIElementEnum page) {
			Instance.GetService<IUIManager>().HidePage(page);
		}
	}
}
