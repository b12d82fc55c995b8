/*
 * Connects the attached Button's click to SaveManager's ExcluirProgresso, once, in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class BotaoExcluirProgresso : MonoBehaviour
{
    private void Start() {
        GetComponent<Button>().onClick.AddListener(SaveManager.Instance.ExcluirProgresso);
    }
    
}
