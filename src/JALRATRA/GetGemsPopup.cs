/*
 * Shows a gems-gained popup built from a prefab under the scene's Canvas. Init must run first;
 * Show displays it and registers ToHide with the timer manager, so the popup hides itself when
 * that timer fires.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRATRA
{
	public class GetGemsPopup : UIElement 
	{
		private ITimerManager _timerManager;

		private GameObject _canvas;
		private GameObject _popup;
		private GameObject _popupPrefab;

		private Text _textGainedGems;

		public GetGemsPopup()
		{
			_timerManager = AppJALRATRA.Get<ITimerManager>();
		}

		public void Init()
		{
			_popupPrefab = Resources.Load("UI/PopUp/GetGemsPopUp") as GameObject;
			_canvas = GameObject.Find("Canvas");
			_popup = Object.Instantiate (_popupPrefab);
			_popup.transform.SetParent(_canvas.transform, false);

			_textGainedGems = _popup.transform.Find("Image_GainedGems/Text_gainedGems").GetComponent<Text>();

			Hide();
		}  
		public void Update()
		{
		}
		public void Show()
		{
			_popup.SetActive(true);
			_timerManager.AddTimer(ToHide, null, 3.0f, false);
		}
		public void Hide()
		{		
			_popup.SetActive(false);
		}
		
		/// <summary>
		/// Adds a leading plus sign: 30 shows as "+30", and -5 shows as "+-5".
		/// </summary>
		public void SetGetGemsTextField(int value)
		{
			_textGainedGems.text = "+" + value.ToString();
		}

		private void ToHide(object[] param)
		{
			Hide();
		}
	}
}
