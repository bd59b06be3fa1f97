/*
 * Base class for popups built from a prefab. Init loads the prefab and parents it, and Show, Hide
 * and Update drive it afterwards, each calling a virtual hook that subclasses can override. Init
 * must run before Show or Hide, because both of them use _popup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRATRA
{
    public abstract class AbstractPopupDialog : UIElement
    {
        protected GameObject _popupPrefab;
        protected GameObject _popup;
        public abstract string PopupName { get; }

        protected AbstractPopupDialog()
        {
        }

        protected virtual void OnInit()
        {
        }

        protected virtual void OnUpdate()
        {
        }

        protected virtual void OnShow()
        {
        }

        protected virtual void OnHide()
        {
        }

        public void Init()
        {
            // PopupName selects the prefab under the UI/PopUp resource path, so the subclass must
            // be able to return it before Init runs.
            _popupPrefab = Resources.Load("UI/PopUp/" + PopupName) as GameObject;
            GameObject canvas = GameObject.Find("Canvas");
            _popup = GameObject.Instantiate(_popupPrefab);
            _popup.transform.SetParent(canvas.transform, false);
            OnInit();
            Hide();
        }

        public void Update()
        {
            OnUpdate();
        }

        public void Show()
        {
            _popup.SetActive(true);
            OnShow();
        }

        public void Hide()
        {
            _popup.SetActive(false);
            OnHide();
        }
    }
}
