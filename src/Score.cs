using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;

public class Score : MonoBehaviour
{
    public const int NINGUEM = -1;
    public const int TODOS = -2;

    /// <summary>
    /// pontos holds real totals, pontosAnterior the values on screen, and t each counter's
    /// animation progress.
    /// </summary>
    private int[] pontos;
    private int[] pontosAnterior;
    private float[] t;

    private int pontosAcumulados;
    /// <summary>
    /// The share of pontosAcumulados given to players who were not playing; PontosAcumulados
    /// subtracts it.
    /// </summary>
    private int pontosAusentes;

    [Header("UI")]
    public Text[] textoPontos;
    public Color corInsuficiente = new Color(0.95f, 0.1f, 0.26f, 1.0f);
    public GameObject[] backgrounds;

    private Transform[] textoTransforms;
    private Color corPadrao;

    private int multiplicador = 1;
    private float multCoop = 1f;

    private PhotonView photonView;

    public static Score Instance;

    public int PontosAcumulados
    {
        get
        {
            return pontosAcumulados - pontosAusentes;
        }
    }

    void Awake()
    {
        Instance = this;
        // Awake writes pontos[i] for every text, so textoPontos must not have more entries than
        // MaxPlayers.
        pontos = new int[PlayerManager.Instance.MaxPlayers];
        pontosAnterior = new int[pontos.Length];
        pontosAusentes = 0;
        pontosAcumulados = 0;
        multCoop = 1f;

        textoTransforms = new Transform[textoPontos.Length];
        for (int i = 0; i < textoPontos.Length; i++)
        {
            textoTransforms[i] = textoPontos[i].transform;
            textoPontos[i].text = pontos[i].ToString();
        }
        // The first text's color is restored after the red insufficient-funds flash.
        corPadrao = textoPontos[0].color;

        //inicializar t
        t = new float[pontos.Length];

        // The PhotonView is fetched only online, and every RPC call here relies on it.
        if (!PhotonNetwork.OfflineMode)
            photonView = GetComponent<PhotonView>();
    }

    void Update()
    {
        if (GameManager.jogoPausado == false)
            AtualizarUI();
    }

    void AtualizarUI()
    {
        for (int i = 0; i < pontosAnterior.Length; i++)
        {
            // t grows by 3 per second of unpaused time, so within about a third of a second Lerp
            // returns the target and the counter stops.
            if (pontosAnterior[i] != pontos[i])
            {
                //calcular interpolação entre os valores para animar os números
                pontosAnterior[i] = Mathf.RoundToInt(Mathf.Lerp(pontosAnterior[i], pontos[i], t[i]));
                //exibir
                textoPontos[i].text = pontosAnterior[i].ToString();
                //somar t
                t[i] += 3 * Time.deltaTime;
            }
        }
    }

    public void AddScore(int pontuacaoAdicional, int idJogador, bool estaJogando = true)
    {
        if (idJogador == NINGUEM)
            return;
        else if (idJogador == TODOS)
        {
            AddScoreTodos(pontuacaoAdicional, false);
            return;
        }
        int i = idJogador - 1;

        if (GameManager.Instance.Coop)
            pontuacaoAdicional = Mathf.RoundToInt(pontuacaoAdicional * multCoop);
        // With multCoop 1.2 and multiplicador 2, 10 points become 12 and then 24.
        pontuacaoAdicional *= multiplicador;

        // The display jumps to the previous total and counts up again from there.
        pontosAnterior[i] = pontos[i];
        pontos[i] += pontuacaoAdicional;
        pontosAcumulados += pontuacaoAdicional;
        if (estaJogando == false)
            pontosAusentes += pontuacaoAdicional;

        t[i] = 0;

        AplicarEfeitoScale(i);
    }

    /// <summary>
    /// Each player goes through AddScore, so coop and multiplier scaling apply per player.
    /// </summary>
    public void AddScoreTodos(int pontuacaoAdicional, bool incluirAusentes)
    {
        for (int i = 0; i < pontos.Length; i++)
        {
            bool estaJogando = GameManager.Instance.EstaJogando(i);
            if (incluirAusentes || estaJogando)
                AddScore(pontuacaoAdicional, i + 1, estaJogando);
        }
    }

    [PunRPC]
    public bool Gastar(int preco, int idJogador)
    {
        int i = idJogador - 1;
        // An id outside the arrays or a negative price is refused without touching points.
        if (i < 0 || i >= pontos.Length || i >= textoTransforms.Length || preco < 0)
            return false;
        if (preco <= pontos[i])
        {
            pontosAnterior[i] = pontos[i];
            pontos[i] -= preco;
            t[i] = 0;
            AplicarEfeitoScale(i);

            // The spend is forwarded only for ids that IdentificadorPlayer.IsMine accepts, and
            // receivers apply it through this same method.
            if (!PhotonNetwork.OfflineMode && IdentificadorPlayer.IsMine(idJogador))
            {
                photonView.RPC("Gastar", RpcTarget.Others, preco, idJogador);
            }
            return true;
        }
        else
        {
            // Not enough points: the counter flashes red and pulses, and nothing is deducted.
            AplicarEfeitoSemDinheiro(i);
            return false;
        }
    }

    public void SetMultiplicador(int fator, bool multiplicar)
    {
        if (PhotonNetwork.OfflineMode)
            SetMultiplicadorPUN(fator, multiplicar);
        else
            StartCoroutine(EsperarTodosPlayers(fator, multiplicar));
    }

    System.Collections.IEnumerator EsperarTodosPlayers(int fator, bool multiplicar)
    {
        while (!RoundManager.Instance.AllPlayersReadyToSpawn())
        {
            // Readiness is checked every 0.2 seconds.
            yield return new WaitForSeconds(0.2f);
        }
        // RpcTarget.All includes this client, so the local multiplier also changes through the
        // RPC.
        photonView.RPC("SetMultiplicadorPUN", RpcTarget.All, fator, multiplicar);
    }

    [PunRPC]
    void SetMultiplicadorPUN(int fator, bool multiplicar)
    {
        // Multiplying only applies while the multiplier is 1, so a second boost is ignored, and
        // dividing only while it is above 1, so the end of an ignored boost cannot make it 0.
        // Division is integer: 2 / 2 gives 1.
        if (multiplicar && multiplicador > 1)
            return;

        if (multiplicar)
            multiplicador *= fator;
        else if (multiplicador > 1)
            multiplicador /= fator;
    }

    public void AddPlayer(int indexJogador)
    {
        textoPontos[indexJogador].gameObject.SetActive(true);

        // A join sets the coop factor to 0.6 times FatorCoop, and RemovePlayer uses 0.75.
        multCoop = GameManager.Instance.FatorCoop * 0.6f;

        // Takes the position of the active counter with the highest index, falling back to the
        // first counter, to place the round text.
        Vector3 posicao = textoTransforms[0].position;
        for (int i = 1; i < textoTransforms.Length; i++)
        {
            if (textoTransforms[i].gameObject.activeInHierarchy)
                posicao = textoTransforms[i].position;
        }
        if (RoundManager.Instance != null)
            RoundManager.Instance.ReposicionarTextoRound(posicao);
        //colocar fundo junto
        if (!PhotonNetwork.OfflineMode)
            AtualizarDisplay();
    }

    void AplicarEfeitoScale(int index)
    {
        Sequence sequence = DOTween.Sequence();
        // The counter grows to 1.3 and shrinks back, 0.2 seconds each way.
        sequence.Append(textoTransforms[index].DOScale(1.3f, 0.2f));
        sequence.Append(textoTransforms[index].DOScale(1f, 0.2f));

        sequence.Play();
    }

    void AplicarEfeitoSemDinheiro(int index)
    {
        Sequence sequence = DOTween.Sequence();
        sequence.Append(textoPontos[index].DOColor(corInsuficiente, 0.2f));
        sequence.Append(textoPontos[index].DOColor(corPadrao, 0.2f));

        sequence.Play();

        AplicarEfeitoScale(index);
    }

    void AtualizarDisplay()
    {
        GameObject[] jogadores = GameManager.Instance.jogadores;
        for (int i = 0; i < jogadores.Length; i++)
        {
            textoPontos[i].gameObject.SetActive(jogadores[i] != null);
            backgrounds[i].SetActive(false);
        }
        // Only the local player's counter gets a background, indexed by ActorNumber minus one.
        backgrounds[PhotonNetwork.LocalPlayer.ActorNumber - 1].SetActive(true);
    }

    public void RemovePlayer(int indexJogador)
    {
        textoPontos[indexJogador].gameObject.SetActive(false);

        // As in AddPlayer, the round text moves to the last counter still active.
        multCoop = GameManager.Instance.FatorCoop * 0.75f;

        Vector3 posicao = textoTransforms[0].position;
        for (int i = 1; i < textoTransforms.Length; i++)
        {
            if (textoTransforms[i].gameObject.activeInHierarchy)
                posicao = textoTransforms[i].position;
        }
        if (RoundManager.Instance != null)
            RoundManager.Instance.ReposicionarTextoRound(posicao);
    }
}
