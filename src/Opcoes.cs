/*
 * Keeps the player's settings in PlayerPrefs and mirrors them onto UI controls and audio mixer
 * snapshots. The settings are volume, music and effects on or off, screen shake, virtual joystick
 * lock and language. Awake loads the saved values, or defaults, and picks a language, and Start
 * pushes them into the controls without saving. UpdateOpcoes(true) writes everything back.
 * Language buttons are indexed by GameLanguage value, and choosing a new language makes Idioma
 * reload.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Photon.Pun;

public class Opcoes : MonoBehaviour
{
    public static Opcoes Instance;

    [Header("Volume")]
    public Slider volumeSlider;

    [Header("Musica")]
    public Toggle toggleMusica;    
    public AudioMixerSnapshot musicaOnSnapshot;
    public AudioMixerSnapshot musicaOffSnapshot;

    [Header("Efeitos")]
    public Toggle toggleEfeitos;    
    public AudioMixerSnapshot efeitosOnSnapshot;
    public AudioMixerSnapshot efeitosOffSnapshot;

    [Header("Screen Shake")]
    public Toggle toggleScreenShake;

    [Header("Joystick Virtual")]
    public Toggle toggleLockJoystick;
    /// <summary>
    /// 1 when the joystick lock toggle is on, otherwise 0; it defaults to 0 when nothing is saved.
    /// </summary>
    public int lockJoystick;

    [Header("Idioma")]
    public Button [] botoesIdiomas;
    public GameLanguage idioma;
    /// <summary>
    /// Last applied language. UpdateIdioma compares against it, so picking the current language
    /// again doesn't reload strings.
    /// </summary>
    private GameLanguage idiomaAntigo;

    [Header("Graficos")]
    public Dropdown dropdownGraficos;

    [Header("Fullscreen")]
    public Toggle toggleFullscreen;

    [Header("Resolucao")]
    public Dropdown dropdownResolucao;
    public int resolucaoIndex;

    // Saves and keys
    private string KEY_VOLUME = "opcaoVolume";
    private string KEY_MUSICA = "opcaoMusica";
    private string KEY_EFEITOS = "opcaoEfeitos";
    private string KEY_SCREEN_SHAKE = "opcaoScreenShake";
    private string KEY_IDIOMA = "opcoesIdioma";
    private string KEY_LOCK_JOYSTICK = "opcoesLockJoystick";

    // Volume info
    private float volume = 1;

    // Music info
    private int musicaOn = 1;

    // Effects info
    private int efeitosOn = 1;

    // ScreenShake
    public int screenShake = 1;

    // Graphics
    public int graficosIndex = 1;

    // Fullscreen
    public int fullscreen = 1;

    // Audio Snapshots transition duration
    private float transicaoSnapshots = 0.1f;

    // Inicio
    private void Awake() {
        // Each new instance overwrites this reference, whereas Idioma keeps its first instance.
        Instance = this;                        

        // With nothing saved, volume defaults to 1 and the music, effects and screen shake flags
        // default to 1 (on).
        volume = PlayerPrefs.HasKey(KEY_VOLUME) ? PlayerPrefs.GetFloat(KEY_VOLUME) : 1;
        musicaOn = PlayerPrefs.HasKey(KEY_MUSICA) ? PlayerPrefs.GetInt(KEY_MUSICA) : 1;
        efeitosOn = PlayerPrefs.HasKey(KEY_EFEITOS) ? PlayerPrefs.GetInt(KEY_EFEITOS) : 1;
        screenShake = PlayerPrefs.HasKey(KEY_SCREEN_SHAKE) ? PlayerPrefs.GetInt(KEY_SCREEN_SHAKE) : 1;
        
        SelecionarIdiomaPadrao();

        lockJoystick = PlayerPrefs.HasKey(KEY_LOCK_JOYSTICK) ? PlayerPrefs.GetInt(KEY_LOCK_JOYSTICK) : 0;
    }

    private void SelecionarIdiomaPadrao()
    {
        // With no saved language, the device language is mapped, and anything unsupported becomes
        // English. A saved language is cast back from its int.
        if (!PlayerPrefs.HasKey(KEY_IDIOMA))
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.English: idioma = GameLanguage.English; break;
                case SystemLanguage.Portuguese: idioma = GameLanguage.Portuguese; break;
                case SystemLanguage.ChineseSimplified: idioma = GameLanguage.ChineseSimplified; break;
                case SystemLanguage.ChineseTraditional: idioma = GameLanguage.ChineseTraditional; break;
                case SystemLanguage.Russian: idioma = GameLanguage.Russian; break;
                case SystemLanguage.Japanese: idioma = GameLanguage.Japanese; break;
                case SystemLanguage.Spanish: idioma = GameLanguage.Spanish; break;
                default: idioma = GameLanguage.English; break;
            }
        } else
        {
            idioma = (GameLanguage) PlayerPrefs.GetInt(KEY_IDIOMA);
        }
        // Sets the baseline UpdateIdioma compares against.
        idiomaAntigo = idioma;
    }

    void Start()
    {        
        UpdateOpcoes(false);
    }

    // Atualizar valores e salvar
    public void UpdateOpcoes(bool salvar)
    {
        // Update UI
        volumeSlider.value = volume;
        // The update methods read their values back from the controls, so each control is set
        // before its method runs.
        UpdateVolume();

        toggleMusica.isOn = (musicaOn == 1) ? true : false;
        UpdateMusica();

        toggleEfeitos.isOn = (efeitosOn == 1) ? true : false;
        UpdateEfeitos();

        // Screen shake and joystick lock have no effect here beyond their stored ints, so only
        // their toggles are set.
        toggleScreenShake.isOn = (screenShake == 1) ? true : false;
    
        toggleLockJoystick.isOn = (lockJoystick == 1) ? true : false;


        // Only a true argument writes to PlayerPrefs, and that includes the language, which
        // UpdateIdioma doesn't save itself.
        if (salvar)
        {

            PlayerPrefs.SetFloat(KEY_VOLUME, volume);
            PlayerPrefs.SetInt(KEY_MUSICA, musicaOn);
            PlayerPrefs.SetInt(KEY_EFEITOS, efeitosOn);
            PlayerPrefs.SetInt(KEY_SCREEN_SHAKE, screenShake);
            PlayerPrefs.SetInt(KEY_IDIOMA, (int) idioma);
            PlayerPrefs.SetInt(KEY_LOCK_JOYSTICK, lockJoystick);
        }        

    }

    #region Metodos que mudam opcoes

    public void UpdateVolume()
    {        
        volume = volumeSlider.value;
        // AudioListener.volume scales all audio globally; the slider supplies a value from 0 to 1.
        AudioListener.volume = volume;

    }

    public void UpdateMusica()
    {
        musicaOn = toggleMusica.isOn ? 1 : 0;
        if (musicaOn == 1)
        {
            // Snapshots blend over transicaoSnapshots, which is 0.1 s.
            musicaOnSnapshot.TransitionTo(transicaoSnapshots);
        } else
        {
            musicaOffSnapshot.TransitionTo(transicaoSnapshots);
        }        
    }

    public void UpdateEfeitos()
    {
        efeitosOn = toggleEfeitos.isOn ? 1 : 0;
        if (efeitosOn == 1)
        {
            efeitosOnSnapshot.TransitionTo(transicaoSnapshots);
        }
        else
        {
            efeitosOffSnapshot.TransitionTo(transicaoSnapshots);
        }  
    }

    // Screen shake
    public void UpdateScreenShake()
    {
        screenShake = toggleScreenShake.isOn ? 1 : 0;
    }

    public void UpdateLockJoystick()
    {
        lockJoystick = toggleLockJoystick.isOn ? 1 : 0;
    }

    // Idiomas
    public void UpdateIdioma(int novoIdioma)
    {        
        // The int must be both a GameLanguage value and an index into botoesIdiomas; for example,
        // passing 2 selects language 2 and button 2.
        idioma = (GameLanguage) novoIdioma;
        if (idioma != idiomaAntigo)
        {
            idiomaAntigo = idioma;
            Idioma.Instance.AtualizarIdioma();
        }
        
        // Every other button's image becomes fully transparent, and then the chosen one is set
        // opaque in the same tint.
        for (int i = 0; i < botoesIdiomas.Length; i++)
        {
            if (i != (int) idioma)
            {
                botoesIdiomas[i].GetComponent<Image>().color = new Color32(231,209,161,0);
            }
        }

        SelecionarBotaoIdioma();
    }

    public void SelecionarBotaoIdioma()
    {
        // MenuOpcoes calls this on enable to highlight the current language again.
        botoesIdiomas[(int) idioma].GetComponent<Image>().color = new Color32(231,209,161,255);
    }

    #endregion

    #region Metodos Utilitarios

    // Mutar
    public void MutarJogo()
    {
        // Switches both off snapshots without changing musicaOn or efeitosOn, so DesmutarJogo
        // restores only the sounds the player had enabled.
        musicaOffSnapshot.TransitionTo(transicaoSnapshots);
        efeitosOffSnapshot.TransitionTo(transicaoSnapshots);
    }
    
    // Desmutar
    public void DesmutarJogo()
    {
        if (musicaOn == 1)
        {
            musicaOnSnapshot.TransitionTo(transicaoSnapshots);
        }
        if (efeitosOn == 1)
        {
            efeitosOnSnapshot.TransitionTo(transicaoSnapshots);
        }

    }
    #endregion

}
