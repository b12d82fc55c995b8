// The ranged weapons a stall or rune puts in the inventory (Inventario.SetNovaArma / armasObj, by
// PhotonNetwork.Instantiate of the prefab's name): the hitscan guns with their muzzles, tracer,
// flash and impact pools, the crossbow's explosive dart, the launcher and its projectile, the
// throwables and the consumables.
using Photon.Pun;
using UnityEngine;

namespace Host
{
    public static partial class Prefabs
    {
        public const string Shotgun = "TriShotgun", Arco = "Besta", ArcoComum = "BestaComum", Lancador = "Lancador",
            Bombas = "Bomba", FrascoVida = "FrascoVida", FrascoMana = "FrascoMana",
            BombasEspeciais = "BombaEspecial", Pipocas = "Pipoca", BombasFogo = "BombaFogo", BombasGelo = "BombaGelo", BombasFenda = "BombaFenda";

        static void ArmasDistancia()
        {
            ArmaTriShotgun(); // MapaBarracas.cs makes its own only when this one is missing
            ArmaBesta();
            ArmaBestaComum();
            ArmaLancador();
            ArmaBomba();
            ArmasArremessoEspeciais();
            Consumivel<ConsumivelVida>(FrascoVida, "ARMA_POCAO_VIDA").quantidade = 50;
            Consumivel<ConsumivelMana>(FrascoMana, "ARMA_POCAO_MANA").quantidade = 250;

            // The launcher's pose: the trigger "atacar" plays the shot whose event makes the held
            // weapon fire (Inventario.UsarArmaAtual), then ends the attack. The mage's staff
            // already owns "atacar".
            foreach (string nome in new[] { NomesPersonagens[0], NomesPersonagens[2] })
                Carregar(nome).GetComponent<Animator>().controller.AddState("atacar", 0.4f).OnTrigger("atacar")
                    .Event(0.15f, "UsarArmaAtual").Event(0.35f, "FinalizarAtaque");
        }

        /// <summary>A gun's muzzle and its tracer / flash / impact particles (pooled by ArmaFogo.InitPools).</summary>
        static T Fogo<T>(string nome, string key, int dano, float tempoAtaque, int pente, int maxima, float alcance) where T : ArmaFogo
        {
            GameObject go = NovaArma(nome);
            T arma = go.Add<T>();
            Campos(arma, key, dano, tempoAtaque);
            arma.municaoPente = pente;
            arma.municaoMaxima = maxima;
            arma.alcance = alcance;
            arma.muzzlePoint = Filho("Cano", go, new Vector3(0f, 0.1f, 0.4f)).transform;
            arma.hitParticle = Particula("Impacto" + nome);
            arma.muzzleParticle = Particula("Flash" + nome);
            GameObject tracer = Particula("Tracer" + nome);
            tracer.Add<EffectTracer>().particle = tracer.GetComponent<ParticleSystem>();
            arma.tracerParticle = tracer;
            arma.tiroScreenShake = Shake(0.3f);
            arma.clipIdAtaque = 40;
            arma.clipIdHit = 42;
            return arma;
        }

        static void ArmaTriShotgun()
        {
            TriShotgun arma = Fogo<TriShotgun>(Shotgun, "ARMA_TRISHOTGUN", 15, 0.5f, 6, 48, 20f);
            arma.pontaArma2 = Filho("Ponta2", arma.gameObject, new Vector3(0.15f, 0.1f, 0.4f)).transform;
            arma.pontaArma3 = Filho("Ponta3", arma.gameObject, new Vector3(-0.15f, 0.1f, 0.4f)).transform;
            Registrar(arma.gameObject);
        }

        /// <summary>The crossbow: 20 % on the hit, then a dart stuck in the target that explodes after its fuse.</summary>
        static void ArmaBesta()
        {
            Besta arma = Fogo<Besta>(Arco, "ARMA_BESTA", 50, 0.8f, 1, 20, 40f);
            GameObject dardo = Engine.Prefab("DardoExplosivo");
            dardo.Add<PhotonView>();
            dardo.Add<MeshRenderer>().sharedMaterial = Material("Dardo");
            DardoExplosivo exp = dardo.Add<DardoExplosivo>();
            exp.efeitoExplosao = Particula("ExplosaoDardo");
            exp.alcanceExplosao = 3f;
            exp.afetarInimigo = true;
            exp.autoDestruicao = true;
            exp.screenShake = Shake(0.8f);
            exp.delayExplosao = 3f;
            arma.dardo = Registrar(dardo);
            Registrar(arma.gameObject);
        }

        /// <summary>The plain crossbow; a miss on a wall leaves an arrow (the pool of "Flecha").</summary>
        static void ArmaBestaComum()
        {
            BestaComum arma = Fogo<BestaComum>(ArcoComum, "ARMA_BESTA_COMUM", 35, 0.6f, 1, 30, 40f);
            GameObject flecha = Engine.Prefab("Flecha");
            flecha.Add<MeshRenderer>().sharedMaterial = Material("Flecha");
            arma.capsulaObject = flecha;
            Registrar(arma.gameObject);
        }

        /// <summary>The launcher: the "atacar" animation fires a projectile flying straight at the enemies.</summary>
        static void ArmaLancador()
        {
            GameObject go = NovaArma(Lancador);
            ArmaProjetil arma = go.Add<ArmaProjetil>();
            Campos(arma, "ARMA_LANCADOR", 40, 0.6f);
            arma.municaoPente = 4;
            arma.municaoMaxima = 24;
            arma.muzzlePoint = Filho("Cano", go, new Vector3(0f, 0.1f, 0.5f)).transform;
            arma.tiroScreenShake = Shake(0.4f);
            arma.clipIdAtaque = 40;

            GameObject p = Engine.Prefab("ProjetilLancador");
            Rigidbody rb = p.Add<Rigidbody>();
            rb.useGravity = false;
            SphereCollider esfera = p.Add<SphereCollider>();
            esfera.isTrigger = true;
            esfera.radius = 0.3f;
            Projetil projetil = p.Add<Projetil>();
            projetil.velocidade = 25f;
            projetil.permanenciaMaxima = 3f;
            projetil.alvo = Projetil.Alvo.Inimigo;
            projetil.hitParticle = Particula("HitProjetilLancador");
            projetil.hitShake = Shake(0.2f);
            projetil.clipIdImpacto = 42;
            arma.projetil = p;
            Registrar(go);
        }

        /// <summary>A thrown explosive's body (model, sound, solid rigid body) with its explosive <typeparamref name="T"/>.</summary>
        static T NovoExplosivo<T>(string nome, string aparencia, int dano, float alcance) where T : Explosivo
        {
            GameObject go = Engine.Prefab(nome);
            go.Add<MeshRenderer>().sharedMaterial = Material(aparencia);
            go.Add<AudioSource>().playOnAwake = false;
            Rigidbody rb = go.Add<Rigidbody>();
            rb.mass = 1f;
            go.Add<SphereCollider>().radius = 0.25f;
            T exp = go.Add<T>();
            exp.efeitoExplosao = Particula("Explosao" + aparencia);
            exp.danoExplosao = dano;
            exp.alcanceExplosao = alcance;
            exp.afetarInimigo = true;
            exp.autoDestruicao = true;
            exp.screenShake = Shake(1f);
            return exp;
        }

        /// <summary>A thrown bomb: a solid body that explodes on contact or at the end of its fuse.</summary>
        static GameObject NovaBomba(string nome, string aparencia, int dano, float alcance, float pavio)
        {
            Bomba bomba = NovoExplosivo<Bomba>(nome, aparencia, dano, alcance);
            bomba.matPiscando = Material(aparencia + "Piscando");
            bomba.tempoExplodir = pavio;
            return bomba.gameObject;
        }

        /// <summary>A thrower of <paramref name="armamento"/>: one a use, <paramref name="municao"/> in all.</summary>
        static void Arremessavel(string nome, string key, GameObject armamento, int municao)
        {
            GameObject go = NovaArma(nome);
            ArmaArremesso arma = go.Add<ArmaArremesso>();
            arma.armamento = armamento; // read in Awake: set before the weapon is registered and cloned
            Campos(arma, key, 0, 0.5f);
            arma.utilizaPente = false;
            arma.municaoMaxima = municao;
            Registrar(go);
        }

        /// <summary>The bomb thrower: one bomb a use, five in all; the bomb explodes on contact or at the end of its fuse.</summary>
        static void ArmaBomba()
        {
            Arremessavel(Bombas, "ARMA_BOMBA", NovaBomba("BombaArremesso", "Bomba", 60, 4f, 4f), 5);
        }

        /// <summary>
        /// The other throwables: the special bombs (BombaEspecial timing a plain, burning, freezing or
        /// rift-opening explosive on the same body) and the popcorn that draws the enemies to itself
        /// until it explodes.
        /// </summary>
        static void ArmasArremessoEspeciais()
        {
            Arremessavel(BombasEspeciais, "ARMA_BOMBA_ESPECIAL", Especial<Explosivo>("Especial", 90, 5f).gameObject, 3);

            ExplosivoFogo fogo = Especial<ExplosivoFogo>("Fogo", 30, 4f);
            fogo.efeitoQueimando = Particula("QueimandoBomba");
            fogo.multDanoInteracao = 0.2f;
            Arremessavel(BombasFogo, "ARMA_BOMBA_FOGO", fogo.gameObject, 3);

            ExplosivoGelo gelo = Especial<ExplosivoGelo>("Gelo", 30, 5f);
            gelo.efeitoCongelado = Particula("CongeladoBomba");
            gelo.tempoEfeito = 3f;
            Arremessavel(BombasGelo, "ARMA_BOMBA_GELO", gelo.gameObject, 3);

            // The rift is the pooled explosion effect itself: a trigger hurting what enters it until it closes.
            ExplosivoFenda fenda = Especial<ExplosivoFenda>("Fenda", 40, 3f);
            GameObject efeito = fenda.efeitoExplosao;
            SphereCollider area = efeito.Add<SphereCollider>();
            area.isTrigger = true;
            area.radius = 3f;
            Fenda rachadura = efeito.Add<Fenda>();
            rachadura.clipIdFenda = 54;
            rachadura.duracao = 2f;
            efeito.Add<AutoDestroy>().delay = 3f;
            fenda.multiplicadorDanoFenda = 0.5f;
            Arremessavel(BombasFenda, "ARMA_BOMBA_FENDA", fenda.gameObject, 3);

            global::Pipoca pipoca = NovoExplosivo<global::Pipoca>("PipocaArremesso", "Pipoca", 50, 5f);
            pipoca.matPiscando = Material("PipocaPiscando");
            Arremessavel(Pipocas, "ARMA_PIPOCA", pipoca.gameObject, 3);
        }

        /// <summary>A special bomb's body: its explosive <typeparamref name="T"/>, set off by BombaEspecial on contact or fuse.</summary>
        static T Especial<T>(string tipo, int dano, float alcance) where T : Explosivo
        {
            T exp = NovoExplosivo<T>("Bomba" + tipo + "Arremesso", "Bomba" + tipo, dano, alcance);
            BombaEspecial bomba = exp.gameObject.Add<BombaEspecial>();
            bomba.explosivo = exp;
            bomba.matPiscando = Material("Bomba" + tipo + "Piscando");
            return exp;
        }

        static T Consumivel<T>(string nome, string key) where T : Consumivel
        {
            GameObject go = NovaArma(nome);
            T item = go.Add<T>();
            Campos(item, key, 0, 0.5f);
            item.utilizaPente = false;
            item.municaoMaxima = 1;
            item.permiteUpgrade = false;
            Registrar(go);
            return item;
        }
    }
}
