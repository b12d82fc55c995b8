/*
 * Turns the magnet trigger on or off and, when online, sends the change to all clients by RPC.
 * ToggleTrigger can re-enable the trigger only while the magnet is active.
 */
using UnityEngine;
using Photon.Pun;

public class LootIma : MonoBehaviour
{
    public SphereCollider trigger;
    public bool ativado = false;

    private void Awake()
    {
        AtivarImaPUN(ativado);
    }

    public void AtivarIma(bool ativar)
    {
        if (PhotonNetwork.OfflineMode)
            AtivarImaPUN(ativar);
        else
            GetComponent<PhotonView>().RPC("AtivarImaPUN", RpcTarget.All, ativar);
    }

    [PunRPC]
    private void AtivarImaPUN(bool ativar)
    {
        ativado = ativar;
        trigger.enabled = ativado;
    }

    public void ToggleTrigger(bool ativar)
    {
        trigger.enabled = ativar ? ativado : false;
    }

}
