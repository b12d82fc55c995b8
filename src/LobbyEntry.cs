/*
 * Fills one lobby row from a Photon player. It sets the nickname, tinted for the local player,
 * activates one character model chosen by the personagem property and loads rune sprites by name
 * from Resources. The stored actor number lets RemoveEntry match the row to a player who left.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;

public class LobbyEntry : MonoBehaviour
{
    [Header("UI")]
    public GameObject [] characters;
    public Text textNickname;
    public Image [] runeSlots;
    public Color colorLocalNickname;
    
    private int actorNumber;

    public void InitEntry( Player player)
    {
        actorNumber = player.ActorNumber;
        textNickname.text = player.NickName;
        if (player.IsLocal)
        {
            textNickname.color = colorLocalNickname;
        }
        // A missing or non-int personagem, or one outside the model array, falls back to model 0.
        // For example, 5 with three models shows model 0.
        int personagem = player.CustomProperties.ContainsKey("personagem") && player.CustomProperties["personagem"] is int valorPersonagem ? valorPersonagem : 0;
        if (personagem < 0 || personagem >= characters.Length)
        {
            personagem = 0;
        }
        if (characters.Length > 0)
        {
            characters[personagem].SetActive(true);
        }
        // Equips
        string[] runas = player.CustomProperties.ContainsKey("runas") ? player.CustomProperties["runas"] as string[] : null;
        if (runas != null)
        {
            // Only as many runes as there are slots are shown. An empty rune name leaves that
            // slot's sprite unchanged.
            int totalRunas = Mathf.Min(runas.Length, runeSlots.Length);
            for (int i = 0; i < totalRunas; i++)
            {
                if (!string.IsNullOrEmpty(runas[i]))
                {
                    runeSlots[i].sprite = Resources.Load<Sprite>("Sprites/Runas/" + runas[i]);
                }
            }
        }
    }

    // Remove this entry from the lobby list if the player left
    public bool RemoveEntry( Player otherPlayer )
    {
        // A true result tells the caller that this row was the one removed.
        if (actorNumber == otherPlayer.ActorNumber)
        {
            Destroy(gameObject);
            return true;
        }
        return false;
    }
}
