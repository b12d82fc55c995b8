/*
 * Writes ammo counts to a child Text using rich text. The reserve part is drawn 11 points smaller
 * than the font, and empty ammo gets a color tag.
 */
using UnityEngine;
using UnityEngine.UI;

public class Municao : MonoBehaviour {

	private Text texto;

	void Awake 	() {
		texto = GetComponentInChildren<Text>();
	}

	public void AtualizarMunicao(int municaoAtual, int municaoRestante) {
		if(municaoAtual == 0 && municaoRestante == 0) {
			// Colored only when both counts are zero; with fontSize 40, the reserve part sits
			// inside a size 29 tag.
			texto.text = "<color=#F41B44FF>" + municaoAtual + "<size=" + (texto.fontSize - 11) + "> / " + municaoRestante + "</size></color>";
		} else {
			texto.text = "" + municaoAtual + "<size=" + (texto.fontSize - 11) + "> / " + municaoRestante + "</size>";
		}
	}

	public void AtualizarMunicao(int municaoAtual) {
		if(municaoAtual == 0) {
			texto.text = "<color=#F41B44FF>" + municaoAtual + "</color>";
		} else {
			texto.text = "" + municaoAtual;
		}
	}

	public void MunicaoInfinita() {
		texto.text = "- / -";
	}

	public void MunicaoMana() {
		texto.text = "<size=" + (texto.fontSize - 11) + ">Mana</size>";
	}

}
