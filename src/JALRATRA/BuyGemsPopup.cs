/*
 * Builds the gem shop popup from a prefab under the scene's Canvas and fills three offers with gem
 * amounts and fixed price labels. Each Buy button sends a store SKU to the in-app purchases
 * manager, and the gems are credited and player data saved only inside that purchase callback.
 * Init must run before Show or Hide, because both use the instantiated popup. Show and Hide also
 * set the concrete InputManager's input flag, and Hide picks the flag's value from the state
 * manager's back-button state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRATRA
{
	public class BuyGemsPopup : UIElement 
	{
		/// <summary>
		/// Services are resolved once in the constructor through AppJALRATRA.Get, so they must
		/// already be registered when this popup is constructed.
		/// </summary>
		private IPlayerManager _playerManager;
		private ISoundManager _soundManager;
		private IStateManager _stateManager;
		private IInAppPurchasesManager _inAppManager;
		private IDataManager _dataManager;
			
		private GameObject _canvas;
		private GameObject _popup;
		private GameObject _popupPrefab;

		private Button _buttonClose;
		private Button _buttonBuy1;
		private Button _buttonBuy2;
		private Button _buttonBuy3;

		private Text _textValueGems1;
		private Text _textValueGems2;
		private Text _textValueGems3;
		private Text _textPrice1;
		private Text _textPrice2;
		private Text _textPrice3;

		/// <summary>
		/// Gem amounts shown in the offer labels and credited on purchase; Init pairs each one with
		/// the SKU sent for that button.
		/// </summary>
		private int _addGems1 = 50;
		private int _addGems2 = 200;
		private int _addGems3 = 500;

		/// <summary>
		/// Price labels are shown exactly as written and are not read from the store.
		/// </summary>
		private string _price1 = "£0.79";
		private string _price2 = "£2.29";
		private string _price3 = "£4.99";

		public BuyGemsPopup()
		{
			_playerManager = AppJALRATRA.Get<IPlayerManager>();
			_soundManager = AppJALRATRA.Get<ISoundManager>();
			_stateManager = AppJALRATRA.Get<IStateManager>();
			_inAppManager = AppJALRATRA.Get<IInAppPurchasesManager>();
			_dataManager = AppJALRATRA.Get<IDataManager>();
		}

		/// <summary>
		/// Find paths must match the prefab's hierarchy; a missing child makes GetComponent throw.
		/// SetParent with false keeps the prefab's local layout, and the closing Hide leaves the
		/// popup hidden until Show.
		/// </summary>
		public void Init()
		{
			_popupPrefab = Resources.Load("UI/PopUp/BuyGemsPopUp") as GameObject;
			_canvas = GameObject.Find("Canvas");
			_popup = Object.Instantiate (_popupPrefab);
			_popup.transform.SetParent(_canvas.transform, false);

			_buttonClose = _popup.transform.Find("Button_Exit").GetComponent<Button>();
			_buttonBuy1 = _popup.transform.Find("Panel_Settings/Panel_GamesItem1/Button_Buy").GetComponent<Button>();
			_buttonBuy2 = _popup.transform.Find("Panel_Settings/Panel_GamesItem2/Button_Buy").GetComponent<Button>();
			_buttonBuy3 = _popup.transform.Find("Panel_Settings/Panel_GamesItem3/Button_Buy").GetComponent<Button>();

			_textValueGems1 = _popup.transform.Find("Panel_Settings/Panel_GamesItem1/Text_GemsValue").GetComponent<Text>();
			_textValueGems2 = _popup.transform.Find("Panel_Settings/Panel_GamesItem2/Text_GemsValue").GetComponent<Text>();
			_textValueGems3 = _popup.transform.Find("Panel_Settings/Panel_GamesItem3/Text_GemsValue").GetComponent<Text>();
			_textPrice1 = _popup.transform.Find("Panel_Settings/Panel_GamesItem1/Button_Buy/Text_Price").GetComponent<Text>();
			_textPrice2 = _popup.transform.Find("Panel_Settings/Panel_GamesItem2/Button_Buy/Text_Price").GetComponent<Text>();
			_textPrice3 = _popup.transform.Find("Panel_Settings/Panel_GamesItem3/Button_Buy/Text_Price").GetComponent<Text>();

			_textValueGems1.text = _addGems1.ToString();
			_textValueGems2.text = _addGems2.ToString();
			_textValueGems3.text = _addGems3.ToString();
			_textPrice1.text = _price1;
			_textPrice2.text = _price2;
			_textPrice3.text = _price3;

			// The lambdas read the _addGems fields when clicked, so a value changed after Init is
			// the one credited.
			_buttonClose.onClick.AddListener(()=>{OnClickClose();});
			_buttonBuy1.onClick.AddListener(()=>{OnClickBuy("com.example.boxinggame.50gems", _addGems1);});
			_buttonBuy2.onClick.AddListener(()=>{OnClickBuy("com.example.boxinggame.200gems", _addGems2);});
			_buttonBuy3.onClick.AddListener(()=>{OnClickBuy("com.example.boxinggame.500gems", _addGems3);});

			Hide();
		}  
		public void Update()
		{
		}
		/// <summary>
		/// Input is switched off while the popup is open; the cast means the registered input
		/// manager must be an InputManager, or this throws.
		/// </summary>
		public void Show()
		{
			_popup.SetActive(true);
			(AppJALRATRA.Get<IInputManager>() as InputManager)._isInputEnabled = false;
		}
		/// <summary>
		/// Only the MENU back-button state re-enables input; EXIT_GAME, EXIT_APP and any other
		/// value leave it disabled. Init calls this too, so the state manager must be a
		/// StateManager by then.
		/// </summary>
		public void Hide()
		{
			switch((_stateManager as StateManager).backButtonState)
			{
			case Enumerators.BackButtonState.EXIT_GAME:
				(AppJALRATRA.Get<IInputManager>() as InputManager)._isInputEnabled = false;
				break;
			case Enumerators.BackButtonState.EXIT_APP:
				(AppJALRATRA.Get<IInputManager>() as InputManager)._isInputEnabled = false;
				break;
			case Enumerators.BackButtonState.MENU:
				(AppJALRATRA.Get<IInputManager>() as InputManager)._isInputEnabled = true;
				break;
			default:
				(AppJALRATRA.Get<IInputManager>() as InputManager)._isInputEnabled = false;
				break;
			}
			_popup.SetActive(false);
		}

		/// <summary>
		/// Example: the second button passes its SKU and 200; ChangeGems(200) and the save run only
		/// if the purchase manager invokes the callback, so a failed purchase credits nothing.
		/// </summary>
		private void OnClickBuy(string SKU, int value)
		{
			_soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
			_inAppManager.GetInstance.PurchaseProduct(SKU, (skuname, price) =>
				{
					_playerManager.ChangeGems(value);
					_dataManager.SavePlayerData();
				});
		}
		/// <summary>
		/// The popup is hidden first and the click sound plays afterwards.
		/// </summary>
		private void OnClickClose()
		{
			Hide();
			_soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
		}
	}
}
