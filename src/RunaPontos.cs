/*
 * On start, sets the score multiplier to fator, except in offline coop.
 */
using UnityEngine;
using Photon.Pun;

public class RunaPontos : MonoBehaviour
{
    public int fator = 2;

    void Start()
    {
        if(!GameManager.Instance.Coop || !PhotonNetwork.OfflineMode)
            Score.Instance.SetMultiplicador(fator ,true);
    }
}
