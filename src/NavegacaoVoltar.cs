/*
 * Clicks this object's Button when Cancel is pressed. It skips the click only when menuSobreposto
 * is assigned and active.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class NavegacaoVoltar : MonoBehaviour {

	private Button botao;
	public GameObject menuSobreposto;

	void Awake () {
		botao = GetComponent<Button>();
	}
	
	void Update () {
		if(Input.GetButtonDown("Cancel")) {
			if(menuSobreposto == null) {
				botao.onClick.Invoke();
			} else if(!menuSobreposto.activeSelf) {
				botao.onClick.Invoke();
			}
		}
	}
}
