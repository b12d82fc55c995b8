using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jogo.Tests
{
    [Collection("Jogo")]
    public class TmpMovDash
    {
        static string E(string c) { string r = Host.Comandos.Executar(c); Console.WriteLine("DBG> " + c + " => " + r.Replace("\n", " | ")); return r; }

        [Fact]
        public void Dash()
        {
            Environment.SetEnvironmentVariable("JOGO_DADOS", Directory.CreateTempSubdirectory("jogo").FullName);
            Host.Jogo.Iniciar();
            E("segundos 1");
            bool comRuna = Environment.GetEnvironmentVariable("COM_RUNA") == "1";
            if (comRuna)
            {
                SaveManager.Instance.SalvarMoedas(5000, true);
                Host.Jogo.Iniciar(); E("segundos 1");
                E("clicar Canvas/Menu/Runas");
                E("clicar Canvas/Runas/Loja/Slots/#2");
                Console.WriteLine("DBG inv " + string.Join(",", GameObject.FindGameObjectWithTag("RunaManager").GetComponent<InventarioRunas>().runas.Take(3).Select(r => r.Referencia)));
                E("clicar Canvas/Runas/Voltar");
            }
            E("clicar Canvas/Menu/Jogar");
            if (comRuna)
            {
                E("clicar Canvas/SelecaoPersonagem/Runas/Inventario");
                E("arrastar Canvas/Inventario/Slots/#0/#0 Canvas/SelecaoPersonagem/Runas/Slots/Slot1");
                E("clicar Canvas/Inventario/Fechar");
            }
            E("clicar Canvas/SelecaoPersonagem/Confirmar");
            E("clicar Canvas/SelecaoMapa/Confirmar");
            E("segundos 2");
            E("clicar UI/Ajuda/Controles/Dispensar");
            Transform j = GameObject.FindGameObjectWithTag("Player").transform;
            Console.WriteLine("DBG dashHab " + j.GetComponent<MovimentoJogador>().dashHabilitado + " botao " + Host.Comandos.Achar("HUDCanvas/ControlesMobile/Dash").activeSelf);
            Console.WriteLine("DBG pos " + j.position);
            E("clicar HUDCanvas/ControlesMobile/Dash");
            Console.WriteLine("DBG pos after dash click " + j.position);
            E("frames 10");
            Console.WriteLine("DBG pos +10 " + j.position);
            E("botao 1_Dash down"); E("botao 1_Dash up");
            Console.WriteLine("DBG pos second dash during cooldown " + j.position);
            E("segundos 1");
            E("botao 1_Dash down"); E("botao 1_Dash up");
            E("frames 10");
            Console.WriteLine("DBG pos third dash after cooldown " + j.position + " sfx " + string.Join(",", AudioSource.Played.TakeLast(5)));
            // wall: walk north past the wall
            E("eixo Horizontal 1"); E("segundos 1.7"); E("eixo Horizontal 0");
            E("eixo Vertical 1"); E("segundos 2.6"); E("eixo Vertical 0");
            E("eixo Horizontal -1");
            Transform arma = j.GetComponentsInChildren<Arma>().First(a => a.gameObject.activeInHierarchy).transform;
            for (int k = 0; k < 80; k++)
            {
                E("frames 5");
                if (k == 6) E("eixo Horizontal 0");
                Transform pick = InimigoManager.Instance.GetInimigoMaisProximo(arma, LayerMask.GetMask("Atiravel"), 15f);
                var perto = GameObject.FindGameObjectsWithTag("Inimigo").Select(x => x.transform).Where(x => Vector3.Distance(x.position, j.position) < 15f).ToArray();
                Console.WriteLine("DBG k" + k + " player " + j.position + " fwd " + j.forward + " pick " + (pick == null ? "none" : pick.position.ToString())
                    + " inrange " + string.Join(" ", perto.Select(x => x.position + (x.position.z < 11.5f ? "[atras do muro]" : "") + " ang " + Vector3.Angle(j.forward, new Vector3(x.position.x - j.position.x, 0, x.position.z - j.position.z)).ToString("0"))));
            }
            Console.WriteLine("DBG pos north " + j.position);
            for (int i = 0; i < 30; i++)
            {
                E("frames 10");
                foreach (var x in GameObject.FindGameObjectsWithTag("Inimigo")) { Vector3 dd = x.transform.position - j.position; dd.y = 0; if (dd.magnitude < 15) Console.WriteLine("DBG    in range " + x.transform.position + " dist " + dd.magnitude + " ang " + Vector3.Angle(j.forward, dd)); }
                var ini = GameObject.FindGameObjectsWithTag("Inimigo").Select(x => x.transform).OrderBy(x => (x.position - j.position).sqrMagnitude).FirstOrDefault();
                if (ini == null) continue;
                Vector3 d = ini.position - j.position; d.y = 0;
                Console.WriteLine("DBG t" + i + " ini " + ini.position + " dist " + d.magnitude + " ang " + Vector3.Angle(j.forward, d) + " fwd " + j.forward);
            }
        }
    }
}
