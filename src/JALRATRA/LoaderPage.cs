/*
 * Shows the loading page and switches the application to MAIN after 12 seconds of accumulated
 * Update time, or earlier on a mouse or touch press once the data manager reports that data has
 * loaded.
 */
using UnityEngine;

namespace JALRATRA {
	public class LoaderPage : UIElement {
		
		private IStateManager _stateManager;
		private IDataManager _dataManager;

		private GameObject _canvas;
		private GameObject _page;
		private GameObject _pagePrefab;

		private float _timeCounter;
		
		public LoaderPage () {
			_stateManager = AppJALRATRA.Get<IStateManager>();
			_dataManager = AppJALRATRA.Get<IDataManager>();
		}	
		
		public void Init() {
			_canvas = GameObject.Find("Canvas");
			_pagePrefab = Resources.Load("UI/LoaderPage") as GameObject;
			_page = GameObject.Instantiate(_pagePrefab);
			_page.transform.SetParent(_canvas.transform, false);
			Hide();
		}
		
		public void Update() {
			// The counter is not reset in Show, so it counts Update time from the first call.
			_timeCounter += Time.deltaTime;
			if (_timeCounter >= 12) {
				_stateManager.ChangeApplicationState(Enumerators.ApplicationState.MAIN);
			}
			// Presses before the data has loaded are ignored, so the 12-second limit is the only
			// way forward until then.
			if (Input.GetMouseButtonDown(0) && _dataManager.IsDataLoad) {
				_stateManager.ChangeApplicationState(Enumerators.ApplicationState.MAIN);
			}
			if (Input.GetMouseButton(0) && _dataManager.IsDataLoad) {
				_stateManager.ChangeApplicationState(Enumerators.ApplicationState.MAIN);
			}
		}
		
		public void Show() {
			_page.SetActive(true);
		}
		
		public void Hide() {
			_page.SetActive(false);
		}
	}
}
