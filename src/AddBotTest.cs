using UnityEngine;

/// <summary>
/// Script usado apenas para testar a adicao do bot em uma partida em andamento.
/// </summary>
public class AddBotTest : MonoBehaviour
{
    private bool botAdded;

    void Update()
    {
        // One bot per session. Pressing the key again does nothing.
        if (Input.GetKeyDown(KeyCode.B) && !botAdded)
            AddBotCurrentPlayer();
    }

    private void AddBotCurrentPlayer()
    {
        botAdded = true;
        GameObject jogador = GameManager.Instance.GetUltimoJogadorAdd();
        jogador.AddComponent<PlayerBot>();
    }
}
