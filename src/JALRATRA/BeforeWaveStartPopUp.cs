/*
 * Shows a boss taunt popup before a wave. Init builds it from a prefab under the scene's Canvas
 * and hides it. Show then picks the boss image and a random taunt from the enemy manager's type
 * value. The popup closes on whichever comes first: a new click or touch seen in Update, or a 3
 * second timer that Show starts. Both paths go through Hide, which clears the text and all three
 * images so the next Show starts blank. Init must run before Show, because Show uses the popup and
 * image fields that Init fills.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRATRA
{
    public class BeforeWaveStartPopUp : UIElement
    {
        private IPlayerManager _playerManager;
        private ISoundManager _soundManager;
        private IStateManager _stateManager;
        private IInAppPurchasesManager _inAppManager;
		private IDataManager _dataManager;
		private IEnemyManager _enemyManager;

		private GameObject _canvas;
		private GameObject _popup;
		private GameObject _popupPrefab;

		private Image _imageBoss1;
		private Image _imageBoss2;
		private Image _imageBoss3;
		private Text _textBoss;

		/// <summary>
		/// Taunt lines per boss. Show draws one index from the length of _boss_1 and uses it for
		/// whichever array it picks, so each array holds five lines here.
		/// </summary>
		private string[] _boss_1 = {
        "I’m too strong and too good looking for you!",
        "Come and get me if you're fast enough!",
        "You might have speed but you don't have my beauty!",
		"I'm the Numero Uno!",
		"I’m not afraid of your speed Rocco!"
		};

		private string[] _boss_2 = {
 		"I'll show you who's fast: now you see me, now you don't!",
 		"I will take you on in karaoke!",
		"Eddie Broach say I’m too good for you!",
		"The Rocco Army can’t catch me!",
		"You'll always be in my shadow!"
       };

		private string[] _boss_3 = {
 		"You will never take my money!",
		"My money kills your speed!",
		"You can’t hit what’s not there!",        
		"Your fists can't catch my mouth!",
		"How can you be undisputed when I'm the best?!"
        };
		
		public BeforeWaveStartPopUp()
        {
            _playerManager = AppJALRATRA.Get<IPlayerManager>();
            _soundManager = AppJALRATRA.Get<ISoundManager>();
            _stateManager = AppJALRATRA.Get<IStateManager>();
            _inAppManager = AppJALRATRA.Get<IInAppPurchasesManager>();
            _dataManager = AppJALRATRA.Get<IDataManager>();
			_enemyManager = AppJALRATRA.Get<IEnemyManager>();
        }

        public void Init()
        {
            // The prefab is loaded from a Resources path and attached to the object named Canvas;
            // SetParent with false keeps the prefab's local layout rather than its world position.
            _popupPrefab = Resources.Load("UI/PopUp/BeforeWaveStartPopUp") as GameObject;
            _canvas = GameObject.Find("Canvas");
            _popup = GameObject.Instantiate(_popupPrefab);
            _popup.transform.SetParent(_canvas.transform, false);

            _imageBoss1 = _popup.transform.Find("Image_Boss_1").GetComponent<Image>();
            _imageBoss2 = _popup.transform.Find("Image_Boss_2").GetComponent<Image>();
            _imageBoss3 = _popup.transform.Find("Image_Boss_3").GetComponent<Image>();
            _textBoss = _popup.transform.Find("Text_BossText").GetComponent<Text>();

            _imageBoss1.gameObject.SetActive(false);
            _imageBoss2.gameObject.SetActive(false);
            _imageBoss3.gameObject.SetActive(false);
            _textBoss.text = string.Empty;

            Hide();
        }

        public void Update()
        {
            // Only a new press or touch closes the popup, so one still held from the fight when
            // the popup opens leaves it up.
            if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began))
            {
                Hide();
            }
        }

        public void Show()
        {
            _popup.SetActive(true);
            int _random = Random.Range(0, _boss_1.Length);

            // Types 0, 1 and 2 each pick a boss; any other value leaves every image off and the
            // text empty, as Hide or Init left them. Example: a random index of 3 with type 1
            // shows the fourth line of _boss_2 in upper case.
            switch (_enemyManager.GetEnemyTypeSwitcher)
            {
                case 0:
                    _imageBoss1.gameObject.SetActive(true);
                    _textBoss.text = _boss_1[_random].ToUpper();
                    break;
                case 1:
                    _imageBoss2.gameObject.SetActive(true);
                    _textBoss.text = _boss_2[_random].ToUpper();
                    break;
                case 2:
                    _imageBoss3.gameObject.SetActive(true);
                    _textBoss.text = _boss_3[_random].ToUpper();
                    break;
            }
			
			// The timer calls TimerToHide once after 3 seconds; if a press has already closed the
			// popup, Hide simply clears it again.
			AppJALRATRA.Get<ITimerManager>().AddTimer(TimerToHide, null, 3f, false);
        }

        public void Hide()
        {
            // The null check lets Hide be called before Init has created the popup without
            // throwing.
            if (_popup != null)
            {
                _textBoss.text = string.Empty;
                _imageBoss1.gameObject.SetActive(false);
                _imageBoss2.gameObject.SetActive(false);
                _imageBoss3.gameObject.SetActive(false);
                _popup.SetActive(false);
            }
        }
		
		private void TimerToHide(object[] param)
        {
            Hide();
        }
    }
}
