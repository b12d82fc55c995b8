// The match's assets, made once at the start as the project holds them: the Photon prefabs in
// Resources (found by name by PhotonNetwork.Instantiate and by the map scenes), their effects and
// animator controllers. Each group has its own method; later issues add theirs.
using Photon.Pun;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

namespace Host
{
    public static partial class Prefabs
    {
        // The characters by id (PlayerManager.personagens, the "personagemSelecionado" pref).
        public static readonly string[] NomesPersonagens = { "Guerreira", "Mago", "Mensageiro" };
        public const string Pomba = "Pomba", Moeda = "Moeda", TextoMoeda = "TextoMoeda", InimigoHud = "InimigoHUD";

        public static void Registrar()
        {
            Armas();
            Personagens();
            Inimigos();
            Loot();
            PrefabsInimigos(); // PrefabsInimigos.cs: the other enemies, their shots, bombs and droppings
            PrefabsLoot(); // PrefabsLoot.cs: the other loot, the nest, the pigeons' loot table
            PrefabsRunas(); // PrefabsRunas.cs: the rune prefabs and icons
            ArmasDistancia(); // PrefabsArmasDistancia.cs: the guns, launcher, throwables and consumables
            PrefabsUltimates(); // PrefabsUltimates.cs: the ultimates' daggers, ice and bombs
            ReviveCoopJogadores(); // MapaCoop.cs: the characters' coop revive trigger
            ArmasCorpo(); // PrefabsArmasCorpo.cs: the sword's rift and blast, the staffs and their spells
        }

        /// <summary>A prefab as the scenes reference it (Resources/&lt;nome&gt;).</summary>
        public static GameObject Carregar(string nome)
        {
            return Resources.Load<GameObject>(nome);
        }

        static GameObject Registrar(GameObject prefab)
        {
            Resources.Register(prefab.name, prefab);
            return prefab;
        }

        static GameObject Filho(string nome, GameObject pai, Vector3 posicao = default(Vector3))
        {
            GameObject go = Engine.Prefab(nome, pai.transform);
            go.transform.localPosition = posicao;
            return go;
        }

        static Material Material(string nome)
        {
            return new Material(Shader.Find("Standard")) { name = nome };
        }

        static ScreenShake Shake(float magnitude, float roughness = 4f, float fadeIn = 0.1f, float fadeOut = 0.3f)
        {
            return new ScreenShake { magnitude = magnitude, roughness = roughness, fadeInTime = fadeIn, fadeOutTime = fadeOut };
        }

        /// <summary>A particle effect asset (not simulated: it only has to exist where the scripts pool or spawn it).</summary>
        static GameObject Particula(string nome)
        {
            GameObject go = Engine.Prefab(nome);
            go.Add<ParticleSystem>();
            return go;
        }

        /// <summary>A child effect kept off until a script switches it on.</summary>
        static GameObject Efeito(string nome, GameObject pai)
        {
            GameObject go = Filho(nome, pai);
            go.Add<ParticleSystem>();
            go.SetActive(false);
            return go;
        }

        // ---------------------------------------------------------------- weapons

        /// <summary>The starting weapons, instantiated by Inventario through PhotonNetwork (armasObj) into the hand.</summary>
        static void Armas()
        {
            Espada();
            Cajado();
            Pistola();
        }

        static GameObject NovaArma(string nome)
        {
            GameObject go = Engine.Prefab(nome);
            go.Add<PhotonView>();
            go.Add<MeshRenderer>().sharedMaterial = Material(nome);
            AudioSource som = go.Add<AudioSource>();
            som.playOnAwake = false;
            return go;
        }

        static void Campos(Arma arma, string key, int dano, float tempoAtaque)
        {
            arma.icone = C.Sprite("icone_" + arma.name);
            arma.spriteCrosshair = C.Sprite("mira_" + arma.name);
            arma.cursorCrosshair = new Texture2D(32, 32) { name = "cursor_" + arma.name };
            arma.NOME_KEY = key;
            arma.armaRoot = arma.transform;
            arma.dano = dano;
            arma.tempoAtaque = tempoAtaque;
        }

        /// <summary>The warrior's sword: a trigger blade in front of the hand, the charged blast (Explosivo), the trail.</summary>
        static void Espada()
        {
            GameObject go = NovaArma("Espada");
            go.Add<ParticleSystem>().playOnAwake = false;
            BoxCollider lamina = go.Add<BoxCollider>();
            lamina.isTrigger = true;
            lamina.center = new Vector3(0f, 0f, 0.8f);
            lamina.size = new Vector3(0.3f, 0.3f, 1.6f);

            Explosivo explosivo = go.Add<Explosivo>();
            explosivo.efeitoExplosao = Particula("ExplosaoEspada");
            explosivo.afetarInimigo = true;
            explosivo.danoExplosao = 50;
            explosivo.alcanceExplosao = 5f;
            explosivo.screenShake = Shake(1.5f);

            TrailRenderer trail = Filho("Rastro", go, new Vector3(0f, 0f, 1.6f)).Add<TrailRenderer>();
            trail.enabled = false;

            Espada espada = go.Add<Espada>();
            Campos(espada, "ARMA_ESPADA", 20, 0.25f);
            espada.utilizaPente = false;
            espada.utilizaMunicao = false;
            espada.clipIdSwings = new[] { 50, 51, 52 };
            espada.clipIdEspecialCarregando = 53;
            espada.clipIdEspecialPronto = 55;
            espada.particulasHit = Particula("HitEspada");
            espada.trailRenderer = trail;
            espada.hitScreenShake = Shake(0.3f);
            espada.comboScreenShake = Shake(0.8f);
            espada.matHit = Material("Hit");
            Registrar(go);
        }

        /// <summary>
        /// The mage's staff: casts a spell (Magia) from its tip, paid with the ultimate bar's mana; built as
        /// the other staffs (NovoCajado), with a cheaper spell and a special of the spell's own size.
        /// </summary>
        static void Cajado()
        {
            Cajado cajado = NovoCajado<Cajado>("Cajado", "ARMA_CAJADO", "MagiaCajado", NovaMagia<Magia>);
            cajado.magiaEspecialProjetil.transform.localScale = Vector3.one;
            cajado.manaMagia = 10;
        }

        /// <summary>The messenger's pistol: a hitscan gun with tracer, muzzle flash and impact pools; the starting one never runs dry.</summary>
        static void Pistola()
        {
            GameObject go = NovaArma("Pistola");
            Transform cano = Filho("Cano", go, new Vector3(0f, 0.1f, 0.4f)).transform;
            Pistola pistola = go.Add<Pistola>();
            Campos(pistola, "ARMA_PISTOLA", 20, 0.25f);
            pistola.municaoPente = 12;
            pistola.municaoMaxima = 120;
            pistola.municaoInfinita = true;
            pistola.alcance = 50f;
            pistola.muzzlePoint = cano;
            pistola.hitParticle = Particula("ImpactoTiro");
            pistola.muzzleParticle = Particula("FlashTiro");
            GameObject tracer = Particula("TracerTiro");
            tracer.Add<EffectTracer>().particle = tracer.GetComponent<ParticleSystem>();
            pistola.tracerParticle = tracer;
            pistola.tiroScreenShake = Shake(0.2f);
            pistola.clipIdAtaque = 40;
            pistola.clipIdHit = 42;
            Registrar(go);
        }

        // ---------------------------------------------------------------- characters

        /// <summary>The three characters by id: the warrior (sword), the mage (staff) and the messenger (pistol), one ultimate each.</summary>
        static void Personagens()
        {
            GameObject hud = JogadorHud();

            GameObject guerreira = Personagem(NomesPersonagens[0], "Espada", hud, Controlador("Guerreira", 0));
            UltimateGuerreira ug = guerreira.Add<UltimateGuerreira>();
            Ultimate(ug);

            GameObject mago = Personagem(NomesPersonagens[1], "Cajado", hud, Controlador("Mago", 1));
            UltimateMago um = mago.Add<UltimateMago>();
            Ultimate(um);

            GameObject mensageiro = Personagem(NomesPersonagens[2], "Pistola", hud, Controlador("Mensageiro", 2));
            UltimateMensageiro ue = mensageiro.Add<UltimateMensageiro>();
            Ultimate(ue);
            ue.forcaMinima = 300f;
            ue.forcaMaxima = 600f;
        }

        static GameObject Personagem(string nome, string arma, GameObject hud, AnimatorController controlador)
        {
            GameObject go = Engine.Prefab(nome);
            go.tag = "Player";
            go.layer = LayerMask.NameToLayer("Jogador");

            Rigidbody corpo = go.Add<Rigidbody>();
            corpo.mass = 1f;
            CapsuleCollider capsula = go.Add<CapsuleCollider>();
            capsula.center = new Vector3(0f, 1f, 0f);
            capsula.radius = 0.5f;
            capsula.height = 2f;
            go.Add<Animator>().controller = controlador;
            go.Add<PhotonView>();
            go.Add<IdentificadorPlayer>();

            Filho("Modelo", go).Add<SkinnedMeshRenderer>().sharedMaterial = Material(nome);
            GameObject sombra = Filho("SombraMobile", go);
            GameObject mao = Filho("Mao", go, new Vector3(0.4f, 1.1f, 0.5f));
            GameObject upgrade = Efeito("ParticulasUpgrade", go);

            // The magnet's trigger (tag Ima), off until the magnet rune turns it on.
            GameObject ima = Filho("Ima", go);
            ima.tag = "Ima";
            SphereCollider imaTrigger = ima.Add<SphereCollider>();
            imaTrigger.isTrigger = true;
            imaTrigger.radius = 6f;
            imaTrigger.enabled = false;
            go.Add<LootIma>().trigger = imaTrigger;

            MovimentoJogador movimento = go.Add<MovimentoJogador>();
            movimento.velocidade = 6f;
            movimento.particulasUpgrade = upgrade;
            movimento.sombraMobile = sombra;

            VidaJogador vida = go.Add<VidaJogador>();
            vida.vidaMaxima = 100;
            vida.avatar = C.Sprite("avatar_" + nome);
            vida.particulasRevivido = Particula("Revivido" + nome);
            vida.particulasInvencivel = Particula("Invencivel" + nome);
            vida.particulasUpgrade = upgrade;
            vida.corSliderRevivendo = new Color(1f, 0.8f, 0.2f, 1f);
            vida.danoScreenShake = Shake(0.6f);
            vida.jogadorHUD = hud.GetComponent<JogadorHUD>();
            vida.collidersJogador = new Collider[] { capsula };

            Inventario inventario = go.Add<Inventario>();
            inventario.posicaoInventario = mao;
            inventario.armasObj = new GameObject[] { Carregar(arma), null, null };
            inventario.particulasUpgrade = upgrade;

            return Registrar(go);
        }

        static void Ultimate(Ultimate ultimate)
        {
            ultimate.maximo = 1000;
            ultimate.clipIdUltimateLiberado = 30;
            ultimate.clipIdUltimate = 31;
            PostProcessingProfile perfil = ScriptableObject.CreateInstance<PostProcessingProfile>();
            perfil.name = "Ultimate" + ultimate.name;
            perfil.colorGrading.enabled = true;
            ultimate.profileUltimate = perfil;
            ultimate.ultimateScreenShake = Shake(0.5f, 2f, 0.5f, 1f);
        }

        /// <summary>The name and bars over a player's head (coop); kept off in single-player.</summary>
        static GameObject JogadorHud()
        {
            GameObject go = Engine.Prefab("JogadorHUD");
            go.Add<Canvas>();
            JogadorHUD hud = go.Add<JogadorHUD>();
            hud.nomeText = C.Texto("Nome", go.transform);
            GameObject barras = C.Ui("Barras", go.transform);
            hud.barras = barras;
            hud.vidaImage = C.Imagem("Fill", C.Imagem("Vida", barras.transform).transform);
            hud.manaImage = C.Imagem("Fill", C.Imagem("Mana", barras.transform).transform);
            hud.defaultColor = new Color(0.3f, 0.9f, 0.3f, 1f);
            go.SetActive(false);
            return go;
        }

        /// <summary>
        /// The characters' animator controller: locomotion, death and revive, the sword's four-step
        /// combo (each step entered from the one before it) with its charged special, the gun and
        /// crossbow poses, and the ultimate. The animation events call Inventario.IniciarAtaque /
        /// FinalizarAtaque / Especial (the sword's and staff's attack moments) and
        /// UltimateMago.IniciarUltimate.
        /// </summary>
        static AnimatorController Controlador(string nome, int id)
        {
            AnimatorController a = new AnimatorController(nome);
            a.AddState("Idle");
            a.AddState("reviver", 1f).OnTrigger("reviver");
            a.AddState("morrer", 1f, "morto").OnTrigger("morrer");
            a.AddState("morto", 3600f);
            if (id == 0) a.AddState("ultimate").WhenBool("usandoUltimate");
            if (id == 1) a.AddState("ultimate", 1.2f).OnTrigger("ativarUltimate").Event(0.3f, "IniciarUltimate");

            a.AddState("especial", 0.8f).WhenBool("ativarEspecial").Event(0.4f, "Especial").Event(0.7f, "FinalizarAtaque");
            a.AddState("segurandoEspecial").WhenBool("segurandoEspecial");
            a.AddState("ataque4", 0.7f).WhenBool("ataque4").From("ataque3")
                .Event(0.05f, "IniciarAtaque").Event(0.35f, "Especial").Event(0.5f, "FinalizarAtaque");
            a.AddState("ataque3", 0.5f).WhenBool("ataque3").From("ataque2").Event(0.05f, "IniciarAtaque").Event(0.35f, "FinalizarAtaque");
            a.AddState("ataque2", 0.5f).WhenBool("ataque2").From("ataque1").Event(0.05f, "IniciarAtaque").Event(0.35f, "FinalizarAtaque");
            a.AddState("ataque1", 0.5f).WhenBool("ataque1").Event(0.05f, "IniciarAtaque").Event(0.35f, "FinalizarAtaque");

            if (id == 1) a.AddState("atacar", 0.3f).OnTrigger("atacar").Event(0.1f, "IniciarAtaque");
            a.AddState("atirar", 0.2f).OnTrigger("atirar");
            a.AddState("segurandoArmaDistancia").WhenBool("segurandoArmaDistancia");
            a.AddState("correr").WhenBool("idle", false);
            return a;
        }

        // ---------------------------------------------------------------- enemies

        static void Inimigos()
        {
            InimigoHUD();
            PombaComum();
        }

        /// <summary>The speech bubble InimigoManager pools (inimigoHUDTemplate).</summary>
        static void InimigoHUD()
        {
            GameObject go = Engine.Prefab(InimigoHud);
            go.Add<Canvas>();
            InimigoHUD hud = go.Add<InimigoHUD>();
            Image balao = C.Imagem("Balao", go.transform);
            hud.balaoDialogo = balao.gameObject;
            hud.textoDialogo = C.Texto("Texto", balao.transform);
            hud.curvaPopIn = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.7f, 1.1f), new Keyframe(1f, 1f));
            Registrar(go);
        }

        /// <summary>
        /// The chasing pigeon: a NavMeshAgent walking to the nearest player, a body collider, the
        /// peck's trigger sphere (AtaqueInimigo), health with its hit flash and death effects, the
        /// loot table, and its animator (IsRunning, Die with the events EfeitosMorte/Destruir that
        /// return it to its pool, Ataque).
        /// </summary>
        static void PombaComum()
        {
            GameObject go = Engine.Prefab(Pomba);
            go.tag = "Inimigo";
            go.layer = LayerMask.NameToLayer("Atiravel");

            GameObject modelo = Filho("Modelo", go);
            SkinnedMeshRenderer malha = modelo.Add<SkinnedMeshRenderer>();
            malha.sharedMaterial = Material(Pomba);
            GameObject sombra = Filho("SombraMobile", go);

            CapsuleCollider corpo = go.Add<CapsuleCollider>();
            corpo.center = new Vector3(0f, 0.75f, 0f);
            corpo.radius = 0.4f;
            corpo.height = 1.5f;
            SphereCollider alcance = go.Add<SphereCollider>();
            alcance.isTrigger = true;
            alcance.center = new Vector3(0f, 0.75f, 0f);
            alcance.radius = 1.2f;
            Rigidbody rb = go.Add<Rigidbody>();
            rb.isKinematic = true;
            rb.useGravity = false;

            NavMeshAgent nav = go.Add<NavMeshAgent>();
            nav.speed = 4.5f;
            nav.angularSpeed = 360f;
            nav.stoppingDistance = 1f;
            nav.radius = 0.4f;

            AnimatorController a = new AnimatorController(Pomba);
            a.AddState("Idle");
            a.AddState("Morte", 1f).OnTrigger("Die").Event(0.4f, "EfeitosMorte").Event(0.9f, "Destruir");
            a.AddState("Ataque", 0.5f).OnTrigger("Ataque");
            a.AddState("Correndo").WhenBool("IsRunning");
            go.Add<Animator>().controller = a;
            go.Add<PhotonView>();

            VidaInimigo vida = go.Add<VidaInimigo>();
            vida.pontuacao = 20;
            vida.materialDano = Material("Dano");
            vida.skinnedMeshRender = malha;
            vida.meshRenders = new MeshRenderer[0];
            vida.meshesDanificadas = new MeshRenderer[0];
            vida.triggersVida = new int[0];
            vida.particulasHit = Particula("HitPomba");
            vida.particulasMorto = Particula("PenasPomba");
            vida.altura = 0.75f;
            vida.shakeTransform = modelo.transform;

            LootDrop loot = go.Add<LootDrop>();
            loot.probabilidades = new[] { 60f, 40f };
            loot.nomeItens = new[] { "", Moeda };

            go.Add<MovimentoInimigo>().sombraMobile = sombra;
            AtaqueInimigo ataque = go.Add<AtaqueInimigo>();
            ataque.tempoDeAtaque = 0.5f;
            ataque.dano = 10;
            Registrar(go);
        }

        // ---------------------------------------------------------------- loot

        /// <summary>The items LootManager pools, each with its floating text.</summary>
        static void Loot()
        {
            TextoLoot(TextoMoeda, "+5");

            GameObject moeda = Engine.Prefab(Moeda);
            moeda.transform.position = new Vector3(0f, 0.5f, 0f); // the drop's offset above the ground
            SphereCollider trigger = moeda.Add<SphereCollider>();
            trigger.isTrigger = true;
            trigger.radius = 0.5f;
            Dinheiro dinheiro = moeda.Add<Dinheiro>();
            dinheiro.moedas = 5;
            dinheiro.pontos = 10;
            dinheiro.tempoPickup = 10f;
            dinheiro.meshRenderer = Filho("Modelo", moeda).Add<MeshRenderer>();
            dinheiro.clipIdColeta = 20;
            dinheiro.nomeTextoLoot = TextoMoeda;
            Registrar(moeda);
        }

        static void TextoLoot(string nome, string texto)
        {
            GameObject go = Engine.Prefab(nome);
            go.Add<Canvas>();
            TextoLoot t = go.Add<TextoLoot>();
            t.tempo = 0.5f;
            t.multiplicadorY = 1f;
            C.Texto("Texto", go.transform, texto);
            Registrar(go);
        }
    }
}
