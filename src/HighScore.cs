/*
 * Holds one score record (character, round, map and points) and maps the record's map number to a
 * leaderboard ID string.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighScore
{
    public int Personagem { get; set; }
    public int Round { get; set; }
    public int Mapa { get; set; }
    public int Pontuacao { get; set; }

    public HighScore()
    {
        // The parameterless constructor leaves Round at -1, while every other field starts at 0.
        Round = -1;
    }

    public HighScore(int personagem, int round, int mapa, int pontuacao)
    {
        Personagem = personagem;
        Round = round;
        Mapa = mapa;
        Pontuacao = pontuacao;
    }

    public string GetLeaderboardID()
    {
        string id = null;
        switch (Mapa)
        {
            case 1:
                id = "LEADERBOARD_ID_MAPA_1";
                break;
            case 2:
                id = "LEADERBOARD_ID_MAPA_2";
                break;
            case 3:
                id = "LEADERBOARD_ID_MAPA_3";
                break;
            case 4:
                id = "LEADERBOARD_ID_MAPA_4";
                break;
            // Any map number outside 1 to 4, including 0, falls back to the map 1 leaderboard.
            default:
                id = "LEADERBOARD_ID_MAPA_1";
                break;
        }
        return id;
    }
}
