using System;
using System.IO;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
namespace Jogo.Tests
{
    [Collection("Jogo")]
    public class RunasDbgTests
    {
        readonly ITestOutputHelper o; public RunasDbgTests(ITestOutputHelper o) { this.o = o; }
        [Fact]
        public void Dbg()
        {
            Environment.SetEnvironmentVariable("JOGO_DADOS", Directory.CreateTempSubdirectory("jogo").FullName);
            Host.Jogo.Iniciar();
            Host.Comandos.Executar("segundos 1");
            o.WriteLine("numeroSlots " + InventarioRunas.numeroSlots);
            foreach (var l in Engine.Log) o.WriteLine(l);
        }
    }
}
