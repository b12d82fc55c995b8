// The "estado" command: the scene and the game's state as text.
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// Builds a report line by line, each section only when its manager or objects exist.
    /// </summary>
    public static class Estado
    {
        /// <summary>
        /// Up to two decimals: 2.0 gives "2", 0.126 gives "0.13".
        /// </summary>
        static string F(float v) => v.ToString("0.##", CultureInfo.InvariantCulture);
        static string V(Vector3 v) => "(" + F(v.x) + ", " + F(v.y) + ", " + F(v.z) + ")";

        public static string Descrever()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("cena " + SceneManager.GetActiveScene().name + " (" + SceneManager.GetActiveScene().buildIndex + ")");
            if (MoedaManager.Instance != null)
                sb.AppendLine("moedas " + MoedaManager.Instance.saldoJogador + ", na partida " + MoedaManager.Instance.saldoPartida);
            // Inventory entries print as reference x quantity; equipped runes with ID -1 are
            // skipped.
            if (SaveManager.Instance != null)
                sb.AppendLine("runas " + string.Join(" ", SaveManager.Instance.GetInventario().Select(r => r.Runa.Referencia + "x" + r.Quantidade))
                    + ", equipadas " + string.Join(" ", SaveManager.Instance.GetRunasSelecionadas().Where(r => r.ID != -1).Select(r => r.Referencia)) + " (gravadas)");
            if (RoundManager.Instance != null)
                sb.AppendLine("round " + RoundManager.Instance.roundAtual);
            if (Score.Instance != null)
                sb.AppendLine("pontos " + string.Join(" ", Score.Instance.textoPontos.Where(t => t != null).Select(t => t.text)));
            foreach (GameObject jogador in GameObject.FindGameObjectsWithTag("Player"))
            {
                VidaJogador vida = jogador.GetComponent<VidaJogador>();
                sb.Append("jogador " + jogador.name + " em " + V(jogador.transform.position));
                if (vida != null) sb.Append(" vida " + vida.vidaAtual + "/" + vida.vidaMaxima + (vida.estaMorto ? " morto" : ""));
                // The first weapon under the player whose object is active in the hierarchy.
                Arma arma = jogador.GetComponentsInChildren<Arma>().FirstOrDefault(a => a.gameObject.activeInHierarchy);
                if (arma != null) sb.Append(" arma " + arma.name);
                Ultimate ultimate = jogador.GetComponent<Ultimate>();
                if (ultimate != null) sb.Append(" ultimate " + ultimate.progresso + "/" + ultimate.maximo);
                sb.AppendLine();
            }
            GameObject[] inimigos = GameObject.FindGameObjectsWithTag("Inimigo");
            if (inimigos.Length > 0)
                sb.AppendLine("inimigos " + inimigos.Length + ": " + string.Join(", ", inimigos.Take(8).Select(i => i.name + " " + V(i.transform.position))));
            // Drops the last line break.
            return sb.ToString().TrimEnd();
        }
    }
}
