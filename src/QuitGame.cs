/*
 * Closes the application from a UI event; the call does nothing in the editor.
 */
using UnityEngine;

public class QuitGame : MonoBehaviour
{
    public void FecharJogo() {
        Application.Quit();
    }
}
