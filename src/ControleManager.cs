using UnityEngine;
using UnityEngine.EventSystems;
using UnityStandardAssets.CrossPlatformInput;

public class ControleManager : MonoBehaviour
{

    [Header("Mobile")]
    public GameObject movimentoJoystick;
    public GameObject botaoAtaque, botaoDash, botaoPause;
    public static bool usandoJoystick = false;

    public delegate void AcaoControleAlterado();
    public static event AcaoControleAlterado OnControleAlterado;

    private bool usandoJoystickMobile;
    private Joystick joystick;

    public static ControleManager Instance;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            // Only this component is removed from a duplicate; its GameObject stays.
            Destroy(this);
        }

        usandoJoystick = true;
        if (movimentoJoystick != null)
            joystick = movimentoJoystick.GetComponentInChildren<Joystick>();
    } 

    public void HabilitarBotaoDash()
    {
        botaoDash.SetActive(true);
    }

    public void HabilitarBotaoPause()
    {
        botaoPause.SetActive(true);
    }

    public void SetUsandoJoystickMobile(bool usando)
    {
        usandoJoystickMobile = usando;
    }


    /// <summary>
    /// Nos controles de mobile e possivel clicar em qualquer lugar da tela para ativar o joystick
    /// Essa funcao e o responsavel por posicionar o Joystick na posicao do mouse e invocar pro Joystick
    /// realizar a acao de movimentacao
    /// </summary>
    public void PosicionarJoystick(PointerEventData data)
    {
        // While a touch already drives the joystick, new touches are ignored until
        // SetUsandoJoystickMobile(false) clears the flag.
        if (usandoJoystickMobile)
            return;

        usandoJoystickMobile = true;

        // Moving the joystick object to the touch point must come before UpdateStartPosition, so
        // the new start position is read from where the player touched.
        movimentoJoystick.transform.position = data.position;

        joystick.UpdateStartPosition();

        GameObject jObj = joystick.gameObject;
        
        // Redirecting press, enter and drag to the joystick makes the event system send the rest
        // of this drag to the joystick instead of the screen area that got the touch.
        data.pointerPress = jObj;
        data.pointerEnter = jObj;
        data.pointerDrag = jObj;

        joystick.OnBeginDrag(data);
    }
}
