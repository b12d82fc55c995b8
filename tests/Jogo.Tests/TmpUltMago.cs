using System; using System.IO; using System.Linq; using UnityEngine; using Xunit;
namespace Jogo.Tests { [Collection("Jogo")] public class TmpUltMago { [Fact] public void M() {
 Environment.SetEnvironmentVariable("JOGO_DADOS", Directory.CreateTempSubdirectory("jogo").FullName);
 Host.Jogo.Iniciar(); SaveManager.Instance.SalvarDesbloqueavelPersonagem("Personagem02", true, true); Host.Jogo.Iniciar();
 Host.Comandos.Executar("clicar Canvas/Menu/Jogar"); Host.Comandos.Executar("clicar Canvas/SelecaoPersonagem/Proximo");
 Host.Comandos.Executar("clicar Canvas/SelecaoPersonagem/Confirmar"); Host.Comandos.Executar("clicar Canvas/SelecaoMapa/Confirmar"); Host.Comandos.Executar("segundos 4");
 var u = GameObject.FindGameObjectWithTag("Player").GetComponent<UltimateMago>(); Assert.NotNull(u); u.rangeMax = 2f;
 while (u.progresso < u.maximo) u.InimigoMorto(20);
 var vi = GameObject.FindGameObjectsWithTag("Inimigo").Select(g => g.GetComponent<VidaInimigo>()).ToArray();
 Console.WriteLine("antes " + string.Join(",", vi.Select(v => v.vidaAtual + ":" + v.transform.position)));
 Host.Comandos.Executar("clicar HUDCanvas/1_PlayerStats/UltimateSlider/BotaoGrp/Ultimate");
 Host.Comandos.Executar("segundos 3");
 Console.WriteLine("gelo " + UnityEngine.Object.FindObjectOfType<MagiaGelo>());
 Console.WriteLine("depois " + string.Join(",", vi.Select(v => v.vidaAtual + ":" + v.estaMorto)) + " prog " + u.progresso);
}}}
