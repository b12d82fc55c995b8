/*
 * Runs the end-of-match screen. ApresentarResultado credits match coins plus a points bonus to the
 * player, records a single-player high score, saves runes and logs an analytics event. It then
 * starts a coroutine that counts each total up and lists the collected runes one by one. Pressing
 * Fire1 before that finishes writes all final values at once. Online matches swap the restart and
 * menu buttons for the multiplayer menu button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Resultado : MonoBehaviour {

	[Tooltip("Texto onde os pontos serao apresentados")]
	public Text txtPontos;
	[Tooltip("Texto onde os rounds serao apresentados")]
	public Text txtRounds;
	public Text txtMoedas;
	public Text txtBonus;
	public Text txtMoedasTotal;
	public GameObject panelRunas;
	public GameObject runaResultado;
	public GameObject txtHighScore;

    [Header("Multiplayer")]
    public GameObject botaoRestart;
    public GameObject botaoMenuPrincipal;
    public GameObject botaoMenuPrincipalMP;

	private bool valoresAtualizados = false;
	private RunaManager runaManager;
	private float pontosBase;
	private int roundBase;
	private int moedasBase;
	private int bonusBase;
	private int moedasTotalBase;
	private Coroutine coroutine;
	private List<Runa> runasColetadas;
	private int bonus;

	float t;

	void Awake() {
		runaManager = GameObject.FindGameObjectWithTag("RunaManager").GetComponent<RunaManager>();
        if (!GameManager.Instance.OfflineMode)
        {
            botaoRestart.SetActive(false);
            botaoMenuPrincipal.SetActive(false);
            botaoMenuPrincipalMP.SetActive(true);
        }
	}

	public void ApresentarResultado() {
		pontosBase = 0;
		roundBase = 1;
		moedasBase  = 0;
		bonusBase = 0;
		// Captured before the credit below, so the total counter animates from the old balance to
		// the new one.
		moedasTotalBase = MoedaManager.Instance.saldoJogador;
		runasColetadas = runaManager.GetRunasColetadas();
		// The bonus is 1% of points, rounded, and only at 5000 or more: 7340 points give 73.4,
		// rounded to 73, while 4999 give 0.
		bonus = Score.Instance.PontosAcumulados >= 5000 ? Mathf.RoundToInt(Score.Instance.PontosAcumulados*0.01f) : 0;

		MoedaManager.Instance.AddSaldoJogador(MoedaManager.Instance.saldoPartida + bonus);

		// Outside co-op, the record is saved locally only when it beats the stored one, but it is
		// uploaded every time.
		if(!GameManager.Instance.Coop) {
			HighScore highScore = new HighScore(GameManager.personagemSelecionado, RoundManager.Instance.roundAtual, SceneManager.GetActiveScene().buildIndex, Score.Instance.PontosAcumulados);
			AtualizarHighScore(highScore);
			PlayGamesManager.Instance.UploadScore(highScore);
		}
		

		runaManager.SalvarInventario();

		txtPontos.text = ""+pontosBase;
		txtRounds.text = ""+roundBase;
		txtMoedas.text = ""+moedasBase;
		txtMoedasTotal.text = ""+moedasTotalBase;

		// Reset so that Fire1 can skip this new animation.
		valoresAtualizados = false;
		coroutine = StartCoroutine(AtualizarValores());

		Analytics.CustomEvent("PartidaFinalizada", new Dictionary<string, object>
		{
		   { "pontos", Score.Instance.PontosAcumulados },
		   { "moedas", MoedaManager.Instance.saldoPartida },
		   { "bonus", bonus },
		   { "moedasTotal", (MoedaManager.Instance.saldoPartida + bonus) },
		   { "saldoJogador", MoedaManager.Instance.saldoJogador },
		   { "roundFinal", RoundManager.Instance.roundAtual },
		   { "runasColetadas", runasColetadas.Count },
		   { "personagem", GameManager.personagemSelecionado },
		   { "mapa", GameManager.Instance.nomeMapa },
		   { "duracaoPartida", Time.time - GameManager.Instance.tempoIniciado },
           { "modo", GameManager.Instance.Coop ? "Coop" : "Single" }
		});
	}

	/// <summary>
	/// Each stage counts one text from its base value to its final value and is skipped when
	/// nothing would change. Because t rises by twice deltaTime, a stage lasts about half a second,
	/// and the exact value is written after the loop.
	/// </summary>
	private IEnumerator AtualizarValores() {

		if(Score.Instance.PontosAcumulados > 0) {
			t = 0;
			while(t <= 1) {
				txtPontos.text = ""+(int)Mathf.Lerp(pontosBase, Score.Instance.PontosAcumulados, t);
				t += 2 * Time.deltaTime;
				yield return null;
			}
			txtPontos.text = ""+Score.Instance.PontosAcumulados;
		}

		if(RoundManager.Instance.roundAtual > 1) {
			t = 0;
			while(t <= 1) {
				txtRounds.text = ""+(int)Mathf.Lerp(roundBase, RoundManager.Instance.roundAtual, t);
				t += 2 * Time.deltaTime;
				yield return null;
			}
			txtRounds.text = ""+RoundManager.Instance.roundAtual;
		}

		if(MoedaManager.Instance.saldoPartida > 0) {
			t = 0;
			while(t <= 1) {
				txtMoedas.text = ""+(int)Mathf.Lerp(moedasBase, MoedaManager.Instance.saldoPartida, t);
				t += 2 * Time.deltaTime;
				yield return null;
			}
			txtMoedas.text = ""+MoedaManager.Instance.saldoPartida;
		}

		if(bonus > 0) {
			t = 0;
			while(t <= 1) {
				txtBonus.text = ""+(int)Mathf.Lerp(bonusBase, bonus, t);
				t += 2 * Time.deltaTime;
				yield return null;
			}
			txtBonus.text = ""+bonus;
		}

		if(MoedaManager.Instance.saldoPartida > 0 || bonus > 0) {
			t = 0;
			while(t <= 1) {
				txtMoedasTotal.text = ""+(int)Mathf.Lerp(moedasTotalBase, MoedaManager.Instance.saldoJogador, t);
				t += 2 * Time.deltaTime;
				yield return null;
			}
			txtMoedasTotal.text = ""+MoedaManager.Instance.saldoJogador;
		}

		// Runes appear 0.2 s apart; ListarRunas relies on how many have already been placed.
		for(int i = 0; i < runasColetadas.Count; i++) {
			GameObject runa = Instantiate(runaResultado, Vector3.zero, Quaternion.identity, panelRunas.transform);
			runa.GetComponent<Image>().sprite = runasColetadas[i].GetSprite();
			yield return new WaitForSeconds(0.2f);
		}
		valoresAtualizados = true;
	}

	void Update() {
		// Acts only while the animation is unfinished; SetValores sets the flag, so later presses
		// do nothing.
		if(Input.GetButtonDown("Fire1") && !valoresAtualizados) {

			if(coroutine != null) {
				StopCoroutine(coroutine);
			}
			SetValores();
		}
	}

	private void SetValores() {
		valoresAtualizados = true;

		txtPontos.text = ""+Score.Instance.PontosAcumulados;
		txtRounds.text = ""+RoundManager.Instance.roundAtual;
		txtMoedas.text = ""+MoedaManager.Instance.saldoPartida;
		txtBonus.text = ""+bonus;
		txtMoedasTotal.text = ""+MoedaManager.Instance.saldoJogador;

		ListarRunas();
	}

	private void ListarRunas() {
		// Starts after the runes that the animation has already placed in the panel.
		for(int i = panelRunas.transform.childCount; i < runasColetadas.Count; i++) {
			GameObject runa = Instantiate(runaResultado, Vector3.zero, Quaternion.identity, panelRunas.transform);
			runa.GetComponent<Image>().sprite = runasColetadas[i].GetSprite();
		}
	}

	/// <summary>
	/// A new record needs no saved score, a higher round, or the same round with more points; fewer
	/// rounds with more points does not count.
	/// </summary>
	private void AtualizarHighScore(HighScore novoHighScore) {
		HighScore highScore = SaveManager.Instance.GetHighScore();
		bool novoRecorde = false;

		if(highScore == null) {
			novoRecorde = true;
		} else if( highScore.Round < RoundManager.Instance.roundAtual){
			novoRecorde = true;
		} else if (highScore.Round == RoundManager.Instance.roundAtual && highScore.Pontuacao < Score.Instance.PontosAcumulados) {
			novoRecorde = true;
		}

		if(novoRecorde) {
			SaveManager.Instance.SalvarHighscore(novoHighScore, false);
			txtHighScore.SetActive(true);
		}
	}

}
