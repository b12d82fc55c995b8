/*
 * On start, switches on the magnet of the last added player.
 */
using UnityEngine;

public class RunaIma : MonoBehaviour
{
    void Start()
    {
        GameManager.Instance.GetComponentUltimoJogador<LootIma>().AtivarIma(true);
    }
}
