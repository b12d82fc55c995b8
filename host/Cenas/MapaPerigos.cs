// The map's hazards and the scene scripts that act without a menu of their own, placed as the
// scene holds them: a fire north of the players' spawn (Fogueira, its crackle with VariacaoPitch,
// the smoke of its lighting removed by AutoDestroy), a river across the south, past the southern
// spawn points and so off the enemies' way to the players, whose bed kills the enemies that enter
// it (TriggerMorte), its scrolling water (UVScroller, seen by the depth buffer the camera enables)
// and its sound turned on near it (TriggerAudio), the fall-out zone under the whole level
// (BugZone), a house wall east of the spawn that fades while a player stands behind it
// (FadeMeshes), a spinning pinwheel (RotacaoItem), the spawn gizmos and the test bot's key
// (AddBotTest). The pistol's tracer (EffectTracer) sits on its prefab (Prefabs.Pistola).
using StylizedWater;
using UnityEngine;

namespace Host
{
    public static partial class Mapa
    {
        // Where the hazards are: the fire 6 units north of the first spawn point, the river's deadly
        // bed along z = -35 (10 units south of the southern enemy spawn points), the house wall east
        // of the spawn with the space behind it, and the fall-out zone 10 units under the floor
        // (which ends 100 units out).
        public static readonly Vector3 PosicaoFogueira = new Vector3(-3f, 0f, 6f), PosicaoVala = new Vector3(0f, 0f, -35f),
            PosicaoParede = new Vector3(12f, 0f, -2f), PosicaoAtrasParede = new Vector3(12f, 0f, 1f), PosicaoForaDoMapa = new Vector3(0f, -10f, 0f);

        // The layer of the zones only the players use (the river's sound, the house's fade). Like the
        // stalls' ItemPartida, it does not meet the shots' layers (Project Settings > Physics): Magia
        // for the spells, Default for the other projectiles (the ultimates' daggers and ice).
        static int CamadaZona => LayerMask.NameToLayer("Ignore Raycast");

        static void Perigos(Cena c)
        {
            foreach (int zona in new[] { CamadaZona, LayerMask.NameToLayer("ItemPartida") })
                foreach (string tiro in new[] { "Magia", "Default" })
                    Physics.IgnoreLayerCollision(zona, LayerMask.NameToLayer(tiro));
            Fogueira();
            Rio();
            ForaDoMapa();
            Casa();

            GameObject cataVento = C.Obj("CataVento", null, new Vector3(-10f, 0f, 10f));
            cataVento.Add<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "CataVento" };
            Rigidbody corpo = cataVento.Add<Rigidbody>();
            corpo.isKinematic = true;
            corpo.useGravity = false;
            cataVento.Add<RotacaoItem>().velocidade = 90f;

            GameObject.FindWithTag("MainCamera").Add<EnableDepthBuffer>();
            c.inimigoManager.regiaoInicial.gameObject.Add<GizmosSpawn>().corGizmos = Color.red;
            GizmosSpawn spawnJogador = c.pontosJogador.gameObject.Add<GizmosSpawn>();
            spawnJogador.corGizmos = Color.green;

            C.Obj("AddBotTest").Add<AddBotTest>();
        }

        /// <summary>The campfire: its trigger hurts the players in it (5 every second), with its flames and crackle.</summary>
        static void Fogueira()
        {
            GameObject fogueira = C.Obj("Fogueira", null, PosicaoFogueira);
            BoxCollider area = fogueira.Add<BoxCollider>();
            area.isTrigger = true;
            area.center = new Vector3(0f, 1f, 0f);
            area.size = new Vector3(2f, 2f, 2f);
            Fogueira fogo = fogueira.Add<Fogueira>();
            fogo.dano = 5;
            fogo.tempoDano = 1f;

            C.Obj("Chamas", fogueira.transform).Add<ParticleSystem>();
            GameObject som = C.Obj("Som", fogueira.transform);
            AudioSource crepitar = som.Add<AudioSource>();
            crepitar.clip = C.Clip("fogueira", 3f);
            crepitar.loop = true;
            crepitar.spatialBlend = 1f;
            som.Add<VariacaoPitch>().range = 0.1f;

            GameObject fumaca = C.Obj("Fumaca", fogueira.transform);
            fumaca.Add<ParticleSystem>();
            fumaca.Add<AutoDestroy>().delay = 2f;
        }

        /// <summary>
        /// The river across the south of the stage: its bed (TriggerMorte) kills the enemies that walk
        /// in; the water scrolls while a player is near it and its sound turns on there.
        /// </summary>
        static void Rio()
        {
            GameObject rio = C.Obj("Rio", null, PosicaoVala);
            GameObject leito = C.Obj("Leito", rio.transform);
            BoxCollider morte = leito.Add<BoxCollider>();
            morte.isTrigger = true;
            morte.center = new Vector3(0f, 1f, 0f);
            morte.size = new Vector3(80f, 2f, 2f);
            leito.Add<TriggerMorte>();

            GameObject agua = C.Obj("Agua", rio.transform);
            agua.layer = CamadaZona;
            agua.Add<MeshRenderer>().sharedMaterial = new Material(Shader.Find("StylizedWater/Mobile")) { name = "Agua" };
            BoxCollider perto = agua.Add<BoxCollider>();
            perto.isTrigger = true;
            perto.center = new Vector3(0f, 1.5f, 0f);
            perto.size = new Vector3(80f, 3f, 12f);
            UVScroller rolagem = agua.Add<UVScroller>();
            rolagem.scrollSpeed_X = 0.05f;
            rolagem.scrollSpeed_Y = 0.1f;
            AudioSource correnteza = agua.Add<AudioSource>();
            correnteza.clip = C.Clip("rio", 5f);
            correnteza.loop = true;
            correnteza.enabled = false;
            TriggerAudio somRio = agua.Add<TriggerAudio>();
            somRio.audioSource = correnteza;
            somRio.habilitar = true;
        }

        /// <summary>Under the whole level: a player who falls off the floor is put back on the spawn points with the others.</summary>
        static void ForaDoMapa()
        {
            GameObject zona = C.Obj("ForaDoMapa", null, PosicaoForaDoMapa);
            BoxCollider area = zona.Add<BoxCollider>();
            area.isTrigger = true;
            area.size = new Vector3(600f, 2f, 600f);
            zona.Add<BugZone>();
        }

        /// <summary>
        /// A house wall between the camera (south) and the space behind it: while a player stands
        /// there, the wall takes its fade material and its collider, which stops the aim, turns off.
        /// </summary>
        static void Casa()
        {
            GameObject casa = C.Obj("Casa", null, PosicaoParede);
            GameObject parede = C.Obj("Parede", casa.transform);
            parede.layer = LayerMask.NameToLayer("Atiravel");
            MeshRenderer malha = parede.Add<MeshRenderer>();
            malha.sharedMaterial = new Material(Shader.Find("Standard")) { name = "Parede" };
            BoxCollider solido = parede.Add<BoxCollider>();
            solido.center = new Vector3(0f, 2f, 0f);
            solido.size = new Vector3(8f, 4f, 1f);

            GameObject atras = C.Obj("Atras", casa.transform, PosicaoAtrasParede);
            atras.layer = CamadaZona;
            BoxCollider area = atras.Add<BoxCollider>();
            area.isTrigger = true;
            area.center = new Vector3(0f, 1.5f, 0f);
            area.size = new Vector3(8f, 3f, 4f);
            FadeMeshes fade = atras.Add<FadeMeshes>();
            fade.meshes = new[] { malha };
            fade.colliders = new Collider[] { solido };
            fade.mesmoMaterial = true;
            fade.materials = new[] { new Material(Shader.Find("Standard")) { name = "ParedeFade" } };
        }
    }
}
