using System;
using System.IO;
using Xunit;
using Xunit.Abstractions;
namespace Jogo.Tests {
[Collection("Jogo")]
public class TmpDiagLoja {
  readonly ITestOutputHelper o; public TmpDiagLoja(ITestOutputHelper o){this.o=o;}
  [Fact] public void Diag() {
    Environment.SetEnvironmentVariable("JOGO_DADOS", Directory.CreateTempSubdirectory("jogo").FullName);
    Host.Jogo.Iniciar();
    var s = ProductsStore.Instance;
    o.WriteLine("products " + s.products.Length + " init " + s.purchaser.IsInitialized() + " prod " + (s.purchaser.GetProduct("moedas_1000")!=null));
    var sc=(UnityEngine.Purchasing.IStoreController)typeof(Purchaser).GetField("m_StoreController", System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Static).GetValue(null);
    var all=(System.Collections.IList)typeof(UnityEngine.Purchasing.ProductCollection).GetField("all", System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance).GetValue(sc.products);
    o.WriteLine("all "+all.Count); foreach(UnityEngine.Purchasing.Product pr in all) o.WriteLine(pr.definition.id);
    var f = typeof(ProductsStore).GetField("productButtons", System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance);
    o.WriteLine("dict " + ((System.Collections.ICollection)f.GetValue(s)).Count);
    o.WriteLine(Host.Comandos.Executar("clicar Canvas/Menu/Loja"));
    o.WriteLine(string.Join("\n", UnityEngine.Engine.Log));
  }
}}
