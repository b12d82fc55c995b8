/*
 * Explosive sphere whose hits are detected only on the owner's copy and only against enemies. The
 * enemy effect is applied there. Offline the sphere then explodes directly, while online an RPC to
 * all clients, the sender included, makes every copy explode and hide.
 */
using UnityEngine;
using Photon.Pun;

public class MagiaEsfera : MagiaExplosiva
{
    private PhotonView photonView;

    protected override void Awake()
    {
        base.Awake();
        photonView = GetComponent<PhotonView>();
    }

    protected override void OnTriggerEnter(Collider other)
    {
        if (!photonView.IsMine) return;

        if (other.CompareTag("Inimigo"))
        {
            AplicarEfeitoInimigo(other);

            if (PhotonNetwork.OfflineMode)
            {
                AposOnTriggerEnter(other);
            }
            else
            {
                photonView.RPC("ExplodirEsfera", RpcTarget.All);
            }
        }
    }

    protected override void AposOnTriggerEnter(Collider other)
    {
        // A sphere always explodes on an enemy, as online, whatever its piercing flag.
        explosivo.Explodir();
        gameObject.SetActive(false);
    }

    [PunRPC]
    void ExplodirEsfera()
    {
        explosivo.Explodir();
        gameObject.SetActive(false);
    }
}
