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
    /// Found on the "UI" object in Start, as Arma finds it.
    /// </summary>
    private ToggleCursor cursor;

    private string KEY = "TutorialExibido";

    private void Start()
    {
        cursor = GameObject.Find("UI").GetComponent<ToggleCursor>();
        // Once dismissed, later plays start as Dispensar left it: help closed, default close button.
        if (PlayerPrefs.HasKey(KEY) && PlayerPrefs.GetInt(KEY) == 1)
        {
            botaoDispensarAjuda.SetActive(false);
            botaoFecharDefault.SetActive(true);
            ajudaControles.SetActive(false);
        }
        // On the first play the help holds an offline match, and Dispensar resumes it.
        else if (GameManager.Instance.OfflineMode)
        {
            GameManager.jogoPausado = true;
            Time.timeScale = 0;
        }
    }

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
