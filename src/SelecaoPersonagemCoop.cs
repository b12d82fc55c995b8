/*
 * Refreshes the UI of every entry in personagensCoop once, when Start runs.
 */
using UnityEngine;

public class SelecaoPersonagemCoop : MonoBehaviour {

    public PersonagemCoop[] personagensCoop;

    public GameObject primeiroBotao;
    
    void Start ()
    {
        for (int i = 0; i < personagensCoop.Length; i++)
        {
            personagensCoop[i].AtualizarUI();
        }
    }
}
