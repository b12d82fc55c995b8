using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Photon.Pun;
using UnityEngine.SceneManagement;

/// <summary>
/// Base movement for enemies: chases the nearest living player, or the shared target when another
/// enemy is already chasing; the master client owns the NavMeshAgent.
/// </summary>
public class MovimentoInimigo : MonoBehaviour
{
    public GameObject sombraMobile;  // referencia a "Sombra Mobile", da asset store, renderiza a sombra do inimigo no meio do caminho

    protected Transform jogador;
    protected NavMeshAgent nav;
    protected VidaInimigo vidaInimigo;
    protected Animator anim;
    private bool efeitoMultiplicador;
    private GameObject efeitoInstancia;
    private GameObject inimigoHUD;

    protected Transform jogadorMaisPerto;
    private float menorDistanciaJogador;
    private Vector3 auxDistanciaJogador;
    private float sqrMagnitudeJogador;

    private Vector3 destino;

    protected PhotonView photonView;

    public float velocidadeMult = 1f;
    public float animSpeedMult = 1f;
    public bool movimentoHabilitado = true;
    protected bool primeiroEnable = true;  // Corresponde se a chamada do OnEnable é a primeira, horda 1; necessário para o OfflineMode

    private void Awake()
    {
        nav = GetComponent<NavMeshAgent>();
        vidaInimigo = GetComponent<VidaInimigo>();
        anim = GetComponent<Animator>();
        photonView = GetComponent<PhotonView>();
    }

    protected virtual void Start()
    {
        GameManager.OnJogadorMortoEvento += OnJogadorMorto;
        GameManager.OnJogadorRevivido += OnJogadorRevivido;
    }

    private void Update()
    {
        if (GameManager.jogoPausado)
        {
            return;
        }

        if (!PhotonNetwork.IsMasterClient)
        {
            return;
        }

        if (movimentoHabilitado && nav.enabled)
        {
            AtualizarDestino();
            AtualizarSombraMobile();
        }
    }

    protected void AtualizarDestino()
    {
        if (!InimigoManager.Instance.perseguindoOutro)
        {
            GetJogadorMaisPerto();
            
            if (jogadorMaisPerto != null)
            {
                jogador = jogadorMaisPerto;

                if (nav.enabled)
                    nav.SetDestination(jogadorMaisPerto.position);
            }
        }
        else if (nav.enabled)
        {
            nav.SetDestination(InimigoManager.Instance.perseguindo.position);  // Caso haja um inimigo perseguindo, persegue o mesmo
        }
    }

    protected Transform GetJogadorMaisPerto()
    {
        if (!GameManager.Instance.Coop)
        {
            // Caso seja single
            
            jogadorMaisPerto = null;

            // Retorna o jogador mais perto apenas se a distância da posição do jogador no momento que encontrou o caminho for diferente de zero
            // , pois no palco da primeira horda havia problema de zerar a velocidade, por causa do caminho retomado para o mesmo local, e debugando
            // pude ver que a diferença de centímetros de 2 posições Vector3 strings, iguais a "(-2.93, 1.00, 24.96)" consegue ser zero

            if (Mathf.Abs(Vector3.Distance(destino, jogador.position)) > 0.1f)
            {
                destino = jogador.position;
                jogadorMaisPerto = jogador;
            }

            return jogadorMaisPerto;
        }

        jogadorMaisPerto = null;
        menorDistanciaJogador = 0f;
        sqrMagnitudeJogador = 0f;

        // Caso seja Coop verifica a lista de jogadores ativos e acha o jogador mais perto para atualizar o destino no NavMeshAgent
        foreach (VidaJogador vidaInfoJogador in GameManager.Instance.vidaJogadores)
        {
            if (vidaInfoJogador != null && !vidaInfoJogador.estaMorto)
            {
                auxDistanciaJogador = transform.position - vidaInfoJogador.transform.position;
                sqrMagnitudeJogador = auxDistanciaJogador.sqrMagnitude;

                if (jogadorMaisPerto == null || sqrMagnitudeJogador < menorDistanciaJogador)
                {
                    jogadorMaisPerto = vidaInfoJogador.transform;
                    menorDistanciaJogador = sqrMagnitudeJogador;
                }
            }
        }

        return jogadorMaisPerto;
    }

    protected void AtualizarSombraMobile()
    {
        if (nav.isOnOffMeshLink)
            sombraMobile.SetActive(false);
        else
            sombraMobile.SetActive(true);
    }

    public void SetVelocidade(float v, bool inicial = false)
    {
        if (inicial && PhotonNetwork.OfflineMode)
        {
            // No OfflineMode os inimigos vão ser um pouco diferentes quando instanciados, pois na code do NAV do Unity há falhas/bugs de movimento quando eles
            // recebem a mesma velocidade, rotacionando de maneira steering, ficando um na frente do outro com tempos diferentes de rotação

            v += Random.Range(0, 100) <= 20 ? v / Random.Range(14, 20) : 0;
        }

        nav.speed = v * velocidadeMult;

        // Essas contas são para atualizar os valores baseados na velocidade, isso faz com que na 1ª horda, que possui inimigos lentos, eles não travem em algum ângulo de
        // rotação e nem na aceleração, isso ocorre no OfflineMode por causa das velocidades
        float aceleracao = 0.03f * Mathf.Pow(v, 3) + 0.01f * Mathf.Pow(v, 2) + 0.01f * v + 5;
        nav.acceleration = aceleracao < 20 ? aceleracao * velocidadeMult : 20 * velocidadeMult;

        // For v = 2 this gives 2.4 + 0.2 + 0.04 + 100 = 102.64, capped at 360.
        float velocidadeAngular = 0.3f * Mathf.Pow(v, 3) + 0.05f * Mathf.Pow(v, 2) + 0.02f * v + 100;
        nav.angularSpeed = velocidadeAngular < 360 ? velocidadeAngular * velocidadeMult : 360 * velocidadeMult;

        // Uses the un-multiplied v times velocidadeMult, so the animation follows nav.speed; v = 4
        // at multiplier 1 plays at normal speed.
        anim.speed = v * velocidadeMult / 4f * animSpeedMult;
    }

    public void SetVelocidadeAnim(float v)
    {
        anim.speed = v * velocidadeMult / 4f * animSpeedMult;
    }

    public void SetMultiplicadorTemporario(float multiplicador, float tempo, GameObject efeito)
    {
        // Ignora o novo multiplicador se já houver um em execução

        if (!efeitoMultiplicador)
            StartCoroutine(EfeitoMultiplicadorTemporario(multiplicador, tempo, efeito));
    }

    IEnumerator EfeitoMultiplicadorTemporario(float multiplicador, float tempo, GameObject efeito)
    {
        efeitoMultiplicador = true;
        // nav.speed is saved before the boost so SetVelocidade can restore it; acceleration and
        // angularSpeed are rebuilt from that speed.
        var velocidadeAnt = nav.speed;
        nav.speed = velocidadeAnt * multiplicador;
        nav.acceleration = nav.acceleration + velocidadeAnt * multiplicador / 5;
        nav.angularSpeed = nav.angularSpeed + velocidadeAnt * multiplicador / 0.4f;
        anim.speed = multiplicador;

        efeitoInstancia = Instantiate(efeito, transform.position, efeito.transform.rotation, transform);

        yield return new WaitForSeconds(tempo);

        // The saved speed already includes velocidadeMult, which SetVelocidade applies again, so it
        // is taken out first.
        SetVelocidade(velocidadeAnt / velocidadeMult);
        Destroy(efeitoInstancia);
        efeitoMultiplicador = false;
    }

    private void OnJogadorMorto()
    {
        // Inactive pooled enemies are still subscribed to the events, so they have to be skipped.
        if (!gameObject.activeSelf)
        {
            return;
        }

        movimentoHabilitado = false;
        nav.enabled = false;
        anim.speed = 1f;
        anim.SetBool("IsRunning", false);
        ExibirFala(true);
        sombraMobile.SetActive(true);
    }

    private void OnJogadorRevivido()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        // Volta o movimento dos inimigos para estado normal
        anim.speed = velocidadeMult; 
        anim.SetBool("IsRunning", true);

        // Only the master client runs the agent; other clients just follow the synced positions.
        if (PhotonNetwork.IsMasterClient)
        {
            nav.enabled = true;
        }

        movimentoHabilitado = true;
        ExibirFala(false);
    }

    private void ExibirFala(bool falaVitoria)
    {
        if (vidaInimigo.usaHUD && InimigoManager.Instance.PoolInimigoHUD.TryGetNextObject(transform.position, Quaternion.identity, out inimigoHUD))
        {
            if (falaVitoria)
            {
                inimigoHUD.GetComponent<InimigoHUD>().SetFalaVitoria(null, vidaInimigo.inimigoHUDOffset);
            }
            else
            {
                inimigoHUD.GetComponent<InimigoHUD>().SetFalaRevivido(transform, vidaInimigo.inimigoHUDOffset);
            }
        }
    }

    public virtual void ToggleMovimento(bool ativar, bool inimigoMorto)
    {
        if (ativar)
        {
            if (PhotonNetwork.IsMasterClient)
            {
                nav.enabled = true;
            }

            movimentoHabilitado = true;
        }
        else
        {
            movimentoHabilitado = false;
            nav.enabled = false;
        }

        if (inimigoMorto)
        {
            sombraMobile.SetActive(false);
            anim.speed = 1f;
        }
    }

    protected virtual void OnEnable()
    {
        // No OffillineMode o OnEnable é chamado duas vezes na criação da POOL, pois na criação ele desativa e ativa o gameObject no final de seu Start,
        // por isso o 'primeiroEnable' e isso tbm faz com que a 1ª entrada ocorra apenas a 1ª horda, uma segunda solução seria verificar os estados do inimigo
        // e por padrão sempre que chama o OnEnable e for o inimigo UM NOVO que nunca apareceu ele estaria com estado perseguindo

        if (PhotonNetwork.OfflineMode && primeiroEnable)
        {
            primeiroEnable = false;
            return;
        }

        if (RoundManager.Instance != null)
        {   
            if (PhotonNetwork.OfflineMode)
            {
                // No OfflineMode há bugs de vários NavMesh bem perto do local de entrada do navmesh o inimigo não consegue
                // sair do lugar e fica rotacionando em torno de si mesmo ao invés de andar normalmente
                SetVelocidade(RoundManager.Instance.VelocidadeInimigo, true);
                nav.enabled = true;
            }
            else
            {
                // Inicia a velocidade de acordo com o RoundManager
                SetVelocidade((float)photonView.InstantiationData[0], true);

                // Desativa o NavMeshAgent e subscribe os eventos de troca/falta de um Client Master
                nav.enabled = PhotonNetwork.IsMasterClient;
                // Subscribes on every enable, so the earlier subscription of a reused pooled enemy
                // is removed first.
                InimigoManager.OnMasterChanged -= OnMasterChanged;
                InimigoManager.OnMasterChanged += OnMasterChanged;
            }

            anim.SetBool("IsRunning", true);

            if (PhotonNetwork.OfflineMode && InimigoManager.Instance != null)
            {
                // Essa atualização do jogador e destino é feita uma vez quando o inimigo OfflineMode é ativado, pois na POOL de inimigos ao ägora que
                // eles são instanciados eles começam o jogo vindo do centro do palco, ao invés de inicializar todos na entrada do NavMesh então o inimigo
                // já começa na posição de entrada, ao invés de somente na primeira horda como era antes, sendo setado essa info quando eram instanciados

                jogador = InimigoManager.Instance.jogadores[0];
                destino = jogador.position;
                nav.SetDestination(destino);
            }

            movimentoHabilitado = true;

            if (efeitoInstancia != null)
            {
                Destroy(efeitoInstancia);
            }
            // A speed effect cut short by the disable never cleared its flag.
            efeitoMultiplicador = false;
        }
    }

    private void OnDestroy()
    {
        GameManager.OnJogadorMortoEvento -= OnJogadorMorto;
        GameManager.OnJogadorRevivido -= OnJogadorRevivido;

        if (!PhotonNetwork.OfflineMode)
        {
            InimigoManager.OnMasterChanged -= OnMasterChanged;
        }
    }

    private void OnMasterChanged()
    {
        // Ativa o componente NavMeshAgent se o inimigo estiver vivo e com movimento habilitado
        if (!vidaInimigo.estaMorto && movimentoHabilitado)
        {
            nav.enabled = true;
        }
    }
}
