// The online lobby's ping label, beside the panel, entries, status texts, map toggles and cancel
// button that Menu.Lobby makes: a Text with PingDisplay inside the lobby panel, so it starts (and
// decides whether to hide) when the panel first opens, after Jogar has left offline mode.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Menu
    {
        static void LobbyPing(Cena c)
        {
            Text ping = C.Texto("Ping", c.lobby.panelConnecting.transform, "- ms");
            ping.gameObject.Add<PingDisplay>().pingText = ping;
        }
    }
}
