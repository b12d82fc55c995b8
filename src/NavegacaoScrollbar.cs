/*
 * Declares a private Scrollbar reference and a public sensitivity value that defaults to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class NavegacaoScrollbar : MonoBehaviour {

	private Scrollbar scrollbar;	

	public float sensibilidade = 1f;

}
