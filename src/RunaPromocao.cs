/*
 * On start, scales all shop prices by reajuste, except in offline coop.
 */
using UnityEngine;
using Photon.Pun;

public class RunaPromocao : MonoBehaviour
{
    public float reajuste = 0.5f;

    void Start()
    {
        if(!GameManager.Instance.Coop || !PhotonNetwork.OfflineMode)
            GameManager.Instance.ReajustarPrecos(reajuste);
    }
}
