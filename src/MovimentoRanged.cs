using UnityEngine;
using UnityEngine.AI;
using Photon.Pun;

/// <summary>
/// Ranged enemy that stops at distanciaParada and aims; while another enemy is chasing it uses a
/// short stopping distance and waits.
/// </summary>
public class MovimentoRanged : MovimentoInimigo, IPunObservable
{
    public Estados estado;
    private bool isRunning;
    public float distanciaParada = 10f;  // Essa variável é a distância da qual o Pombo de Bazooka para, pode ser ajustada de acordo com outro Pombo de Bazooka
    public float velocidadeMira = 2f;

    private Vector3 vecZero = Vector3.zero;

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
            // The destination is updated every frame in all states, so a stopped shooter starts
            // moving again when the player walks away, which Mirar sees as a non-zero velocity.
            AtualizarDestino();
            AtualizarSombraMobile();

            switch (estado)
            {
                case Estados.Perseguindo:
                    {
                        Perseguir();
                    }
                    break;

                case Estados.Atacando:
                    {
                        Mirar();
                    }
                    break;

                case Estados.Distraido:
                    {
                        Distrair();
                    }
                    break;

                default:
                    {
                        // Caso ocorrer algum erro e o estado não for nenhum desses, ele começa do padrão
                        estado = Estados.Perseguindo;
                        Perseguir();
                    }
                    break;
            }
        }
    }

    private void Perseguir()
    {
        if (InimigoManager.Instance.perseguindoOutro)
        {
            // Aumenta o stoppingDistance quando há um jogador perseguindo um inimigo, para deixar mais espalhado, não acumulando-se todos juntos

            nav.stoppingDistance = 1.3f;
            estado = Estados.Distraido;
        }
        else if (nav.velocity == vecZero)
        {       
            isRunning = false;
            anim.SetBool("IsRunning", isRunning);
            estado = Estados.Atacando;
        }
    }

    private void Mirar()
    {
        // jogador is set only by AtualizarDestino, which runs above, so it holds the last player
        // found.
        Quaternion rotation = Quaternion.LookRotation(jogador.position - transform.position);
        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * velocidadeMira);

        if (InimigoManager.Instance.perseguindoOutro)
        {
            isRunning = true;
            anim.SetBool("IsRunning", isRunning);

            // Aumenta o stoppingDistance quando há um jogador perseguindo um inimigo, para deixar mais espalhado, não acumulando-se todos juntos

            nav.stoppingDistance = 1.3f;
            estado = Estados.Distraido;
        }
        else if (nav.velocity != vecZero)
        {
            isRunning = true;
            anim.SetBool("IsRunning", isRunning);
            estado = Estados.Perseguindo;
        }
    }

    private void Distrair()
    {
        if (!InimigoManager.Instance.perseguindoOutro)
        {
            // Restores the normal stopping distance changed in Perseguir and Mirar.
            nav.stoppingDistance = distanciaParada;
            estado = Estados.Perseguindo;
        }
    }

    public override void ToggleMovimento(bool ativar, bool inimigoMorto)
    {
        base.ToggleMovimento(ativar, inimigoMorto);

        if (inimigoMorto)
        {
            estado = Estados.Inativo;
        }
    }

    protected override void OnEnable()
    {
        // Set before base.OnEnable so the agent starts with the aiming stopping distance and the
        // chasing state.
        nav.stoppingDistance = distanciaParada;
        estado = Estados.Perseguindo;
        base.OnEnable();
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting)
        {
            stream.SendNext(isRunning);
        }
        else
        {
            isRunning = (bool)stream.ReceiveNext();
            anim.SetBool("IsRunning", isRunning);
        }
    }

    public enum Estados
    {
        Perseguindo,
        Atacando,
        Distraido,
        Inativo
    }
}
