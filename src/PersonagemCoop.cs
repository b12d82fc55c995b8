/*
 * A co-op character button. It shows an unlocked or a locked avatar from a saved flag read under
 * NOME_KEY, and it can hide itself while locked. When clicked, it adds its character index as a
 * player, but only if unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class PersonagemCoop : MonoBehaviour {
	[Tooltip("Key usada no SaveManager")]
	public string NOME_KEY;
	public int indexPersonagem;
	[Tooltip("Ocultar este personagem se nao estiver desbloqueado")]
	public bool ocultarBloqueado;
	public Sprite spriteAvatarDesbloqueado;
	public Sprite spriteAvatarBloqueado;
	public bool desbloqueado = false;

	private Image image;
	private Button button;

	void Awake () {
		image = GetComponent<Image>();
		button = GetComponent<Button>();
	}

	void Start() {
		button.onClick.AddListener(SelecionarPersonagem);
	}

	public void AtualizarUI() {

		// Once true, the flag is never read again, so a character set unlocked in the Inspector
		// stays unlocked.
		if(!desbloqueado) {
			desbloqueado = SaveManager.Instance.GetDesbloqueavelPersonagem(NOME_KEY);
		}

		if(desbloqueado) {
			image.sprite = spriteAvatarDesbloqueado;
			gameObject.SetActive(true);
		} else {
			image.sprite = spriteAvatarBloqueado;
			if(ocultarBloqueado) {
				gameObject.SetActive(false);
			}
		}
	}

	private void SelecionarPersonagem() {
		if(desbloqueado) {
			GameManager.Instance.AddPlayer(indexPersonagem);
		}
	}
}
