/*
 * On start, passes acrescimoVida to AumentarVida on the VidaJogador of the last added player.
 */
using UnityEngine;

public class RunaVida : MonoBehaviour
{
    public int acrescimoVida = 10;

    void Start()
    {
        GameManager.Instance.GetComponentUltimoJogador<VidaJogador>().AumentarVida(acrescimoVida);
    }
}
