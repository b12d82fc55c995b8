/*
 * Runs an enemy melee attack, and only the master client drives it. Trigger enter and exit keep
 * the players inside the sphere and choose one target. While that target is in range and the enemy
 * is alive, Update calls Atacar every tempoDeAtaque seconds. Atacar broadcasts the peck animation
 * to all clients and applies the damage locally on the master. SetDentroAlcance halts the enemy's
 * movement while a target is in range and restarts it when none is left. OnEnable rebuilds damage
 * and clears the tracked players when the object is enabled again.
 */
using Photon.Pun;
using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;

public class AtaqueInimigo : MonoBehaviour
{
    public float tempoDeAtaque = 0.5f;
    public int dano = 10;
    
    private GameObject jogador;
    /// <summary>
    /// Entries are added on each enter and removed on each exit. The first entry is the fallback
    /// target.
    /// </summary>
    private List<GameObject> jogadoresDentro = new List<GameObject>();
    private VidaJogador vidaJogador;
    private bool jogadorDentroAlcance = false;
    private float tempoDecorrido = 0.0f;
    private VidaInimigo vidaInimigo;
    private MovimentoInimigo movimentoInimigo;
    private SphereCollider colisor;
    private int danoBase;

    /// <summary>
    /// The transform VidaInimigo shakes is also the one pushed for the peck. It returns to local
    /// zero afterwards.
    /// </summary>
    private Transform ataqueTransform;
    private Vector3 defaultAtaquePosition = Vector3.zero;

    private PhotonView photonView;


    protected virtual void Awake()
    {
        vidaInimigo = GetComponent<VidaInimigo>();
        movimentoInimigo = GetComponent<MovimentoInimigo>();
        colisor = GetComponent<SphereCollider>();

        danoBase = dano;

        ataqueTransform = vidaInimigo.shakeTransform;

        photonView = GetComponent<PhotonView>();
    }

    void Update()
    {
        if (GameManager.jogoPausado || !PhotonNetwork.IsMasterClient)
            return;

        // The timer keeps counting while nobody is in range, so an attack can land at once on
        // entry unless OnTriggerEnter sets the timer.
        tempoDecorrido += Time.deltaTime;
        if (!vidaInimigo.estaMorto && jogadorDentroAlcance && tempoDecorrido >= tempoDeAtaque)
        {
            Atacar();
        }
        else if (vidaInimigo.estaMorto)
        {
            jogadorDentroAlcance = false;
        }
    }

    void Atacar()
    {
        // If the target has no VidaJogador, the enemy drops out of range and starts moving again.
        if (vidaJogador == null)
        {
            SetDentroAlcance(false);
            
            return;
        }

        tempoDecorrido = 0.0f;

        if (!vidaJogador.estaMorto)
        {
            // This point lies 0.6 units from the attack transform toward the player, or at the
            // player if closer. For a player 2 units straight ahead, it is 0.6 ahead. It is run
            // through InverseTransformPoint and then used by EfeitoBicada as a local position.
            Vector3 endAtaqueValue = ataqueTransform.InverseTransformPoint(Vector3.MoveTowards(ataqueTransform.position, jogador.transform.position, 0.6f));

            if (PhotonNetwork.OfflineMode)
                EfeitoBicada(endAtaqueValue);
            else
                photonView.RPC("EfeitoBicada", RpcTarget.All, endAtaqueValue);
            
            // Only the master reaches this line. The RPC carries only the visual effect and the
            // sound.
            vidaJogador.LevarDano(dano);
        }
        else
        {
            SetDentroAlcance(false);
        }
    }

    [PunRPC]
    void EfeitoBicada(Vector3 endAtaqueValue)
    {
        // The peck takes 0.12 s out and 0.12 s back, 0.24 s in total.
        Sequence s = DOTween.Sequence();
        s.Append(ataqueTransform.DOLocalMove(endAtaqueValue, 0.12f));
        s.Append(ataqueTransform.DOLocalMove(defaultAtaquePosition, 0.12f));
        s.Play();

        SoundManager.Instance.PlaySFXAt(11, transform.position, 1f, vidaInimigo.pitchPomba, 0.1f, 1f, 2f);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!PhotonNetwork.IsMasterClient)
            return;

        if (other.CompareTag("Player"))
        {
            // Every player inside is kept, for when the attacked one leaves.
            jogadoresDentro.Add(other.gameObject);
            // The newest player to enter becomes the target.
            jogador = other.gameObject;
            vidaJogador = jogador.GetComponent<VidaJogador>();

            if (GameManager.Instance.Coop)
            {
                // In coop the first hit comes after 40% of the interval, e.g. 0.2 s when
                // tempoDeAtaque is 0.5. Otherwise, with the reset flag, the timer starts at
                // MultiplicadorDelay times the interval. If neither applies, the timer keeps its
                // value.
                tempoDecorrido = tempoDeAtaque * 0.6f;
            }
            else if (InimigoManager.Instance.ResetarAtaqueOnEnter)
                tempoDecorrido = tempoDeAtaque * RoundManager.Instance.MultiplicadorDelay;

            SetDentroAlcance(true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (!PhotonNetwork.IsMasterClient)
            return;

        // This runs for any collider leaving. Removing an object that is not in the list changes
        // nothing.
        jogadoresDentro.Remove(other.gameObject);
        if (other.gameObject == jogador)
        {
            // Another player still inside becomes the target.
            if (jogadoresDentro.Count > 0)
            {
                // The earliest remaining entrant becomes the target.
                jogador = jogadoresDentro[0];
                vidaJogador = jogador.GetComponent<VidaJogador>();
            }
            else
                SetDentroAlcance(false);
        }
    }

    private void SetDentroAlcance(bool jogadorDentro)
    {
        jogadorDentroAlcance = jogadorDentro;

        // Entering only clears the movement flag. Leaving restarts movement through
        // ToggleMovimento, but not for a dead enemy.
        if (jogadorDentroAlcance)
            movimentoInimigo.movimentoHabilitado = false;
        else if (!vidaInimigo.estaMorto)
            movimentoInimigo.ToggleMovimento(true, false);
    }

    private void OnEnable()
    {
        if (RoundManager.Instance != null)
        {
            dano = danoBase + RoundManager.Instance.DanoInimigoAdicional;
            // Players from before the disable must not stay as targets.
            jogadoresDentro.Clear();
            this.enabled = true;
            colisor.enabled = true;
        }
    }
}
