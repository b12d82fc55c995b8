using UnityEngine;
using Photon.Pun;
using UnityEngine.Assertions;

public class IdentificadorPlayer : MonoBehaviour
{
    [SerializeField]
    private int idJogador;
    public int idPersonagem;

    private PhotonView photonView;
    private int lastActorNumber;

    /// <summary>
    /// Id do jogador dono do personagem. No modo offline retorna o Id setado por SetIdJogador, no modo online retorna o ActorNumber do jogador.
    /// </summary>
    public int IdJogador
    {
        // Online, the last known owner is cached so the id stays valid after the owner leaves and
        // Owner becomes null.
        get
        {
            if(PhotonNetwork.OfflineMode)
                return idJogador;

            if (photonView.Owner != null)
                lastActorNumber = photonView.Owner.ActorNumber;

            return lastActorNumber;
        }
    }

    /// <summary>
    /// Referência de Id de jogador. No modo offline retorna o Id setado por SetIdJogador e no modo online retorna 1. 
    /// Usado para pegar o jogador local ao carregar os prefabs vinculados ao jogador.
    /// </summary>
    public int IdJogadorRef
    {
        get
        {
            // Online, the local player's prefabs are always looked up under reference 1.
            if(PhotonNetwork.OfflineMode)
                return idJogador;

            return 1;
        }
    }

    private void Awake()
    {
        photonView = GetComponent<PhotonView>();
    }
    
    public void SetIdJogador(int id)
    {
        idJogador = id;
    }
    
    public void SetIdPersonagem(int idPersonagem)
    {
        this.idPersonagem = idPersonagem;
    }

    public void SetIds(int idJogador, int idPersonagem)
    {
        SetIdJogador(idJogador);
        SetIdPersonagem(idPersonagem);
    }

    public static bool IsMine(int idJogador)
    {
        if (PhotonNetwork.OfflineMode)
            return true;

        // -1 and -2 mean ownerless objects, which the master client owns.
        if (idJogador == Score.TODOS || idJogador == Score.NINGUEM)
            return PhotonNetwork.IsMasterClient;

        return idJogador == PhotonNetwork.LocalPlayer.ActorNumber;
    }
}
