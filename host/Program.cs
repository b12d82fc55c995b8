// The start: the host does the engine's part (registers the scenes, runs the loop, turns typed
// commands into input) and nothing more.
using System;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Jogo.Iniciar();
            Console.WriteLine("Cena: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            string linha;
            while (!Engine.QuitRequested && (linha = Console.ReadLine()) != null)
            {
                if (linha.Trim().Length == 0 || linha.TrimStart().StartsWith("#")) continue;
                Console.WriteLine(Comandos.Executar(linha));
                if (linha.Trim() == "sair") break;
            }
            return 0;
        }
    }
}
