/*
 * Plays a looping speech bubble. Lines for the chosen language come from a semicolon-separated
 * file in the Android APK assets, and each line has a display time and an optional pause. A
 * coroutine shows the lines in turn with a scale pop-in, then wraps back to the first. A language
 * change reloads the file. When loading finishes, the dialog restarts from the first line if it
 * starts automatically or had been started before. Dialogo and Sentenca are serializable data
 * types, and the manager builds its Sentenca objects from the file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

[Serializable()]
public class Dialogo
{
    public string nome;

    public Sentenca [] sentencas;    
}

[Serializable()]
public class Sentenca
{
    [TextArea(2,10)]
    public string texto;
    public float duracao;
    public float pausa;
}

public class DialogoManager : MonoBehaviour
{
    /// <summary>
    /// Prefix of the dialog file name; the language suffix and .csv are added to it. For example, a
    /// KEY of X in Portuguese reads X.pt-BR.csv.
    /// </summary>
    public string KEY;
    
    public GameObject balaoDialogo;
    public UnityEngine.UI.Text textoDialogo;
    public float pausaInicial;
    public bool iniciarAuto = true;
    public AnimationCurve curvaPopIn;
    
    // Control
    private int indexSentenca = 0;
    private List<Sentenca> sentencas;
    private Coroutine coroutine;
    private Vector3 scaleDesabilitado = Vector3.zero;
    
    // Controle interno pra saber se iniciou o dialogo pra trocar idioma automaticamente
    private bool iniciado = false;

    private void Start() {
        Idioma.OnIdiomaAlterado += AtualizarIdioma;
        textoDialogo.text = string.Empty;
        SelecionarIdioma();
    }


    /// <summary>
    /// Hides the bubble and resets to the first line. If no lines are loaded, it returns before
    /// starting a loop.
    /// </summary>
    public void IniciarDialogo()
    {
        balaoDialogo.SetActive(false);
        textoDialogo.text = string.Empty;
        indexSentenca = 0;

        if (sentencas == null || sentencas.Count == 0) return;

        // Stopping the previous loop keeps two loops from advancing the same index.
        if (coroutine != null) StopCoroutine(coroutine);
        iniciado = true;
        coroutine = StartCoroutine(Dialogar());
    }

    IEnumerator Dialogar()
    {
        // Apenas na primeira sentença
        if (pausaInicial > 0)
        {
            yield return new WaitForSeconds(pausaInicial);
        }

        // Runs until stopped. Each pass shows one line for its duracao. If pausa is positive, it
        // shrinks the bubble, clears the text and waits pausa seconds. The index then wraps, so
        // with three lines it goes 0, 1, 2, 0.
        while(true)
        {
            textoDialogo.text = sentencas[indexSentenca].texto;

            // The bubble grows from zero scale to 1 over 0.2 s, following curvaPopIn.
            balaoDialogo.transform.localScale = scaleDesabilitado;
            balaoDialogo.SetActive(true);
            balaoDialogo.transform.DOScale(1f,0.2f).SetEase(curvaPopIn);
            yield return new WaitForSeconds(sentencas[indexSentenca].duracao);

            if (sentencas[indexSentenca].pausa > 0)
            {
                balaoDialogo.transform.DOScale(0f,0.2f).OnComplete(()=>
                    {
                        balaoDialogo.SetActive(false);
                    }
                );
                textoDialogo.text = string.Empty;
                yield return new WaitForSeconds(sentencas[indexSentenca].pausa);
            }

            // Troca a sentência
            indexSentenca = ++indexSentenca % sentencas.Count;

        }
    }


    /// <summary>
    /// Falls back to the English file for any language without its own case.
    /// </summary>
    private void SelecionarIdioma()
    {
        switch (Opcoes.Instance.idioma)
        {
            case GameLanguage.English:
                LoadLocalizedDialog(KEY + ".en-US.csv");
                break;
            case GameLanguage.Portuguese:
                LoadLocalizedDialog(KEY + ".pt-BR.csv");
                break;
            case GameLanguage.ChineseSimplified:
                LoadLocalizedDialog(KEY + ".zh-Hans.csv");
                break;
            case GameLanguage.ChineseTraditional:
                LoadLocalizedDialog(KEY + ".zh-Hant.csv");
                break;
            case GameLanguage.Russian:
                 LoadLocalizedDialog(KEY + ".ru.csv");
                break;
            case GameLanguage.Japanese:
                LoadLocalizedDialog(KEY + ".ja.csv");
                break;
            case GameLanguage.Spanish:
                LoadLocalizedDialog(KEY + ".es-ES.csv");
                break;
            default:
                LoadLocalizedDialog(KEY + ".en-US.csv");
                break;
        }
    }

    void LoadLocalizedDialog(string fileName)
    {
        // Stops the old loop before the list is replaced, because it indexes into that list, and
        // any earlier load still running, so only this language's lines reach the new list.
        StopAllCoroutines();

        sentencas = new List<Sentenca>();
        StartCoroutine( LoadLocalizedDialogAndroid(fileName));
    }

    IEnumerator LoadLocalizedDialogAndroid(string fileName)
    {
        // Jar
		var filePath = "jar:file://" + Application.dataPath + "!/assets/" + fileName;

        // Reads the file from inside the APK through a jar: URL. An empty result leaves the new
        // list empty, so the dialog stays idle.
        using (WWW www = new WWW(filePath))
        {
            yield return www;
            if (!string.IsNullOrEmpty(www.text))
            {
                SetLocalizedDialog(www.text);
            }
        }
    }

    void SetLocalizedDialog(string content)
    {
        // Each non-empty line must be text;duracao;pausa, so the text itself cannot hold a
        // semicolon. For example, a line of the form text;3;1.5 shows for 3 s, then hides for 1.5
        // s.
        string[] lines = content.Split('\n');

        Sentenca sentenca;
        foreach (string line in lines)
        {
            if (string.IsNullOrEmpty(line))
            {
                continue;
            }
            // Missing fields throw an index error; the numbers are read with a dot as the decimal
            // separator, whatever the device's culture.
            string[] parts = line.Split(';');
            sentenca = new Sentenca();
            sentenca.texto = parts[0];
            sentenca.duracao = float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture);
            sentenca.pausa = float.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture);

            sentencas.Add(sentenca);
        }            

        // Automatic dialogs start as soon as lines arrive. Otherwise only a dialog that
        // IniciarDialogo had already started restarts, in the new language.
        if (iniciarAuto || iniciado)
        {
            IniciarDialogo();
        }
        
    }

    // Muda o idioma caso o jogador mude enquanto o dialogo está sendo exibido
    public void AtualizarIdioma()
    {       
        // Reloading restarts the loop at the first line instead of keeping its place.
        SelecionarIdioma();
    }

    private void OnDestroy() {
        Idioma.OnIdiomaAlterado -= AtualizarIdioma;

    }
}
