// The other enemies as Resources holds them, beside the chasing pigeon (Prefabs.PombaComum): the
// bazooka pigeon that stops and shoots (MovimentoRanged, AtaqueRanged, its Projetil), the bomber
// that lobs bombs (AtaqueArremesso, Bomba), the giant that guards posts (MovimentoGuarda), the
// exploding pigeon (InimigoExplosivo), the one that dirties the screen (InimigoCagao), the chick a
// nest hatches, and the droppings (Coco) a dying pigeon may leave. Each has its animator: IsRunning,
// Ataque (with the event Atacar for the shooters) and Die (EfeitosMorte/Destruir, Explodir for the
// exploding ones). The map scene puts them in InimigoManager's list with their round weights
// (Mapa.InimigosRounds).
using Photon.Pun;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace Host
{
    public static partial class Prefabs
    {
        public const string PombaBazooka = "PombaBazooka", PombaBomba = "PombaBomba", PombaGigante = "PombaGigante",
            PombaExplosiva = "PombaExplosiva", PombaCagona = "PombaCagona", PombaFilhote = "PombaFilhote", NomeCoco = "Coco";

        static void PrefabsInimigos()
        {
            GameObject coco = CocoPrefab();
            Carregar(Pomba).GetComponent<VidaInimigo>().coco = coco;

            GameObject bazooka = NovoInimigo(PombaBazooka, 30, 1f, Tipo.Atira);
            bazooka.GetComponent<VidaInimigo>().coco = coco;
            MovimentoRanged mr = Movimento<MovimentoRanged>(bazooka);
            mr.distanciaParada = 10f;
            mr.velocidadeMira = 4f;
            AtaqueRanged ar = bazooka.Add<AtaqueRanged>();
            ar.projetil = ProjetilBazooka();
            ar.tempoAtaque = 2f;
            ar.dano = 15;
            Registrar(bazooka);

            GameObject bomba = NovoInimigo(PombaBomba, 30, 1f, Tipo.Atira);
            bomba.GetComponent<VidaInimigo>().coco = coco;
            MovimentoRanged mb = Movimento<MovimentoRanged>(bomba);
            mb.distanciaParada = 8f;
            AtaqueArremesso aa = bomba.Add<AtaqueArremesso>();
            aa.bomba = BombaInimigo();
            aa.tempoAtaque = 2.5f;
            aa.dano = 20;
            aa.forca = 400f;
            Registrar(bomba);

            GameObject gigante = NovoInimigo(PombaGigante, 100, 4f, Tipo.Bica);
            gigante.transform.localScale = new Vector3(2f, 2f, 2f);
            gigante.GetComponent<VidaInimigo>().inimigoHUDOffset = new Vector3(0f, 5f, 0.56f);
            MovimentoGuarda mg = Movimento<MovimentoGuarda>(gigante);
            mg.velPosicionandoMult = 1.5f;
            mg.velocidadeMult = 0.8f;
            Bicada(gigante, 25);
            Registrar(gigante);

            GameObject explosiva = NovoInimigo(PombaExplosiva, 25, 0.6f, Tipo.Explode);
            Movimento<MovimentoInimigo>(explosiva).velocidadeMult = 1.2f;
            Explosao(explosiva.Add<InimigoExplosivo>(), "ExplosaoPomba", 30);
            Registrar(explosiva);

            GameObject cagona = NovoInimigo(PombaCagona, 25, 0.6f, Tipo.Explode);
            Movimento<MovimentoInimigo>(cagona);
            InimigoCagao cagao = cagona.Add<InimigoCagao>();
            Explosao(cagao, "ExplosaoCoco", 10);
            cagao.duracaoImagemSuja = 5f;
            Registrar(cagona);

            GameObject filhote = NovoInimigo(PombaFilhote, 5, 0.2f, Tipo.Bica);
            VidaInimigo vf = filhote.GetComponent<VidaInimigo>();
            vf.pombaFilhote = true;
            vf.comunicarInimigoMorto = false; // not part of the round's count
            vf.usaHUD = false;
            vf.pitchPomba = 1.5f;
            filhote.GetComponent<LootDrop>().probabilidades = new[] { 1f };
            filhote.GetComponent<LootDrop>().nomeItens = new[] { "" };
            Movimento<MovimentoInimigo>(filhote).velocidadeMult = 1.3f;
            Bicada(filhote, 1);
            Registrar(filhote);
        }

        /// <summary>
        /// An enemy's body as the chasing pigeon's (tag Inimigo, layer Atiravel, body capsule, kinematic
        /// rigidbody, agent, health, loot table), with the animator whose Ataque state calls Atacar
        /// (a shooter) and whose Die state returns it to its pool; for an exploding one the death waits (usarDelay) and the Die state calls Explodir first.
        /// </summary>
        enum Tipo { Bica, Atira, Explode }

        static GameObject NovoInimigo(string nome, int pontuacao, float vidaMult, Tipo tipo)
        {
            GameObject go = Engine.Prefab(nome);
            go.tag = "Inimigo";
            go.layer = LayerMask.NameToLayer("Atiravel");

            GameObject modelo = Filho("Modelo", go);
            SkinnedMeshRenderer malha = modelo.Add<SkinnedMeshRenderer>();
            malha.sharedMaterial = Material(nome);
            Filho("SombraMobile", go);

            // The body reaches a little under the feet, where the players' aim (a ray at the enemy's pivot) ends.
            CapsuleCollider corpo = go.Add<CapsuleCollider>();
            corpo.center = new Vector3(0f, 0.7f, 0f);
            corpo.radius = 0.4f;
            corpo.height = 1.8f;
            Rigidbody rb = go.Add<Rigidbody>();
            rb.isKinematic = true;
            rb.useGravity = false;
            NavMeshAgent nav = go.Add<NavMeshAgent>();
            nav.speed = 4.5f;
            nav.angularSpeed = 360f;
            nav.stoppingDistance = 1f;
            nav.radius = 0.4f;

            AnimatorController a = new AnimatorController(nome);
            a.AddState("Idle");
            AnimatorController.State morte = a.AddState("Morte", 1f).OnTrigger("Die");
            if (tipo == Tipo.Explode) morte.Event(0.05f, "Explodir");
            morte.Event(0.4f, "EfeitosMorte").Event(0.9f, "Destruir");
            AnimatorController.State at = a.AddState("Ataque", 0.6f).OnTrigger("Ataque");
            if (tipo == Tipo.Atira) at.Event(0.3f, "Atacar");
            a.AddState("Correndo").WhenBool("IsRunning");
            go.Add<Animator>().controller = a;
            go.Add<PhotonView>();

            VidaInimigo vida = go.Add<VidaInimigo>();
            vida.nome = nome;
            vida.pontuacao = pontuacao;
            vida.vidaMaximaMult = vidaMult;
            vida.materialDano = Material("Dano");
            vida.skinnedMeshRender = malha;
            vida.meshRenders = new MeshRenderer[0];
            vida.meshesDanificadas = new MeshRenderer[0];
            vida.triggersVida = new int[0];
            vida.particulasHit = Particula("HitPomba");
            vida.particulasMorto = Particula("PenasPomba");
            vida.altura = 0.75f;
            vida.shakeTransform = modelo.transform;
            if (tipo == Tipo.Explode)
            {
                vida.usarDelay = true;
                vida.delayDestruicao = 1f;
            }

            LootDrop loot = go.Add<LootDrop>();
            loot.probabilidades = new[] { 60f, 40f };
            loot.nomeItens = new[] { "", Moeda };
            return go;
        }

        static T Movimento<T>(GameObject go) where T : MovimentoInimigo
        {
            T m = go.Add<T>();
            m.sombraMobile = go.transform.Find("SombraMobile").gameObject;
            return m;
        }

        /// <summary>The peck: a trigger sphere in front of the body (AtaqueInimigo).</summary>
        static void Bicada(GameObject go, int dano)
        {
            SphereCollider alcance = go.Add<SphereCollider>();
            alcance.isTrigger = true;
            alcance.center = new Vector3(0f, 0.75f, 0f);
            alcance.radius = 1.2f;
            AtaqueInimigo ataque = go.Add<AtaqueInimigo>();
            ataque.tempoDeAtaque = 0.5f;
            ataque.dano = dano;
        }

        /// <summary>An exploding pigeon's blast: its contact trigger, the ticking sound and the damage to players and enemies around.</summary>
        static void Explosao(Explosivo e, string efeito, int dano)
        {
            SphereCollider contato = e.gameObject.Add<SphereCollider>();
            contato.isTrigger = true;
            contato.center = new Vector3(0f, 0.75f, 0f);
            contato.radius = 1f;
            AudioSource som = e.gameObject.Add<AudioSource>();
            som.playOnAwake = false;
            e.efeitoExplosao = Particula(efeito);
            e.danoExplosao = dano;
            e.alcanceExplosao = 3f;
            e.afetarPlayer = true;
            e.afetarInimigo = true;
            e.clipIdExplosao = 22;
            e.screenShake = Shake(0.8f);
        }

        /// <summary>The bazooka's shot: a trigger sphere flying straight at the players, one unit above the muzzle's origin.</summary>
        static GameObject ProjetilBazooka()
        {
            GameObject go = Engine.Prefab("ProjetilBazooka");
            go.transform.position = new Vector3(0f, 1f, 0f);
            Rigidbody rb = go.Add<Rigidbody>();
            rb.useGravity = false;
            SphereCollider esfera = go.Add<SphereCollider>();
            esfera.isTrigger = true;
            esfera.radius = 0.3f;
            Projetil p = go.Add<Projetil>();
            p.velocidade = 15f;
            p.permanenciaMaxima = 4f;
            p.alvo = Projetil.Alvo.Jogador;
            p.hitParticle = Particula("HitProjetil");
            p.hitShake = Shake(0.3f);
            p.clipIdImpacto = 22;
            return go;
        }

        /// <summary>The bomber's bomb: a falling ball with a fuse that blinks and explodes on contact, hurting the players.</summary>
        static GameObject BombaInimigo()
        {
            GameObject go = Engine.Prefab("BombaPomba");
            go.Add<MeshRenderer>().sharedMaterial = Material("BombaPomba");
            go.Add<AudioSource>().playOnAwake = false;
            go.Add<Rigidbody>().mass = 1f;
            go.Add<SphereCollider>().radius = 0.3f;
            Bomba b = go.Add<Bomba>();
            b.tempoExplodir = 3f;
            b.tempoPiscando = 1f;
            b.matPiscando = Material("Piscando");
            b.explodirAoColidir = true;
            b.efeitoExplosao = Particula("ExplosaoBomba");
            b.danoExplosao = 20;
            b.alcanceExplosao = 3f;
            b.afetarPlayer = true;
            b.autoDestruicao = true;
            b.screenShake = Shake(0.8f);
            return go;
        }

        /// <summary>The droppings a dying pigeon may leave (PhotonNetwork.InstantiateSceneObject by name): a trigger hurting who stands in it.</summary>
        static GameObject CocoPrefab()
        {
            GameObject go = Engine.Prefab(NomeCoco);
            SphereCollider area = go.Add<SphereCollider>();
            area.isTrigger = true;
            area.radius = 0.8f;
            Filho("Modelo", go).Add<MeshRenderer>().sharedMaterial = Material(NomeCoco);
            Coco coco = go.Add<Coco>();
            coco.tempoPermanencia = 5f;
            return Registrar(go);
        }
    }
}

namespace Host
{
    public static partial class Mapa
    {
        /// <summary>
        /// The other enemy types in InimigoManager's list after the pigeon, with their weights by
        /// round (Inimigo: the round each appears, its base and maximum weight) and the screen dirt the
        /// dirtying pigeon splashes (tag VisaoSuja, FadeImage). The giants' guard posts come with the
        /// barrier that hands them to InimigoManager when it opens (MapaBarracas.cs, BloqueioNorte).
        /// </summary>
        static void InimigosRounds(Cena c)
        {
            Inimigo Tipo(string nome, int pool, int round, float baseP, float maxP)
            {
                Inimigo i = C.Obj(nome, c.inimigoManager.transform).Add<Inimigo>();
                i.prefab = Prefabs.Carregar(nome);
                i.poolSize = pool;
                i.round = round;
                i.probabilidadeBase = baseP;
                i.probabilidadeMaxima = maxP;
                return i;
            }
            c.inimigoManager.inimigos = new[]
            {
                c.inimigoManager.inimigos[0],
                Tipo(Prefabs.PombaBazooka, 8, 2, 10f, 35f),
                Tipo(Prefabs.PombaExplosiva, 8, 2, 8f, 25f),
                Tipo(Prefabs.PombaBomba, 8, 3, 8f, 30f),
                Tipo(Prefabs.PombaCagona, 6, 4, 6f, 20f),
                Tipo(Prefabs.PombaGigante, 4, 5, 3f, 10f),
            };

            Image suja = C.Imagem("VisaoSuja", c.hud, "VisaoSuja");
            suja.sprite = C.Sprite("visao_suja");
            suja.color = new Color(0.45f, 0.35f, 0.2f, 0f);
            suja.gameObject.Add<FadeImage>();
        }
    }
}
