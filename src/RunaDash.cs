/*
 * On start, enables dashing for the last added player and shows the dash button.
 */
using UnityEngine;

public class RunaDash : MonoBehaviour
{
    void Start () {
        GameManager.Instance.GetComponentUltimoJogador<MovimentoJogador>().dashHabilitado = true;
        ControleManager.Instance.HabilitarBotaoDash();
    }
}
