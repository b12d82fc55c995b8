/*
 * When a Player-tagged collider enters this trigger, all players are repositioned through
 * PlayerManager, if one exists.
 */
using UnityEngine;

public class BugZone : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            ResetPlayersPositions();
        }
    }

    private void ResetPlayersPositions()
    {
        if(PlayerManager.Instance != null)
            PlayerManager.Instance.ReposicionarJogadores();
    }
}
