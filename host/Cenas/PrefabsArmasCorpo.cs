// The sword's and the staffs' assets beyond the base weapons: the sword's combo rift (Fenda) and
// charged blast, the blade live only while a swing plays, and the staffs a stall or rune can put in
// the inventory (by PhotonNetwork.Instantiate of the prefab's name) with their spells: the
// exploding one (MagiaExplosiva), the burning one (MagiaFogo), the slowing one (MagiaGelo) and
// the staff with orbiting spheres (CajadoEsferas, each sphere a MagiaEsfera).
using Photon.Pun;
using UnityEngine;

namespace Host
{
    public static partial class Prefabs
    {
        public const string CajadoExplosivo = "CajadoExplosivo", CajadoFogo = "CajadoFogo", CajadoGelo = "CajadoGelo",
            CajadoEsferas = "CajadoEsferas";

        // The spells' and spheres' layer, which does not meet itself (Project Settings > Physics): a
        // sphere's spell starts inside the sphere, the staff's passes by the spheres.
        static int CamadaMagia => LayerMask.NameToLayer("Magia");

        static void ArmasCorpo()
        {
            Physics.IgnoreLayerCollision(CamadaMagia, CamadaMagia);
            EspadaCorpo();

            NovoCajado<Cajado>(CajadoExplosivo, "ARMA_CAJADO_EXPLOSIVO", "MagiaExplosiva", nome =>
            {
                MagiaExplosiva magia = NovaMagia<MagiaExplosiva>(nome);
                Explosao(magia.gameObject, "Explosao" + nome, 3f, 0.6f).autoDestruicao = true;
                magia.multDanoExplosivo = 1f;
                return magia;
            });
            NovoCajado<Cajado>(CajadoFogo, "ARMA_CAJADO_FOGO", "MagiaFogo", nome =>
            {
                MagiaFogo magia = NovaMagia<MagiaFogo>(nome);
                magia.efeitoQueimando = Particula("Queimando" + nome);
                magia.multDanoInteracao = 0.2f;
                magia.iteracoes = 6;
                magia.tempoTotal = 3f;
                return magia;
            });
            NovoCajado<Cajado>(CajadoGelo, "ARMA_CAJADO_GELO", "MagiaGelo", nome =>
            {
                MagiaGelo magia = NovaMagia<MagiaGelo>(nome);
                magia.efeitoCongelado = Particula("Congelado" + nome);
                magia.multiplicadorVelocidade = 0.5f;
                magia.tempoEfeito = 2f;
                return magia;
            });
            CajadoComEsferas();
        }

        /// <summary>
        /// The sword's combo finisher (the rift left by the fourth step), the charged special's
        /// cost and blast, and the blade's trigger switched by its swing.
        /// </summary>
        static void EspadaCorpo()
        {
            Espada espada = Carregar("Espada").GetComponent<Espada>();
            espada.especialCombo = Fenda();
            espada.multiplicadorDanoCombo = 1.5f;
            espada.custoEspecial = 100;
            espada.tempoEspecialSegurando = 1.5f;
            espada.multiplicadorDanoEspecial = 2.5f;
            Explosivo explosivo = espada.GetComponent<Explosivo>();
            explosivo.danoExplosao = Mathf.RoundToInt(espada.dano * espada.multiplicadorDanoEspecial);
            explosivo.alcanceExplosao = 5f;

            BoxCollider lamina = espada.GetComponent<BoxCollider>();
            lamina.enabled = false;
            GolpeLamina golpe = espada.gameObject.Add<GolpeLamina>();
            golpe.arma = espada;
            golpe.lamina = lamina;
        }

        /// <summary>The rift: a trigger strip on the ground ahead of the swing, hurting what enters it until it closes.</summary>
        static GameObject Fenda()
        {
            GameObject go = Engine.Prefab("Fenda");
            BoxCollider area = go.Add<BoxCollider>();
            area.isTrigger = true;
            area.center = new Vector3(0f, -0.6f, 2.5f); // made at the hand's height, it lies on the ground ahead
            area.size = new Vector3(1.5f, 1.2f, 5f);
            Fenda fenda = go.Add<Fenda>();
            fenda.clipIdFenda = 54;
            fenda.duracao = 1.5f;
            go.Add<AutoDestroy>().delay = 3f;
            Filho("Rachadura", go, new Vector3(0f, -1.1f, 2.5f)).Add<ParticleSystem>();
            return go;
        }

        static Explosivo Explosao(GameObject go, string efeito, float alcance, float shake)
        {
            Explosivo explosivo = go.Add<Explosivo>();
            explosivo.efeitoExplosao = Particula(efeito);
            explosivo.afetarInimigo = true;
            explosivo.alcanceExplosao = alcance;
            explosivo.screenShake = Shake(shake);
            return explosivo;
        }

        static T NovaMagia<T>(string nome) where T : Magia
        {
            GameObject go = Engine.Prefab(nome);
            go.layer = CamadaMagia;
            T magia = go.Add<T>(); // brings its Rigidbody and SphereCollider
            go.GetComponent<Rigidbody>().useGravity = false;
            SphereCollider esfera = go.GetComponent<SphereCollider>();
            esfera.isTrigger = true;
            esfera.radius = 0.3f;
            magia.velocidade = 20f;
            magia.permanenciaMaxima = 3f;
            magia.alvo = Projetil.Alvo.Inimigo;
            magia.hitParticle = Particula("Hit" + nome);
            magia.hitShake = Shake(0.2f);
            magia.clipIdImpacto = 63;
            magia.atravessarInimigos = false;
            return magia;
        }

        /// <summary>A staff casting the spell <paramref name="magia"/> makes; its special casts a bigger one, piercing unless it explodes.</summary>
        static T NovoCajado<T>(string nome, string key, string nomeMagia, System.Func<string, Magia> magia) where T : Cajado
        {
            GameObject go = NovaArma(nome);
            Transform ponta = Filho("Ponta", go, new Vector3(0f, 0.5f, 0.3f)).transform;
            T cajado = go.Add<T>();
            Campos(cajado, key, 25, 0.4f);
            cajado.utilizaPente = false;
            cajado.utilizaMunicao = false;
            cajado.muzzlePoint = ponta;
            cajado.tiroScreenShake = Shake(0.2f);
            cajado.especialScreenShake = Shake(1f);
            cajado.clipIdAtaque = 62;
            cajado.clipIdHit = 63;
            cajado.clipIdSegurando = 64;
            cajado.clipIdEspecialPronto = 55;
            cajado.clipIdAtaqueEspecial = 65;
            cajado.magiaProjetil = magia(nomeMagia).gameObject;
            Magia especial = magia(nomeMagia + "Especial");
            especial.transform.localScale = Vector3.one * 2f;
            especial.atravessarInimigos = !(especial is MagiaExplosiva);
            especial.multiplicadorDano = 3f;
            cajado.magiaEspecialProjetil = especial.gameObject;
            cajado.manaMagia = 15;
            cajado.manaMagiaEspecial = 100;
            cajado.efeitoSegurando = Efeito("EfeitoSegurando", go);
            cajado.efeitoEspecialPronto = Efeito("EfeitoEspecialPronto", go);
            Registrar(go);
            return cajado;
        }

        /// <summary>
        /// The staff with three spheres orbiting the player (one lit at the start): each lit sphere
        /// fires a spell with the staff's and explodes on an enemy it touches; the special lights
        /// one more, or with all lit fires them all with the staff's special.
        /// </summary>
        static void CajadoComEsferas()
        {
            CajadoEsferas cajado = NovoCajado<CajadoEsferas>(CajadoEsferas, "ARMA_CAJADO_ESFERAS", "MagiaEsferas", NovaMagia<Magia>);
            GameObject pivot = Filho("Esferas", cajado.gameObject, new Vector3(0f, 1.1f, 0f));
            cajado.pivotEsferas = pivot.transform;
            for (int i = 0; i < 3; i++)
            {
                Vector3 lado = Quaternion.Euler(0f, i * 120f, 0f) * Vector3.forward;
                GameObject go = Filho("Esfera" + i, pivot, lado * 1.5f);
                go.layer = CamadaMagia;
                go.transform.localRotation = Quaternion.LookRotation(lado); // fires outward
                go.Add<PhotonView>();
                MagiaEsfera esfera = go.Add<MagiaEsfera>(); // brings its Rigidbody and SphereCollider
                Rigidbody rb = go.GetComponent<Rigidbody>();
                rb.useGravity = false;
                rb.isKinematic = true;
                SphereCollider col = go.GetComponent<SphereCollider>();
                col.isTrigger = true;
                col.radius = 0.35f;
                esfera.velocidade = 0f;       // it orbits with the pivot
                esfera.permanenciaMaxima = 0f; // and stays until it explodes
                esfera.alvo = Projetil.Alvo.Inimigo;
                esfera.dano = 20;
                esfera.atravessarInimigos = false;
                esfera.hitShake = Shake(0.2f);
                esfera.clipIdImpacto = 63;
                Explosivo explosivo = Explosao(go, "ExplosaoEsfera", 2.5f, 0.5f);
                explosivo.danoExplosao = 30;
                explosivo.desabilitarAoExplodir = true;
                go.SetActive(i == 0);
            }
        }
    }

    /// <summary>
    /// Stands in for the sword's swing clips: in Unity the attack animations sweep the blade
    /// through what is in front of the player, so each swing meets an enemy anew. Here the blade
    /// does not move, so its trigger is live only while a swing plays (Arma.estaAtacando, set by
    /// the IniciarAtaque event and cleared by FinalizarAtaque) and each swing starts a new contact.
    /// </summary>
    public class GolpeLamina : MonoBehaviour
    {
        public Arma arma;
        public Collider lamina;

        void Update()
        {
            lamina.enabled = arma.estaAtacando;
        }
    }
}
