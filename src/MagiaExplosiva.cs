/*
 * Magic that sets off the Explosivo on its own object when it hits something, while a piercing
 * magic passing an enemy only plays the impact sound. Unlike Magia, it neither disables its
 * collider nor schedules its destruction here.
 */
using UnityEngine;

public class MagiaExplosiva : Magia
{
    [Header("Explosivo")]
    public float multDanoExplosivo = 2f;
    protected Explosivo explosivo;

    protected override void Awake()
    {
        base.Awake();

        explosivo = GetComponent<Explosivo>();
    }

    protected override void AposOnTriggerEnter(Collider other)
    {
        if (atravessarInimigos && tocouEmInimigo)
        {
            tocouEmInimigo = false;
            SoundManager.Instance.PlaySFXAt(clipIdImpacto, transform.position, clipVolume, 1f, 0.1f, 1f, 2f);
            return;
        }
        
        explosivo.Explodir();
    }

    public override void SetDano(int dano, Transform autor, int idJogador)
    {
        base.SetDano(dano, autor, idJogador);
        // Example: dano 30 with multDanoExplosivo 2 gives the explosion 60.
        explosivo.SetDano(Mathf.RoundToInt(dano * multDanoExplosivo), idJogador);
    }
}
