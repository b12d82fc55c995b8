/*
 * Fills a Text with Idioma's string for KEY at Start and after every language change. It skips the
 * update while Idioma isn't ready, and the later change event fills it in.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class IdiomaText : MonoBehaviour
{
    public string KEY;

    private void Start() {
        Idioma.OnIdiomaAlterado += AtualizarTexto;
        AtualizarTexto();
    }

    public void AtualizarTexto()
    {
        if (!Idioma.Instance.isReady) return;
        GetComponent<Text>().text = Idioma.Instance.GetText(KEY);
    }

    private void OnDestroy() {
        Idioma.OnIdiomaAlterado -= AtualizarTexto;
    }
}
