/*
 * On start, calls AdicionarVida(1) on the VidaJogador of the last added player.
 */
using UnityEngine;

public class RunaRessurreicao : MonoBehaviour
{
    void Start()
    {
        GameManager.Instance.GetComponentUltimoJogador<VidaJogador>().AdicionarVida(1);
    }

}
