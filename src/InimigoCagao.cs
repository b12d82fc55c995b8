/*
 * An Explosivo enemy whose blast can smear players' screens. On the master client, touching a
 * player kills it through Morrer, sent by RPC to all clients online. When delayed death is on and
 * health reaches zero, Update starts ExplodirComDelay once. That coroutine plays a fuse sound and
 * repeats the damage flash for delayDestruicao seconds. AplicarEfeito hits non-trigger enemy
 * colliders for double damage and players for normal damage. A true result from a player's
 * LevarDano runs SujarTela on all clients. OnEnable clears the started flag and rebuilds damage
 * from the round bonus.
 */
using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InimigoCagao : Explosivo
{
    [Header("Imagem Suja")]
    public float duracaoImagemSuja = 5;

    VidaInimigo vidaInimigo;
    AudioSource somInimigo;
    FadeImage imagemSuja;
    bool iniciouExplosao = false;
    AudioClip clipExplosaoDelay;
    int danoBase;
    PhotonView photonView;

    protected override void Awake()
    {
        base.Awake();

        vidaInimigo = GetComponent<VidaInimigo>();
        // Every instance shares the one scene object tagged VisaoSuja.
        imagemSuja = GameObject.FindGameObjectWithTag("VisaoSuja").GetComponent<FadeImage>();
        somInimigo = GetComponent<AudioSource>();

        // Setting the spatial blend to 0 makes the sound fully 2D.
        if (!SoundManager.Instance.allowSpatialOnMobile)
            somInimigo.spatialBlend = 0;

        danoBase = danoExplosao;

        photonView = GetComponent<PhotonView>();
    }

    private void Start()
    {
        clipExplosaoDelay = SoundManager.Instance.GetSFXClip(28);
    }

    void Update()
    {
        if (GameManager.jogoPausado)
            return;

        // The flag keeps the coroutine from starting again every frame while health stays at or
        // below zero.
        if (vidaInimigo.usarDelay && vidaInimigo.vidaAtual <= 0 && !iniciouExplosao)
        {
            IniciarExplosao();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!PhotonNetwork.IsMasterClient)
            return;

        if (other.CompareTag("Player") && vidaInimigo.vidaAtual > 0)
        {
            if (PhotonNetwork.OfflineMode)
                vidaInimigo.Morrer(false, -1);
            else
                photonView.RPC("Morrer", RpcTarget.All, false, -1);
        }
    }

    protected override void AplicarEfeito(Collider[] colisores)
    {
        if (!PhotonNetwork.IsMasterClient)
            return;

        foreach (Collider collider in colisores)
        {
            if (afetarInimigo && collider.CompareTag("Inimigo") && !collider.isTrigger)
            {
                // Enemies take twice the explosion damage; the -2 is passed through as given.
                collider.GetComponent<VidaInimigo>().LevarDano(danoExplosao * 2, -2);
            }
            else if (afetarPlayer && collider.CompareTag("Player") && !collider.isTrigger)
            {
                // The bool returned by LevarDano decides whether screens are smeared.
                bool sujarTela = collider.GetComponent<VidaJogador>().LevarDano(danoExplosao);
                if (sujarTela)
                {
                    if (PhotonNetwork.OfflineMode)
                        SujarTela();
                    else
                        photonView.RPC("SujarTela", RpcTarget.All);
                }
            }
        }
    }

    void IniciarExplosao()
    {
        iniciouExplosao = true;
        StartCoroutine(ExplodirComDelay());
    }

    [PunRPC]
    void SujarTela()
    {
        SoundManager.Instance.PlaySFX(31, 0.9f, 1f, 0.1f);
        imagemSuja.ToggleAndFade(duracaoImagemSuja);

    }

    private IEnumerator ExplodirComDelay()
    {
        somInimigo.clip = clipExplosaoDelay;
        somInimigo.pitch = Random.Range(0.95f, 1.05f);
        somInimigo.Play();

        float tempo = vidaInimigo.delayDestruicao;
        int i = 1;

        // The loop checks before each wait, so it can run past the delay by up to one wait.
        while (tempo >= 0f)
        {
            StartCoroutine(vidaInimigo.EfeitoDano());
            // The waits shrink: 0.36, 0.21, 0.16, 0.135 s and onward. With a 1 s delay, flashes
            // start at remaining 1, 0.64, 0.43, 0.27, 0.135 and 0.015, six in all, over 1.095 s.
            float espera = 0.06f + 0.3f / (i);
            yield return new WaitForSeconds(espera);
            tempo -= espera;
            i++;
        }

        somInimigo.Stop();
    }

    private void OnEnable()
    {
        if (RoundManager.Instance != null)
        {
            iniciouExplosao = false;
            danoExplosao = danoBase + RoundManager.Instance.DanoInimigoAdicional;
        }
    }
}
