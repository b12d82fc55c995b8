/*
 * On start, hands arma to the Inventario of the last added player and can also activate it.
 */
using UnityEngine;

public class RunaArma : MonoBehaviour
{
    public GameObject arma;
    public bool ativarArma = true;

    void Start()
    {
        GameManager.Instance.GetComponentUltimoJogador<Inventario>().SetNovaArmaRuna(arma, ativarArma);
    }
}
