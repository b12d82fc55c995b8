using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Jogo.Tests
{
    [Collection("Jogo")]
    public class TmpMovMuro
    {
        static string E(string c) { string r = Host.Comandos.Executar(c); return r; }

        [Fact]
        public void Muro()
        {
            Environment.SetEnvironmentVariable("JOGO_DADOS", Directory.CreateTempSubdirectory("jogo").FullName);
            Host.Jogo.Iniciar();
            E("clicar Canvas/Menu/Jogar"); E("clicar Canvas/SelecaoPersonagem/Confirmar"); E("clicar Canvas/SelecaoMapa/Confirmar");
            E("segundos 2"); E("clicar UI/Ajuda/Controles/Dispensar");
            Transform j = GameObject.FindGameObjectWithTag("Player").transform;
            E("eixo Vertical -1"); E("segundos 1"); E("eixo Vertical 0");
            E("eixo Horizontal 1"); E("segundos 2.5"); E("eixo Horizontal 0");
            E("segundos 2");
            var ins = GameObject.FindGameObjectsWithTag("Inimigo").Select(x => x.transform).ToArray();
            Console.WriteLine("DBG n inimigos " + ins.Length + " player " + j.position);
            Console.WriteLine("DBG nomes " + string.Join(",", ins.Select(x => x.name + ":" + x.GetComponent<VidaInimigo>()?.vidaAtual + ":" + x.GetComponents<Collider>().Count(c => c.enabled))));
            ins = ins.Where(x => x.GetComponents<Collider>().Any(c => c.enabled && !c.isTrigger)).ToArray();
            Transform atras = ins[0], visivel = ins[1];
            foreach (var x in ins.Skip(2)) x.position = new Vector3(60, 0, -60);
            for (int pass = 0; pass < 2; pass++)
            {
                if (pass == 1) GameObject.Find("Casa/Parede").GetComponent<BoxCollider>().enabled = false;
                atras.position = new Vector3(j.position.x, 0, 2f); visivel.position = new Vector3(j.position.x - 9f, 0, j.position.z - 4f);
                E("frames 8");
                Transform arma = j.GetComponentsInChildren<Arma>().First(a => a.gameObject.activeInHierarchy).transform;
                Console.WriteLine("DBG pick " + InimigoManager.Instance.GetInimigoMaisProximo(arma, LayerMask.GetMask("Atiravel"), 15f)?.name + " visivel ativo " + visivel.gameObject.activeInHierarchy + " arma " + arma.position);
                foreach (var alvo in new[] { atras, visivel }) { RaycastHit h; bool hit = Physics.Raycast(arma.position, alvo.position - arma.position, out h, 15f, LayerMask.GetMask("Atiravel")); Console.WriteLine("DBG ray -> " + alvo.position + " hit " + hit + " " + (hit ? h.collider.name + " tag " + h.collider.tag + " at " + h.point : "")); }
                Vector3 da = atras.position - j.position, dv = visivel.position - j.position; da.y = 0; dv.y = 0;
                Console.WriteLine("DBG parede " + (pass == 0) + ": atras " + atras.position + " dist " + da.magnitude + " ang " + Vector3.Angle(j.forward, da) + " | visivel " + visivel.position + " dist " + dv.magnitude + " ang " + Vector3.Angle(j.forward, dv));
            }
        }
    }
}
