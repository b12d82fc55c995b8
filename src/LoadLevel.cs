/*
 * Loads scenes behind a transition. The target scene loads in the background with activation held
 * back, and once it is ready a transition plays whose callback activates it. Reloading the current
 * scene also waits for the transition.
 */
using System.Collections;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadLevel : MonoBehaviour {

	public GameObject imagemCarregando;
	public TransitionEffect transitionEffect;

	private AsyncOperation asyncLoad;

	void Awake() {
		// Resets the time scale so coroutines and tweens here advance even if it was left at
		// another value.
		Time.timeScale = 1;
	}

	private void Start() {
		transitionEffect.ToggleTransition(false, null);
	}

	public void CarregarLevel(string level) {
		
		// Leaving an online match for the main menu first stops automatic scene syncing and
		// disconnects Photon.
		if(!PhotonNetwork.OfflineMode) {
			if(level.Equals("MenuPrincipal")) {
				Time.timeScale = 1f;
				PhotonNetwork.AutomaticallySyncScene = false;
				PhotonNetwork.Disconnect();
			}
		}
		imagemCarregando.SetActive(true);
		StartCoroutine(CarregarLevelAsync(level));
	}

	public void CarregarLevelAtual() {
		transitionEffect.ToggleTransition(true, RestartLevel);
	}

	private void RestartLevel() {
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex, LoadSceneMode.Single);
	}
	
	private IEnumerator CarregarLevelAsync(string level) {
		
		asyncLoad = SceneManager.LoadSceneAsync(level, LoadSceneMode.Single);
		asyncLoad.allowSceneActivation = false;

		// While activation is held back, Unity stops reporting progress at 0.9, so this is the
		// ready point.
		while (asyncLoad.progress < 0.9f) {
			yield return null;
		}

		transitionEffect.ToggleTransition(true, AtivarLevel);
	}

	private void AtivarLevel() {
		if(asyncLoad != null) {
			asyncLoad.allowSceneActivation = true;
		}
	}
}
