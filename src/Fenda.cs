/*
 * Implements a damaging zone that hurts enemies entering its trigger collider and switches that
 * collider off after duracao seconds, counting only unpaused frames. SetDano supplies the damage
 * and owner id. The base trigger handler damages only on the owner's client, and subclasses
 * override both methods to add effects.
 */
using UnityEngine;
using Photon.Pun;

[RequireComponent(typeof(Collider))]
public class Fenda : MonoBehaviour
{
    // ===== VARIÁVEIS =====
    #region Variaveis
    public int clipIdFenda = -1;

    public int dano;
    public float duracao;

    private float timer;

    private bool desativado;

    protected int idJogador;
    #endregion

    // ===== FUNÇÕES UNITY =====
    #region FuncoesUnity

    private void Update()
    {
        if (GameManager.jogoPausado) return;

        timer += Time.deltaTime;

        // desativado ensures that Desativar runs only once.
        if (!desativado && timer > duracao) Desativar();
    }

    private void Start()
    {
        SoundManager.Instance.PlaySFXAt(clipIdFenda, transform.position, 1, 1, 0.1f, 1, 1.5f);
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        if (!IdentificadorPlayer.IsMine(idJogador)) return;

        if (other.CompareTag("Inimigo"))
        {
            other.GetComponent<VidaInimigo>().LevarDano(dano, idJogador);
        }
    }

    #endregion

    // ===== FUNÇÕES =====
    #region Funcoes
    private void Desativar()
    {
        desativado = true;
        // Only the collider is switched off; the object itself stays in the scene.
        GetComponent<Collider>().enabled = false;
    }

    public virtual void SetDano(int dano, int idJogador)
    {
        this.dano = dano;
        this.idJogador = idJogador;
    }
    #endregion
}
