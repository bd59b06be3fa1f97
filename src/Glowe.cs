/*
 * Runs a falling-glove tap mini-game and shows a plugin version on a label. Each Glowe moves down
 * every frame while isPlay is set. A tap inside the band from -GloveValue to GloveValue is a hit:
 * it turns the glove blue, briefly shows a Yes marker and raises the KO counter. A tap outside the
 * band shows a No marker and raises GameOver. The sign of the parent's local x picks which side's
 * marker appears. GetPluginVersionScript writes the Supersonic agent plugin version into the
 * object named PluginVersionText at start.
 */
using JALRATRA;
using UnityEngine;


public class Glowe : MonoBehaviour
{
	public delegate void MiniGameEvents();

	public event MiniGameEvents SetKOCounter;
	public event MiniGameEvents GameOver;

	private IPlayerManager _playerManager;
	private ITimerManager _timerManager;

	public UnityEngine.UI.Image imageGloveRed;
	public UnityEngine.UI.Image imageGloveBlue;
	public UnityEngine.UI.Image selfImage;

	public UnityEngine.UI.Image imageLeftYes;
	public UnityEngine.UI.Image imageLeftNo;

	public UnityEngine.UI.Image imageRightYes;
	public UnityEngine.UI.Image imageRightNo;

	public bool isPlay;

	public float speed;

	void Start()
	{
		_playerManager = AppJALRATRA.Get<IPlayerManager>();
		_timerManager = AppJALRATRA.Get<ITimerManager>();

		isPlay = true;

	}

	void Update()
	{
		if (isPlay)
		{
			// Scaled by deltaTime, so with speed 1 the glove falls 30 local units per second,
			// about 0.5 units per frame at 60 fps.
			transform.localPosition += Vector3.down * speed * Time.deltaTime * 30;

			if (gameObject.transform.localPosition.y < -MinigamePage.GloveValue)
			{
				if (selfImage != null)
				{
					// A glove still red below the band was never hit, so the No marker is shown.
					// It is set again on each frame while the glove keeps falling.
					if(selfImage.sprite == imageGloveRed.sprite)
					{
						if (gameObject.transform.parent.transform.localPosition.x < 0)
						{
							if (imageLeftNo != null)
							{
								imageLeftNo.enabled = true;
							}
						}

						if (gameObject.transform.parent.transform.localPosition.x > 0)
						{
							if (imageRightNo != null)
							{
								imageRightNo.enabled = true;
							}
						}
					}
				}
			}

			if (gameObject.transform.localPosition.y < 0)
			{
				// The glove is deactivated only once it is far below the screen, when its screen y
				// plus the sprite's horizontal extent drops under minus the screen height.
				if (Camera.main.WorldToScreenPoint(transform.position).y + selfImage.sprite.bounds.extents.x < (-Screen.height))
				{
					gameObject.SetActive(false);

				}
			}
		}
	}

	void OnMouseDown()
	{
		if (isPlay)
		{
			object[] param = new object[1];

			if (gameObject.transform.localPosition.y <= MinigamePage.GloveValue)
			{
				if (gameObject.transform.localPosition.y >= -MinigamePage.GloveValue)
				{
					AppJALRATRA.Get<ISoundManager>().PlaySound(Enumerators.SoundCode.SUCSESSFULY_HIT, false);
					if (selfImage != null)
					{

						if (imageGloveBlue != null)
						{
							selfImage.sprite = imageGloveBlue.sprite;
						}
					}

					// A parent at x exactly 0 matches neither side, so no marker is shown and
					// param[0] stays null.
					if (gameObject.transform.parent.transform.localPosition.x < 0)
					{
						if (imageLeftYes != null)
						{
							imageLeftYes.enabled = true;
							param[0] = imageLeftYes;
						}
					}

					if (gameObject.transform.parent.transform.localPosition.x > 0)
					{
						if (imageRightYes != null)
						{
							imageRightYes.enabled = true;
							param[0] = imageRightYes;
						}
					}

					_playerManager.GetMiniGameKOCounter += 1;

					// Every 50th hit (50, 100 and so on) awards one gem and shows the popup with
					// that count.
					if (_playerManager.GetMiniGameKOCounter % 50 == 0)
					{
						int gemsCount = 1;
						AppJALRATRA.Get<IUIManager>().ShowPopup(Enumerators.UIElementEnum.POPUP_GET_GEMS);
						((AppJALRATRA.Get<IUIManager>() as 
							UIManager).GetElement(Enumerators.UIElementEnum.POPUP_GET_GEMS) as GetGemsPopup).SetGetGemsTextField(gemsCount);
						_playerManager.ChangeGems(gemsCount);
					}
				}
				else
				{
					if (gameObject.transform.parent.transform.localPosition.x < 0)
					{
						if (imageLeftNo != null)
						{
							imageLeftNo.enabled = true;
							param[0] = null;
						}
					}

					if (gameObject.transform.parent.transform.localPosition.x > 0)
					{
						if (imageRightNo != null)
						{
							imageRightNo.enabled = true;
							param[0] = null;
						}
					}

					if (GameOver != null)
					{
						GameOver();
					}
				}
			}
			else
			{
				if (gameObject.transform.parent.transform.localPosition.x < 0)
				{
					if (imageLeftNo != null)
					{
						imageLeftNo.enabled = true;
						param[0] = null;
					}
				}

				if (gameObject.transform.parent.transform.localPosition.x > 0)
				{
					if (imageRightNo != null)
					{
						imageRightNo.enabled = true;
						param[0] = null;
					}
				}

				if (GameOver != null)
				{
					GameOver();
				}
			}

			// After 0.2 seconds the timer hides only the Yes marker stored in param[0]. Misses
			// leave it null, so No markers stay visible.
			_timerManager.AddTimer(Timer,param, 0.2f,false);


			// Raised on every tap while playing, whether it was a hit or a miss.
			if (SetKOCounter != null)
			{
				SetKOCounter();
			}
		}

	}

	private void Timer(object[] param)
	{
		if (param[0] != null)
		{
			if (param[0] is UnityEngine.UI.Image)
			{
				(param[0] as UnityEngine.UI.Image).enabled = false;
			}
		}
	}
}


public class GetPluginVersionScript : MonoBehaviour
{

    GameObject Text;

    void Start()
    {
        Text = GameObject.Find("PluginVersionText");
        Text.GetComponent<UnityEngine.UI.Text>().text = Supersonic.Agent.pluginVersion();
    }

    void Update()
    {

    }
}
