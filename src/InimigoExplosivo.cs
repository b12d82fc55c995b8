/*
 * An Explosivo enemy that blows up on players. On the master client, touching a player kills it
 * through Morrer, sent by RPC to all clients online. When delayed death is on and health reaches
 * zero, Update starts ExplodirComDelay once. That coroutine plays a fuse sound and repeats the
 * damage flash at shrinking intervals until delayDestruicao has passed. AplicarEfeito gives
 * non-trigger enemy colliders double damage and players normal damage. Damage is rebuilt on
 * enable.
 */
using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InimigoExplosivo : Explosivo
{
    VidaInimigo vidaInimigo;
    AudioSource somInimigo;
    private bool iniciouExplosao = false;
    AudioClip clipExplosaoDelay;
    int danoBase;
    PhotonView photonView;

    protected override void Awake()
    {
        base.Awake();

        vidaInimigo = GetComponent<VidaInimigo>();
        somInimigo = GetComponent<AudioSource>();
        if (!SoundManager.Instance.allowSpatialOnMobile)
            somInimigo.spatialBlend = 0;

        // This inspector blast damage is the base that OnEnable adds the round bonus to.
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

        if (vidaInimigo.usarDelay && vidaInimigo.vidaAtual <= 0 && !iniciouExplosao)
        {
            IniciarExplosao();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!PhotonNetwork.IsMasterClient)
            return;

        // Only a living enemy reacts, so a player touching one that is already dying does not call
        // Morrer again.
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
                // Other enemies take double damage, players normal damage. Colliders that are
                // triggers are skipped.
                collider.GetComponent<VidaInimigo>().LevarDano(danoExplosao * 2, -2);
            }
            else if (afetarPlayer && collider.CompareTag("Player") && !collider.isTrigger)
            {
                collider.GetComponent<VidaJogador>().LevarDano(danoExplosao);
            }
        }
    }

    void IniciarExplosao()
    {
        iniciouExplosao = true;
        StartCoroutine(ExplodirComDelay());
    }

    private IEnumerator ExplodirComDelay()
    {
        somInimigo.clip = clipExplosaoDelay;
        somInimigo.pitch = Random.Range(0.95f, 1.05f);
        somInimigo.Play();

        float tempo = vidaInimigo.delayDestruicao;
        int i = 1;

        while (tempo >= 0f)
        {
            StartCoroutine(vidaInimigo.EfeitoDano());
            // A 1 s delay gives six flashes, at waits of 0.36, 0.21, 0.16, 0.135, 0.12 and 0.11 s.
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
            // Clearing the flag lets a re-enabled enemy start its fuse again.
            iniciouExplosao = false;
            danoExplosao = danoBase + RoundManager.Instance.DanoInimigoAdicional;
        }
    }
}
