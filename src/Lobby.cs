/*
 * Runs the multiplayer waiting room. Connect publishes the local player's custom properties and
 * starts the network connection. Photon callbacks then add or remove player entries, recount
 * players, work out which maps any player in the room has unlocked, and restart a countdown. When
 * the countdown ends or the room fills, the master client closes the room and sets the
 * "startMatch" room property. Every client receives that property in OnRoomPropertiesUpdate and
 * runs StartMatch, and only the master loads the scene. All callbacks return early in offline
 * mode.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ExitGames.Client.Photon;
using Photon.Realtime;
using Photon.Pun;

public class Lobby : MonoBehaviourPunCallbacks
{
    public NetworkManager       network;
    public SelecaoPersonagem    selecaoPersonagem;
    public MenuPrincipal        menuPrincipal;

    public EventSystem          eventSystem;

    [Header("UI")]

    [Space(10)]
    [Space(10)]

    [Header("Connection")]
    public GameObject           panelConnecting;
    public Button               buttonConnect;
    public Text                 textConnection;
    public Button               buttonCancel;

    [Header("Match")]
    public Text                 textMatch;
    public GameObject           textLoading;
    public Text                 textTotalPlayers;

    [Header("Entry")]
    public LobbyEntry           lobbyEntryPrefab;

    public GameObject           entriesScrollView;
    public Transform            entriesContent;

    [Header("Map")]
    public GameObject           panelMapSelection;
    public Toggle[]             toggleMaps;
    public Mapa[]               maps;
    /// <summary>
    /// Per-map flags for the current room, rebuilt by CheckMapSelection; a map is true when at
    /// least one player in the room has it unlocked.
    /// </summary>
    private bool[]              unlockedMapsRoom;

    [Header("Params")]
    public int                  maxPlayers       = 4;

    public float                maxCountdown     = 10.0f;
    /// <summary>
    /// Seconds left before the match starts; CheckTotalPlayers resets it to maxCountdown whenever
    /// there are two or more players.
    /// </summary>
    private float               countdown        = 10.0f;

    /// <summary>
    /// One slot per possible player, allocated with maxPlayers slots in Connect; null marks a free
    /// slot.
    /// </summary>
    private LobbyEntry[]        entries;

    private bool                matchCountdown;
    /// <summary>
    /// Localized template loaded in Connect; Update fills its placeholder with the remaining
    /// seconds.
    /// </summary>
    private string              sCountdownFormat;

    //================================================= INÍCIO

    private void Start()
    {
        buttonCancel.onClick.AddListener(Disconnect);
    }

    private void Update()
    {
        // The timer runs down to 1 rather than 0, so the last number shown is "1"; ToString("0")
        // rounds, e.g. 9.6 is shown as "10".
        if (matchCountdown && countdown > 1.0f)
        {
            countdown -= Time.deltaTime;
            textMatch.text
                = string.Format(sCountdownFormat, countdown.ToString("0"));
        }
        else if (matchCountdown && countdown <= 1.0f) {
            // OnCountdown clears matchCountdown, so this branch fires once per countdown.
            OnCountdown();
        }
    }

    //================================================= CONEXÃO

    public void ShowConnectionStatus(string status)
    {
        textConnection.text = status;
    }

    public void ShowConnectionError(string error)
    {
        textConnection.text = string.Format(Idioma.Instance.
                                GetText("CONEXAO_ERRO"), error);
    }

    //================================================= LISTA DE ENTRADA

    private void AddNewPlayer(Player newPlayer)
    {
        LobbyEntry newEntry
            = Instantiate(lobbyEntryPrefab, entriesContent);

        newEntry.InitEntry(newPlayer);

        // The entry takes the first free slot. When all maxPlayers slots are taken, the
        // instantiated entry still appears in the list but is not tracked in the array.
        for (int i = 0; i < entries.Length; i++)
        {
            if (entries[i] == null) {
                entries[i] = newEntry;
                break;
            }
        }
    }

    private void RemovePlayer(Player otherPlayer)
    {
        for (int i = 0; i < entries.Length; i++)
        {
            if (entries[i] != null)
            {
                // Each live entry is asked about the leaving player, and any slot whose entry
                // answers true is freed for AddNewPlayer.
                if (entries[i].RemoveEntry(otherPlayer)) {
                    entries[i] = null;
                }
            }
        }
    }

    //================================================= CONNECT

    public void Connect()
    {
        // A new array is allocated on every connect, so slots from a previous session are dropped;
        // Disconnect only destroys the entry objects.
        entries = new LobbyEntry[maxPlayers];

        // Properties are set before connecting, so other clients can read "maps" and the other
        // keys once this player is in a room.
        SetPlayerProperties();

        network.Connect();

        entriesScrollView.SetActive(false);

        textConnection.gameObject.SetActive(true);
        textMatch.gameObject.SetActive(false);

        textLoading.SetActive(false);

        textTotalPlayers.gameObject.SetActive(false);

        panelMapSelection.SetActive(false);

        buttonCancel.gameObject.SetActive(true);

        panelConnecting.SetActive(true);

        sCountdownFormat = Idioma.Instance.GetText("LOBBY_ESPERANDO_COUNTDOWN");
    }

    private void SetPlayerProperties()
    {
        Hashtable playerProperties = new Hashtable();

        playerProperties.Add("personagem",
                             selecaoPersonagem.GetPersonagemSelecionado());

        System.Collections.Generic.List<Runa> runasSelecionadas
            = SaveManager.Instance.GetRunasSelecionadas();

        string[] runsRef = new string[runasSelecionadas.Count];
        for (int i = 0; i < runsRef.Length; i++)
        {
            // A null rune or one with ID -1 is sent as an empty string, so the array keeps one
            // position per selected slot.
            if (runasSelecionadas[i] != null &&
                runasSelecionadas[i].ID != -1)
            {
                runsRef[i] = runasSelecionadas[i].Referencia;
            }
            else {
                runsRef[i] = string.Empty;
            }
        }

        playerProperties.Add("runas", runsRef);

        bool[] maps = new bool[this.maps.Length];
        for (int i = 0; i < this.maps.Length; i++) {
            maps[i] = this.maps[i].desbloqueado;
        }
        playerProperties.Add("maps", maps);

        playerProperties.Add(RoundManager.READY_TO_SPAWN, false);

        PhotonNetwork.LocalPlayer.SetCustomProperties(playerProperties);
    }

    //================================================= DISCONNECT

    private void Disconnect()
    {
        panelConnecting.SetActive(false);

        network.Disconnect();

        // Puts the UI selection back on the connect button after the panel closes.
        eventSystem.SetSelectedGameObject(buttonConnect.gameObject);

        foreach (Transform child in entriesContent) {
            Destroy(child.gameObject);
        }
    }

    //================================================= CONTAGEM

    private void OnCountdown()
    {
        // Cleared first so Update stops calling this every frame.
        matchCountdown = false;

        if (PhotonNetwork.IsMasterClient)
        {
            // Only the master closes the room and writes "startMatch"; every client, the master
            // included, then reacts in OnRoomPropertiesUpdate by calling StartMatch.
            PhotonNetwork.CurrentRoom.IsOpen = false;

            Hashtable roomProperties
                        = new Hashtable() {{"startMatch", true}};

            PhotonNetwork.CurrentRoom.SetCustomProperties(roomProperties);
        }
    }

    //================================================= INICIAR

    private void StartMatch()
    {
        matchCountdown              = false;
        menuPrincipal.CarregarMultiplayer();

        buttonCancel.gameObject.SetActive(false);

        textMatch.gameObject.SetActive(false);
        textTotalPlayers.gameObject.SetActive(false);
        textLoading.SetActive(true);

        buttonCancel.gameObject.SetActive(false);

        panelMapSelection.SetActive(false);

        selecaoPersonagem.SetPlayerPrefs();

        if (PhotonNetwork.IsMasterClient) {
            // The scene name is "Cenario0" plus the selected map ID, e.g. the third toggle gives
            // "Cenario03".
            PhotonNetwork.LoadLevel("Cenario0" + GetSelectedMapID());
        }
    }

    //================================================= DETALHES
    //======= ESPERANDO...

    private void CheckTotalPlayers()
    {
        int totalPlayers = PhotonNetwork.PlayerList.Length;

        // With maxPlayers 4: one player shows the waiting text with no countdown; three players
        // restart the countdown and show "3 / 4"; four players hide both texts.
        bool isMatchFull = totalPlayers == maxPlayers;
        if (totalPlayers < 2)
        {
            matchCountdown = false;
            textMatch.text = Idioma.Instance.GetText("LOBBY_ESPERANDO");
        }
        else {
            textMatch.text
                = string.Format(
                     Idioma.Instance.GetText("LOBBY_ESPERANDO_COUNTDOWN"),
                     maxCountdown
                  );

            // Each join or leave that leaves two or more players restarts the countdown from the
            // full duration.
            countdown      = maxCountdown;

            matchCountdown = true;
        }

        textTotalPlayers.text = totalPlayers + " / " + maxPlayers;

        textTotalPlayers.gameObject.SetActive(!isMatchFull);
        textMatch.gameObject.SetActive(!isMatchFull);

        CheckMapSelection();
    }

    private void CheckMapSelection()
    {
        // Only the master client sees and changes the map toggles.
        panelMapSelection.SetActive(PhotonNetwork.IsMasterClient);

        unlockedMapsRoom        = new bool[maps.Length];

        bool[][] playersMaps    = new bool[PhotonNetwork.PlayerList.Length][];
        Player[] players        = PhotonNetwork.PlayerList;

        for (int i = 0; i < playersMaps.Length; i++)
        {
            // A player without a "maps" property keeps a null row and unlocks no maps for the
            // room.
            if (players[i].CustomProperties.ContainsKey("maps"))
            {
                playersMaps[i] = (bool[])players[i].CustomProperties["maps"];
            }
        }

        for (int i = 0; i < unlockedMapsRoom.Length; i++)
        {
            unlockedMapsRoom[i] = false;

            for (int j = 0; j < players.Length; j++)
            {
                if (playersMaps[j] != null && playersMaps[j][i])
                {
                    unlockedMapsRoom[i] = true;
                    break;
                }

            }

            toggleMaps[i].interactable = unlockedMapsRoom[i];
            // If the selected map is no longer available, the selection falls back to the first
            // toggle.
            if (!toggleMaps[i].interactable && toggleMaps[i].isOn) {
                toggleMaps[0].isOn = true;
            }
        }
    }

    private int GetSelectedMapID()
    {
        // The ID is one-based: the first toggle that is on, at index i, gives i + 1; with none on,
        // the result is 1.
        for (int i = 0; i < toggleMaps.Length; i++) {
            if (toggleMaps[i].isOn) {
                return i + 1;
            }
        }

        return 1;
    }

    //================================================= PONTO LOCAL

    public override void OnJoinedRoom()
    {
        if (PhotonNetwork.OfflineMode) {
            return;
        }

        // The local player is added first so its entry takes the first slot, followed by the
        // others in PlayerList order.
        AddNewPlayer(PhotonNetwork.LocalPlayer);
        foreach (Player player in PhotonNetwork.PlayerList)
        {
            if (!player.IsLocal) {
                AddNewPlayer(player);
            }
        }

        textConnection.gameObject.SetActive(false);
        entriesScrollView.SetActive(true);

        CheckTotalPlayers();
    }

    public override void OnPlayerEnteredRoom(Player newPlayer)
    {
        if (PhotonNetwork.OfflineMode) {
            return;
        }

        AddNewPlayer(newPlayer);

        // Below the limit the countdown restarts. When the room reaches maxPlayers, the master
        // skips the countdown and starts the match at once.
        if (PhotonNetwork.PlayerList.Length < maxPlayers)
        {
            CheckTotalPlayers();

            textMatch.gameObject.SetActive(true);
        }
        else {
            if (PhotonNetwork.IsMasterClient) {
                OnCountdown();
            }
        }
    }

    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        if (PhotonNetwork.OfflineMode) {
            return;
        }

        RemovePlayer(otherPlayer);

        CheckTotalPlayers();
    }

    public override void OnRoomPropertiesUpdate(
            ExitGames.Client.Photon.Hashtable propertiesThatChanged)
    {
        if (PhotonNetwork.OfflineMode) {
            return;
        }

        // Any update that contains the "startMatch" key starts the match, whatever its value.
        if (propertiesThatChanged.ContainsKey("startMatch"))
        {
            StartMatch();
        }
    }
}
