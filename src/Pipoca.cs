/*
 * Timed bomb that makes itself the enemies' chase target on Start and counts unpaused time in
 * Update. When tempoPiscando seconds remain it starts blinking with a looping warning sound, and
 * it explodes after tempoExplodir. Exploding clears the chase target, while destruction before the
 * explosion makes OnDestroy cancel the chase instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pipoca : Explosivo
{
    [Tooltip("Tempo ate que a bomba exploda depois de ativada")]
    public float tempoExplodir = 6f;
    public float tempoPiscando = 2f;

    public Material matPiscando;
    float timer;
    bool jaExplodiu = false;
    bool piscando = false;
    MeshRenderer meshRenderer;
    Material matOriginal;
    AudioSource somExplosao;
    AudioClip clipVaiExplodir;

    float lastBounce;

    protected override void Awake()
    {
        base.Awake();

        somExplosao = GetComponent<AudioSource>();
        // With spatial sound off, the source plays fully 2D.
        if (!SoundManager.Instance.allowSpatialOnMobile)
            somExplosao.spatialBlend = 0f;
        
        meshRenderer = GetComponent<MeshRenderer>();
        matOriginal = meshRenderer.material;

        clipVaiExplodir = SoundManager.Instance.GetSFXClip(28);
    }

    void Start()
    {
        InimigoManager.Instance.SetPerseguindo(transform);
    }

    void Update()
    {
        if (GameManager.jogoPausado) return;
        
        if (!jaExplodiu)
        {
            timer += Time.deltaTime;

            // With the defaults, blinking starts after 4 seconds and the explosion comes after 6.
            if (timer > tempoExplodir)
            {
                jaExplodiu = true;
                InimigoManager.Instance.SetPerseguindo(null);
                Explodir();
            }
                
            if (!piscando && timer > tempoExplodir - tempoPiscando)
            {
                piscando = true;
                StartCoroutine(PiscarBomba());
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // The bounce sound ignores players, stops after the explosion and plays at most once every
        // 0.2 seconds.
        if (!collision.transform.CompareTag("Player") && !jaExplodiu && Time.time - lastBounce >= 0.2f)
        {
            lastBounce = Time.time;
            SoundManager.Instance.PlaySFXAt(47, transform.position, 0.5f, 1f, 0.1f, 1f, 1.5f);
        }
    }

    IEnumerator PiscarBomba()
    {
        somExplosao.clip = clipVaiExplodir;
        somExplosao.loop = true;
        somExplosao.pitch = Random.Range(0.95f, 1.05f);
        somExplosao.Play();

        int i = 1;
        // Each on and off phase lasts 0.02 + aux / i, so blinking speeds up. With tempoPiscando 2,
        // aux is 0.3 and the phases last 0.32, 0.17, then 0.12 seconds. Only the off phase is
        // taken from the field itself, 2 to 1.68 to 1.51, until it drops below zero and the sound
        // stops.
        float aux = tempoPiscando * 0.15f;
        while (tempoPiscando >= 0)
        {
            meshRenderer.material = matPiscando;
            yield return new WaitForSeconds(0.02f + aux / i);
            meshRenderer.material = matOriginal;
            float esperar = 0.02f + aux / i;
            yield return new WaitForSeconds(esperar);
            tempoPiscando -= esperar;
            i++;
        }

        somExplosao.Stop();
    }

    void OnDestroy()
    {
        // An exploded bomb already cleared the target in Update, so only an early destruction
        // cancels the chase.
        if (!jaExplodiu)
        {
            InimigoManager.Instance.CancelarPerseguir();
        }
    }
}
