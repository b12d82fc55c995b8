/*
 * A hazard that destroys itself after tempoPermanencia seconds. On the master client, a player
 * staying inside its trigger takes damage from RoundManager at most once per tempoDano seconds.
 */
using Photon.Pun;
using UnityEngine;

public class Coco : MonoBehaviour
{
    public int dano = 5;
    public float tempoPermanencia = 5;
    private float tempoDecorrido;
    private float timerPermanencia;
    private float tempoDano = 1;

    private void Start()
    {
        dano = RoundManager.Instance.DanoCoco;

        SoundManager.Instance.PlaySFXAt(12, transform.position, 1.0F, 1, 0.15f, 1f, 8);
    }

    void Update()
    {
        if (GameManager.jogoPausado)
            return;

        // One timer serves all players, so a hit on one player delays the next hit on any player.
        tempoDecorrido += Time.deltaTime;
        timerPermanencia += Time.deltaTime;
        if (timerPermanencia >= tempoPermanencia)
            Destroy(gameObject);
    }

    private void OnTriggerStay(Collider other)
    {
        if (!PhotonNetwork.IsMasterClient)
            return;

        if (other.CompareTag("Player") && tempoDecorrido >= tempoDano)
        {
            other.GetComponent<VidaJogador>().LevarDano(dano);
            tempoDecorrido = 0.0f;
        }
    }
}
