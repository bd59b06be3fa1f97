/*
 * Runs a reflex minigame in which gloves fall in two lanes. A lane-button press while no active
 * glove is in the hit zone ends the game, and so does a red glove falling below the zone. Init
 * builds the page and pools 20 gloves per lane, each with a Glowe component wired to the shared
 * images and to KO and game-over events. It also sets the starting speed and spawn interval.
 * Update spawns pooled gloves on a timer that speeds up, prunes deactivated gloves from the active
 * list and watches for misses. Game over stops the gloves, plays a sound and an animation, and
 * after a short timer unsubscribes the pool and opens the game-over popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace JALRATRA
{
    public class MinigamePage : UIElement
    {
        private GameObject[] _glovesPrefabs = new GameObject[2];
        private GameObject[] _selectPrefabs = new GameObject[2];
        /// <summary>
        /// Starting fall speed and spawn interval in seconds; SpawnGlowe moves both from these
        /// values toward 110 and 0.4 as more gloves spawn.
        /// </summary>
        const float SPEED_START = 30f;
        const float SPAWN_START = 0.75f;
        /// <summary>
        /// Edge of the hit zone: a glove counts while its local y is within -GloveValue to GloveValue.
        /// </summary>
        public const int GloveValue = 250;
        private IStateManager _stateManager;
        private ITimerManager _timerManager;
        private IUIManager _uiManager;
        private IPlayerManager _playerManager;

		private GameObject _canvas = null;
        private GameObject _page = null;
        private GameObject _pagePrefab = null;
        private GameObject _minigameFirstStartPopup = null;

        private Animator _playerAnimator;

        private float _timeCounter = 0;
        private float _speed = 0;
        private float _spawnRate = 0;

        private int _random = 0;
        /// <summary>
        /// Number of gloves spawned in this run; it drives the difficulty ramp in SpawnGlowe.
        /// </summary>
        private int _glowesCounter = 0;

        private bool _isPlaying = false;

        /// <summary>
        /// Gloves currently in play, taken from the pool. Entries are removed lazily by Update or
        /// OnGameOver(Button) once a glove is found inactive.
        /// </summary>
        private List<GameObject> _activeGloves = new List<GameObject>();
        private List<GameObject> _glovesPool = new List<GameObject>();

        private Image _imageLeftYes = null;
        private Image _imageLeftNo = null;
        private Image _imageRightYes = null;
        private Image _imageRightNo = null;
        private Image _imageGloveRed = null;
        private Image _imageGloveBlue = null;

        private Button _buttonLeft = null;
        private Button _buttonRight = null;
        private Text _textKOScore = null;

        Ray myRay;
        RaycastHit hit;

        public MinigamePage()
        {
            _stateManager = AppJALRATRA.Get<IStateManager>();
            _timerManager = AppJALRATRA.Get<ITimerManager>();
            _uiManager = AppJALRATRA.Get<IUIManager>();
            _playerManager = AppJALRATRA.Get<IPlayerManager>();
        }

        public void Init()
        {
            _canvas = GameObject.Find("Canvas");
            _pagePrefab = Resources.Load("UI/MiniGamePage") as GameObject;
            _page = GameObject.Instantiate(_pagePrefab);
            _page.transform.SetParent(_canvas.transform, false);

            _glovesPrefabs[0] = Resources.Load("Minigame/GloveLeft") as GameObject;
            _glovesPrefabs[1] = Resources.Load("Minigame/GloveRight") as GameObject;

            _textKOScore = _page.transform.Find("Text_KoSScore").GetComponent<Text>();

            _selectPrefabs[0] = _page.transform.Find("Image_SelectLeft").gameObject;
            _selectPrefabs[1] = _page.transform.Find("Image_SelectRight").gameObject;

            _imageLeftYes = _page.transform.Find("Image_SelectLeft/Image_SelectYes").GetComponent<Image>();
            _imageLeftNo = _page.transform.Find("Image_SelectLeft/Image_SelectNo").GetComponent<Image>();
            _imageRightYes = _page.transform.Find("Image_SelectRight/Image_SelectYes").GetComponent<Image>();
            _imageRightNo = _page.transform.Find("Image_SelectRight/Image_SelectNo").GetComponent<Image>();

            _imageGloveRed = _page.transform.Find("Image_GloveRed").GetComponent<Image>();
            _imageGloveBlue = _page.transform.Find("Image_GloveBlue").GetComponent<Image>();

            _buttonLeft = _page.transform.Find("Button_SelectLeft").GetComponent<Button>();
            _buttonRight = _page.transform.Find("Button_SelectRight").GetComponent<Button>();

            // PointerDown fires on press rather than on release as onClick would, so
            // OnGameOver(Button) checks glove positions at the moment of the press.
            EventTrigger trigger1 = _buttonLeft.gameObject.AddComponent<EventTrigger>();
            EventTrigger trigger2 = _buttonRight.gameObject.AddComponent<EventTrigger>();

            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerDown;
            entry.callback.AddListener((eventData) => { OnGameOver(_buttonLeft); });

            EventTrigger.Entry entry1 = new EventTrigger.Entry();
            entry1.eventID = EventTriggerType.PointerDown;
            entry1.callback.AddListener((eventData) => { OnGameOver(_buttonRight); });

            trigger1.triggers.Add(entry);
            trigger2.triggers.Add(entry1);

            _imageLeftYes.enabled = false;
            _imageLeftNo.enabled = false;
            _imageRightYes.enabled = false;
            _imageRightNo.enabled = false;

            _imageGloveRed.enabled = false;
            _imageGloveBlue.enabled = false;

            _speed = SPEED_START;
            _spawnRate = SPAWN_START;
            _timeCounter = 0;
            _glowesCounter = 0;
            SetKOCOunter();
            _isPlaying = true;
            // Needs a scene object named Minigame with an Animator; game over crossfades it to
            // Punch_Finish.
            _playerAnimator = GameObject.Find("Minigame").GetComponent<Animator>();

            GameObject glove;
            // j selects the lane: 0 places the left prefab under Image_SelectLeft and 1 places the
            // right prefab under Image_SelectRight, 20 gloves each.
            for (int j = 0; j < 2; j++)
            {
                for (int i = 0; i < 20; i++)
                {
                    glove = GameObject.Instantiate(_glovesPrefabs[j]);
                    // Instantiate appends "(Clone)" to the name; restoring the prefab name lets
                    // SpawnGlowe match pooled gloves to their lane by name.
                    glove.name = _glovesPrefabs[j].name;
                    glove.transform.SetParent(_selectPrefabs[j].transform);
                    glove.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
                    glove.transform.localRotation = Quaternion.Euler(Vector3.zero);

                    if (j == 0)
                        glove.transform.localPosition = new Vector3(40, 0, -100);
                    if (j == 1)
                        glove.transform.localPosition = new Vector3(-40, 0, -100);

                    // Each glove gets references to the shared feedback images and the current
                    // speed, and its events call back into this page.
                    Glowe g = glove.AddComponent<Glowe>();
                    g.imageGloveRed = _imageGloveRed;
                    g.imageGloveBlue = _imageGloveBlue;
                    g.selfImage = glove.GetComponent<Image>();
                    g.imageLeftYes = _imageLeftYes;
                    g.imageLeftNo = _imageLeftNo;
                    g.imageRightYes = _imageRightYes;
                    g.imageRightNo = _imageRightNo;
                    g.speed = _speed;
                    g.SetKOCounter += SetKOCOunter;
                    g.GameOver += OnGameOver;

                    glove.SetActive(false);
                    _glovesPool.Add(glove);
                }
            }

            Hide();
        }

        public void Update()
        {
            if (_isPlaying)
            {
                _timeCounter += Time.deltaTime;
                // Once the interval has passed, the counter resets and a lane is picked at random;
                // Random.Range with ints excludes the upper bound, so it returns 0 or 1.
                if (_timeCounter > _spawnRate)
                {
                    _timeCounter = 0;
                    _random = Random.Range(0, 2);
                    SpawnGlowe(_random);
                }

                // The loop walks backward so that RemoveAt does not skip the entry after a removed
                // one.
                for (int i = _activeGloves.Count - 1; i >= 0; i--)
                {
                    if (!_activeGloves[i].activeSelf)
                    {
                        _activeGloves.RemoveAt(i);
                        continue;
                    }

                    // A glove below -GloveValue has left the hit zone; it ends the game only if it
                    // still shows the red sprite.
                    if (_activeGloves[i].transform.localPosition.y < -GloveValue)
                        if (_activeGloves[i].GetComponent<Image>().sprite == _imageGloveRed.sprite)
                            OnGameOver();
                }
            }
        }

        public void Show()
        {
            _page.SetActive(true);
            // The first visit shows an intro popup and sets Time.timeScale to 0, which zeroes
            // Time.deltaTime and so stops spawning until Exit restores it to 1. The flag is
            // cleared first, so this happens once per PlayerInfo state.
            if (AppJALRATRA.Get<IDataManager>().PlayerInfo.isFirstMiniGameEnter)
            {
                AppJALRATRA.Get<IDataManager>().PlayerInfo.isFirstMiniGameEnter = false;
                _minigameFirstStartPopup = GameObject.Instantiate(Resources.Load("UI/PopUp/MiniGameFirstStartPopup") as GameObject);
                _minigameFirstStartPopup.transform.SetParent(_canvas.transform, false);
                _minigameFirstStartPopup.transform.Find("Button_Exit").GetComponent<Button>().onClick.AddListener(() =>
                {
                    Time.timeScale = 1;
                    _minigameFirstStartPopup.SetActive(false);
                });
                Time.timeScale = 0;
            }
        }

        public void Hide()
        {
            _page.SetActive(false);
        }

        private void SpawnGlowe(int gloweType)
        {
            GameObject glove = null;
            // Takes the first inactive pooled glove of the requested lane. If all 20 in that lane
            // are active, nothing spawns, and Update has already reset the spawn timer.
            for (int i = 0; i < _glovesPool.Count; i++)
            {
                if (!_glovesPool[i].activeSelf)
                    if (_glovesPool[i].name == _glovesPrefabs[gloweType].name)
                    {
                        glove = _glovesPool[i];
                        break;
                    }
            }
            if (glove == null)
                return;
            // The start height is the canvas height divided by 1.5, so a 1920-high canvas places
            // the glove at y 1280; x keeps the lane offset from Init and z stays at -100.
            glove.transform.localPosition = new Vector3(glove.transform.localPosition.x, _canvas.GetComponent<RectTransform>().sizeDelta.y / 1.5f, -100);

            // A reused glove is set back to the red sprite if its sprite differs.
            if (glove.GetComponent<Image>().sprite != _imageGloveRed.sprite)
            {
                glove.GetComponent<Image>().sprite = _imageGloveRed.sprite;
            }
            _glowesCounter++;
            // Every fifth spawn recomputes difficulty; Mathf.Lerp clamps t to 0..1, so speed
            // reaches 110 at glove 80 and the interval reaches 0.4 at glove 100. Example: at glove
            // 40, speed is 30 + 80 × 0.5 = 70 and the interval is 0.75 − 0.35 × 0.4 = 0.61.
            if (_glowesCounter % 5 == 0)
            {
                _speed = Mathf.Lerp(SPEED_START, 110f, (float)_glowesCounter / 80);
                _spawnRate = Mathf.Lerp(SPAWN_START, 0.4f, (float)_glowesCounter / 100);
            }
            _activeGloves.Add(glove);
            Glowe g = glove.GetComponent<Glowe>();
            // Speed is set only at spawn, so gloves already falling keep the speed they started
            // with.
            g.speed = _speed;
            glove.SetActive(true);

        }

        private void OnGameOver()
        {
            StopGloves();
            AppJALRATRA.Get<ISoundManager>().PlaySound(Enumerators.SoundCode.FAIL_HIT, false);
            _playerAnimator.CrossFade("Punch_Finish", 0.25f);
            // The popup waits 1.625 seconds, during which the finish animation plays; setting
            // _isPlaying to false stops Update and any further button checks.
            _timerManager.AddTimer(TimerToGameOver, null, 1.625f, false);
            _isPlaying = false;
            SetKOCOunter();

        }

        private void StopGloves()
        {
            for (int i = _activeGloves.Count - 1; i >= 0; i--)
            {
                _activeGloves[i].GetComponent<Glowe>().isPlay = false;
            }
        }

        private void OnGameOver(Button button)
        {
            // A press counts as a hit if any active glove, in either lane, lies between
            // -GloveValue and GloveValue; the method then returns with no penalty. Otherwise the
            // pressed side's No image is shown, chosen by whether the button name contains "Left",
            // and the game ends.
            if (_isPlaying)
            {
                for (int i = _activeGloves.Count - 1; i >= 0; i--)
                {
                    if (!_activeGloves[i].activeSelf)
                    {
                        _activeGloves.RemoveAt(i);
                        continue;
                    }

                    if (_activeGloves[i].transform.localPosition.y <= GloveValue && _activeGloves[i].transform.localPosition.y >= -GloveValue)
                    {
                        return;
                    }
                }
                if (button.name.Contains("Left"))
                    _imageLeftNo.enabled = true;
                else
                    _imageRightNo.enabled = true;

                OnGameOver();
            }
        }

        private void TimerToGameOver(object[] param)
        {
            // Halts the gloves again and removes the pool's handlers so that no KO or game-over
            // callbacks reach this page after the popup opens.
            foreach (GameObject glove in _activeGloves)
            {
                if (glove != null)
                    glove.GetComponent<Glowe>().isPlay = false;
            }
            foreach (GameObject g in _glovesPool)
            {
                g.GetComponent<Glowe>().SetKOCounter -= SetKOCOunter;
                g.GetComponent<Glowe>().GameOver -= OnGameOver;
            }
            _uiManager.ShowPopup(Enumerators.UIElementEnum.POPUP_MINIGAME_OVER);
        }

        private void Timer(object[] param)
        {
            if (param[0] != null && param[0] is Image)
                (param[0] as Image).enabled = false;
        }

        private void SetKOCOunter()
        {
            // The shown value comes from the player manager's minigame KO counter; this page only
            // reads and displays it.
            if (_textKOScore != null)
            {
        		_textKOScore.text=_playerManager.GetMiniGameKOCounter.ToString();
        	}
        }
    }
}
