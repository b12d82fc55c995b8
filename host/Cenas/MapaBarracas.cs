// The match's stalls, bought by touching them (CameraTouch on the main camera casts the touch on
// layer ItemPartida) while the player stands in their trigger: a weapon stall selling the
// TriShotgun west of the spawn, a stall selling +50 maximum health north-east of it, each
// character's stalls shown only while it plays (GameManager.exclusivosArmamentos), the map's
// own weapon and upgrade stalls in a row west and east of the spawn (BarracasPorMapa) and, north
// of them, a barrier whose opening adds the region behind it (spawn points and guard posts) to
// InimigoManager. Each stall holds its price canvas (off until the player walks in).
using Photon.Pun;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace Host
{
    public static partial class Mapa
    {
        public static readonly Vector3 PosicaoBarracaArma = new Vector3(-8f, 0f, 0f), PosicaoBarracaVida = new Vector3(3f, 0f, 4f),
            PosicaoBloqueio = new Vector3(3f, 0f, 10f), PosicaoRegiaoNorte = new Vector3(3f, 0f, 24f);
        public const int ClipSemDinheiro = 24, ClipCompra = 25;

        static void Barracas(Cena c)
        {
            GameObject.FindWithTag("MainCamera").Add<CameraTouch>();

            BarracaArmamento("BarracaArma", PosicaoBarracaArma, Prefabs.Shotgun, 500, 5);
            Feira("BarracaVida", PosicaoBarracaVida, "BARRACA_VIDA", BarracaFeira.PowerUp.VidaMaxima);

            // Each character's own stalls under one object (GameManager.exclusivosArmamentos), shown while it
            // plays: a weapon it does not start with, and the map's weapons only its animator fires (Donos).
            string[] exclusivas = { "Pistola", "Espada", "Espada" };
            Transform[] grupos = new Transform[Prefabs.NomesPersonagens.Length];
            c.gameManager.exclusivosArmamentos = new GameObject[grupos.Length];
            for (int i = 0; i < grupos.Length; i++)
            {
                grupos[i] = C.Obj("Exclusivos" + Prefabs.NomesPersonagens[i]).transform;
                c.gameManager.exclusivosArmamentos[i] = grupos[i].gameObject;
                BarracaArmamento("BarracaExclusiva" + Prefabs.NomesPersonagens[i], new Vector3(-14f, 0f, 0f), exclusivas[i], 800, 1, grupos, i);
            }

            // The map's own stalls, west and east of the spawn in turn, past the character-only stall and the
            // house; a weapon for two characters has a stall in each one's group, the second 5 units south.
            string[] barracas = BarracasPorMapa[c.indice - 1];
            for (int i = 0; i < barracas.Length; i++)
            {
                Vector3 posicao = new Vector3((i % 2 == 0 ? -1f : 1f) * (20f + 6f * (i / 2)), 0f, 0f);
                if (System.Enum.TryParse(barracas[i], out BarracaFeira.PowerUp upgrade))
                {
                    Feira("Barraca" + barracas[i], posicao, "BARRACA_" + barracas[i].ToUpperInvariant(), upgrade);
                    continue;
                }
                int[] donos = Donos(Prefabs.Carregar(barracas[i]));
                for (int d = 0; d < donos.Length; d++)
                    BarracaArmamento("Barraca" + barracas[i], posicao + new Vector3(0f, 0f, -5f * d), barracas[i], 500, 5, grupos, donos[d]);
            }

            BloqueioNorte();
        }

        // Each map's own stalls: the weapons by prefab name, BarracaFeira's upgrades by name. Every
        // map can be opened (Cenario01 from the start, the others with coins).
        static readonly string[][] BarracasPorMapa =
        {
            new[] { Prefabs.CajadoExplosivo, Prefabs.CajadoFogo, Prefabs.CajadoGelo, Prefabs.CajadoEsferas, "DanoArma", "TempoDisparo" },
            new[] { Prefabs.Arco, Prefabs.ArcoComum, Prefabs.Lancador, "Municao", "DanoArma" },
            new[] { Prefabs.Bombas, Prefabs.BombasEspeciais, Prefabs.BombasFogo, Prefabs.BombasGelo, Prefabs.BombasFenda, Prefabs.Pipocas },
            new[] { Prefabs.FrascoVida, Prefabs.FrascoMana, "VelocidadeJogador", "TempoDisparo", "Municao" },
        };

        /// <summary>
        /// The characters whose animator fires <paramref name="arma"/> (-1: all): both a staff and a projectile
        /// weapon set "atacar", whose event is the mage's IniciarAtaque and the others' UsarArmaAtual.
        /// </summary>
        static int[] Donos(GameObject arma) =>
            arma.GetComponent<Cajado>() != null ? new[] { 1 } : arma.GetComponent<ArmaProjetil>() != null ? new[] { 0, 2 } : new[] { -1 };

        /// <summary>
        /// A stall selling the weapon prefab <paramref name="arma"/> under its own name, with the buyer's portrait (coop)
        /// on its price canvas; with a character, in that character's group (of <paramref name="grupos"/>) and sold to it alone in coop.
        /// </summary>
        static void BarracaArmamento(string nome, Vector3 posicao, string arma, int preco, int quantidade, Transform[] grupos = null, int idPersonagem = -1)
        {
            GameObject prefab = Prefabs.Carregar(arma);
            Armamento item = Barraca<Armamento>(nome, posicao, prefab.GetComponent<Arma>().NOME_KEY, preco, quantidade, new Vector3(4f, 3f, 4f));
            item.armamento = prefab;
            item.avatarPersonagem = C.Imagem("Avatar", item.canvasUI.transform).gameObject;
            if (idPersonagem < 0) return;
            item.transform.SetParent(grupos[idPersonagem], true);
            item.idPersonagem = idPersonagem;
            item.avatarPersonagem.GetComponent<Image>().sprite = C.Sprite("avatar_" + Prefabs.NomesPersonagens[idPersonagem]);
        }

        /// <summary>A stall selling <paramref name="upgrade"/>, with the panel it shows instead when the held weapon does not take it.</summary>
        static void Feira(string nome, Vector3 posicao, string key, BarracaFeira.PowerUp upgrade)
        {
            BarracaFeira feira = Barraca<BarracaFeira>(nome, posicao, key, 1000, 5, new Vector3(4f, 3f, 4f));
            feira.upgrade = upgrade;
            GameObject incompativel = C.Ui("CanvasIncompativel", feira.transform);
            incompativel.Add<Canvas>();
            C.Texto("Texto", incompativel.transform, "", "BARRACA_INCOMPATIVEL");
            incompativel.SetActive(false);
            feira.canvasIncompativel = incompativel;
        }

        /// <summary>A stall: tag Item on layer ItemPartida, the trigger the player stands in, its world-space price canvas.</summary>
        static T Barraca<T>(string nome, Vector3 posicao, string key, int preco, int quantidade, Vector3 area) where T : ItemPartida
        {
            GameObject go = C.Obj(nome, null, "Item");
            go.transform.position = posicao;
            go.layer = LayerMask.NameToLayer("ItemPartida");
            BoxCollider trigger = go.Add<BoxCollider>();
            trigger.isTrigger = true;
            trigger.center = new Vector3(0f, area.y / 2f, 0f);
            trigger.size = area;
            C.Obj("Modelo", go.transform).Add<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = nome };

            GameObject canvas = C.Ui("CanvasPreco", go.transform);
            canvas.transform.localPosition = new Vector3(0f, area.y + 0.5f, 0f);
            canvas.Add<Canvas>();
            canvas.SetActive(false);

            T item = go.Add<T>();
            item.NOME_KEY = key;
            item.preco = preco;
            item.quantidade = quantidade;
            item.clipIdSemDinheiro = ClipSemDinheiro;
            item.clipIdComDinheiro = ClipCompra;
            item.canvasUI = canvas;
            item.nomeTexto = C.Texto("Nome", canvas.transform);
            item.precoTexto = C.Texto("Preco", canvas.transform);
            return item;
        }

        /// <summary>
        /// The barrier north of the stalls: its animator opens on Liberar; behind it, the north
        /// region (child 0 its centre, then its spawn points) and two guard posts.
        /// </summary>
        static void BloqueioNorte()
        {
            Bloqueio bloqueio = Barraca<Bloqueio>("Bloqueio", PosicaoBloqueio, "BLOQUEIO_NOME", 500, 1, new Vector3(6f, 3f, 4f));
            GameObject go = bloqueio.gameObject;
            go.Add<PhotonView>();
            go.Add<NavMeshObstacle>();
            AnimatorController a = new AnimatorController("Bloqueio");
            a.AddState("Fechado");
            a.AddState("Aberto", 3600f, "Aberto").OnTrigger("Liberar");
            go.Add<Animator>().controller = a;
            bloqueio.bloqueioAnimado = true;
            bloqueio.bloqueioScreenShake = new ScreenShake { magnitude = 2f, roughness = 4f, fadeInTime = 0.1f, fadeOutTime = 1f };
            bloqueio.toggleAoDesbloquear = new GameObject[0];
            bloqueio.toggleAoDesbloquearAlt = new GameObject[0];

            Transform regiao = C.Obj("RegiaoNorte", null, PosicaoRegiaoNorte).transform;
            C.Obj("Centro", regiao, PosicaoRegiaoNorte);
            Vector3[] pontos = { new Vector3(-9f, 0f, 30f), new Vector3(3f, 0f, 34f), new Vector3(15f, 0f, 30f) };
            for (int i = 0; i < pontos.Length; i++) C.Obj("Spawn" + (i + 1), regiao, pontos[i]);
            bloqueio.regiao = regiao;

            Transform postos = C.Obj("PosicionamentosNorte").transform;
            C.Obj("Posto1", postos, new Vector3(-1f, 0f, 17f)).Add<Posicionamento>();
            C.Obj("Posto2", postos, new Vector3(7f, 0f, 17f)).Add<Posicionamento>();
            bloqueio.parentPosicionamentos = postos;
        }
    }
}
