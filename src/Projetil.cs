/*
 * Base projectile: Start launches it along its forward axis and, when permanenciaMaxima is
 * positive, schedules its destruction. OnTriggerEnter ignores its author and colliders on its own
 * side, applies the virtual enemy or player effect to the targeted side, spawns a pooled hit
 * particle and hands over to the virtual AposOnTriggerEnter. SetDano supplies damage, author and
 * owner id, and damage is dealt only on the copy where IdentificadorPlayer.IsMine(idJogador)
 * holds.
 */
using UnityEngine;
using EZObjectPools;

public class Projetil : MonoBehaviour
{
    public enum Alvo
    {
        Jogador, Inimigo
    }

    public float velocidade = 20f;
    public int dano = 50;
    [Tooltip("Se nao colidir com nada, permanecer no maximo por")]
    public float permanenciaMaxima = 7f;
    public Alvo alvo;
    public GameObject hitParticle;
    [Tooltip("Apos colisao, destruir em")]
    public float delayDestruicao;

    [Header("Screen Shake")]
    public ScreenShake hitShake;
    
    [Header("Audio")]
    public int clipIdImpacto = -1;
    public int clipIdBounce = -1;
    public float clipVolume = 1f;

    protected Rigidbody rig;
    protected Collider col;
    protected Transform autor;
    protected int idJogador = -2;
    EZObjectPool poolHitParticle;
    float lastBounce;

    protected virtual void Awake()
    {
        rig = GetComponent<Rigidbody>();
        col = GetComponent<Collider>();

        if (hitParticle != null)
            poolHitParticle = EZObjectPool.CreateObjectPool(hitParticle, hitParticle.name, 10, true, true, true);
    }

    protected virtual void Start()
    {
        rig.velocity = transform.forward * velocidade;
        if (permanenciaMaxima > 0)
        {
            Destroy(gameObject, permanenciaMaxima);
        }
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        // Nao colidir com quem atirou o projetil
        if (other.transform == autor) return;
        
        // Nos casos abaixo, apenas ignorar a colisão caso seja atirado por um jogador e colidido com outro jogador, ou
        // caso seja atirado por um monstro e colidido com outro inimigo
        if (alvo == Alvo.Jogador && other.CompareTag("Inimigo")) return;
        if (alvo == Alvo.Inimigo && other.CompareTag("Player")) return;


        // Colliders of neither side, such as scenery, get no effect or shake but still spawn the
        // particle and reach AposOnTriggerEnter.
        if (alvo == Alvo.Inimigo && other.CompareTag("Inimigo"))
        {
            AplicarEfeitoInimigo(other);
            hitShake.ShakeOnce();
        }
        else if (alvo == Alvo.Jogador && other.CompareTag("Player"))
        {
            AplicarEfeitoJogador(other);
            hitShake.ShakeOnce();
        }
        
        if (hitParticle != null)
            poolHitParticle.TryGetNextObject(transform.position, transform.rotation);
        
        AposOnTriggerEnter(other);
    }

    protected virtual void AplicarEfeitoInimigo(Collider other)
    {
        if (IdentificadorPlayer.IsMine(idJogador))
            other.GetComponent<VidaInimigo>().LevarDano(dano, idJogador);
    }
    protected virtual void AplicarEfeitoJogador(Collider other)
    {
        if (IdentificadorPlayer.IsMine(idJogador))
            other.GetComponent<VidaJogador>().LevarDano(dano);
    }
    protected virtual void AposOnTriggerEnter(Collider other)
    {
        SoundManager.Instance.PlaySFXAt(clipIdImpacto, transform.position, clipVolume, 1f, 0.1f, 1f, 2f);

        // With a delay, the projectile falls as a solid body: it stops being a trigger, gets
        // gravity, halves its damage (50 becomes 25, and 25 becomes 12 by integer division) and is
        // destroyed after delayDestruicao. lastBounce is set 0.4 seconds back so the first bounce
        // can already play its sound.
        if (delayDestruicao > 0)
        {
            col.isTrigger = false;
            rig.useGravity = true;
            dano /= 2;
            Destroy(gameObject, delayDestruicao);
            lastBounce = Time.time - 0.4f;
        }
        else
        {
            Destroy(gameObject, 0);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // Bounce sounds come only after the projectile has turned solid, only if clipIdBounce is
        // set, and at most once every 0.4 seconds.
        if (col.isTrigger) return;

        if (clipIdBounce != -1 && Time.time - lastBounce >= 0.4f)
        {
            lastBounce = Time.time;
            SoundManager.Instance.PlaySFXAt(clipIdBounce, transform.position, 0.7f, 1f, 0.1f, 1f, 1f);
        }
    }

    public virtual void SetDano(int dano, Transform autor, int idJogador)
    {
        // Replaces any inspector damage; the overrides in subclasses derive their extra values
        // from this one.
        this.dano = dano;
        this.autor = autor;
        this.idJogador = idJogador;
    }
}
