/*
 * Drives Photon matchmaking. Connect sets a nickname and connects. Reaching the master server
 * starts a random room join, and a failed join creates a new room capped at lobby.maxPlayers. Each
 * stage shows a localized status in the lobby, and a disconnect shows its cause.
 */
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;

public class NetworkManager : MonoBehaviourPunCallbacks
{
    public Lobby lobby;
    
    private void Start() {
        PhotonNetwork.AutomaticallySyncScene = true;    
    }

    public void Connect()
    {
        // Integer Random.Range excludes its top value, so the fallback names run from Player00 to
        // Player98. A signed-in Play Games nickname replaces the fallback.
        string nickname = "Player" + Random.Range(0,99).ToString("00");

        if (PlayGamesManager.Instance != null && PlayGamesManager.Instance.IsAuthenticated())
        {
            nickname = PlayGamesManager.Instance.GetPlayerNickname();
        }
        
        PhotonNetwork.NickName = nickname;
        lobby.ShowConnectionStatus(Idioma.Instance.GetText("CONEXAO_CONECTANDO"));
        PhotonNetwork.ConnectUsingSettings();
    }

    public void Disconnect()
    {
        PhotonNetwork.Disconnect();
    }

    public override void OnConnected()
    {
        lobby.ShowConnectionStatus(Idioma.Instance.GetText("CONEXAO_CONECTANDO_MASTER")); 
    }

    public override void OnConnectedToMaster()
    {
        lobby.ShowConnectionStatus(Idioma.Instance.GetText("CONEXAO_CONECTADO"));
        PhotonNetwork.JoinRandomRoom();
    }

    public override void OnJoinRandomFailed(short returnCode, string message)
    {
        var room = new RoomOptions() { MaxPlayers = (byte) lobby.maxPlayers };
        // A null room name lets the server generate one.
        PhotonNetwork.CreateRoom(null,room,null);
    }

    public override void OnDisconnected(DisconnectCause cause)
    {
        lobby.ShowConnectionError(cause.ToString());
    }
}
