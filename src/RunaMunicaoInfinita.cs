/*
 * On start, gives infinite ammunition to the Inventario of the last added player.
 */
using UnityEngine;

public class RunaMunicaoInfinita : MonoBehaviour
{
    void Start()
    {
        GameManager.Instance.GetComponentUltimoJogador<Inventario>().MunicaoInfinita();
    }
}
