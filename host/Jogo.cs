// Starts the game the way the device does: the scenes in build order, the first one loaded.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Jogo
    {
        public static readonly string[] Cenas = { "MenuPrincipal", "Cenario01", "Cenario02", "Cenario03", "Cenario04" };

        /// <summary>Starts the program as a fresh process would: no objects and no static state left.</summary>
        public static void Iniciar()
        {
            Engine.Reset();
            ProcessoNovo();
            // The device's language (env JOGO_IDIOMA, a SystemLanguage name), read on the first start.
            if (Enum.TryParse(Environment.GetEnvironmentVariable("JOGO_IDIOMA"), out SystemLanguage idioma)) Application.systemLanguage = idioma;
            Engine.RegisterScene(Cenas[0], 0, Menu.Construir);
            for (int i = 1; i < Cenas.Length; i++)
            {
                int indice = i;
                Engine.RegisterScene(Cenas[i], i, () => Mapa.Construir(indice));
            }
            Prefabs.Registrar();
            // GameManager starts after the scripts of default order, so the spawned character's own Start finds its HUD
            // before an interstitial at the match's start hides it (GameManager.OnInterstitialAberto).
            Engine.ExecutionOrder[typeof(GameManager)] = 100;
            SceneManager.LoadScene(0, LoadSceneMode.Single);
            Engine.RunFrames(30);
        }

        // Tests start the program many times in one process: the static state of the scripts and of
        // the libraries goes back to what a new process has.
        static void ProcessoNovo()
        {
            Photon.Pun.PhotonNetwork.Reset();
            Input.Clear();
            AudioSource.Played.Clear();
            UnityEngine.Audio.AudioMixerSnapshot.Transitions.Clear();
            AudioListener.volume = 1;
            Assembly stubs = typeof(Engine).Assembly;
            string[] bibliotecas = { "UnityEngine.Physics", "UnityEngine.Camera", "Photon.Realtime.StandInServer",
                "UnityEngine.Purchasing.StandardPurchasingModule", "GooglePlayGames.PlayGamesPlatform", "UnityEngine.Social",
                "GoogleMobileAds.Api.RewardBasedVideoAd", "GoogleMobileAds.Api.AdRunner", "DG.Tweening.DOTween",
                "DG.Tweening.Tween", "EZCameraShake.CameraShaker", "EZObjectPools.EZObjectPool" };
            foreach (Type t in stubs.GetTypes().Where(t => bibliotecas.Contains(t.FullName) || t.Namespace == "DG.Tweening"))
                Zerar(t);
            Zerar(typeof(NiobiumStudios.DailyRewardsCore<NiobiumStudios.DailyRewards>));
            foreach (Type t in typeof(MenuPrincipal).Assembly.GetTypes())
                Zerar(t);
        }

        static readonly System.Collections.Generic.Dictionary<FieldInfo, object> Iniciais = new System.Collections.Generic.Dictionary<FieldInfo, object>();

        static void Zerar(Type t)
        {
            if (t.ContainsGenericParameters) return;
            FieldInfo[] campos = t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            foreach (FieldInfo f in campos.Where(f => !f.IsLiteral))
            {
                object valor = f.GetValue(null);
                // The initializer's value, kept at the first start: a type initializer runs once a process.
                if (!Iniciais.ContainsKey(f)) Iniciais[f] = f.FieldType.IsValueType || valor is string ? valor : null;
                MethodInfo limpar = valor?.GetType().GetMethod("Clear", Type.EmptyTypes);
                if (valor is IEnumerable && !(valor is string) && limpar != null) limpar.Invoke(valor, null);
                else if (!f.IsInitOnly) f.SetValue(null, Iniciais[f]);
            }
        }
    }
}
