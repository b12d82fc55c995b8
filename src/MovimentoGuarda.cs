using UnityEngine;
using UnityEngine.AI;
using Photon.Pun;

/// <summary>
/// Guard enemy that takes the free post nearest a player, holds it while facing that player, and
/// falls back to chasing when no post is free; only the master client drives the state machine.
/// </summary>
public class MovimentoGuarda : MovimentoInimigo, IPunObservable
{
    public Estados estado;
    private float velocidadePadrao;
    private Transform posicionamentoMaisPerto;
    private Vector3 auxDistanciaPos;
    private float menorDistanciaPos;
    private float sqrMagnitudePos;
    [Tooltip("Multiplicador de velocidade quando ele esta se posicionando, diferente ou igual a quando perseguindo jogador")]
    public float velPosicionandoMult = 1f;
    private int idPosicionamentoAtual = -1;
    private Vector3 vecZero = Vector3.zero;
    private bool isRunning = true;
    private string KEY_RUNNING = "IsRunning";

    private void Update()
    {
        if (GameManager.jogoPausado)
        {
            return;
        }

        // Movement is decided on the master client only; other clients get isRunning and the chase
        // flag through OnPhotonSerializeView.
        if (!PhotonNetwork.IsMasterClient)
        {
            return;
        }

        if (movimentoHabilitado && nav.enabled)
        {
            AtualizarSombraMobile();

            switch (estado)
            {
                case Estados.SePosicionando:
                    {
                        Posicionar();
                    }
                    break;

                case Estados.EmPosicao:
                    {
                        Guardar();
                    }
                    break;

                case Estados.Perseguindo:
                    {
                        Perseguir();
                    }
                    break;

                default:
                    {
                        // Caso ocorrer algum erro e o estado não for nenhum desses, ele começa do padrão
                        estado = Estados.SePosicionando;
                        Posicionar();
                    }
                    break;
            }
        }
    }

    private void Posicionar()
    {
        // With no free post the guard chases, so it never waits for a post to free up.
        if (InimigoManager.Instance.ExistePosicionamentoLivre())
        {
            GetJogadorMaisPerto();
            // Falls back to the last known player when GetJogadorMaisPerto returns null, e.g. in
            // single mode when the player moved less than 0.1 since the last destination.
            Transform alvo = jogadorMaisPerto != null ? jogadorMaisPerto : jogador;
            posicionamentoMaisPerto = null;
            idPosicionamentoAtual = -1;
            // Reset every frame so the scan picks the post from the current state of occupancy;
            // the null check below takes the first free post regardless of this starting value.
            menorDistanciaPos = 0f;
            sqrMagnitudePos = 0f;

            for (int i = 0; i < InimigoManager.Instance.posicionamentos.Count; i++)
            {
                if (!InimigoManager.Instance.posicionamentos[i].ocupado)
                {
                    auxDistanciaPos = alvo.position - InimigoManager.Instance.posicionamentos[i].transform.position;
                    sqrMagnitudePos = auxDistanciaPos.sqrMagnitude;

                    // Compares squared distances, which orders the same as real distances without
                    // a square root.
                    if (posicionamentoMaisPerto == null || sqrMagnitudePos < menorDistanciaPos)
                    {
                        posicionamentoMaisPerto = InimigoManager.Instance.posicionamentos[i].transform;
                        idPosicionamentoAtual = i;
                        menorDistanciaPos = sqrMagnitudePos;
                    }
                }
            }

            if (posicionamentoMaisPerto != null)
            {
                nav.SetDestination(posicionamentoMaisPerto.position);
            }

            // A zero velocity is read as arrival, so the post is marked occupied only when the
            // agent has stopped, not when it is chosen.
            if (nav.velocity == vecZero)
            {
                // idPosicionamentoAtual is valid here because ExistePosicionamentoLivre was true,
                // so the scan set it; if the agent stops on the same frame a post changes, the
                // index still points at the last post chosen.
                InimigoManager.Instance.posicionamentos[idPosicionamentoAtual].ocupado = true;
                isRunning = false;
                anim.SetBool(KEY_RUNNING, isRunning);
                SetVelocidade(velocidadePadrao);
                estado = Estados.EmPosicao;
            }
        }
        else
        {
            // Caso em que não há nenhum posicionamento livre, ele estava se posicionando e outro pombão ocupou o posicionamento,
            // inicia o movimento de perseguição

            SetVelocidade(velocidadePadrao);
            estado = Estados.Perseguindo;
        }
    }

    private void Guardar()
    {
        // Acompanha o jogador que estiver mais perto olhando em sua direção, isso faz com que gire em torno de seu próprio eixo
        // quando estiver na guarda
        Quaternion rotation;
        if (!GameManager.Instance.Coop)
        {
            rotation = Quaternion.LookRotation(InimigoManager.Instance.jogadores[0].position - transform.position);
        }
        else
        {
            rotation = Quaternion.LookRotation(GetJogadorMaisPerto().position - transform.position);
        }

        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * 6f);
        
        // Giant-only scenes release the post and switch to chasing before the velocity check, so a
        // released post is never re-taken in that case.
        if (InimigoManager.Instance.RestamSoPombasGigante())
        { 
            // Verifica se na cena não há inimigos voadores para poder começar a perseguição

            InimigoManager.Instance.posicionamentos[idPosicionamentoAtual].ocupado = false;
            isRunning = true;
            anim.SetBool(KEY_RUNNING, isRunning);
            SetVelocidade(velocidadePadrao);
            estado = Estados.Perseguindo;
        }
        else if (nav.velocity != vecZero)
        {
            // Se voltou a se mover, libera o posicionamento atual e volta a se posicionar

            InimigoManager.Instance.posicionamentos[idPosicionamentoAtual].ocupado = false;
            isRunning = true;
            anim.SetBool(KEY_RUNNING, isRunning);
            SetVelocidade(velocidadePadrao * (velPosicionandoMult));
            estado = Estados.SePosicionando;
        }
    }

    private void Perseguir()
    {
        AtualizarDestino();

        // Este 'if' verifica se ainda há posicionamentos livres no palco dos pombões, pode ser que entre a perseguição está terminando
        // e surgiu um novo inimigo, neste caso o pombão desiste de perseguir o jogador e vai em direção novamente ao posicionamento

        if (InimigoManager.Instance.ExistePosicionamentoLivre() && !InimigoManager.Instance.RestamSoPombasGigante())
        {
            SetVelocidade(velocidadePadrao * velPosicionandoMult);
            estado = Estados.SePosicionando;
        }
    }

    public override void ToggleMovimento(bool ativar, bool inimigoMorto)
    {
        base.ToggleMovimento(ativar, inimigoMorto);

        if (inimigoMorto)
        {
            // Only a guard in position holds its post; otherwise the index may be a post it released
            // or only picked, which another guard may hold now. -1 means no post was ever picked.
            if (idPosicionamentoAtual != -1 && estado == Estados.EmPosicao)
            {
                InimigoManager.Instance.posicionamentos[idPosicionamentoAtual].ocupado = false;
            }

            estado = Estados.Inativo;
        }
    }

    protected override void OnEnable()
    {
        // No OffillineMode o OnEnable é chamado duas vezes na criação da POOL, pois na criação ele desativa e ativa o gameObject no final de seu Start,
        // por isso o 'primeiroEnable', necessário para corrigir os valores do inimigo que depois de se desenvolver e se tornar Pombão Gigante estava surgindo
        // com velocidade correspondente ao de um inimigo Pombão Gigante morto

        if (PhotonNetwork.OfflineMode && !primeiroEnable || !PhotonNetwork.OfflineMode)
        {
            InimigoManager.Instance.nPombasGigante++;
            estado = Estados.SePosicionando;
        }

        // base.OnEnable sets nav.speed from the round settings, so velocidadePadrao must be read
        // after it, without the velocidadeMult that SetVelocidade applies again.
        base.OnEnable();
        velocidadePadrao = nav.speed / velocidadeMult;
        SetVelocidade(velocidadePadrao * velPosicionandoMult);        
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting)
        {
            stream.SendNext(isRunning);
            // Only the chase flag is sent, not the full state; the receiver picks the animation
            // speed from it.
            stream.SendNext(estado == Estados.Perseguindo);
        }
        else
        {
            isRunning = (bool)stream.ReceiveNext();
            bool estaPerseguindo = (bool)stream.ReceiveNext();
            anim.SetBool(KEY_RUNNING, isRunning);

            // Dead giants keep the synced running flag but do not have their animation speed
            // changed.
            if (vidaInimigo.estaMorto)
                return;

            // Estes 'ifs' fazem a checagem para os clientes sincronizarem as velocidades da animação de movimento dos Pombões Gigantes
            if (estaPerseguindo || !isRunning)
                SetVelocidadeAnim(velocidadePadrao);
            else if (isRunning)
                SetVelocidadeAnim(velocidadePadrao * (velPosicionandoMult));
        }
    }

    public enum Estados
    {
        SePosicionando,
        EmPosicao,
        Perseguindo,
        Inativo
    }
}
