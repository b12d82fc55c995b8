/*
 * Base class for a character's ultimate: a points bar from 0 to maximo, filled by kills scaled by
 * a killstreak multiplier and spent whole when the ultimate button is pressed. Kills go through
 * InimigoMorto into AddPontos, and spending goes through UsarPontos. Both store the old value in
 * progressoAnterior and reset t, so AtualizarUI eases the slider and HUD bar toward the new total.
 * Only the owning client reads input, clamps the total and updates its HUD. Subclasses override
 * UsarUltimate for their effect and use AtivarEfeitos to add and remove the post-processing
 * profile and camera shake.
 */
using EZCameraShake;
using Photon.Pun;
using System.Collections;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

public class Ultimate : MonoBehaviour
{
    [Header("Parametros")]
    public int maximo = 1000;
    public int multiplicador = 1;
    public int multiplicadorMax = 5;

    public int progresso;

    /// <summary>
    /// Kills since the last killstreak reset; every 30th kill raises the multiplier.
    /// </summary>
    private int contagemInimigos;
    private float progressoAnterior;
    private string sBarra = " / ";
    /// <summary>
    /// Lerp factor for the bar animation. It is reset to 0 on each change and rises by 4 per
    /// second.
    /// </summary>
    private float t;

    [Header("Audio")]
    public int clipIdUltimateLiberado;
    public int clipIdUltimate;

    [Header("Visual")]
    public PostProcessingProfile profileUltimate;
    private PostProcessingManager postManager;

    [Header("Screen Shake")]
    public ScreenShake ultimateScreenShake;

    private Coroutine coroutineMensagem;
    private IdentificadorPlayer identificador;
    protected VidaJogador vidaJogador;
    private string sBotaoUltimate;
    private Text txtInfoMana;
    private Slider slider;
    private GameObject botao;
    private Text textoMensagem;
    private JogadorHUD jogadorHUD;
    private CameraShakeInstance shakeInstance;
    protected PhotonView photonView;

    virtual protected void Awake()
    {
        vidaJogador = GetComponent<VidaJogador>();
        postManager = Camera.main.GetComponent<PostProcessingManager>();
        identificador = GetComponent<IdentificadorPlayer>();
        photonView = GetComponent<PhotonView>();
    }

    virtual protected void Start()
    {
        // Same slot rule as the movement script: the online owner uses slot 1, giving
        // "1_PlayerStats" and "1_Ultimate".
        int i = identificador.IdJogador;
        if (!PhotonNetwork.OfflineMode)
        {
            if (photonView.IsMine)
            {
                i = 1;
            }
        }
        progresso = 0;
        jogadorHUD = vidaJogador.jogadorHUD;
        if (photonView.IsMine)
        {
            Transform tPlayerStats = GameObject.FindGameObjectWithTag(i + "_PlayerStats").transform;
            slider = tPlayerStats.Find("UltimateSlider").GetComponent<Slider>();
            botao = slider.transform.Find("BotaoGrp").gameObject;
            textoMensagem = slider.transform.Find("Mensagem").GetComponent<Text>();
            textoMensagem.gameObject.SetActive(false);
            txtInfoMana = slider.transform.Find("Fill Area/ManaInfo").GetComponent<Text>();
            botao.SetActive(false);
            slider.maxValue = maximo;
            slider.value = 0f;
        }
        AtualizarUIMana();
        sBotaoUltimate = i + "_Ultimate";
    }

    void Update()
    {
        if (GameManager.jogoPausado) { return; }
        if (!photonView.IsMine) { return; }
        AtualizarUI();  
        ChecarInput();
    }

    protected void AtualizarUI()
    {
        if(progressoAnterior != progresso){
            // Mathf.Lerp clamps t, so it returns progresso exactly once t reaches 1, about 0.25 s
            // after the change; the inequality check above then stops further updates.
            progressoAnterior = Mathf.Lerp(progressoAnterior, progresso, t);
            if (photonView.IsMine)
            {
                slider.value = progressoAnterior;
            }
            if (jogadorHUD.gameObject.activeInHierarchy)
            {
                jogadorHUD.AtualizarBarraMana(progressoAnterior, maximo);   
            }
            
            t += 4f * Time.deltaTime;
        }
    }

    protected void ChecarInput()
    {
        // UsarPontos is evaluated only on a press. It subtracts maximo only when the bar is full;
        // otherwise it plays a sound and shows the message.
        if (UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonDown(sBotaoUltimate) && UsarPontos(maximo))
        {
            UsarUltimate();
        }
    }

    public virtual void UsarUltimate()
    {
        // Subclasses call this first, so every use sends the same analytics event with the
        // character, round and map.
        Analytics.CustomEvent("UltimateUtilizado", new System.Collections.Generic.Dictionary<string, object>
        {
            { "personagem", GameManager.personagemSelecionado },
            { "round", RoundManager.Instance.roundAtual},
            { "mapa", GameManager.Instance.nomeMapa }
        });
    }

    public void InimigoMorto(int pontuacao)
    {
        // A full bar ignores kills, and such kills do not count toward the streak either.
        if(progresso >= maximo){
            return;
        }
        contagemInimigos++;
        // The multiplier rises before points are added, so the 30th kill already counts double.
        // With pontuacao 10, each kill gives 10 until the 30th, which gives 20. At kills 60, 90
        // and 120 the multiplier reaches 3, 4 and then the cap of 5.
        if (multiplicador < multiplicadorMax && contagemInimigos > 0 && contagemInimigos % 30 == 0)
        {
            multiplicador++;
        }
        AddPontos(pontuacao * multiplicador);
    }

    public void AddPontos(int pontos)
    {
        if (progresso >= maximo)
        {
            return;
        }
        progressoAnterior = progresso;
        // The total can pass maximo here; the clamp happens in ChecarProgresso, which runs only on
        // the owner. Example: 990 plus 20 becomes 1010, then 1000, and the button is shown.
        progresso += pontos;
        t = 0f;
        ChecarProgresso();
    }

    protected void ChecarProgresso()
    {
        if (!photonView.IsMine) { return; }
        if (progresso >= maximo)
        {
            progresso = maximo;
            botao.SetActive(true);
            // A clip id of -1 turns the ready sound off.
            if (clipIdUltimateLiberado != -1)
            {
                SoundManager.Instance.PlaySFX(clipIdUltimateLiberado, 1f, 1f, 0f);
            }
        }
        else
        {
            botao.SetActive(false);
        }
        AtualizarUIMana();
    }

    public void ResetarKillstreak()
    {
        multiplicador = 1;
        contagemInimigos = 0;
    }

    /// <summary>
    /// Returns whether the points were spent; a failed call leaves progresso untouched.
    /// </summary>
    public bool UsarPontos(int pontos)
    {
        if (progresso >= pontos)
        {
            progressoAnterior = progresso;
            progresso -= pontos;
            t = 0f;
            ChecarProgresso();
            return true;
        }
        else
        {
            SoundManager.Instance.PlaySFX(5, 0.2f, 1f, 0f);
            // Restarting the coroutine makes each failed press show the message afresh instead of
            // running overlapping fades.
            if (coroutineMensagem != null) StopCoroutine(coroutineMensagem);
            coroutineMensagem = StartCoroutine(ApresentarMensagem());
            return false;
        }
    }

    IEnumerator ApresentarMensagem()
    {
        // The message stays at full alpha for 1.2 s, then fades over about 0.5 s as the local t
        // grows by 2 per second.
        Color cor = textoMensagem.color;
        cor.a = 1f;
        textoMensagem.color = cor;
        textoMensagem.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.2f);
        float t = 0f;
        while (t <= 1f)
        {
            cor.a = Mathf.Lerp(1f, 0f, t);
            textoMensagem.color = cor;
            t += 2f * Time.deltaTime;
            yield return null;
        }
        cor.a = 0f;
        textoMensagem.color = cor;
        textoMensagem.gameObject.SetActive(false);
    }

    private void AtualizarUIMana()
    {
        if (!photonView.IsMine) { return; }
        txtInfoMana.text = (progresso + sBarra + maximo);
    }

    protected void AtivarEfeitos(bool ativar)
    {
        // The camera lookup is retried here if it found nothing in Awake.
        if (postManager == null)
        {
            postManager = Camera.main.GetComponent<PostProcessingManager>();
        }
        if (ativar)
        {
            postManager.AddCustomProfile(profileUltimate);
            // The shake instance is kept so that the later call with false stops that same shake;
            // a call with true must come before the matching call with false.
            shakeInstance = ultimateScreenShake.StartShake();
        }
        else
        {
            postManager.RemoveCustomProfile(profileUltimate);
            ultimateScreenShake.StopShake(shakeInstance);
        }
    }

}
