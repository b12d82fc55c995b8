/*
 * Timed explosive that never explodes on contact: collisions only play a bounce sound at most
 * every 0.2 s. Update calls the inherited Explodir once the timer passes tempoExplodir, after
 * starting the blinking coroutine for the last tempoPiscando seconds. OnEnable launches the bomb.
 * Online, it takes the velocity from the first PhotonView instantiation-data entry. Offline, the
 * first enable only records the pose and blink duration, and each later enable offsets from that
 * pose and pushes the bomb with a random force. OnDisable resets the countdown when
 * desabilitarAoExplodir is set.
 */
using Photon.Pun;
using System.Collections;
using UnityEngine;

public class BombaPresente : Explosivo
{
    [Tooltip("Tempo ate que a bomba exploda depois de ativada")]
    public float tempoExplodir = 4f;
    public float tempoPiscando = 2f;
    public Material matPiscando;

    private float timer;
    private bool jaExplodiu;
    private bool piscando;

    private MeshRenderer meshRenderer;
    private Material matOriginal;
    private AudioSource somExplosao;
    private AudioClip clipVaiExplodir;

    private Rigidbody rigidbodyBomba;
    private float lastBounce;
    private Vector3 defaultPosition;
    private Quaternion defaultRotation;
    private float defaultTempoPiscando;
    /// <summary>
    /// Separates the first offline OnEnable, which records values, from later ones, which launch
    /// the bomb.
    /// </summary>
    private bool enableInicial = true;

    [Header("Presente")]
    public float eixoHMin = -1f;
    public float eixoHMax = 1f;
    public float forcaMin = 100f;
    public float forcaMax = 200f;

    protected override void Awake()
    {
        base.Awake();
        somExplosao = GetComponent<AudioSource>();
        if (!SoundManager.Instance.allowSpatialOnMobile)
            somExplosao.spatialBlend = 0f;

        meshRenderer = GetComponent<MeshRenderer>();
        matOriginal = meshRenderer.material;

        clipVaiExplodir = SoundManager.Instance.GetSFXClip(28);

        rigidbodyBomba = GetComponent<Rigidbody>();
    }

    void Update()
    {
        if (GameManager.jogoPausado)
            return;

        if (!jaExplodiu)
        {
            timer += Time.deltaTime;
            if (timer > tempoExplodir)
            {
                jaExplodiu = true;
                Explodir();
            }

            // With the defaults 4 and 2, blinking starts once timer passes 2.
            if (!piscando && timer > tempoExplodir - tempoPiscando)
            {
                piscando = true;
                StartCoroutine(PiscarBomba());
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if(!jaExplodiu && Time.time - lastBounce >= 0.2f)
        {
            lastBounce = Time.time;
            SoundManager.Instance.PlaySFXAt(47, transform.position, 0.5f, 1f, 0.1f, 1f, 1.5f);
        }
    }

    private IEnumerator PiscarBomba()
    {
        somExplosao.clip = clipVaiExplodir;
        somExplosao.loop = true;
        somExplosao.pitch = Random.Range(0.95f, 1.05f);
        somExplosao.Play();

        int i = 1;
        // Half-cycles last 0.02 + aux/i: with 2 seconds, that is 0.32, 0.17, then 0.12 s,
        // quickening until the summed off-phases pass the starting value.
        float aux = tempoPiscando * 0.15f;
        while (tempoPiscando >= 0)
        {
            meshRenderer.material = matPiscando;
            yield return new WaitForSeconds(0.02f + (aux / i));
            meshRenderer.material = matOriginal;
            float espera = 0.02f + (aux / i);
            yield return new WaitForSeconds(espera);
            tempoPiscando -= espera;
            i++;
        }

        somExplosao.Stop();
    }

    void OnEnable()
    {
        if (!PhotonNetwork.OfflineMode)
            rigidbodyBomba.velocity = (Vector3)GetComponent<PhotonView>().InstantiationData[0];
        else
        {
            if (!enableInicial)
            {
                // Position and rotation are combined with the recorded pose rather than replaced
                // by it: that is the prefab's own pose, an offset to the drop point as online.
                transform.position += defaultPosition;
                transform.rotation *= defaultRotation;
                // The horizontal components are random in eixoH range and the vertical is fixed at
                // 2, all scaled by a random force. For example, (0.5, 2, -1) times 150 gives a force
                // of (75, 300, -150), about (1.5, 6, -3) m/s for one physics step of the 1 kg bomb.
                Vector3 forca = new Vector3(Random.Range(eixoHMin, eixoHMax), 2f, Random.Range(eixoHMin, eixoHMax)) * Random.Range(forcaMin, forcaMax);
                rigidbodyBomba.AddForce(forca);
            }
            else
            {
                // Nothing is launched on this first offline enable; it only stores the pose and
                // blink duration used later.
                defaultPosition = transform.position;
                defaultRotation = transform.rotation;
                defaultTempoPiscando = tempoPiscando;
                enableInicial = false;
            }
        }
    }

    /// <summary>
    /// Runs only when desabilitarAoExplodir is set, so the same object can count down from zero on
    /// its next enable.
    /// </summary>
    void OnDisable()
    {
        if (desabilitarAoExplodir)
        {
            timer = 0;
            jaExplodiu = false;
            piscando = false;
            tempoPiscando = defaultTempoPiscando;
            somExplosao.Stop();
            meshRenderer.material = matOriginal;
        }
    }
}
