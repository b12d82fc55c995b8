using UnityEngine;

/// <summary>
/// Options panel inside the pause menu.
/// </summary>
public class MenuOpcoes : MonoBehaviour
{
    // Update language buttons on Pause Menu
    private void OnEnable() {
        // Highlights the current language button each time the panel opens.
        Opcoes.Instance.SelecionarBotaoIdioma();
    }

}
