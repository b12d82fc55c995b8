/*
 * Timed explosive built on Explosivo. Update adds frame time while the game is not paused and
 * calls Explodir once the timer passes tempoExplodir; jaExplodiu limits this to one call. In the
 * last tempoPiscando seconds, PiscarBomba swaps materials at a quickening rate over a looping
 * warning clip. A hit on anything not tagged Player either explodes at once or, when
 * explodirAoColidir is off, jumps the countdown to the blinking phase and plays a throttled bounce
 * sound. OnDisable resets everything so the object can count down again.
 */
using Photon.Pun;
using System.Collections;
using UnityEngine;
public class Bomba : Explosivo
{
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
    private float defaultTempoPiscando;

    protected override void Awake()
    {
        base.Awake();
        somExplosao = GetComponent<AudioSource>();
        if (!SoundManager.Instance.allowSpatialOnMobile)
            somExplosao.spatialBlend = 0f;

        meshRenderer = GetComponent<MeshRenderer>();
        // Renderer.material returns this renderer's own material instance. Blinking swaps between
        // it and matPiscando.
        matOriginal = meshRenderer.material;

        clipVaiExplodir = SoundManager.Instance.GetSFXClip(28);
        defaultTempoPiscando = tempoPiscando;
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

            // With the defaults 4 and 2, blinking starts once timer passes 2, leaving 2 seconds
            // before the explosion.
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
            // With the defaults, a non-exploding hit at timer 0.5 moves the timer to 2, so the
            // bomb explodes about 2 seconds later. A timer already past 2 is left unchanged.
            if (explodirAoColidir)
            {
                jaExplodiu = true;
                Explodir();
            }
            else if (timer < tempoExplodir - tempoPiscando)
            {
                // Aumenta o contador da bomba para que ela fique piscando logo
                timer = tempoExplodir - tempoPiscando;
            }

            // Limits the bounce sound to one play per 0.2 s of Time.time.
            if(!explodirAoColidir && Time.time - lastBounce >= 0.2f)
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
        // Each half-cycle lasts 0.02 + aux/i, so the blinking speeds up. With tempoPiscando at 2,
        // aux is 0.3 and the halves last 0.32, 0.17 and then 0.12 s. The loop ends once the summed
        // off-phase waits pass 2, after about 37 cycles.
        float aux = tempoPiscando * 0.15f;
        while (tempoPiscando >= 0)
        {
            meshRenderer.material = matPiscando;
            yield return new WaitForSeconds(0.02f + (aux / i));
            meshRenderer.material = matOriginal;
            float espera = 0.02f + (aux / i);
            yield return new WaitForSeconds(espera);
            // tempoPiscando itself is consumed here, and only the off-phase is subtracted; OnDisable
            // restores it for the next activation.
            tempoPiscando -= espera;
            i++;
        }

        somExplosao.Stop();
    }

    /// <summary>
    /// Runs only when desabilitarAoExplodir is set. It restores the timer, flags, blink duration,
    /// audio and material so a re-enabled object starts from zero.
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
