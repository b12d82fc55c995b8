// Starts the game the way the device does: the scenes in build order, the first one loaded.
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Jogo
    {
        public static readonly string[] Cenas = { "MenuPrincipal", "Cenario01", "Cenario02", "Cenario03", "Cenario04" };

        public static void Iniciar()
        {
            Engine.Reset();
            Engine.RegisterScene(Cenas[0], 0, Menu.Construir);
            for (int i = 1; i < Cenas.Length; i++)
            {
                int indice = i;
                Engine.RegisterScene(Cenas[i], i, () => Mapa.Construir(indice));
            }
            Prefabs.Registrar();
            SceneManager.LoadScene(0, LoadSceneMode.Single);
            Engine.RunFrames(30);
        }
    }
}
