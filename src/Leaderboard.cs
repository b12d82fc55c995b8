/*
 * Holds Inspector references for a leaderboard screen: the parent and prefab for entry rows, the
 * player's position text, and the loading and error messages.
 */
using UnityEngine;
using UnityEngine.UI;

public class Leaderboard : MonoBehaviour {

	#region UI
	[Header("UI")]
	[Tooltip("Parent de onde os registros ficaram instanciados")]
	public GameObject registrosPanel;

	[Tooltip("Prefab registro")]
	public GameObject registroPrefab;

	[Tooltip("Text para apresentar qual posicao o jogador esta")]
	public Text posicaoJogadorText;

	[Tooltip("Mensagem exibida enquanto carrega os registros")]
	public GameObject msgCarregando;

	[Tooltip("Mensagem exibida quando nao foi possivel atualizar o leaderboard")]
	public GameObject msgErro;
	#endregion

}
