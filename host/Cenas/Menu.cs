// The main menu scene (MenuPrincipal, build index 0), built as the Unity scene holds it: the
// persistent services first, then the 3D menu (camera, its navigation points, the characters and
// the maps), the canvas with the main menu, the two selections, the loading display and the panels
// that later issues fill in. Objects wake in the order they are made here.
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static partial class Menu
    {
        // The entries of MenuPrincipal.transformNavegacoes.
        public const int NavPrincipal = 0, NavOpcoes = 1, NavRunas = 2, NavLoja = 3, NavMapas = 4, NavCarregando = 5, NavPersonagens = 6;
        /// <summary>
        /// Each name becomes a child of "Navegacao" at the matching entry of Mundo's posicoes, so
        /// both arrays are indexed alike. The Nav constants index it. Entries 6 to 8 are the three
        /// characters' points, reached as NavPersonagens + character id; for example, id 2 gives 8,
        /// which is "Personagem03".
        /// </summary>
        static readonly string[] Navegacoes = { "Principal", "Opcoes", "Runas", "Loja", "Mapas", "Carregando", "Personagem01", "Personagem02", "Personagem03" };

        // What the scene's parts point at one another.
        sealed class Cena
        {
            /// <summary>
            /// The canvas made in Interface. Every later panel is created under it, so Interface
            /// must run before them.
            /// </summary>
            public Transform canvas;
            public GameObject menu, carregando;
            public Button botaoJogar, botaoMultiplayer, botaoOpcoes, botaoRunas, botaoLoja;
            public GameObject canvasPersonagem, painelOpcoes;
            public Opcoes opcoes;
            public NetworkManager network;
            /// <summary>
            /// Made in Mundo. Interface, Transicao and the selections write their references into
            /// it, so Mundo must run before them.
            /// </summary>
            public MenuPrincipal menuPrincipal;
            public EventSystem eventSystem;
            public TransitionEffect transicao;
            public Purchaser purchaser;
            public InventarioRunas inventario;
            public SelecaoRunas selecaoRunas;
            public LojaRunas lojaRunas;
            public GameObject painelRunasPersonagem, painelRunas;
            public SelecaoPersonagem selecaoPersonagem;
            public SelecaoMapa selecaoMapa;
            public Lobby lobby;
            public bool multiplayer; // the character choice was opened by Multiplayer
        }

        /// <summary>
        /// Builds the whole scene once, in dependency order. Interface needs menuPrincipal from
        /// Mundo. Runas needs canvasPersonagem from Interface. Personagens needs lojaRunas and
        /// inventario from Runas. Lobby reads selecaoMapa.mapas and selecaoPersonagem immediately.
        /// BotoesMenu passes painelOpcoes and painelRunas by value, so those panels must already
        /// exist. Moving a call earlier can leave one of these fields null.
        /// </summary>
        public static void Construir()
        {
            // A fresh holder for each build. Nothing outside this method keeps it, except the
            // lambdas that capture it for button clicks.
            Cena c = new Cena();
            Servicos(c);
            Mundo(c);
            Interface(c);
            Runas(c);
            Personagens(c);
            Mapas(c);
            Opcoes(c);
            Loja(c);
            Lobby(c);
            BotoesMenu(c);
            // Comes after Interface because it uses c.canvas and c.carregando, and after the
            // panels so the black cover is created later under the canvas than they are.
            Transicao(c);
            Progresso();
            LojaERecompensas(c); // MenuLoja.cs: the store's product buttons, the daily reward and the menu ad
            RunasJanelas(c); // MenuRunas.cs: the rune inventory window, its buttons, the scrolling and the tooltip
            OpcoesEDialogos(c); // MenuOpcoes.cs: loading dialogues, the pigeon's balloon
            Partes(c); // MenuPartes.cs: Submit/Cancel navigation, button and toggle effects, the turning characters, the console
            LobbyPing(c); // MenuLobby.cs: the lobby's ping label
        }

        /// <summary>The services the other scripts find in Awake/Start: Opcoes before Idioma, which reads the language from it.</summary>
        static void Servicos(Cena c)
        {
            // Kept in c so Opcoes(c) can later build the panel whose controls this component
            // reads.
            c.opcoes = C.Obj("Opcoes").Add<Opcoes>();
            C.Obj("Idioma").Add<Idioma>();
            C.Obj("SaveManager").Add<SaveManager>();

            GameObject som = C.Obj("SoundManager");
            // The music source sits on the same object as SoundManager and is handed to it as bgm.
            // It does not play on wake; looping lets one started track repeat.
            AudioSource bgm = som.Add<AudioSource>();
            bgm.playOnAwake = false;
            bgm.loop = true;
            SoundManager soundManager = som.Add<SoundManager>();
            soundManager.sfx = C.Clips("sfx_", 88);
            // The only music clip registered with the manager; the menu's own track is given to
            // MenuPrincipal in Mundo.
            soundManager.musicas = new[] { C.Clip("musica_gameover", 60) };
            soundManager.bgm = bgm;

            C.Obj("AdManager").Add<AdManager>();
            C.Obj("PlayGamesManager").Add<PlayGamesManager>();
            // Kept for Lobby(c), which links the lobby and the network manager to each other.
            c.network = C.Obj("NetworkManager").Add<NetworkManager>();
        }

        /// <summary>The 3D menu: the camera and the points it glides to.</summary>
        static void Mundo(Cena c)
        {
            // One position per entry of Navegacoes, in the same order. If this array were shorter
            // than Navegacoes, the loop below would throw an IndexOutOfRangeException. For
            // example, entry 6, (10, 1.5, -4), is the viewpoint in front of the first character,
            // which Personagem places at (10, 0, 0).
            Vector3[] posicoes =
            {
                new Vector3(0, 2, -10), new Vector3(-8, 2, -10), new Vector3(8, 2, -10), new Vector3(0, 4, -12),
                new Vector3(-20, 4, -6), new Vector3(0, 10, -20),
                new Vector3(10, 1.5f, -4), new Vector3(13, 1.5f, -4), new Vector3(16, 1.5f, -4),
            };
            // The third argument is the tag, "MainCamera". The camera starts at the main menu's
            // point, posicoes[0].
            GameObject camera = C.Obj("Main Camera", null, "MainCamera");
            camera.transform.position = posicoes[NavPrincipal];
            camera.Add<Camera>();
            camera.Add<AudioListener>();

            Transform navegacao = C.Obj("Navegacao").transform;
            Transform[] pontos = new Transform[Navegacoes.Length];
            // Each point is named after its Navegacoes entry and parented under "Navegacao". The
            // array keeps that order, so PosicionarCamera(n) receives index n.
            for (int i = 0; i < pontos.Length; i++) pontos[i] = C.Obj(Navegacoes[i], navegacao, posicoes[i]).transform;

            GameObject eventSystem = C.Obj("EventSystem");
            c.eventSystem = eventSystem.Add<EventSystem>();

            MenuPrincipal menu = C.Obj("MenuPrincipal").Add<MenuPrincipal>();
            menu.bgmClip = C.Clip("bgm_menu", 60);
            menu.cameraPrincipal = camera.transform;
            menu.transformNavegacoes = pontos;
            // With 6 here, character id k maps to navigation point 6 + k, matching the three
            // "PersonagemXX" entries.
            menu.indexPrimeiroPersonagem = NavPersonagens;
            menu.indexCarregandoMapa = NavCarregando;
            // Starts empty; this method gives the menu no loading dialogues.
            menu.dialogosCarregando = new DialogoManager[0];
            menu.eventSystem = c.eventSystem;
            c.menuPrincipal = menu;
        }

        /// <summary>The canvas: main menu, coin balance, loading display and the transition on top.</summary>
        static void Interface(Cena c)
        {
            // The root canvas, with no parent. Interface adds the Canvas component itself, and
            // every menu panel hangs below it.
            GameObject canvas = C.Ui("Canvas", null);
            canvas.Add<Canvas>();
            c.canvas = canvas.transform;

            c.menu = C.Ui("Menu", c.canvas);
            c.botaoJogar = C.Botao("Jogar", c.menu.transform, null, "MENU_JOGAR");
            c.botaoMultiplayer = C.Botao("Multiplayer", c.menu.transform, null, "MENU_MULTIPLAYER");
            c.botaoOpcoes = C.Botao("Opcoes", c.menu.transform, null, "MENU_OPCOES");
            c.botaoRunas = C.Botao("Runas", c.menu.transform, null, "MENU_RUNAS");
            c.botaoLoja = C.Botao("Loja", c.menu.transform, null, "MENU_LOJA");
            // The leaderboard button gets only its component; no onClick listener is added here.
            C.Botao("Leaderboard", c.menu.transform, null, "MENU_LEADERBOARD").gameObject.Add<LeaderboardButtonMobile>();
            Button sair = C.Botao("Sair", c.menu.transform, null, "MENU_SAIR");
            // The listener is the FecharJogo method of a QuitGame component added to that same
            // button, so button and handler live on one object.
            sair.onClick.AddListener(sair.gameObject.Add<QuitGame>().FecharJogo);
            Button link = C.Botao("Facebook", c.menu.transform, null, "MENU_FACEBOOK");
            // As with Sair, the handler is a component added to the button's own object, with
            // OpenFacebook as the listener.
            link.onClick.AddListener(link.gameObject.Add<Link>().OpenFacebook);

            GameObject moedas = C.Ui("Moedas", c.canvas);
            C.Imagem("Icone", moedas.transform).sprite = C.Sprite("moeda");
            C.Texto("Saldo", moedas.transform, "0", null, "SaldoJogador");

            // Created empty here. Runas adds the rune loadout under it, and Personagens adds the
            // rest and then hides it.
            c.canvasPersonagem = C.Ui("SelecaoPersonagem", c.canvas);
            c.carregando = C.Ui("Carregando", c.canvas);
            C.Texto("Texto", c.carregando.transform, "", "MENU_CARREGANDO");
            // Hidden at start. MenuPrincipal and LoadLevel both receive this same object as their
            // loading display.
            c.carregando.SetActive(false);

            C.Obj("MoedaManager").Add<MoedaManager>();

            c.menuPrincipal.carregandoDisplay = c.carregando;
            c.menuPrincipal.botaoJogar = c.botaoJogar.gameObject;
            // Made here, before Personagens, Mapas and Loja, because all three store this single
            // Purchaser.
            c.purchaser = C.Obj("Purchaser").Add<Purchaser>();
        }

        /// <summary>The transition covers the scene when it opens; the menu fades it out once the texts are read.</summary>
        static void Transicao(Cena c)
        {
            GameObject transicao = C.Ui("Transicao", c.canvas);
            // Opaque black, full alpha, blocking raycasts. The scene opens covered and no click
            // reaches the menu beneath until the effect lowers the group.
            transicao.Add<Image>().color = Color.black;
            CanvasGroup grupo = transicao.Add<CanvasGroup>();
            grupo.alpha = 1;
            grupo.blocksRaycasts = true;
            c.transicao = transicao.Add<TransitionEffect>();
            // The effect drives this CanvasGroup, so the Image, the group and the effect share one
            // object.
            c.transicao.canvasGroup = grupo;
            c.menuPrincipal.transitionEffect = c.transicao;

            LoadLevel loadLevel = C.Obj("LoadLevel").Add<LoadLevel>();
            // LoadLevel shares the loading display and transition with MenuPrincipal, so a level
            // load uses the same cover as the menu.
            loadLevel.imagemCarregando = c.carregando;
            loadLevel.transitionEffect = c.transicao;
        }

        /// <summary>
        /// The rune manager (found by the tag RunaManager): the shop, the inventory and the loadout
        /// with their slots. Made before the characters, whose Start unlocks their runes in the
        /// shop. The rune issue fills in the tooltip, the inventory window and its buttons.
        /// </summary>
        static void Runas(Cena c)
        {
            // The rune shop and inventory screen. It starts hidden and is shown by the Runas
            // button through Abrir in BotoesMenu.
            c.painelRunas = C.Ui("Runas", c.canvas);
            C.Texto("Titulo", c.painelRunas.transform, "", "RUNAS_LOJA");
            GameObject slotsLoja = C.Ui("Slots", C.Ui("Loja", c.painelRunas.transform).transform);
            GameObject inventarioPainel = C.Ui("Inventario", c.painelRunas.transform);
            C.Texto("Titulo", inventarioPainel.transform, "", "RUNAS_INVENTARIO");
            GameObject slotsInventario = C.Ui("Slots", inventarioPainel.transform);
            c.painelRunas.SetActive(false);

            // The loadout sits in the character selection.
            c.painelRunasPersonagem = C.Ui("Runas", c.canvasPersonagem.transform);
            C.Texto("Titulo", c.painelRunasPersonagem.transform, "", "RUNAS_SELECAO");
            GameObject slotsSelecao = C.Ui("Slots", c.painelRunasPersonagem.transform);
            // One slot template serves twice: it is cloned three times for the loadout below and
            // given to the inventory as inventarioSlot.
            RunaSlot slotPrefab = PrefabSlotRuna("SlotRuna");
            // Three loadout slots, named Slot1 to Slot3 with index 0 to 2. slotSelecao marks them
            // as loadout slots, not inventory ones.
            for (int i = 0; i < 3; i++)
            {
                RunaSlot slot = Object.Instantiate(slotPrefab, slotsSelecao.transform);
                slot.name = "Slot" + (i + 1);
                slot.index = i;
                slot.slotSelecao = true;
            }

            // Tagged "RunaManager". The database, inventory, loadout and shop components all share
            // this one object.
            GameObject manager = C.Obj("RunaManager", null, "RunaManager");
            manager.Add<RunaDatabase>();
            c.inventario = manager.Add<InventarioRunas>();
            c.inventario.inventarioPanel = inventarioPainel;
            c.inventario.slotPanel = slotsInventario;
            c.inventario.inventarioSlot = slotPrefab;
            // The inventory's rune template has runaSelecao false. The loadout's template at
            // SelecaoRunas is built the same way with true.
            c.inventario.inventarioRuna = PrefabRuna("Runa", false);
            c.inventario.eventSystem = c.eventSystem;

            c.selecaoRunas = manager.Add<SelecaoRunas>();
            c.selecaoRunas.selecaoPainel = c.painelRunasPersonagem;
            c.selecaoRunas.slotPanel = slotsSelecao;
            // SelecaoRunas takes a GameObject, not a RunaData, hence .gameObject.
            c.selecaoRunas.selecaoRuna = PrefabRuna("RunaSelecao", true).gameObject;

            c.lojaRunas = manager.Add<LojaRunas>();
            c.lojaRunas.slotPanel = slotsLoja.transform;
            c.lojaRunas.slotLojaPrefab = PrefabSlotLoja();
            c.lojaRunas.eventSystem = c.eventSystem;

            Button voltar = C.Botao("Voltar", c.painelRunas.transform, null, "MENU_VOLTAR");
            // Only the shop panel gets a Voltar button here; the loadout panel inside the
            // character selection has none.
            Voltar(c, voltar, c.painelRunas);
        }

        /// <summary>
        /// Builds a slot template as a prefab: RectTransform, Image, a Button wired as slot.botao
        /// and the RectTransform wired as slot.rectTransform, all on the one object.
        /// </summary>
        static RunaSlot PrefabSlotRuna(string nome)
        {
            GameObject go = Engine.Prefab(nome);
            RectTransform rect = go.Add<RectTransform>();
            go.Add<Image>();
            RunaSlot slot = go.Add<RunaSlot>();
            slot.botao = go.Add<Button>();
            slot.rectTransform = rect;
            return slot;
        }

        /// <summary>
        /// A rune icon template with an Image, a CanvasGroup and a "Quantidade" text child. The
        /// selecao flag is stored as runaSelecao and is the only difference between the inventory
        /// and loadout versions.
        /// </summary>
        static RunaData PrefabRuna(string nome, bool selecao)
        {
            GameObject go = Engine.Prefab(nome);
            go.Add<RectTransform>();
            go.Add<Image>();
            go.Add<CanvasGroup>();
            C.Texto("Quantidade", go.transform);
            RunaData runa = go.Add<RunaData>();
            runa.runaSelecao = selecao;
            return runa;
        }

        /// <summary>
        /// The shop's slot template: buy button, icon, name, description and price texts, with the
        /// price shown red when coins are short.
        /// </summary>
        static RunaLojaSlot PrefabSlotLoja()
        {
            GameObject go = Engine.Prefab("SlotLoja");
            RunaLojaSlot slot = go.Add<RunaLojaSlot>();
            slot.rectTransform = go.Add<RectTransform>();
            go.Add<Image>();
            slot.botaoCompra = go.Add<Button>();
            slot.runaIcone = C.Imagem("Icone", go.transform);
            slot.textoNome = C.Texto("Nome", go.transform);
            slot.textoDescricao = C.Texto("Descricao", go.transform);
            slot.textoPreco = C.Texto("Preco", go.transform);
            slot.corDinheiroInsuficiente = Color.red;
            Transform avatares = C.Ui("Avatares", go.transform).transform;
            // One avatar per character, three to match Personagens, named Personagem01 to
            // Personagem03. All start hidden.
            slot.avatarPersonagens = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                slot.avatarPersonagens[i] = C.Imagem("Personagem0" + (i + 1), avatares).gameObject;
                slot.avatarPersonagens[i].SetActive(false);
            }
            return slot;
        }

        /// <summary>
        /// The character selection: the three characters on the stage (the first free, the second
        /// for coins, the third for coins or sold as personagem_03) and their canvas. Their ids are
        /// the ones PlayerManager spawns from the "personagemSelecionado" pref.
        /// </summary>
        static void Personagens(Cena c)
        {
            // The characters' stage object is created at the origin; each character is placed
            // along x by its id in Personagem.
            Transform palco = C.Obj("Personagens").transform;
            // Array order equals id order. Only id 0 starts unlocked; prices are 0, 5000 and
            // 10000; only id 2 passes iap, giving product "personagem_03".
            Personagem[] personagens =
            {
                Personagem(c, palco, 0, "PERSONAGEM_GUERREIRA", true, 0, false),
                Personagem(c, palco, 1, "PERSONAGEM_MAGO", false, 5000, false),
                Personagem(c, palco, 2, "PERSONAGEM_MENSAGEIRO", false, 10000, true),
            };

            GameObject canvas = c.canvasPersonagem;
            SelecaoPersonagem selecao = C.Obj("SelecaoPersonagem").Add<SelecaoPersonagem>();
            selecao.personagens = personagens;
            // The inventory panel from Runas, so Runas must have run first.
            selecao.janelaInventario = c.inventario.inventarioPanel;
            selecao.purchaser = c.purchaser;
            selecao.canvas = canvas;
            selecao.menuPrincipal = c.menuPrincipal;
            C.Texto("Titulo", canvas.transform, "", "SELECAO_PERSONAGEM_TITULO");
            Quadro q = NovoQuadro(canvas.transform);
            selecao.fundoImagem = q.fundo;
            selecao.fundoCorDesbloqueado = Color.white;
            selecao.fundoCorBloqueado = Color.gray;
            // A one-element array holding the frame's info image, tinted with the two colors
            // below.
            selecao.infoImagens = new[] { q.info };
            selecao.infoCorDesbloqueado = Color.white;
            selecao.infoCorBloqueado = Color.gray;
            selecao.nomeTexto = q.nome;
            selecao.descricaoTexto = q.descricao;
            selecao.selecaoRunasPanel = c.painelRunasPersonagem;

            C.Botao("Anterior", canvas.transform, selecao.SelecionarAnterior);
            C.Botao("Proximo", canvas.transform, selecao.SelecionarProximo);
            // Online the lobby (Jogar) comes next, where the master picks the map; alone, the map choice.
            selecao.botaoConfirmar = C.Botao("Confirmar", canvas.transform, () =>
            {
                selecao.FecharSelecaoPersonagem();
                if (c.multiplayer)
                {
                    c.menuPrincipal.Jogar();
                }
                else
                {
                    // Point 4, (-20, 4, -6), looks toward mapasParent at (-20, 0, 0), where all
                    // four maps stand.
                    c.menuPrincipal.PosicionarCamera(NavMapas);
                    c.selecaoMapa.AbrirSelecaoMapa();
                }
            }, "MENU_CONFIRMAR").gameObject;
            // Both "Desbloquear" and "DesbloquearMoeda" call the same Desbloquear method; only the
            // second carries a price text.
            selecao.botaoDesbloquear = C.Botao("Desbloquear", canvas.transform, selecao.Desbloquear, "MENU_DESBLOQUEAR").gameObject;
            Button moeda = C.Botao("DesbloquearMoeda", canvas.transform, selecao.Desbloquear);
            selecao.botaoDesbloquearMoeda = moeda.gameObject;
            selecao.textBotaoMoeda = C.Texto("Preco", moeda.transform);
            Button iap = C.Botao("DesbloquearIAP", canvas.transform, selecao.Comprar);
            selecao.botaoDesbloquearIAP = iap.gameObject;
            selecao.textPrecoIAP = C.Texto("Preco", iap.transform);
            Button voltar = C.Botao("Voltar", canvas.transform, null, "MENU_VOLTAR");
            Voltar(c, voltar, canvas);
            // Hidden until AbrirSelecaPersonagem is called from the Jogar or Multiplayer button,
            // or from the map selection's Voltar.
            canvas.SetActive(false);
            c.selecaoPersonagem = selecao;
            c.menuPrincipal.selecaoPersonagem = selecao;
        }

        /// <summary>
        /// chave is "Personagem0" + (id + 1), used as object name, material name and NOME_KEY. The
        /// position is (10 + 3 * id, 0, 0); for example, id 2 gives "Personagem03" at x = 16, in
        /// front of navigation point 8.
        /// </summary>
        static Personagem Personagem(Cena c, Transform palco, int id, string idiomaKey, bool desbloqueado, int preco, bool iap)
        {
            string chave = "Personagem0" + (id + 1);
            GameObject go = C.Obj(chave, palco, new Vector3(10 + 3 * id, 0, 0));
            SkinnedMeshRenderer malha = C.Obj("Modelo", go.transform).Add<SkinnedMeshRenderer>();
            malha.sharedMaterial = new Material(Shader.Find("Standard")) { name = chave };
            Personagem p = go.Add<Personagem>();
            p.meshRenderer = malha;
            p.idPersonagem = id;
            p.lojaRunas = c.lojaRunas;
            // A non-null product id is passed only when iap is true, which makes the item accept
            // IAP in Desbloqueavel.
            Desbloqueavel(p, go, chave, idiomaKey, desbloqueado, preco, iap ? "personagem_03" : null);
            return p;
        }

        /// <summary>The four maps: NOME_KEY is the save key and the scene that Jogar loads.</summary>
        static void Mapas(Cena c)
        {
            // The parent sits at (-20, 0, 0), and each map is created at that same position, so
            // all four overlap in one spot.
            Transform mapasParent = C.Obj("Mapas", null, new Vector3(-20, 0, 0)).transform;
            global::Mapa[] mapas = new global::Mapa[4];
            // The price of each map by index: the first is free, the others cost 3000, 6000 and
            // 10000.
            int[] precos = { 0, 3000, 6000, 10000 };
            for (int i = 0; i < mapas.Length; i++)
            {
                string chave = "Cenario0" + (i + 1);
                GameObject go = C.Obj(chave, mapasParent, mapasParent.position);
                MeshRenderer terreno = C.Obj("Terreno", go.transform).Add<MeshRenderer>();
                terreno.sharedMaterial = new Material(Shader.Find("Standard")) { name = chave };
                global::Mapa mapa = go.Add<global::Mapa>();
                mapa.meshRenderers = new[] { terreno };
                // For example, i = 2 gives "Cenario03", key "CENARIO03", price 6000, locked, and
                // product "mapa_03". Only i = 0 starts unlocked, and only indices 2 and 3 get a
                // product id.
                Desbloqueavel(mapa, go, chave, "CENARIO0" + (i + 1), i == 0, precos[i], i >= 2 ? "mapa_0" + (i + 1) : null);
                mapas[i] = mapa;
            }

            GameObject canvas = C.Ui("SelecaoMapa", c.canvas);
            SelecaoMapa selecao = C.Obj("SelecaoMapa").Add<SelecaoMapa>();
            selecao.mapasParent = mapasParent;
            selecao.mapas = mapas;
            selecao.menuPrincipal = c.menuPrincipal;
            selecao.purchaser = c.purchaser;
            selecao.canvas = canvas;
            C.Texto("Titulo", canvas.transform, "", "SELECAO_MAPA_TITULO");
            Quadro q = NovoQuadro(canvas.transform);
            selecao.fundoImagem = q.fundo;
            selecao.fundoCorDesbloqueado = Color.white;
            selecao.fundoCorBloqueado = Color.gray;
            selecao.infoImagens = new[] { q.info };
            selecao.infoCorDesbloqueado = Color.white;
            selecao.infoCorBloqueado = Color.gray;
            selecao.nomeTexto = q.nome;
            selecao.descricaoTexto = q.descricao;

            C.Botao("Anterior", canvas.transform, selecao.SelecionarAnterior);
            C.Botao("Proximo", canvas.transform, selecao.SelecionarProximo);
            // The single-player play button.
            selecao.botaoConfirmar = C.Botao("Confirmar", canvas.transform, () =>
            {
                selecao.Confirmar();
                selecao.FecharSelecaoMapas();
                c.menuPrincipal.SetMultiplayer(false);
                c.menuPrincipal.Jogar();
            }, "MENU_JOGAR").gameObject;
            selecao.botaoDesbloquear = C.Botao("Desbloquear", canvas.transform, selecao.Desbloquear, "MENU_DESBLOQUEAR").gameObject;
            GameObject msg = C.Texto("MsgDesbloqueio", canvas.transform, "", "SELECAO_MAPA_DESBLOQUEIO").gameObject;
            selecao.msgDesbloqueio = msg;
            Button moeda = C.Botao("DesbloquearMoeda", canvas.transform, selecao.Desbloquear);
            selecao.botaoDesbloquearMoeda = moeda.gameObject;
            selecao.textBotaoMoeda = C.Texto("Preco", moeda.transform);
            Button iap = C.Botao("DesbloquearIAP", canvas.transform, selecao.Comprar);
            selecao.botaoDesbloquearIAP = iap.gameObject;
            selecao.textPrecoIAP = C.Texto("Preco", iap.transform);
            // Not Voltar: back from the map choice returns to the character selection, not the
            // main menu, and does not move the camera.
            C.Botao("Voltar", canvas.transform, () =>
            {
                selecao.FecharSelecaoMapas();
                c.selecaoPersonagem.AbrirSelecaPersonagem();
            }, "MENU_VOLTAR");
            // Hidden until the character selection's Confirmar opens it in single-player mode.
            canvas.SetActive(false);
            c.selecaoMapa = selecao;
        }

        /// <summary>The inspector fields of an unlockable item, with its price display above it.</summary>
        static void Desbloqueavel(ItemDesbloqueavel item, GameObject go, string chave, string idiomaKey, bool desbloqueado, int preco, string productId)
        {
            // The same key string also names the object. For maps it is the scene name, as the
            // Mapas summary states.
            item.NOME_KEY = chave;
            item.idiomaKey = idiomaKey;
            item.desbloqueado = desbloqueado;
            item.preco = preco;
            // The mobile price is always set equal to the normal price.
            item.precoMobile = preco;
            // IAP is accepted exactly when a product id was given; null means coins only.
            item.aceitaIAP = productId != null;
            item.productId = productId;
            item.clipIdComDinheiro = 1;
            item.clipIdSemDinheiro = 5;
            // Each item gets its own new locked material rather than a shared one.
            item.matBloqueado = new Material(Shader.Find("Standard")) { name = "Bloqueado" };
            GameObject display = C.Ui("Preco", go.transform);
            // The price display gets its own Canvas under the item's 3D object, holding a coin
            // icon and the "Valor" text.
            display.Add<Canvas>();
            C.Imagem("Moeda", display.transform).sprite = C.Sprite("moeda");
            item.precoDisplay = display;
            item.precoTexto = C.Texto("Valor", display.transform);
            item.corSuficiente = Color.white;
            item.corInsuficiente = Color.red;
        }

        /// <summary>
        /// Holds the four frame parts that NovoQuadro creates, for the two selections to copy into
        /// their own fields.
        /// </summary>
        struct Quadro { public Image fundo, info; public Text nome, descricao; }

        /// <summary>The frame of a selection: background, info box, name and description.</summary>
        static Quadro NovoQuadro(Transform canvas)
        {
            // A struct local; all four fields are assigned before return, as C# requires for a
            // struct read this way.
            Quadro q;
            q.fundo = C.Imagem("Fundo", canvas);
            q.info = C.Imagem("Info", canvas);
            // Name and description are children of the info box, so they belong to the info image
            // that the selections tint.
            q.nome = C.Texto("Nome", q.info.transform);
            q.descricao = C.Texto("Descricao", q.info.transform);
            return q;
        }

        /// <summary>A back button: closes its panel and returns to the main menu.</summary>
        static void Voltar(Cena c, Button botao, GameObject painel)
        {
            // Runs on click: hides the panel, shows the main menu and moves the camera to point 0.
            // It captures c and painel, not their values at this time.
            botao.onClick.AddListener(() =>
            {
                painel.SetActive(false);
                c.menu.SetActive(true);
                c.menuPrincipal.PosicionarCamera(NavPrincipal);
            });
        }

        /// <summary>The options panel that Opcoes fills in Start.</summary>
        static void Opcoes(Cena c)
        {
            // PainelOpcoes is public because the pause menu builds the same controls; this call
            // adds only the menu's back button.
            GameObject painel = PainelOpcoes(c.opcoes, c.canvas);
            c.painelOpcoes = painel;
            // The back button gets two listeners: UpdateOpcoes(true) from here and the
            // close-and-return listener from Voltar.
            Button voltar = C.Botao("Voltar", painel.transform, () => c.opcoes.UpdateOpcoes(true), "MENU_VOLTAR");
            Voltar(c, voltar, painel);
            painel.SetActive(false);
        }

        /// <summary>The controls Opcoes reads and fills, on a panel "Opcoes": the menu's and the pause menu's.</summary>
        public static GameObject PainelOpcoes(Opcoes opcoes, Transform pai)
        {
            GameObject painel = C.Ui("Opcoes", pai);
            C.Texto("Titulo", painel.transform, "", "OPCOES_TITULO");
            opcoes.volumeSlider = C.Slider("Volume", painel.transform, 1, 1);
            C.Texto("Texto", opcoes.volumeSlider.transform, "", "OPCOES_VOLUME");
            // The new slider value is ignored; UpdateVolume is called and receives no argument.
            opcoes.volumeSlider.onValueChanged.AddListener(v => opcoes.UpdateVolume());
            opcoes.toggleMusica = Alternar("Musica", painel.transform, "OPCOES_MUSICA", opcoes.UpdateMusica);
            opcoes.toggleEfeitos = Alternar("Efeitos", painel.transform, "OPCOES_EFEITOS", opcoes.UpdateEfeitos);
            opcoes.toggleScreenShake = Alternar("ScreenShake", painel.transform, "OPCOES_SCREEN_SHAKE", opcoes.UpdateScreenShake);
            opcoes.toggleLockJoystick = Alternar("TravarJoystick", painel.transform, "OPCOES_TRAVAR_JOYSTICK", opcoes.UpdateLockJoystick);
            opcoes.musicaOnSnapshot = new AudioMixerSnapshot("MusicaOn");
            opcoes.musicaOffSnapshot = new AudioMixerSnapshot("MusicaOff");
            opcoes.efeitosOnSnapshot = new AudioMixerSnapshot("EfeitosOn");
            opcoes.efeitosOffSnapshot = new AudioMixerSnapshot("EfeitosOff");

            // One button per GameLanguage, in its order, labelled with the language's own name.
            Transform idiomas = C.Ui("Idiomas", painel.transform).transform;
            C.Texto("Titulo", idiomas, "", "OPCOES_IDIOMA");
            // Enum.GetNames returns the names ordered by their values, so button i matches the
            // i-th GameLanguage.
            string[] nomes = System.Enum.GetNames(typeof(GameLanguage));
            opcoes.botoesIdiomas = new Button[nomes.Length];
            for (int i = 0; i < nomes.Length; i++)
            {
                // Copied so that each lambda keeps its own index; a C# for-loop variable is shared
                // across iterations, and without the copy every button would pass nomes.Length.
                int idioma = i;
                opcoes.botoesIdiomas[i] = C.Botao(nomes[i], idiomas, () => opcoes.UpdateIdioma(idioma));
                // NomesIdiomas is indexed alongside the enum names, so it needs at least as many
                // entries as GameLanguage has.
                C.Texto("Text", opcoes.botoesIdiomas[i].transform, NomesIdiomas[i]);
            }
            painel.Add<MenuOpcoes>();
            return painel;
        }

        /// <summary>
        /// Builds a toggle that starts on and has a label text. Its bool is dropped, and the given
        /// update method is called with no argument on every change.
        /// </summary>
        static Toggle Alternar(string nome, Transform pai, string key, UnityEngine.Events.UnityAction acao)
        {
            Toggle t = C.Toggle(nome, pai, true);
            C.Texto("Texto", t.transform, "", key);
            t.onValueChanged.AddListener(v => acao());
            return t;
        }

        /// <summary>The coin store: ProductsStore wires the menu's store button in Start. The store issue adds the product buttons.</summary>
        static void Loja(Cena c)
        {
            // The store panel and its purchase and error dialogs, all hidden. ProductsStore gets
            // the menu's Loja button as buttonOpen.
            GameObject painel = C.Ui("Loja", c.canvas);
            C.Texto("Titulo", painel.transform, "", "LOJA_TITULO");
            GameObject carregando = C.Texto("Carregando", painel.transform, "", "MENU_CARREGANDO").gameObject;
            C.Ui("Produtos", painel.transform);
            Button fechar = C.Botao("Fechar", painel.transform, null, "MENU_VOLTAR");

            GameObject compra = C.Ui("Compra", c.canvas);
            Image imagem = C.Imagem("Imagem", compra.transform);
            Text mensagem = C.Texto("Mensagem", compra.transform);
            Button fecharCompra = C.Botao("Fechar", compra.transform);
            compra.SetActive(false);

            GameObject erro = C.Ui("Erro", c.canvas);
            Text textoErro = C.Texto("Mensagem", erro.transform);
            Button fecharErro = C.Botao("Fechar", erro.transform);
            erro.SetActive(false);
            painel.SetActive(false);

            ProductsStore loja = C.Obj("ProductsStore").Add<ProductsStore>();
            loja.purchaser = c.purchaser;
            // Starts with no products.
            loja.products = new ProductButton[0];
            loja.panelStore = painel;
            loja.buttonOpen = c.botaoLoja;
            loja.buttonClose = fechar;
            loja.textLoading = carregando;
            loja.panelPurchase = compra;
            loja.imagePurchase = imagem;
            loja.textProductMessage = mensagem;
            loja.buttonClosePurchase = fecharCompra;
            loja.panelError = erro;
            loja.textError = textoErro;
            loja.buttonCloseError = fecharErro;
        }

        /// <summary>The online lobby's panel, with the entry each player in the room gets.</summary>
        static void Lobby(Cena c)
        {
            // The lobby panel starts hidden. The Multiplayer button is passed to the lobby as
            // buttonConnect.
            GameObject painel = C.Ui("Lobby", c.canvas);
            C.Texto("Titulo", painel.transform, "", "LOBBY_TITULO");
            Lobby lobby = C.Obj("Lobby").Add<Lobby>();
            lobby.network = c.network;
            lobby.selecaoPersonagem = c.selecaoPersonagem;
            lobby.menuPrincipal = c.menuPrincipal;
            lobby.eventSystem = c.eventSystem;
            lobby.panelConnecting = painel;
            lobby.buttonConnect = c.botaoMultiplayer;
            lobby.textConnection = C.Texto("Conexao", painel.transform);
            lobby.textMatch = C.Texto("Partida", painel.transform);
            lobby.textLoading = C.Texto("Carregando", painel.transform, "", "MENU_CARREGANDO").gameObject;
            lobby.textTotalPlayers = C.Texto("Jogadores", painel.transform);
            lobby.entriesScrollView = C.Ui("Entradas", painel.transform);
            lobby.entriesContent = C.Ui("Conteudo", lobby.entriesScrollView.transform).transform;
            lobby.lobbyEntryPrefab = PrefabEntrada();
            lobby.panelMapSelection = C.Ui("Mapas", painel.transform);
            // Same array as the map selection, so toggle i stands for the same map as selection
            // index i.
            lobby.maps = c.selecaoMapa.mapas;
            lobby.toggleMaps = new Toggle[lobby.maps.Length];
            // The ToggleGroup keeps at most one map on; the first toggle starts on, so map 0 is
            // the default.
            ToggleGroup grupo = lobby.panelMapSelection.Add<ToggleGroup>(); // one map on at a time
            for (int i = 0; i < lobby.maps.Length; i++)
            {
                lobby.toggleMaps[i] = C.Toggle(lobby.maps[i].NOME_KEY, lobby.panelMapSelection.transform, i == 0);
                lobby.toggleMaps[i].group = grupo;
                // Label key is the map's key plus "_NOME"; for example, the first map gives
                // "CENARIO01_NOME".
                C.Texto("Texto", lobby.toggleMaps[i].transform, "", lobby.maps[i].idiomaKey + "_NOME");
            }
            lobby.buttonCancel = C.Botao("Cancelar", painel.transform, () =>
            {
                c.menu.SetActive(true);
                c.menuPrincipal.PosicionarCamera(NavPrincipal); // the lobby opens from the character choice
            }, "MENU_CANCELAR");
            painel.SetActive(false);
            // The network manager, the main menu and the scene holder all keep the same Lobby
            // instance.
            c.network.lobby = lobby;
            c.menuPrincipal.lobby = lobby;
            c.lobby = lobby;
        }

        /// <summary>
        /// A player's row in the lobby: nickname (yellow for the local player), three hidden
        /// character images and three rune images, matching three characters and three loadout
        /// slots.
        /// </summary>
        static LobbyEntry PrefabEntrada()
        {
            GameObject go = Engine.Prefab("Entrada");
            go.Add<RectTransform>();
            LobbyEntry entrada = go.Add<LobbyEntry>();
            entrada.textNickname = C.Texto("Nome", go.transform);
            entrada.colorLocalNickname = Color.yellow;
            entrada.characters = new GameObject[3];
            entrada.runeSlots = new Image[3];
            for (int i = 0; i < 3; i++)
            {
                entrada.characters[i] = C.Imagem("Personagem0" + (i + 1), go.transform).gameObject;
                entrada.characters[i].SetActive(false);
                entrada.runeSlots[i] = C.Imagem("Runa" + (i + 1), go.transform);
            }
            return entrada;
        }

        /// <summary>The main menu's buttons; the store, leaderboard, quit and link buttons are wired by their own scripts above.</summary>
        static void BotoesMenu(Cena c)
        {
            MenuPrincipal menu = c.menuPrincipal;
            // Single-player: it clears the local flag so the character Confirmar goes on to the
            // map choice. MenuPrincipal's multiplayer flag is cleared later, by the map Confirmar.
            c.botaoJogar.onClick.AddListener(() =>
            {
                c.menu.SetActive(false);
                c.multiplayer = false;
                c.selecaoPersonagem.AbrirSelecaPersonagem();
            });
            // The character first: its Confirmar goes on to Jogar, which connects to the lobby.
            c.botaoMultiplayer.onClick.AddListener(() =>
            {
                // Both flags are set, so the character Confirmar calls Jogar directly and the menu
                // runs in multiplayer mode.
                c.menu.SetActive(false);
                c.multiplayer = true;
                menu.SetMultiplayer(true);
                c.selecaoPersonagem.AbrirSelecaPersonagem();
            });
            // The options and runes panels must already exist, since Abrir captures the panel
            // reference now.
            Abrir(c, c.botaoOpcoes, c.painelOpcoes, NavOpcoes);
            Abrir(c, c.botaoRunas, c.painelRunas, NavRunas);
        }

        /// <summary>
        /// The listener hides the main menu, shows the target panel and moves the camera to the
        /// given navigation point, such as NavOpcoes (1), point (-8, 2, -10).
        /// </summary>
        static void Abrir(Cena c, Button botao, GameObject alvo, int navegacao)
        {
            botao.onClick.AddListener(() =>
            {
                c.menu.SetActive(false);
                alvo.SetActive(true);
                c.menuPrincipal.PosicionarCamera(navegacao);
            });
        }
    }
}
