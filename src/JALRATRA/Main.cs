/*
 * Boots the game from an object kept across scene loads. Awake can start the OBB download, and a
 * coroutine waits for it before initializing services and entering the LOADER state.
 */
using System.Collections;
using JALRATRA;
using UnityEngine;

namespace JALRATRA{
	public class Main : MonoBehaviour
	{
		public bool _isUseSplitObb;

		void Awake()
		{
			DontDestroyOnLoad(this);
			if(_isUseSplitObb)
			{
				ObbFileLoaderSystem.Instance.StartDownloadObb();
			}
			StartCoroutine(InitWhenObbLoaded());
		}

		IEnumerator InitWhenObbLoaded()
		{
			while(_isUseSplitObb && !ObbFileLoaderSystem.isLoaded)
				yield return null; //waiting online obb before initializing game, frame by frame so its loading runs
			AppJALRATRA.Instance.InitServices();
			AppJALRATRA.Get<IStateManager>().ChangeApplicationState(Enumerators.ApplicationState.LOADER);
		}

		void Update()
		{
			// Both run every frame from the start, even while the coroutine is still waiting for
			// the OBB.
			SceneLoader.Update();
			AppJALRATRA.Instance.Update();
		}

		void OnApplicationQuit()
		{
			AppJALRATRA.Get<IDataManager>().SavePlayerData();
		}

		/// <summary>
		/// Unity calls this on both pause and resume, so player data is saved either way.
		/// </summary>
		void OnApplicationPause(bool pause)
		{
			AppJALRATRA.Get<IDataManager>().SavePlayerData();
		}
	}
}
