/*
 * Shows the saved high score with the character's avatar, round, points and map. When no score is
 * saved, it hides its own panel and shows the external leaderboard button instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighScoreInfo : MonoBehaviour {

	public GameObject[] avatars;
	public Text roundText;
	public Text pontosText;
	public Text mapaText;
	public GameObject botaoLeaderboardExterno;

	private HighScore hs;
	
	void Start () {
		hs = SaveManager.Instance.GetHighScore();

		if(hs != null) {
			botaoLeaderboardExterno.SetActive(false);
			SetHighScore();
		} else {
			botaoLeaderboardExterno.SetActive(true);
			gameObject.SetActive(false);
		}
	}

	private void SetHighScore() {
		// hs.Personagem must be a valid index into avatars.
		avatars[hs.Personagem].SetActive(true);
		roundText.text = "Round " + hs.Round;
		pontosText.text = hs.Pontuacao + " pts";
		mapaText.text = "" + hs.Mapa;
	}
	
}
