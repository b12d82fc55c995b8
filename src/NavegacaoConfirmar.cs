/*
 * Lets a named input button, Submit by default, click this object's Button on any frame it is
 * pressed, whatever is selected.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class NavegacaoConfirmar : MonoBehaviour {

	private Button botao;
	public string nomeBotao = "Submit";

	void Awake () {
		botao = GetComponent<Button>();
	}
	
	void Update () {
		if(Input.GetButtonDown(nomeBotao)) {
			botao.onClick.Invoke();
		}
	}
}
