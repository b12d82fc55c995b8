// The mobile controls' inputs, on the layout Mapa.Controles builds (ControleManager, the drag
// zone, the floating joystick, the dash button), as the scene holds them: where they sit on the
// screen, the joystick's EventTrigger that hands it back to ControleManager when the finger lifts
// (PosicionarJoystick ignores new drags until SetUsandoJoystickMobile(false), and nothing in the
// scripts calls it), and the dash button pressing the "1_Dash" input MovimentoJogador reads, the
// way CrossPlatformInput's button handler does (the local player's controls are slot 1).
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityStandardAssets.CrossPlatformInput;

namespace Host
{
    public static partial class Mapa
    {
        // Screen points on the 1920x1080 canvas: the zone covers the left half, the joystick rests low on the left.
        public static readonly Vector3 CentroZonaJoystick = new Vector3(480f, 540f, 0f), RepousoJoystick = new Vector3(250f, 250f, 0f);

        static void ControlesEntrada(Cena c)
        {
            ControleManager controle = c.controleManager;
            controle.movimentoJoystick.transform.parent.Find("JoystickZone").position = CentroZonaJoystick;
            controle.movimentoJoystick.transform.position = RepousoJoystick;

            GameObject joystick = controle.movimentoJoystick.GetComponentInChildren<Joystick>().gameObject;
            Gatilho(joystick, EventTriggerType.PointerUp, _ => controle.SetUsandoJoystickMobile(false));

            Gatilho(controle.botaoDash, EventTriggerType.PointerDown, _ => CrossPlatformInputManager.SetButtonDown("1_Dash"));
            Gatilho(controle.botaoDash, EventTriggerType.PointerUp, _ => CrossPlatformInputManager.SetButtonUp("1_Dash"));
        }

        static void Gatilho(GameObject go, EventTriggerType tipo, UnityAction<BaseEventData> acao)
        {
            EventTrigger gatilho = go.GetComponent<EventTrigger>();
            if (gatilho == null) gatilho = go.Add<EventTrigger>();
            EventTrigger.Entry entrada = new EventTrigger.Entry { eventID = tipo };
            entrada.callback.AddListener(acao);
            gatilho.triggers.Add(entrada);
        }
    }
}
