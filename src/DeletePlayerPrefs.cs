/*
 * Exposes a method for UI events that erases every saved PlayerPrefs key, including the selected
 * character.
 */
using UnityEngine;

public class DeletePlayerPrefs : MonoBehaviour
{
    public void DeletarPlayerPrefs()
    {
        PlayerPrefs.DeleteAll();
    }

}
