/*
 * On start, passes acrescimoVelocidade to PowerUp on the MovimentoJogador of the last added
 * player.
 */
using UnityEngine;

public class RunaVelocidade : MonoBehaviour
{
    public int acrescimoVelocidade;

    void Start()
    {
        GameManager.Instance.GetComponentUltimoJogador<MovimentoJogador>().PowerUp(acrescimoVelocidade);
    }
}
