/*
 * On the master client, each player standing in the trigger takes dano every tempoDano seconds.
 */
using Photon.Pun;
using System.Collections.Generic;
using UnityEngine;

public class Fogueira : MonoBehaviour
{
    public int dano = 5;
    public float tempoDano = 1;
    private Dictionary<GameObject, float> tempoUltimoDano = new Dictionary<GameObject, float>();

    private void OnTriggerStay(Collider other)
    {
        if (!PhotonNetwork.IsMasterClient)
            return;

        // One timestamp per player, so players inside together each take their own damage.
        tempoUltimoDano.TryGetValue(other.gameObject, out float ultimoDano);
        // A player with no entry reads 0, so the first touch hits at once when Time.time is at
        // least tempoDano. For example, a player entering at t=10 with tempoDano 1 is hit then,
        // then again at t=11.
        if (other.CompareTag("Player") && Time.time - ultimoDano >= tempoDano)
        {
            other.GetComponent<VidaJogador>().LevarDano(dano);
            tempoUltimoDano[other.gameObject] = Time.time;
        }
    }
}
