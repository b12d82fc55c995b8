using UnityEngine;

/// <summary>
/// Help overlay shown on first play; dismissing it records that it was seen.
/// </summary>
public class AjudaInicial : MonoBehaviour
{
    public GameObject ajudaControles;
    public GameObject botaoFecharDefault;
    public GameObject botaoDispensarAjuda;
    
    /// <summary>
    /// Never assigned here, so Dispensar needs it set before being called.
    /// </summary>
    private ToggleCursor cursor;

    private string KEY = "TutorialExibido";

    public void Dispensar()
    {
        botaoDispensarAjuda.SetActive(false);
        botaoFecharDefault.SetActive(true);
        ajudaControles.SetActive(false);
        cursor.SetCursorMira();
        // Only offline games pause time, so only they resume it; online play keeps running.
        if (GameManager.Instance.OfflineMode)
        {
            GameManager.jogoPausado = false;
            Time.timeScale = 1;
        }
        
        PlayerPrefs.SetInt(KEY, 1);
    }


}
