// The match scenes Cenario01..Cenario04 (build indices 1..4), one shared builder with each map's
// name and index, built as the Unity scene holds them. Objects wake in the order they are made:
// PlayerManager first (its Awake spawns the chosen character through PhotonNetwork.Instantiate,
// in the offline room the menu's NetworkManager joined), then the managers that read it, then
// the camera, the stage and the HUD the scripts look up by tag, name and child path. Later issues
// add their parts (stalls, hazards, the other enemies and loot) in their own methods.
using Photon.Pun;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using EZCameraShake;
using UnityStandardAssets.CrossPlatformInput;

namespace Host
{
    public static partial class Mapa
    {
        public const int MaxJogadores = 4;

        // What the scene's parts point at one another.
        sealed class Cena
        {
            public int indice;
            public PlayerManager playerManager;
            public GameManager gameManager;
            public InimigoManager inimigoManager;
            public RoundManager roundManager;
            public Score score;
            public LootManager lootManager;
            public RunaManager runaManager;
            public ControleManager controleManager;
            public Transform hud, ui, pontosJogador;
            public GameObject[] playerStats = new GameObject[MaxJogadores];
            public GameObject[] inventarios = new GameObject[MaxJogadores];
            public ToggleCursor cursor;
            public EventSystem eventSystem;
        }

        public static void Construir(int indice)
        {
            Cena c = new Cena { indice = indice };
            Managers(c);
            Camera(c);
            Cenario(c);
            Hud(c);
            Jogador(c);
            Inimigos(c);
            InimigosRounds(c); // PrefabsInimigos.cs: the other enemy types by round, the screen dirt
            Loot(c);
            LootRounds(c); // PrefabsLoot.cs: the potions, ammo box, rune, gift bomb and nest in LootManager
            Controles(c);
            ControlesEntrada(c); // MapaControles.cs: screen places, the joystick's release, the dash input
            Menus(c);
            Fim(c); // MapaFim.cs: the game over menu's title and the captions of the results
            Ajuda(c); // MapaAjuda.cs: the first-play help and the pause menu's help button
            Barracas(c); // MapaBarracas.cs: the weapon, upgrade and character-only stalls, the barrier and its region, the touch to buy
            Perigos(c); // MapaPerigos.cs: the fire, the river's kill zone, the fall-out zone, the fading wall, the test bot's key
            UltimateBotoes(c); // PrefabsUltimates.cs: the HUD ultimate buttons
            Coop(c); // MapaCoop.cs: the local coop character picker
            Transicao(c);
        }

        /// <summary>
        /// The in-match managers, PlayerManager first: GameManager, InimigoManager and Score read
        /// its MaxPlayers and the spawned "Player" in their Awake.
        /// </summary>
        static void Managers(Cena c)
        {
            c.playerManager = C.Obj("PlayerManager").Add<PlayerManager>();
            c.gameManager = C.Obj("GameManager").Add<GameManager>();
            c.gameManager.bgmClip = C.Clip("bgm_Cenario0" + c.indice, 120);
            c.gameManager.bgmVolume = 0.6f;
            c.gameManager.exclusivosArmamentos = new GameObject[0];

            GameObject inimigos = C.Obj("InimigoManager");
            inimigos.Add<PhotonView>();
            c.inimigoManager = inimigos.Add<InimigoManager>();
            c.roundManager = C.Obj("RoundManager").Add<RoundManager>();
            c.roundManager.roundAtual = 1; // the starting round (Start steps back one before the first NextRound)
            GameObject score = C.Obj("Score");
            score.Add<PhotonView>();
            c.score = score.Add<Score>();
            C.Obj("MoedaManager").Add<MoedaManager>();
            c.lootManager = C.Obj("LootManager").Add<LootManager>();

            GameObject runas = C.Obj("RunaManager", null, "RunaManager");
            runas.Add<RunaDatabase>();
            c.runaManager = runas.Add<RunaManager>();

            c.eventSystem = C.Obj("EventSystem").Add<EventSystem>();
            c.gameManager.eventSystem = c.eventSystem;
        }

        /// <summary>
        /// The camera rig: CameraFollow on the rig, the camera (tag MainCamera) below it with the
        /// post-processing the ultimates tint and the shaker the hits shake.
        /// </summary>
        static void Camera(Cena c)
        {
            GameObject rig = C.Obj("CameraRig", null, new Vector3(0f, 20f, -16f));
            GameObject cam = C.Obj("Main Camera", rig.transform, "MainCamera");
            cam.transform.localRotation = Quaternion.Euler(50f, 0f, 0f);
            UnityEngine.Camera camera = cam.Add<UnityEngine.Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 9f;
            cam.Add<AudioListener>();
            PostProcessingBehaviour post = cam.Add<PostProcessingBehaviour>();
            post.profile = ScriptableObject.CreateInstance<PostProcessingProfile>();
            post.profile.name = "Cenario0" + c.indice;
            cam.Add<PostProcessingManager>();
            cam.Add<CameraShaker>();

            CameraFollow follow = rig.Add<CameraFollow>();
            c.pontosJogador = C.Obj("PontosSpawnJogador", null, Vector3.zero).transform;
            follow.playersParent = c.pontosJogador;
        }

        /// <summary>The stage: the floor on layer Chao and the players' spawn points.</summary>
        static void Cenario(Cena c)
        {
            GameObject chao = C.Obj("Chao", null, Vector3.zero);
            chao.layer = LayerMask.NameToLayer("Chao");
            BoxCollider box = chao.Add<BoxCollider>();
            box.center = new Vector3(0f, -0.5f, 0f);
            box.size = new Vector3(200f, 1f, 200f);
            chao.Add<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "Chao_Cenario0" + c.indice };

            Transform[] pontos = new Transform[MaxJogadores];
            for (int i = 0; i < pontos.Length; i++)
                pontos[i] = C.Obj("Ponto" + (i + 1), c.pontosJogador, new Vector3(-3f + 2f * i, 0f, 0f)).transform;
            c.playerManager.pontosSpawnJogador = pontos;
        }

        /// <summary>
        /// The HUD canvas (GameManager.hud): per player the stats and the inventory found by the
        /// tags &lt;id&gt;_PlayerStats and &lt;id&gt;_Inventario (players 2-4 off until they join),
        /// their crosshairs, the scores, the round number, the match coins and the damage vignette.
        /// </summary>
        static void Hud(Cena c)
        {
            GameObject hud = C.Ui("HUDCanvas", null);
            hud.Add<Canvas>();
            hud.Add<CanvasScaler>();
            c.hud = hud.transform;
            c.gameManager.hud = hud;

            for (int i = 1; i <= MaxJogadores; i++)
            {
                C.Imagem(i + "_CrosshairJoystick", c.hud).gameObject.SetActive(false);
                c.playerStats[i - 1] = PlayerStats(i, c.hud);
                c.inventarios[i - 1] = InventarioHud(i, c.hud);
            }
            c.gameManager.playerStats = c.playerStats;
            c.gameManager.inventarios = c.inventarios;
            c.runaManager.runaDisplays = new GameObject[MaxJogadores];
            for (int i = 0; i < MaxJogadores; i++)
                c.runaManager.runaDisplays[i] = c.playerStats[i].transform.Find("Runas").gameObject;

            // Points per player, with the background behind the local one (online).
            GameObject pontos = C.Ui("Pontos", c.hud);
            c.score.textoPontos = new Text[MaxJogadores];
            c.score.backgrounds = new GameObject[MaxJogadores];
            for (int i = 0; i < MaxJogadores; i++)
            {
                GameObject fundo = C.Imagem("Fundo" + (i + 1), pontos.transform).gameObject;
                fundo.SetActive(false);
                c.score.backgrounds[i] = fundo;
                Text t = C.Texto("P" + (i + 1), pontos.transform, "0");
                t.fontSize = 40;
                t.gameObject.SetActive(i == 0);
                c.score.textoPontos[i] = t;
            }

            GameObject round = C.Ui("Round", c.hud);
            c.roundManager.texto = C.Texto("Numero", round.transform, "");
            c.roundManager.texto.fontSize = 60;
            GameObject msgInicio = C.Texto("MsgInicio", c.hud, "", "ROUND_INICIO").gameObject;
            msgInicio.SetActive(false);
            c.roundManager.msgInicio = msgInicio;

            GameObject moedas = C.Ui("Moedas", c.hud);
            C.Imagem("Icone", moedas.transform).sprite = C.Sprite("moeda");
            C.Texto("Saldo", moedas.transform, "0", null, "SaldoPartida");

            c.gameManager.msgPlayerJoin = C.Texto("MsgPlayerJoin", c.hud, "", "COOP_ENTRAR").gameObject;
            c.gameManager.msgPlayerJoinOnline = C.Texto("MsgEsperandoJogadores", c.hud, "", "LOBBY_ESPERANDO").gameObject;

            // The red vignette of a hit and of critical health, with the heartbeat.
            Image dano = C.Imagem("DanoImagem", c.hud, "DanoImagem");
            dano.color = new Color(1f, 0f, 0f, 0f);
            AudioSource coracao = dano.gameObject.Add<AudioSource>();
            coracao.clip = C.Clip("batimento", 1f);
            coracao.loop = true;
            coracao.playOnAwake = false;
            DanoEfeito efeito = dano.gameObject.Add<DanoEfeito>();
            efeito.imageDano = dano;
            efeito.imageVidaCritica = C.Imagem("VidaCritica", dano.transform);
        }

        /// <summary>A player's stats: speed, health, portrait, name, ultimate bar and the equipped runes' icons.</summary>
        static GameObject PlayerStats(int id, Transform hud)
        {
            GameObject stats = C.Ui(id + "_PlayerStats", hud, id + "_PlayerStats");
            C.Imagem("Avatar", stats.transform).gameObject.Add<AvatarJogador>();
            C.Texto("Nome", stats.transform, "P" + id).gameObject.SetActive(false);

            GameObject velocidade = C.Ui("Velocidade", stats.transform);
            C.Imagem("Icone", velocidade.transform);
            C.Texto("VelocidadeText", velocidade.transform, "");

            Slider vida = C.Slider("VidaSlider", stats.transform, 100, 100);
            Transform fillVida = C.Ui("Fill Area", vida.transform).transform;
            C.Imagem("Fill", fillVida).color = new Color(0.3f, 0.9f, 0.3f, 1f);
            C.Texto("VidaInfo", fillVida, "");

            Slider ultimate = C.Slider("UltimateSlider", stats.transform, 1000, 0);
            Transform fillMana = C.Ui("Fill Area", ultimate.transform).transform;
            C.Imagem("Fill", fillMana).color = new Color(0.2f, 0.5f, 1f, 1f);
            C.Texto("ManaInfo", fillMana, "");
            GameObject botaoGrp = C.Ui("BotaoGrp", ultimate.transform);
            C.Botao("Ultimate", botaoGrp.transform, null, "ULTIMATE_USAR");
            C.Texto("Mensagem", ultimate.transform, "", "ULTIMATE_SEM_MANA");

            GameObject runas = C.Ui("Runas", stats.transform);
            for (int i = 0; i < 3; i++) C.Imagem("Runa" + (i + 1), runas.transform);

            stats.SetActive(id == 1);
            return stats;
        }

        /// <summary>A player's inventory: three weapon slots (sorted by name), the weapon's details and the ammo.</summary>
        static GameObject InventarioHud(int id, Transform hud)
        {
            GameObject inventario = C.Ui(id + "_Inventario", hud, id + "_Inventario");
            GameObject armas = C.Ui("Armas", inventario.transform);
            for (int i = 0; i < 3; i++)
            {
                Button botao = C.Botao("SlotArma0" + (i + 1), armas.transform);
                SlotArma slot = botao.gameObject.Add<SlotArma>();
                slot.idSlot = i;
                slot.botaoSlot = botao;
                slot.moldura = botao.GetComponent<Image>();
                slot.molduraPadrao = C.Sprite("moldura");
                slot.molduraAtiva = C.Sprite("moldura_ativa");
                slot.corSlotAtivo = new Color(1f, 0.85f, 0.2f, 1f);
                slot.iconeArma = C.Imagem("Icone", botao.transform);
                slot.iconeArma.gameObject.SetActive(false);
            }
            // The throwing charge bar sits on the third slot.
            GameObject forca = C.Ui("ForcaUI", armas.transform.Find("SlotArma03"));
            C.Slider("Slider", forca.transform, 4, 1).minValue = 1; // the charge ArmaArremesso writes, 1..4
            forca.transform.localScale = Vector3.zero; // hidden by its scale (ArmaArremesso.AtivarUI); kept active so its Slider is found

            GameObject detalhes = C.Ui("Detalhes", inventario.transform);
            DetalhesArma detalhesArma = detalhes.Add<DetalhesArma>();
            GameObject info = C.Ui("Info", detalhes.transform);
            detalhesArma.nome = C.Texto("Nome", info.transform);
            detalhesArma.dano = C.Texto("Dano", detalhes.transform);
            detalhesArma.disparo = C.Texto("Disparo", detalhes.transform);

            GameObject municao = C.Ui("Municao", inventario.transform);
            municao.Add<Municao>();
            C.Texto("Texto", municao.transform, "").fontSize = 40;

            inventario.SetActive(id == 1);
            return inventario;
        }

        /// <summary>The characters PlayerManager spawns by id, and the cursor switcher Arma finds as "UI".</summary>
        static void Jogador(Cena c)
        {
            c.playerManager.personagens = new GameObject[Prefabs.NomesPersonagens.Length];
            for (int i = 0; i < Prefabs.NomesPersonagens.Length; i++)
                c.playerManager.personagens[i] = Prefabs.Carregar(Prefabs.NomesPersonagens[i]);

            GameObject ui = C.Ui("UI", null);
            ui.Add<Canvas>();
            c.ui = ui.transform;
            c.cursor = ui.Add<ToggleCursor>();
            c.cursor.cursorMira = new Texture2D(32, 32) { name = "cursor_mira" };
            c.cursor.usarCentro = true;
            c.cursor.cursorMenu = new Texture2D(32, 32) { name = "cursor_menu" };
            c.cursor.cursorInicial = ToggleCursor.Cursores.Mira;
            c.gameManager.toggleCursor = c.cursor;
        }

        /// <summary>
        /// The enemy spawner: the types it picks from (Inimigo children), the start region whose
        /// children after the first are the spawn points, and the speech bubble it pools.
        /// </summary>
        static void Inimigos(Cena c)
        {
            Inimigo pomba = C.Obj("Pomba", c.inimigoManager.transform).Add<Inimigo>();
            pomba.prefab = Prefabs.Carregar(Prefabs.Pomba);
            pomba.poolSize = 20;
            pomba.probabilidadeBase = 100f;
            pomba.probabilidadeMaxima = 100f;
            pomba.round = 1;
            c.inimigoManager.inimigos = new[] { pomba };

            Transform regiao = C.Obj("RegiaoInicial", null, Vector3.zero).transform;
            C.Obj("Centro", regiao, Vector3.zero);
            Vector3[] pontos = { new Vector3(-25f, 0f, 25f), new Vector3(25f, 0f, 25f), new Vector3(-25f, 0f, -25f), new Vector3(25f, 0f, -25f) };
            for (int i = 0; i < pontos.Length; i++) C.Obj("Spawn" + (i + 1), regiao, pontos[i]);
            c.inimigoManager.regiaoInicial = regiao;
            c.inimigoManager.inimigoHUDTemplate = Prefabs.Carregar(Prefabs.InimigoHud);
        }

        /// <summary>The loot LootManager pools, paired with their floating texts.</summary>
        static void Loot(Cena c)
        {
            c.lootManager.itens = new[] { Prefabs.Carregar(Prefabs.Moeda) };
            c.lootManager.textoItens = new[] { Prefabs.Carregar(Prefabs.TextoMoeda) };
            c.lootManager.poolSizes = new[] { 20 };
        }

        /// <summary>The mobile layout (GameManager.mobileLayoutControl): the floating joystick over its drag zone, the attack, dash and pause buttons.</summary>
        static void Controles(Cena c)
        {
            GameObject layout = C.Ui("ControlesMobile", c.hud);
            c.gameManager.mobileLayoutControl = layout;
            C.Imagem("JoystickZone", layout.transform).gameObject.Add<JoystickZone>();
            GameObject movimento = C.Ui("MovimentoJoystick", layout.transform);
            Joystick joystick = C.Imagem("Joystick", movimento.transform).gameObject.Add<Joystick>();

            ControleManager controle = C.Obj("ControleManager").Add<ControleManager>();
            controle.movimentoJoystick = movimento;
            controle.botaoAtaque = C.Botao("Ataque", layout.transform).gameObject;
            controle.botaoDash = C.Botao("Dash", layout.transform).gameObject;
            controle.botaoDash.SetActive(false);
            Button pause = C.Botao("Pause", layout.transform, c.gameManager.TogglePause);
            controle.botaoPause = pause.gameObject;
            controle.botaoPause.SetActive(false);
            c.controleManager = controle;
        }

        /// <summary>The overlays GameManager opens: pause, the continue-by-ad question and the game over with its results.</summary>
        static void Menus(Cena c)
        {
            GameManager gm = c.gameManager;
            GameObject pause = C.Ui("MenuPause", c.ui);
            C.Texto("Titulo", pause.transform, "", "PAUSE_TITULO");
            Button continuar = C.Botao("Continuar", pause.transform, null, "PAUSE_CONTINUAR");
            gm.botaoContinuar = continuar.gameObject;
            // Each scene holds its Opcoes: the match reads the saved options (shake, joystick lock) from it.
            // Open, the panel is an overlay (the pause button keeps the menu); Continuar closes it as its Voltar does.
            Opcoes opcoes = C.Obj("Opcoes").Add<Opcoes>();
            GameObject painelOpcoes = Menu.PainelOpcoes(opcoes, pause.transform);
            C.Botao("AbrirOpcoes", pause.transform, () => { painelOpcoes.SetActive(true); gm.AdicionarSobreposto(); }, "MENU_OPCOES");
            UnityEngine.Events.UnityAction voltar = () => { opcoes.UpdateOpcoes(true); painelOpcoes.SetActive(false); gm.RemoverSobreposto(); };
            C.Botao("Voltar", painelOpcoes.transform, voltar, "MENU_VOLTAR");
            continuar.onClick.AddListener(() => { if (painelOpcoes.activeSelf) voltar(); gm.DespausarJogo(); });
            painelOpcoes.SetActive(false);
            pause.SetActive(false);
            gm.menuPause = pause;

            GameObject anuncio = C.Ui("DialogoAnuncio", c.ui);
            C.Texto("Pergunta", anuncio.transform, "", "ANUNCIO_CONTINUAR");
            C.Botao("Sim", anuncio.transform, gm.AssistirAnuncio, "MENU_SIM");
            C.Botao("Nao", anuncio.transform, gm.CancelarAnuncio, "MENU_NAO");
            anuncio.SetActive(false);
            gm.dialogoAnuncio = anuncio;

            GameObject gameOver = C.Ui("MenuGameOver", c.ui);
            Resultado resultado = gameOver.Add<Resultado>();
            resultado.txtPontos = C.Texto("Pontos", gameOver.transform, "0");
            resultado.txtRounds = C.Texto("Rounds", gameOver.transform, "1");
            resultado.txtMoedas = C.Texto("Moedas", gameOver.transform, "0");
            resultado.txtBonus = C.Texto("Bonus", gameOver.transform, "0");
            resultado.txtMoedasTotal = C.Texto("MoedasTotal", gameOver.transform, "0");
            resultado.panelRunas = C.Ui("Runas", gameOver.transform);
            GameObject runa = Engine.Prefab("RunaResultado");
            runa.Add<RectTransform>();
            runa.Add<Image>();
            resultado.runaResultado = runa;
            resultado.txtHighScore = C.Texto("NovoRecorde", gameOver.transform, "", "RESULTADO_RECORDE").gameObject;
            resultado.txtHighScore.SetActive(false);
            resultado.botaoRestart = C.Botao("Reiniciar", gameOver.transform, null, "RESULTADO_REINICIAR").gameObject;
            resultado.botaoMenuPrincipal = C.Botao("MenuPrincipal", gameOver.transform, null, "RESULTADO_MENU").gameObject;
            resultado.botaoMenuPrincipalMP = C.Botao("MenuPrincipalMP", gameOver.transform, null, "RESULTADO_MENU").gameObject;
            resultado.botaoMenuPrincipalMP.SetActive(false);
            gameOver.SetActive(false);
            gm.menuGameOver = gameOver;
            gm.botaoRestartGO = resultado.botaoRestart;
            gm.resultado = resultado;
        }

        /// <summary>The transition that covers the scene as it opens, and LoadLevel, which fades it out and loads the next scene behind it (the game over's and the pause menu's buttons).</summary>
        static void Transicao(Cena c)
        {
            GameObject carregando = C.Texto("Carregando", c.ui, "", "MENU_CARREGANDO").gameObject;
            carregando.SetActive(false);

            GameObject transicao = C.Ui("Transicao", c.ui);
            transicao.Add<Image>().color = Color.black;
            CanvasGroup grupo = transicao.Add<CanvasGroup>();
            grupo.alpha = 1f;
            TransitionEffect efeito = transicao.Add<TransitionEffect>();
            efeito.canvasGroup = grupo;

            LoadLevel loadLevel = C.Obj("LoadLevel").Add<LoadLevel>();
            loadLevel.imagemCarregando = carregando;
            loadLevel.transitionEffect = efeito;
            Resultado resultado = c.gameManager.resultado;
            resultado.botaoRestart.GetComponent<Button>().onClick.AddListener(loadLevel.CarregarLevelAtual);
            resultado.botaoMenuPrincipal.GetComponent<Button>().onClick.AddListener(() => loadLevel.CarregarLevel("MenuPrincipal"));
            resultado.botaoMenuPrincipalMP.GetComponent<Button>().onClick.AddListener(() => loadLevel.CarregarLevel("MenuPrincipal"));
            // Leaving from the pause menu credits the match's coins and bonus and saves the runes, then
            // resumes time, which the transition's fade runs on, and loads the menu.
            C.Botao("MenuPrincipal", c.gameManager.menuPause.transform, () =>
            {
                c.gameManager.SalvarProgresso();
                c.gameManager.DespausarJogo();
                loadLevel.CarregarLevel("MenuPrincipal");
            }, "RESULTADO_MENU");
        }
    }
}
