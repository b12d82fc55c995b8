/*
 * Keeps a group of input-type buttons showing only the mobile button. The group refreshes on
 * enable and on each ControleManager change event, and it hides all three buttons on disable.
 */
using UnityEngine;

public class BotaoGrupo : MonoBehaviour
{
    public GameObject botaoTeclado;
    public GameObject botaoJoystick;
    public GameObject botaoMobile;

    private void Start() {
        ControleManager.OnControleAlterado += AtualizarControles;
        AtualizarControles();
    }

    private void AtualizarControles()
    {
        // The null checks let any of the three buttons be left unassigned.
        if (botaoMobile != null) botaoMobile.SetActive(true);
        if (botaoJoystick != null) botaoJoystick.SetActive(false);
        if (botaoTeclado != null) botaoTeclado.SetActive(false);
    }

    private void OnEnable() {
        AtualizarControles();        
    }

    private void OnDisable() {
        if (botaoMobile != null) botaoMobile.SetActive(false);
        if (botaoJoystick != null) botaoJoystick.SetActive(false);
        if (botaoTeclado != null) botaoTeclado.SetActive(false);
    }

    private void OnDestroy() {
        // The event is static, so without this line it would keep calling into a destroyed object.
        ControleManager.OnControleAlterado -= AtualizarControles;
    }
}
