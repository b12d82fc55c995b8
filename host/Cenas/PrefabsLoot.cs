// The loot beside the coin (Prefabs.Loot) as Resources holds it: the health and mana potions, the
// ammo box, the rune, the gift bomb and the nest that hatches chicks, each with its floating text,
// and the weighted table the pigeons drop from (LootDrop). The map scene adds them to LootManager's
// lists and pools (Mapa.LootRounds).
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Prefabs
    {
        public const string PocaoVida = "PocaoVida", PocaoMana = "PocaoMana", CaixaMunicao = "CaixaMunicao",
            RunaLoot = "RunaLoot", BombaPresente = "BombaPresente", Ninho = "Ninho";

        /// <summary>The items LootManager pools after the coin, in its order, with their floating texts (null: none).</summary>
        public static readonly string[] ItensLoot = { PocaoVida, PocaoMana, CaixaMunicao, RunaLoot, BombaPresente, Ninho };
        public static readonly string[] TextosLoot = { "Texto" + PocaoVida, "Texto" + PocaoMana, "Texto" + CaixaMunicao, "Texto" + RunaLoot, null, null };

        // What a dying pigeon drops: nothing, a coin, or one of the items above.
        static readonly string[] TabelaLoot = { "", Moeda, PocaoVida, PocaoMana, CaixaMunicao, RunaLoot, BombaPresente, Ninho };
        static readonly float[] PesosLoot = { 45f, 35f, 6f, 5f, 4f, 1f, 2f, 1f };

        static void PrefabsLoot()
        {
            TextoLoot(TextosLoot[0], "+25");
            TextoLoot(TextosLoot[1], "+100");
            TextoLoot(TextosLoot[2], "MAX");
            TextoLoot(TextosLoot[3], "+1");

            Item<PocaoVida>(PocaoVida, 0).quantidade = 25;
            Item<PocaoMana>(PocaoMana, 1).quantidade = 100;
            Item<CaixaMunicao>(CaixaMunicao, 2);
            RunaLoot runa = Item<RunaLoot>(RunaLoot, 3);
            runa.ids = new[] { 0, 1, 4 }; // the fragile runes: health, speed, resurrection
            runa.probabilidades = new[] { 45f, 45f, 10f };
            Presente();
            NinhoPrefab();

            foreach (string nome in new[] { Pomba, PombaBazooka, PombaBomba, PombaGigante, PombaExplosiva, PombaCagona })
            {
                LootDrop loot = Carregar(nome).GetComponent<LootDrop>();
                loot.probabilidades = (float[])PesosLoot.Clone();
                loot.nomeItens = (string[])TabelaLoot.Clone();
            }
        }

        /// <summary>A pickup as the coin: a trigger half a unit above the drop point, its model, its sound and text, gone after 10 s.</summary>
        static T Item<T>(string nome, int indice) where T : Loot
        {
            GameObject go = Engine.Prefab(nome);
            go.transform.position = new Vector3(0f, 0.5f, 0f);
            SphereCollider trigger = go.Add<SphereCollider>();
            trigger.isTrigger = true;
            trigger.radius = 0.5f;
            T loot = go.Add<T>();
            loot.pontos = 10;
            loot.tempoPickup = 10f;
            loot.meshRenderer = Filho("Modelo", go).Add<MeshRenderer>();
            loot.meshRenderer.sharedMaterial = Material(nome);
            loot.clipIdColeta = 21;
            loot.nomeTextoLoot = TextosLoot[indice];
            Registrar(go);
            return loot;
        }

        /// <summary>The gift bomb: it jumps out of the pigeon, blinks and blows up the enemies around it.</summary>
        static void Presente()
        {
            GameObject go = Engine.Prefab(BombaPresente);
            go.transform.position = new Vector3(0f, 0.5f, 0f);
            go.Add<MeshRenderer>().sharedMaterial = Material(BombaPresente);
            go.Add<AudioSource>().playOnAwake = false;
            go.Add<Rigidbody>().mass = 1f;
            go.Add<SphereCollider>().radius = 0.4f;
            BombaPresente b = go.Add<BombaPresente>();
            b.tempoExplodir = 3f;
            b.tempoPiscando = 1.5f;
            b.matPiscando = Material("Piscando");
            b.efeitoExplosao = Particula("ExplosaoPresente");
            b.danoExplosao = 60;
            b.alcanceExplosao = 5f;
            b.afetarInimigo = true;
            b.desabilitarAoExplodir = true;
            b.screenShake = Shake(1f);
            Registrar(go);
        }

        /// <summary>
        /// The nest: an enemy body that hatches chicks (PombaFilhote) and decays, with its health bar
        /// over it; it is not counted in the round, and its Die state returns it to the pool.
        /// </summary>
        static void NinhoPrefab()
        {
            GameObject go = Engine.Prefab(Ninho);
            go.tag = "Inimigo";
            go.layer = LayerMask.NameToLayer("Atiravel");
            SkinnedMeshRenderer malha = Filho("Modelo", go).Add<SkinnedMeshRenderer>();
            malha.sharedMaterial = Material(Ninho);
            BoxCollider corpo = go.Add<BoxCollider>();
            corpo.center = new Vector3(0f, 0.4f, 0f);
            corpo.size = new Vector3(1.5f, 0.8f, 1.5f);

            AnimatorController a = new AnimatorController(Ninho);
            a.AddState("Idle");
            a.AddState("Morte", 0.6f).OnTrigger("Die").Event(0.1f, "EfeitosMorte").Event(0.5f, "Destruir");
            go.Add<Animator>().controller = a;
            go.Add<PhotonView>();

            VidaInimigo vida = go.Add<VidaInimigo>();
            vida.nome = Ninho;
            vida.pontuacao = 30;
            vida.vidaMaximaMult = 2f;
            vida.comunicarInimigoMorto = false;
            vida.usaHUD = false;
            vida.materialDano = Material("Dano");
            vida.skinnedMeshRender = malha;
            vida.meshRenders = new MeshRenderer[0];
            vida.meshesDanificadas = new MeshRenderer[0];
            vida.triggersVida = new int[0];
            vida.particulasHit = Particula("HitNinho");
            vida.particulasMorto = Particula("PalhaNinho");
            vida.altura = 0.4f;
            vida.shakeTransform = malha.transform;
            LootDrop loot = go.Add<LootDrop>();
            loot.probabilidades = new[] { 1f };
            loot.nomeItens = new[] { "" };

            GameObject canvas = C.Ui("Canvas", go.transform);
            canvas.transform.localPosition = new Vector3(0f, 2f, 0f);
            canvas.Add<Canvas>();
            Ninho ninho = go.Add<Ninho>();
            ninho.inimigo = Carregar(PombaFilhote);
            ninho.canvas = canvas;
            ninho.vidaSlider = C.Slider("Vida", canvas.transform, 1, 1);
            ninho.permanencia = 10f;
            ninho.tempoSpawn = 0.15f;
            Registrar(go);
        }
    }
}

namespace Host
{
    public static partial class Mapa
    {
        /// <summary>The other loot in LootManager's lists after the coin, each with its floating text and pool size.</summary>
        static void LootRounds(Cena c)
        {
            LootManager lm = c.lootManager;
            int n = Prefabs.ItensLoot.Length;
            GameObject[] itens = new GameObject[lm.itens.Length + n], textos = new GameObject[itens.Length];
            int[] pools = new int[itens.Length];
            lm.itens.CopyTo(itens, 0);
            lm.textoItens.CopyTo(textos, 0);
            lm.poolSizes.CopyTo(pools, 0);
            for (int i = 0; i < n; i++)
            {
                int k = lm.itens.Length + i;
                itens[k] = Prefabs.Carregar(Prefabs.ItensLoot[i]);
                textos[k] = Prefabs.TextosLoot[i] != null ? Prefabs.Carregar(Prefabs.TextosLoot[i]) : null;
                pools[k] = 5;
            }
            lm.itens = itens;
            lm.textoItens = textos;
            lm.poolSizes = pools;
        }
    }
}
