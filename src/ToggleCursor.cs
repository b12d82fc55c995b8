/*
 * Switches the hardware cursor between the system default, a menu texture and a crosshair texture.
 * Awake applies cursorInicial, and the public setters can be called from UI events.
 */
using UnityEngine;

public class ToggleCursor : MonoBehaviour {

    public Texture2D cursorMira;
    public bool usarCentro = false;
    public Vector2 offsetCursorMira;
    public enum Cursores
    {
        Default,
        Menu,
        Mira
    }

    public Texture2D cursorMenu;
    public Vector2 offsetCursorMenu;

    public Cursores cursorInicial = Cursores.Default;

    void Awake() {
        switch (cursorInicial) {
            case Cursores.Default:
                SetCursorDefault();
                break;
            case Cursores.Menu:
                SetCursorMenu();
                break;
            case Cursores.Mira:
                SetCursorMira();
                break;
            default:
                SetCursorDefault();
                break;
        }
    }

    //funcoes publicas pra ligar no botao
    public void SetCursorDefault() {
        // A null texture restores the system cursor.
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }

    public void SetCursorMenu() {
        Cursor.SetCursor(cursorMenu, offsetCursorMenu, CursorMode.Auto);
    }

    public void SetCursorMira() {
        if (usarCentro) {
            // Integer division centres the hotspot: a 64 by 64 texture gives (32, 32), and a
            // texture 33 wide gives an x of 16. This overwrites offsetCursorMira for later calls.
            offsetCursorMira = new Vector2(cursorMira.width / 2, cursorMira.height / 2);
        }
        Cursor.SetCursor(cursorMira, offsetCursorMira, CursorMode.Auto);
    }

    public void SetCursorMira(Texture2D crosshair) {
		// A null crosshair keeps the current texture.
		if (crosshair != null) {
			cursorMira = crosshair;
		}
        SetCursorMira();
    }

}
