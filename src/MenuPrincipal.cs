/*
 * Drives the main menu. Each frame, the camera eases toward the navigation point chosen by
 * PosicionarCamera. Starting play either loads a map locally or connects to the lobby. Start waits
 * for the language system before fading in and handling ads. A map loads in the background until
 * it reaches 0.9 progress, and then a transition's callback lets it activate. A static
 * controller-change event refocuses the play button and is unsubscribed on destroy.
 */
using System.Collections;
using Photon.Pun;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class MenuPrincipal : MonoBehaviour {

	[Header("Audio")]

	public AudioClip bgmClip;

	[Header("Camera")]

	public Transform cameraPrincipal;

	public Transform[] transformNavegacoes;
	public float smoothing = 5f;
	public int indexPrimeiroPersonagem;

	public int indexCarregandoMapa;

	[Header("Carregando")]
	public SelecaoPersonagem selecaoPersonagem;
	public GameObject carregandoDisplay;
	public DialogoManager[] dialogosCarregando;
	public TransitionEffect transitionEffect;

	[Header("UI")]
	public EventSystem eventSystem;
	public GameObject botaoJogar;

    [Header("Multiplayer")]
    public Lobby lobby;

	private Transform transformDestino;

	private string mapa;

	private AsyncOperation asyncLoad;

	private bool multiplayer;

	void Awake() {
		Time.timeScale = 1;
	}

	void Start () {
		transformDestino = transformNavegacoes[0];
		ControleManager.OnControleAlterado += SelecionarBotaoContinuar;
		SoundManager.Instance.PlayBGM(bgmClip, 0.15f);
		StartCoroutine(AguardarIdioma());
	}

	IEnumerator AguardarIdioma() {
		// Polls each frame until the language instance exists and reports ready.
		while(Idioma.Instance == null || !Idioma.Instance.isReady) {
			yield return null;
		}
		
		transitionEffect.ToggleTransition(false, null);
		AdManager.Instance.RequestBanner();

		if (AdManager.Instance.InterstitialRequested())
		{	
			AdManager.Instance.ShowInterstitial();
		}
	}
	
	void Update () {
		// Moving a fraction smoothing × deltaTime of the remaining distance gives an ease-out; at
		// 5 and 60 fps that is about 8% per frame.
		cameraPrincipal.position = Vector3.Lerp(cameraPrincipal.position, transformDestino.position, smoothing * Time.deltaTime);
		cameraPrincipal.rotation = Quaternion.Lerp(cameraPrincipal.rotation, transformDestino.rotation, smoothing * Time.deltaTime);
	}

	public void PosicionarCamera(int index) {
		transformDestino = transformNavegacoes[index];
	}

	public void FocarPersonagem(int indexPersonagem) {
		// Character views follow in order from indexPrimeiroPersonagem: with 3 and character 2,
		// the camera goes to entry 5.
		PosicionarCamera(indexPrimeiroPersonagem + indexPersonagem);
	}

	public void SetMapa(string mapa) {
		this.mapa = mapa;
	}

    public void SetMultiplayer(bool multiplayer) {
        this.multiplayer = multiplayer;
    }

    public void Jogar() {
        // Photon offline mode is set before branching, so a single-player match runs in Photon's
        // local mode.
        PhotonNetwork.OfflineMode = !multiplayer;
        if (!multiplayer)
        {
            CarregarMapa();
        }
        else
        {
            lobby.Connect();
        }
    }
	
	/// <summary>
	/// SetMapa must be called first, because its value is the scene name that CarregarMapaAsync
	/// loads.
	/// </summary>
	public void CarregarMapa() {
		PosicionarCamera(indexCarregandoMapa);
		for(int i = 0; i < dialogosCarregando.Length; i++) {
			dialogosCarregando[i].IniciarDialogo();
		}
		carregandoDisplay.SetActive(true);
		AdManager.Instance.ShowBanner();
		selecaoPersonagem.SetPlayerPrefs();
		StartCoroutine(CarregarMapaAsync());
	}
    
    /// <summary>
    /// Shows the same loading view as CarregarMapa but loads no scene and leaves carregandoDisplay
    /// untouched.
    /// </summary>
    public void CarregarMultiplayer()
    {
        PosicionarCamera(indexCarregandoMapa);
        for (int i = 0; i < dialogosCarregando.Length; i++)
        {
             dialogosCarregando[i].IniciarDialogo();
        }

        AdManager.Instance.ShowBanner();
    }

	private IEnumerator CarregarMapaAsync() {
		
		asyncLoad = SceneManager.LoadSceneAsync(mapa, LoadSceneMode.Single);
		asyncLoad.allowSceneActivation = false;

		while (asyncLoad.progress < 0.9f) {
			yield return null;
		}

		transitionEffect.ToggleTransition(true, AtivarMapa);
	}

	private void AtivarMapa() {
		if(asyncLoad != null) {
			asyncLoad.allowSceneActivation = true;
		}
	}

	private void SelecionarBotaoContinuar() {
		if(botaoJogar.activeInHierarchy) {
			eventSystem.SetSelectedGameObject(botaoJogar);
		}
	}

	public void Refresh() {
		transitionEffect.ToggleTransition(true, RestartScene);
	}

	private void RestartScene() {
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex, LoadSceneMode.Single);
	}

	private void OnDestroy() {
		// The event is static, so without this it would keep calling into a destroyed menu.
		ControleManager.OnControleAlterado -= SelecionarBotaoContinuar;
	}
}
