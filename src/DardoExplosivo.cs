/*
 * Counts down a dart's fuse and detonates it exactly once. Online, the owner id is read from the
 * first instantiation data item, and only the owning client runs the timer, then calls Explodir on
 * every client through an RPC; offline, the dart simply explodes locally.
 */
using UnityEngine;

public class DardoExplosivo : Explosivo
{
    // ===== VARIÁVEIS =====
    #region Variaveis

    private float timer;
    private bool jaExplodiu;
    private Photon.Pun.PhotonView photonView;
    private bool isMine = true;
    public float delayExplosao = 3f;

    #endregion

    // ===== FUNÇÕES UNITY =====
    #region FuncoesUnity
    private void Start()
    {
        if (!Photon.Pun.PhotonNetwork.OfflineMode)
        {
            photonView = GetComponent<Photon.Pun.PhotonView>();
            // InstantiationData[0] must hold an int owner id, or the cast below throws.
            var idDono = photonView.InstantiationData[0];
            this.idJogador = (int)idDono;
            this.isMine = IdentificadorPlayer.IsMine((int)idDono);
        }
    }

    private void Update()
    {
        if (GameManager.jogoPausado || !isMine) return;

        timer += Time.deltaTime;

        if (timer >= delayExplosao && !jaExplodiu)
        {
            // The flag is set before firing so that later frames past the delay do not send the
            // RPC again.
            jaExplodiu = true;
            if (Photon.Pun.PhotonNetwork.OfflineMode) Explodir();
            else photonView.RPC(nameof(Explodir), Photon.Pun.RpcTarget.All);
        }
    }
    #endregion
}
