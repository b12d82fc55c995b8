/*
 * Standalone countdown component that drives an assigned Explosivo instead of inheriting from it.
 * Update adds frame time while the game is not paused and calls explosivo.Explodir once timer
 * passes tempoExplodir, with jaExplodiu preventing a second call. The last tempoPiscando seconds
 * run PiscarBomba, which alternates materials faster and faster over a looping warning clip. A hit
 * on anything not tagged Player explodes at once or advances the timer to the blink threshold,
 * with a bounce sound at most every 0.2 s.
 */
using System.Collections;
using UnityEngine;

public class BombaEspecial : MonoBehaviour
{
    /// <summary>
    /// Must be assigned: both the timed and the collision explosion paths call Explodir on it.
    /// </summary>
    public Explosivo explosivo;
    [Tooltip("Tempo ate que a bomba exploda depois de ativada")]
    public float tempoExplodir = 4f;
    public bool explodirAoColidir = true;
    public float tempoPiscando = 2f;
    public Material matPiscando;

    private float timer;
    private bool jaExplodiu;
    private bool piscando;

    private MeshRenderer meshRenderer;
    private Material matOriginal;
    private AudioSource somExplosao;
    private AudioClip clipVaiExplodir;

    private float lastBounce;

    private void Awake()
    {
        somExplosao = GetComponent<AudioSource>();
        if (!SoundManager.Instance.allowSpatialOnMobile)
            somExplosao.spatialBlend = 0f;

        meshRenderer = GetComponent<MeshRenderer>();
        // Holds this renderer's own material instance, which PiscarBomba restores after each
        // flash.
        matOriginal = meshRenderer.material;

        clipVaiExplodir = SoundManager.Instance.GetSFXClip(28);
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
                explosivo.Explodir();
            }

            // With the defaults 4 and 2, blinking begins when timer passes 2.
            if (!piscando && timer > tempoExplodir - tempoPiscando)
            {
                piscando = true;
                StartCoroutine(PiscarBomba());
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (!collision.transform.CompareTag("Player") && !jaExplodiu)
        {
            // With the defaults, a non-exploding hit at timer 0.5 sets the timer to 2, so the
            // explosion comes about 2 seconds later.
            if (explodirAoColidir)
            {
                jaExplodiu = true;
                explosivo.Explodir();
            }
            else if (timer < tempoExplodir - tempoPiscando)
            {
                // Aumenta o contador da bomba para que ela fique piscando logo
                timer = tempoExplodir - tempoPiscando;
            }

            if (!explodirAoColidir && Time.time - lastBounce >= 0.2f)
            {
                lastBounce = Time.time;
                SoundManager.Instance.PlaySFXAt(47, transform.position, 0.5f, 1f, 0.1f, 1f, 1.5f);
            }
        }
    }

    private IEnumerator PiscarBomba()
    {
        somExplosao.clip = clipVaiExplodir;
        somExplosao.loop = true;
        somExplosao.pitch = Random.Range(0.95f, 1.05f);
        somExplosao.Play();

        int i = 1;
        // aux is fixed from the starting duration. Each half lasts 0.02 + aux/i: for 2 seconds,
        // that is 0.32, 0.17 and then 0.12 s.
        float aux = tempoPiscando * 0.15f;
        while (tempoPiscando >= 0)
        {
            meshRenderer.material = matPiscando;
            yield return new WaitForSeconds(0.02f + (aux / i));
            meshRenderer.material = matOriginal;
            float espera = 0.02f + (aux / i);
            yield return new WaitForSeconds(espera);
            // Decrementing tempoPiscando changes the field itself; unlike Bomba, this class has no
            // OnDisable that restores it.
            tempoPiscando -= espera;
            i++;
        }

        somExplosao.Stop();
    }
}
