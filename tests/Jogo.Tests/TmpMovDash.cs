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
            E("eixo Horizontal 1"); E("segundos 1.7"); E("eixo Horizontal 0");
            E("eixo Vertical 1"); E("segundos 2.6"); E("eixo Vertical 0");
            E("eixo Horizontal -1"); E("segundos 1.7"); E("eixo Horizontal 0");
            E("segundos 3");
            var ins = GameObject.FindGameObjectsWithTag("Inimigo").Select(x => x.transform).ToArray();
            Console.WriteLine("DBG n inimigos " + ins.Length + " player " + j.position);
            Transform atras = ins[0], visivel = ins[1];
            foreach (var x in ins.Skip(2)) x.position = new Vector3(60, 0, -60);
            atras.position = new Vector3(j.position.x, 0, 6f); visivel.position = new Vector3(j.position.x + 9f, 0, 20f);
            E("frames 8");
            Vector3 da = atras.position - j.position, dv = visivel.position - j.position; da.y = 0; dv.y = 0;
            Console.WriteLine("DBG com muro: atras " + atras.position + " dist " + da.magnitude + " ang " + Vector3.Angle(j.forward, da) + " | visivel " + visivel.position + " dist " + dv.magnitude + " ang " + Vector3.Angle(j.forward, dv));
            GameObject.Find("Muro").GetComponent<BoxCollider>().enabled = false;
            atras.position = new Vector3(j.position.x, 0, 6f); visivel.position = new Vector3(j.position.x + 9f, 0, 20f);
            E("frames 8");
            da = atras.position - j.position; dv = visivel.position - j.position; da.y = 0; dv.y = 0;
            Console.WriteLine("DBG sem muro: atras " + atras.position + " dist " + da.magnitude + " ang " + Vector3.Angle(j.forward, da) + " | visivel " + visivel.position + " dist " + dv.magnitude + " ang " + Vector3.Angle(j.forward, dv));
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
