/*
 * Fills one leaderboard row with rank, name and round text, and sets its background either to a
 * highlight color or to the color the background had at Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardRegistro : MonoBehaviour {

	public Text rankText;
	public Text nomeText;
	public Text roundText;
	public Image imagemFundo;
	public Color corDestacado;
	private Color corPadrao;

	void Awake () {
		corPadrao = imagemFundo.color;
	}

	public void SetRegistro(string rank, string nome, string round, bool destacar) {
		rankText.text = rank;
		nomeText.text = nome;
		roundText.text = round;

		if(destacar) {
			imagemFundo.color = corDestacado;
		} else {
			imagemFundo.color = corPadrao;
		}
	}

}
