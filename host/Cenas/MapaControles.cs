// The mobile controls' inputs, on the layout Mapa.Controles builds (ControleManager, the drag
// zone, the floating joystick, the dash button), as the scene holds them: where they sit on the
// screen, the joystick's EventTrigger that hands it back to ControleManager when the finger lifts
// (PosicionarJoystick ignores new drags until SetUsandoJoystickMobile(false), and nothing in the
// scripts calls it), and the dash button pressing the "1_Dash" input MovimentoJogador reads, the
// way CrossPlatformInput's button handler does (the local player's controls are slot 1). Also a
// wall of the stage on the shootable layer Atiravel, which the aim's line of sight stops at.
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
            Muro();
            ControleManager controle = c.controleManager;
            controle.movimentoJoystick.transform.parent.Find("JoystickZone").position = CentroZonaJoystick;
            controle.movimentoJoystick.transform.position = RepousoJoystick;

            GameObject joystick = controle.movimentoJoystick.GetComponentInChildren<Joystick>().gameObject;
            Gatilho(joystick, EventTriggerType.PointerUp, _ => controle.SetUsandoJoystickMobile(false));

            Gatilho(controle.botaoDash, EventTriggerType.PointerDown, _ => CrossPlatformInputManager.SetButtonDown("1_Dash"));
            Gatilho(controle.botaoDash, EventTriggerType.PointerUp, _ => CrossPlatformInputManager.SetButtonUp("1_Dash"));
        }

        /// <summary>A wall north of the players' spawn, off the enemies' ways in to it: the aim ray (mask Atiravel) hits it before an enemy behind it.</summary>
        static void Muro()
        {
            GameObject muro = C.Obj("Muro", null, new Vector3(-3f, 0f, 12f));
            muro.layer = LayerMask.NameToLayer("Atiravel");
            BoxCollider box = muro.Add<BoxCollider>();
            box.center = new Vector3(0f, 1.5f, 0f);
            box.size = new Vector3(16f, 3f, 1f);
            muro.Add<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "Muro" };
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
