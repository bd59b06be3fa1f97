/*
 * Plays audio clips chosen by sound code. Each sound gets its own GameObject with an AudioSource,
 * placed under one container and named after the code so other methods can find it by name. Looped
 * tracks go in loopSoundList and use the music volume. Every other sound goes in soundList and is
 * destroyed by Update once it stops playing. The volume setters write the player's stored levels
 * and push them onto live sources. Init hooks the state manager, so entering MAIN, GAME or
 * MINIGAME swaps the background track.
 */
using UnityEngine;
using System.Collections.Generic;

namespace JALRATRA
{
	public class SoundManager : IService, ISoundManager
	{
		private IStateManager _stateManager = null;

        /// <summary>
        /// Clips are indexed by the integer value of SoundCode; see GetSound.
        /// </summary>
        private AudioClip[] allAudioClips;
		private List<SoundObject> loopSoundList;		// for music loops
		private List<SoundObject> soundList;				// for all other sounds
		private Transform container;								// container

		/// <summary>
		/// This is the most recently started looped source. PlaySound resets its volume on every
		/// call, and VoiumAudio writes to it directly.
		/// </summary>
		public AudioSource _background = null;

		public SoundManager()
		{
			Utilites.GetAllSoundsInFolder("Sounds", out allAudioClips);
			loopSoundList 	= new List<SoundObject>();
			soundList 		= new List<SoundObject>();
			container 		= new GameObject("SoundContainer").transform;
			// GameObject.Find returns null when no active object named MainApp exists, and reading
			// transform from null would throw, so the constructor needs that object in the scene.
			container.SetParent(GameObject.Find("MainApp").transform);
		}

		public void Init()
		{
			_stateManager = AppJALRATRA.Get<IStateManager>();
			(_stateManager as StateManager).OnStateChange += OnStateChange;
		}

		public void Update()
		{
			// Walks from the end so that removing an entry does not shift the next one to be
			// checked. Only one-shots are swept here; looped sources stay until StopLoop or
			// TurnOffSound.
			for (int i = soundList.Count - 1; i >= 0; i--)
			{
				if (soundList[i].source.isPlaying == false)
				{
					GameObject.Destroy(soundList[i].source.gameObject);
					soundList.Remove(soundList[i]);
				}
			}
		}

		public void PlaySound(Enumerators.SoundCode _soundCode, bool isLoop)
		{
			SoundObject soundObject = new SoundObject();

			// The object is named after the code; StopPlaying and the MENU check in OnStateChange
			// find sources by this name.
			GameObject sound = new GameObject(_soundCode.ToString());
			sound.transform.parent = container;
			soundObject.source = sound.AddComponent<AudioSource>();
			soundObject.source.clip = GetSound(_soundCode);
			soundObject.source.loop = isLoop;

			// add to list
			if (isLoop == true)
			{
				soundObject.source.volume = AppJALRATRA.Get<IDataManager>().PlayerInfo.volumeMusic;
				loopSoundList.Add(soundObject);
				_background = soundObject.source;
			}
			else
			{
				soundObject.source.volume = AppJALRATRA.Get<IDataManager>().PlayerInfo.volumeSound;
				soundList.Add(soundObject);
			}
			// Unity's overloaded comparison treats a destroyed source as null, so after
			// TurnOffSound this step is skipped.
			if (_background != null)
            {
                _background.volume = AppJALRATRA.Get<IDataManager>().PlayerInfo.volumeMusic;
            }
			// Each source starts at the volume of its kind: music for loops, sound for the rest.
			// Later steps override it for some cases.
			soundObject.source.volume = isLoop ? AppJALRATRA.Get<IDataManager>().PlayerInfo.volumeMusic : AppJALRATRA.Get<IDataManager>().PlayerInfo.volumeSound;
			// One-shots are capped at half volume unless muted: volumeSound 0.8 becomes 0.5, 0.3
			// stays 0.3, and 0 stays 0 because the clamp is skipped.
			if (isLoop == false && AppJALRATRA.Get<IDataManager>().PlayerInfo.volumeSound != 0)
			{
				soundObject.source.volume = Mathf.Clamp(AppJALRATRA.Get<IDataManager>().PlayerInfo.volumeSound, 0f, 0.5f);
			}

			if (_soundCode == Enumerators.SoundCode.BELVITO_PUNCH_1 ||
				_soundCode == Enumerators.SoundCode.BELVITO_PUNCH_2 ||
				_soundCode == Enumerators.SoundCode.BELVITO_PUNCH_3 ||
				_soundCode == Enumerators.SoundCode.BELVITO_PUNCH_4 ||
				_soundCode == Enumerators.SoundCode.BELVITO_PUNCH_5 ||
				_soundCode == Enumerators.SoundCode.BELVITO_PUNCH_6 ||
				_soundCode == Enumerators.SoundCode.BELVITO_PUNCH_7)
			{
				if (AppJALRATRA.Get<IDataManager>().PlayerInfo.volumeSound != 0)
				{
					soundObject.source.volume = Mathf.Clamp(AppJALRATRA.Get<IDataManager>().PlayerInfo.volumeSound, 0f, 0.5f);
				}
			}

			// These two cues ignore the stored level and use fixed values, 0.8 and 0.3, unless the
			// sound volume is 0, in which case they stay silent. This check does not look at
			// isLoop.
			if(_soundCode ==  Enumerators.SoundCode.START_OF_THE_MAIN_GAME ) 
			{
				if (AppJALRATRA.Get<IDataManager>().PlayerInfo.volumeSound != 0)
				{
					soundObject.source.volume = 0.8f;
				}
			}

			if (_soundCode == Enumerators.SoundCode.START_OF_THE_MAIN_GAME_CONTINUE )
			{
				if (AppJALRATRA.Get<IDataManager>().PlayerInfo.volumeSound != 0)
				{
					soundObject.source.volume = 0.3f;
				}
			}
			soundObject.source.Play();
        }


        
		public void PlaySound(Enumerators.SoundCode soundCode, float delay)
		{
		}

		public AudioClip GetSound(Enumerators.SoundCode soundCode)
		{
			// The enum's integer value picks the array slot, so the clip at position N plays for
			// the code whose value is N. An out-of-range code logs an error and returns a null
			// clip.
			int index = (int)soundCode;
			if (index < 0 || index >= allAudioClips.Length)
			{
				Debug.LogError("Invalid AudioClip index");
				return null;
			}
			return allAudioClips[index];
		}

        /// <summary>
        /// Stores the music volume and applies it to _background and every tracked loop. Expects
        /// _background to have been set by an earlier looped PlaySound, since that is the only
        /// place it is assigned.
        /// </summary>
        public void VoiumAudio(float value)
        {
			AppJALRATRA.Get<IDataManager>().PlayerInfo.volumeMusic = value;
			_background.volume = value;
			for (int i = 0; i < loopSoundList.Count; i++)
			{
				loopSoundList[i].source.volume = AppJALRATRA.Get<IDataManager>().PlayerInfo.volumeMusic;
			}
		}

		/// <summary>
		/// Stores the new sound volume and sets the one-shots that are already playing to it. New
		/// sounds pick up the stored value.
		/// </summary>
		public void VolumeSounds(float value)
        {
			AppJALRATRA.Get<IDataManager>().PlayerInfo.volumeSound = value;
			foreach (var item in soundList)
			{
				item.source.volume = value;				
			}
		}

		/// <summary>
		/// Deactivates the first active object with the code's name; GameObject.Find skips inactive
		/// objects. The source stops but is not removed from either list. A one-shot is later swept
		/// by Update because it is no longer playing.
		/// </summary>
		public void StopPlaying(Enumerators.SoundCode code)
		{
			if (GameObject.Find(code.ToString()) != null)
			{
				GameObject.Find(code.ToString()).SetActive(false);
			}
		}

        public void TurnOffSound()
        {
			// Destroys every tracked source, loops first and then one-shots. Walking backwards
			// keeps removals from skipping entries.
			for (int i = loopSoundList.Count - 1; i >= 0; i--)
			{
				GameObject.Destroy(loopSoundList[i].source.gameObject);
				loopSoundList.Remove(loopSoundList[i]);
			}
			for (int i = soundList.Count - 1; i >= 0; i--)
			{
				GameObject.Destroy(soundList[i].source.gameObject);
				soundList.Remove(soundList[i]);
			}
		}

        public void StopLoop(AudioSource _source)
        { 
            // Removes the first loop entry that holds this source and destroys its object. The
            // break ends the loop right after the removal, so the shifted indices are never read.
            for (int i = 0; i < loopSoundList.Count; i++)
			{
				if (_source == loopSoundList[i].source)
				{
					loopSoundList.Remove(loopSoundList[i]);
				    GameObject.Destroy(_source.gameObject);
					break;
				}
			}
		}

        private void OnStateChange(Enumerators.ApplicationState state)
        {
            switch (state)
            {
                case Enumerators.ApplicationState.LOADER:
                    break;
                // Game tracks are stopped by name. MENU starts only if no active MENU object
                // exists, so re-entering MAIN while the menu track plays does not start a second
                // copy.
                case Enumerators.ApplicationState.MAIN:
                    StopPlaying(Enumerators.SoundCode.MAIN_STAGE);
                    StopPlaying(Enumerators.SoundCode.MINIGAME);
                    StopPlaying(Enumerators.SoundCode.CANELOBOSS);
                    StopPlaying(Enumerators.SoundCode.MANNYBOSS);
                    StopPlaying(Enumerators.SoundCode.DOLLARSJRBOSS);
                    if (GameObject.Find("MENU") == null)
                    {
                        PlaySound(Enumerators.SoundCode.MENU, true);
                    } 
                    break;
                case Enumerators.ApplicationState.LOADOUT_MENU:
                    break;
                // Any active MAIN_STAGE object is stopped before a new one starts, so the track
                // restarts from the beginning each time GAME is entered; MINIGAME below does the
                // same.
                case Enumerators.ApplicationState.GAME:
                    StopPlaying(Enumerators.SoundCode.MENU);
                    StopPlaying(Enumerators.SoundCode.MAIN_STAGE);
                    PlaySound(Enumerators.SoundCode.MAIN_STAGE, true);
                    break;
                case Enumerators.ApplicationState.MINIGAME:
                    StopPlaying(Enumerators.SoundCode.MENU);
					StopPlaying(Enumerators.SoundCode.MINIGAME);
                    PlaySound(Enumerators.SoundCode.MINIGAME, true);
                    break;
                default:
                    break;
            }
        }

        public class SoundObject
		{
			public AudioSource source;
			public Enumerators.SoundCode soundCode;
			public float endTime;
		}
	 }
}
