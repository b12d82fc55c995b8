/*
 * Shows an Arma's name and damage in text fields, and redraws them each time Idioma reports a
 * language change.
 */
using UnityEngine;
using UnityEngine.UI;

public class DetalhesArma : MonoBehaviour
{
    public Text nome;
    public Text dano;
    public Text disparo;

    private Arma arma;

    private void Start() {
        Idioma.OnIdiomaAlterado += RefreshDisplay;       
    }

    public void SetArmaDisplay(Arma arma)
    {
        this.arma = arma;
        RefreshDisplay();
    }

    public void RefreshDisplay()
    {
        // There is nothing to draw until SetArmaDisplay has supplied a weapon.
        if (arma == null) return;

        dano.text = "" + arma.dano;
        nome.text = "" + arma.Nome;
    }

    public void DesativarInfoCoop()
    {
        // Hides the whole object that contains the name text.
        nome.transform.parent.gameObject.SetActive(false);
    }

    private void OnDestroy() {
        Idioma.OnIdiomaAlterado -= RefreshDisplay;
    }
}
