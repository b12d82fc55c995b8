using Photon.Pun;
using UnityEngine;

/// <summary>
/// Damages players standing in the fire at most once every tempoDano seconds, checked by the host.
/// </summary>
public class Fogueira : MonoBehaviour
{
    public int dano = 5;
    public float tempoDano = 1;
    private float tempoUltimoDano;

    private void OnTriggerStay(Collider other)
    {
        if (!PhotonNetwork.IsMasterClient)
            return;

        // One timestamp for all players, so players inside together share the cooldown.
        if (other.CompareTag("Player") && Time.time - tempoUltimoDano >= tempoDano)
        {
            other.GetComponent<VidaJogador>().LevarDano(dano);
            tempoUltimoDano = Time.time;
        }
    }
}
