/*
 * Builds the boss intro page from the BossGamePage prefab under the scene Canvas and shows one of
 * six placeholder buttons. Indices 0 to 2 are picked by the enemy manager's GetEnemyTypeSwitcher
 * for the intro, and that same value plus 3 picks the win screen. Init must run before Show, Hide
 * or Update. Update counts unscaled time after each Show or ShowWinPlaceholder, so every button
 * stays non-interactable for the first second. A click on any button hides the page, sets time
 * scale back to 1 and opens the tutorial or game page.
 */
namespace JALRATRA
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Events;

    // This class represents the HUD that is used to introduce each boss battle.

    public class BossGamePage : UIElement
    {

        private ISoundManager _soundManager;
        private IUIManager _uiManager;
        private IEnemyManager _enemyManager;

        private GameObject _canvas;
        private GameObject _page;
        private GameObject _pagePrefab;

        /// <summary>
        /// Fixed at six entries to match Placeholder_0 through Placeholder_5, so
        /// GetEnemyTypeSwitcher must be 0 to 2 for the win index, that value plus 3, to stay within
        /// range.
        /// </summary>
        private GameObject[] _placeholders = new GameObject[6];

        // the player should be able to see the page for a bit before they can skip it

        private const float _delay = 1f;

        private float _elapsedTime = 0f;

        private bool _clickEnabled = false;

        public BossGamePage()
        {
            _soundManager = AppJALRATRA.Get<ISoundManager>();
            _uiManager = AppJALRATRA.Get<IUIManager>();
            _enemyManager = AppJALRATRA.Get<IEnemyManager>();
        }

        public void Init()
        {
            _canvas = GameObject.Find("Canvas");
            _pagePrefab = Resources.Load("UI/" + "BossGamePage") as GameObject;
            _page = GameObject.Instantiate(_pagePrefab);
            _page.transform.SetParent(_canvas.transform, false);

            for (int i = 0; i < 6; i++)
            {
                _placeholders[i] = _page.transform.Find("Panel/Placeholder_" + i).gameObject;
                _placeholders[i].SetActive(false);

                // Every placeholder shares the same skip handler, so which one is visible makes no
                // difference to what a click does.
                _placeholders[i].GetComponent<Button>().onClick.AddListener(() => OnClickSkip());
            }

            Hide();
        }

        public void Update()
        {
            if (_elapsedTime > _delay)
            {
                if (_clickEnabled == false)
                {
                    _elapsedTime = 0f;
                    _clickEnabled = true;

                    for (int i = 0; i < 6; i++)
                    {
                        _placeholders[i].GetComponent<Button>().interactable = true;
                    }
                }
            }
            else
            {
                // Unscaled time keeps the one-second delay running even while Time.timeScale is 0.
                _elapsedTime += Time.unscaledDeltaTime;
            }
        }

        public void Show()
        {
            _page.SetActive(true);
            _placeholders[_enemyManager.GetEnemyTypeSwitcher].SetActive(true);
            Reset();
        }

        public void Hide()
        {
            for (int i = 0; i < 6; i++)
            {
                _placeholders[i].SetActive(false);
            }

            _page.SetActive(false);
        }

        // if a boss has been beaten, show the boss win page for such

        public void ShowWinPlaceholder()
        {
            // Only the placeholder is activated here; the page object keeps whatever active state
            // it already had.
            _placeholders[_enemyManager.GetEnemyTypeSwitcher + 3].SetActive(true);
            Reset();
        }

        private void OnClickSkip()
        {
            Time.timeScale = 1f;
            Hide();
            _soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);

            if ((AppJALRATRA.Get<ITutorialManager>() as TutorialManager).IsActive)
            {
                _uiManager.ShowPage(Enumerators.UIElementEnum.PAGE_TUTORIAL);
            }
            else
            {
                _uiManager.ShowPage(Enumerators.UIElementEnum.PAGE_GAME);
            }
        }

        private void Reset()
        {
            _elapsedTime = 0f;
            _clickEnabled = false;

            for (int i = 0; i < 6; i++)
            {
                _placeholders[i].GetComponent<Button>().interactable = false;
            }
        }
    }
}
