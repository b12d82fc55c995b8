/*
 * Holds the game's string table for the chosen language in a singleton that survives scene loads.
 * On first Awake it reads a semicolon-separated Strings file from the Android APK assets in a
 * coroutine and fills a key-to-text dictionary. It then sets isReady and raises OnIdiomaAlterado
 * so subscribed UI redraws. The language comes from Opcoes.Instance, and AtualizarIdioma reloads
 * after a change. GetText returns placeholder strings while nothing is loaded or when a key is
 * missing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class Idioma : MonoBehaviour
{    
    private Dictionary<string, string> idiomaSelecionado;
    public delegate void AcaoIdiomaAlterado();
    public static event AcaoIdiomaAlterado OnIdiomaAlterado;
    [HideInInspector]
    public bool isReady;
    
    public static Idioma Instance;

    /// <summary>
    /// Any later copy destroys itself, so only the first instance and its table persist.
    /// </summary>
    private void Awake() {
        if (Instance == null)
        {
            Instance = this;
            isReady = false;
            DontDestroyOnLoad(gameObject);
            SelecionarIdioma();
        } else
        {
            Destroy(gameObject);
        }
    }

    void SelecionarIdioma()
    {
        switch (Opcoes.Instance.idioma)
        {
            case GameLanguage.English:
                LoadLocalizedFile("Strings.en-US.csv");
                break;
            case GameLanguage.Portuguese:
                LoadLocalizedFile("Strings.pt-BR.csv");
                break;
            case GameLanguage.ChineseSimplified:
                LoadLocalizedFile("Strings.zh-Hans.csv");
                break;
            case GameLanguage.ChineseTraditional:
                LoadLocalizedFile("Strings.zh-Hant.csv");
                break;
            case GameLanguage.Russian:
                LoadLocalizedFile("Strings.ru.csv");
                break;
            case GameLanguage.Japanese:
                LoadLocalizedFile("Strings.ja.csv");
                break;
            case GameLanguage.Spanish:
                LoadLocalizedFile("Strings.es-ES.csv");
                break;
            default:
                LoadLocalizedFile("Strings.en-US.csv");
                break;
        }
    }

    /// <summary>
    /// isReady is not cleared here, so readers keep getting the old table until the new one
    /// replaces it.
    /// </summary>
    public void AtualizarIdioma()
    {       
        SelecionarIdioma();
    }

    public string GetText(string key)
    {
        if (idiomaSelecionado == null)
        {
            return "Class not loaded!";
        }

        if (idiomaSelecionado.ContainsKey(key))
        {
            // Values are unescaped on each read, so an escaped \n in the file becomes a real line
            // break.
            return Regex.Unescape(idiomaSelecionado[key]);
        } else
        {
            return "Missing translation";
        }
    }

    void LoadLocalizedFile(string fileName)
    {
        StartCoroutine( LoadLocalizedFileAndroid(fileName));
    }

    IEnumerator LoadLocalizedFileAndroid(string fileName)
    {
        // Jar
		var filePath = "jar:file://" + Application.dataPath + "!/assets/" + fileName;


        using (WWW www = new WWW(filePath))
        {
            yield return www;
            if (!string.IsNullOrEmpty(www.text))
            {
                SetLocalizedText(www.text);
            } else
            {
                // An empty file marks the instance ready without a table. GetText then returns its
                // not-loaded text, and no change event fires.
                isReady = true;
            }
        }
    }

    void SetLocalizedText(string content)
    {
        // Each load builds a fresh dictionary. Add throws on a duplicate key, and every line needs
        // key;text. Anything after a second semicolon is dropped.
        idiomaSelecionado = new Dictionary<string, string>(System.StringComparer.InvariantCulture);
        string[] lines = content.Split('\n');

        foreach (string line in lines)
        {
            if (string.IsNullOrEmpty(line))
            {
                continue;
            }
            string[] parts = line.Split(';');
            idiomaSelecionado.Add(parts[0], parts[1]); 
        }            
        
        isReady = true;
        if (OnIdiomaAlterado != null)
        {
            OnIdiomaAlterado();
        }
    }
    
}
