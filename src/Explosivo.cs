/*
 * Implements an area explosion shared by several weapons. Awake builds the hit layer mask and a
 * pool for the visual effect. Explodir, called directly or as a Photon RPC, shakes the screen,
 * plays a sound, takes a pooled effect, passes it to the OnExplosao hook, then hands colliders
 * within alcanceExplosao to the overridable AplicarEfeito. The base AplicarEfeito deals damage
 * only on the client that IdentificadorPlayer reports as owning idJogador. Afterwards, two flags
 * decide whether the object is destroyed, deactivated or left active.
 */
using EZObjectPools;
using Photon.Pun;
using UnityEngine;

public class Explosivo : MonoBehaviour
{
    // ===== VARIÁVEIS =====
    #region Variaveis

    public GameObject efeitoExplosao;
    public int danoExplosao = 50;
    public float alcanceExplosao = 5f;

    public bool afetarInimigo;
    public bool afetarPlayer;

    [Header("Audio")]
    public int clipIdExplosao = 22;
    public float minDistance = 4f;

    [Header("Screen Shake")]
    public ScreenShake screenShake;

    /// <summary>
    /// Stays -2 until SetDano or SetIdJogador assigns an owner.
    /// </summary>
    protected int idJogador = -2;
    private int mascaraAtiravel;

    public bool autoDestruicao;
    public bool usarRotacaoParticula;
    public bool desabilitarAoExplodir;
    private EZObjectPool efeitoExplosaoPool;
    #endregion

    // ===== FUNÇÕES UNITY =====
    #region FuncoesUnity

    protected virtual void Awake()
    {
        // Players are added to the overlap mask only when afetarPlayer is set.
        if (!afetarPlayer) mascaraAtiravel = LayerMask.GetMask("Atiravel");
        else mascaraAtiravel = LayerMask.GetMask("Atiravel") | LayerMask.GetMask("Jogador");

        if (efeitoExplosao != null)
        {
            efeitoExplosaoPool = EZObjectPool.CreateObjectPool(efeitoExplosao, efeitoExplosao.name, 10, true, true, true);
        }
    }

    #endregion

    // ===== FUNÇÕES =====
    #region Funcoes

    [PunRPC]
    public void Explodir()
    {
        screenShake.ShakeOnce();
        SoundManager.Instance.PlaySFXAt(clipIdExplosao, transform.position, 1, 1, 0.1f, 1, minDistance);

        Quaternion rotacao = transform.rotation;
        // Optionally uses the effect prefab's own rotation instead of this object's.
        if (usarRotacaoParticula) rotacao = efeitoExplosao.transform.rotation;

        efeitoExplosaoPool.TryGetNextObject(transform.position, rotacao, out GameObject explosao);
        OnExplosao(explosao);

        var colisores = Physics.OverlapSphere(transform.position, alcanceExplosao, mascaraAtiravel);
        AplicarEfeito(colisores);

        // autoDestruicao takes precedence over desabilitarAoExplodir.
        if (autoDestruicao) Destroy(gameObject);
        else if (desabilitarAoExplodir) gameObject.SetActive(false);
    }

    protected virtual void AplicarEfeito(Collider[] colisores)
    {
        if (!IdentificadorPlayer.IsMine(idJogador)) return;

        foreach (var col in colisores)
        {
            // Trigger colliders are skipped, so only solid colliders take damage.
            if (afetarInimigo && col.CompareTag("Inimigo") && !col.isTrigger)
            {
                col.GetComponent<VidaInimigo>().LevarDano(danoExplosao, idJogador);
            }
            else if (afetarPlayer && col.CompareTag("Player") && !col.isTrigger)
            {
                col.GetComponent<VidaJogador>().LevarDano(danoExplosao);
            }
        }
    }

    public virtual void SetDano(int danoExplosao, int idJogador)
    {
        this.danoExplosao = danoExplosao;
        this.idJogador = idJogador;
    }

    public void SetIdJogador(int idJogador)
    {
        this.idJogador = idJogador;
    }

    /// <summary>
    /// Subclasses use this hook to configure the pooled effect object.
    /// </summary>
    protected virtual void OnExplosao(GameObject explosao) { }

    private void OnDrawGizmos()
    {
        Gizmos.color = new Color(1, 0, 0, 0.2f);
        Gizmos.DrawSphere(transform.position, alcanceExplosao);
    }

    #endregion
}
