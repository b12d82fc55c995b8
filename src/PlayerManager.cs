/*
 * Spawns the local player's character at startup and counts joined players, up to four. The spawn
 * point index comes from GameManager offline, or from the Photon actor number online. The chosen
 * character and a 1-based player ID are written onto the spawned IdentificadorPlayer.
 * ReposicionarJogadores later moves every registered player back to the point matching that ID.
 */
using UnityEngine;
using Photon.Pun;

public class PlayerManager : MonoBehaviour
{
    public Transform[] pontosSpawnJogador;
    public GameObject[] personagens;

    MovimentoJogador movimentoJogador;
    Ultimate ultimateJogador;

    private int maxPlayers = 4;
    public int MaxPlayers { get { return maxPlayers; } }

    public int TotalPlayers { get; private set; }
    public bool IsFull { get { return TotalPlayers == maxPlayers; } }

    public static PlayerManager Instance;

    void Awake()
    {
        Instance = this;
        TotalPlayers = 0;

        // PlayerPrefs.GetInt returns 0 when the key is unset. The value is also stored in
        // GameManager.personagemSelecionado, which InimigoManager.Start checks.
        int idPersonagem = PlayerPrefs.GetInt("personagemSelecionado");
        IdentificadorPlayer ip = AddPlayer(idPersonagem);
        movimentoJogador = ip.GetComponent<MovimentoJogador>();
        ultimateJogador = ip.GetComponent<Ultimate>();

        GameManager.personagemSelecionado = idPersonagem;
    }

    public void CancelarMiraAutomatica()
    {
        movimentoJogador.SetMiraAutomatica(false);
    }

    public void UsarUltimate()
    {
        // Same rule as the ultimate's own input: the whole bar is spent first.
        if (ultimateJogador.UsarPontos(ultimateJogador.maximo)) ultimateJogador.UsarUltimate();
    }

    /// <summary>
    /// Online, actor 1 uses point 0 and gets IdJogador 1, actor 2 uses point 1, and so on, so
    /// pontosSpawnJogador must cover the highest actor number.
    /// </summary>
    public IdentificadorPlayer AddPlayer(int indexNovoPersonagem)
    {
        TotalPlayers++;

        int indexPontoSpawnJogador = 0;

        if (GameManager.Instance != null)
        {
            indexPontoSpawnJogador = GameManager.Instance.indexUltimoJogadorAdd;
        }

        if (!PhotonNetwork.OfflineMode)
        {
            indexPontoSpawnJogador = PhotonNetwork.LocalPlayer.ActorNumber - 1;
        }

        IdentificadorPlayer identificador;

        Transform pontoSpawnJogador = pontosSpawnJogador[indexPontoSpawnJogador];

        // PhotonNetwork.Instantiate loads the prefab by name, so each entry in personagens needs a
        // prefab registered under that name.
        GameObject novoJogador = PhotonNetwork.Instantiate(personagens[indexNovoPersonagem].name
            , pontoSpawnJogador.position
            , pontoSpawnJogador.rotation, 0, null);

        identificador = novoJogador.GetComponent<IdentificadorPlayer>();
        identificador.SetIdJogador(indexPontoSpawnJogador + 1);
        identificador.SetIdPersonagem(indexNovoPersonagem);

        novoJogador.SetActive(true);

        return identificador;
    }

    public void ReposicionarJogadores()
    {
        Transform pontoSpawn;
        foreach (IdentificadorPlayer j in GameManager.Instance.idJogadores)
        {
            if(j != null)
            {
                // IdJogador is 1-based, hence the -1 when indexing the spawn points.
                pontoSpawn = pontosSpawnJogador[j.IdJogador - 1];
                j.transform.position = pontoSpawn.position;
                j.transform.rotation = pontoSpawn.rotation;
            }
        }
    }

}
