/*
 * Magic projectile that scales its damage once at Start. On impact it either passes through an
 * enemy or shuts itself down and is destroyed two seconds later, and the impact sound plays in
 * both cases.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody), typeof(SphereCollider))]
public class Magia : Projetil
{
    [Header("Magia")]
    public bool atravessarInimigos = true;
    public float multiplicadorDano = 1f;
    protected bool tocouEmInimigo;

    [Header("Audio")]
    public float pitchImpacto = 1f;

    protected override void Start()
    {
        base.Start();
        // Example: dano 50 with multiplicadorDano 1.5 gives 75.
        dano = Mathf.RoundToInt(dano * multiplicadorDano);
    }

    protected override void AplicarEfeitoInimigo(Collider other)
    {
        base.AplicarEfeitoInimigo(other);
        tocouEmInimigo = true;
    }

    protected override void AposOnTriggerEnter(Collider other)
    {
        SoundManager.Instance.PlaySFXAt(clipIdImpacto, transform.position, clipVolume, pitchImpacto, 0.1f, 1f, 2f);

        if (atravessarInimigos && tocouEmInimigo)
        {
            // Reset so the next trigger is judged on its own; hitting anything other than an enemy
            // still ends a piercing magic.
            tocouEmInimigo = false;
            return;
        }

        col.enabled = false;
        rig.MovePosition(new Vector3(0f, -50f, 0f));
        
        Destroy(gameObject, 2f);
        
        hitShake.ShakeOnce();
    }
}
