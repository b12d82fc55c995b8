// The ultimates' parts (issue 13): the projectiles each character's ultimate throws, filled into
// the character prefabs the base built (UltimateGuerreira.adaga, UltimateMago.magiaGelo,
// UltimateMensageiro.bombaUltimate), and the HUD's ultimate button (<id>_PlayerStats/
// UltimateSlider/BotaoGrp/Ultimate, shown by Ultimate when the bar is full) calling
// PlayerManager.UsarUltimate. The profiles, the shake and the animator states/events
// (usandoUltimate, ativarUltimate → IniciarUltimate) come with the base characters.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Prefabs
    {
        static void PrefabsUltimates()
        {
            Carregar(NomesPersonagens[0]).GetComponent<UltimateGuerreira>().adaga = Adaga();
            Carregar(NomesPersonagens[1]).GetComponent<UltimateMago>().magiaGelo = MagiaGeloUltimate();
            Carregar(NomesPersonagens[2]).GetComponent<UltimateMensageiro>().bombaUltimate = BombaUltimate();
        }

        /// <summary>The warrior's thrown dagger: a trigger projectile flying along its facing.</summary>
        static GameObject Adaga()
        {
            GameObject go = Engine.Prefab("AdagaUltimate");
            go.Add<MeshRenderer>().sharedMaterial = Material("Adaga");
            Rigidbody rb = go.Add<Rigidbody>();
            rb.useGravity = false;
            SphereCollider esfera = go.Add<SphereCollider>();
            esfera.isTrigger = true;
            esfera.radius = 0.4f;
            Projetil p = go.Add<Projetil>();
            p.velocidade = 25f;
            p.dano = 40;
            p.permanenciaMaxima = 1.5f;
            p.alvo = Projetil.Alvo.Inimigo;
            p.hitParticle = Particula("HitAdaga");
            p.hitShake = Shake(0.2f);
            p.clipIdImpacto = 56;
            return go;
        }

        /// <summary>The mage's falling ice: a MagiaGelo pointing down (its prefab rotation is used), slowing what it hits.</summary>
        static GameObject MagiaGeloUltimate()
        {
            GameObject go = Engine.Prefab("MagiaGeloUltimate");
            go.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            MagiaGelo magia = go.Add<MagiaGelo>(); // brings its Rigidbody and SphereCollider
            go.GetComponent<Rigidbody>().useGravity = false;
            SphereCollider esfera = go.GetComponent<SphereCollider>();
            esfera.isTrigger = true;
            esfera.radius = 1.5f;
            magia.velocidade = 20f;
            magia.dano = 60;
            magia.permanenciaMaxima = 3f;
            magia.alvo = Projetil.Alvo.Inimigo;
            magia.atravessarInimigos = true;
            magia.hitParticle = Particula("HitMagiaGelo");
            magia.hitShake = Shake(0.3f);
            magia.clipIdImpacto = 63;
            magia.efeitoCongelado = Particula("Congelado");
            return go;
        }

        /// <summary>The messenger's lobbed bomb: a solid body that explodes on its first non-player contact.</summary>
        static GameObject BombaUltimate()
        {
            return NovaBomba("BombaUltimate", "BombaUltimate", 80, 5f, 3f);
        }
    }

    public static partial class Mapa
    {
        /// <summary>Each player's HUD ultimate button: PlayerManager.UsarUltimate (the local player's).</summary>
        static void UltimateBotoes(Cena c)
        {
            foreach (GameObject stats in c.playerStats)
                stats.transform.Find("UltimateSlider/BotaoGrp/Ultimate").GetComponent<Button>()
                    .onClick.AddListener(() => PlayerManager.Instance.UsarUltimate());
        }
    }
}
