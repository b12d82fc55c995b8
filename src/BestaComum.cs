/*
 * Fires a hitscan crossbow shot and shows its effects. Atacar casts ataqueRay up to alcance
 * against mascaraAtiravel, applies damage with the shooter's id when the hit is tagged Inimigo,
 * and sends IniciarEfeitos a code: 0 for a miss, 1 for any other hit, 2 for an enemy hit.
 * MostrarEfeitos, marked as an RPC, turns that code plus the hit data into pooled tracer, muzzle,
 * impact and casing effects and sounds. Enabling and disabling the weapon set and clear the
 * animator's ranged-weapon flag.
 */
using Photon.Pun;
using UnityEngine;
public class BestaComum : ArmaFogo
{
    private RaycastHit tiroHit;

    public override void IniciarAtaque()
    {
        Atacar();
    }

    public override void Atacar()
    {
        estaAtacando = true;
        tiroScreenShake.ShakeOnce();

        // tiroHit is a field, so on a miss it still holds the previous shot's data. Only code 0 is
        // sent in that case, and MostrarEfeitos ignores point and normal for 0. The tracer length
        // becomes alcance, so the tracer runs the full range.
        if (Physics.Raycast(ataqueRay, out tiroHit, alcance, mascaraAtiravel))
        {
            if (tiroHit.collider.CompareTag("Inimigo"))
            {
                tiroHit.collider.GetComponent<VidaInimigo>().LevarDano(dano, tiroHit, identificador.IdJogador);
                IniciarEfeitos(2, ataqueRay.direction, tiroHit.point, tiroHit.normal, tiroHit.distance);
            }
            else
                IniciarEfeitos(1, ataqueRay.direction, tiroHit.point, tiroHit.normal, tiroHit.distance);
        }
        else
            IniciarEfeitos(0, ataqueRay.direction, tiroHit.point, tiroHit.normal, alcance);

        estaAtacando = false;
    }

    [PunRPC]
    protected override void MostrarEfeitos(int tipoAcerto, Vector3 ataqueDirection, Vector3 hitPoint, Vector3 hitNormal, float tracerDistance)
    {
        // Pools are set up on first use. If InitPools fails, the whole effect is skipped, and
        // setup is tried again on the next call.
        if (!poolsInitiated && !InitPools())
            return;

        SoundManager.Instance.PlaySFXAt(clipIdAtaque, muzzlePoint.position, clipVolume, 1f, 0.1f, 1f, 1f);
        tracerEffectPool.TryGetNextObject(muzzlePoint.position, Quaternion.LookRotation(ataqueDirection), out GameObject trailInstance);
        muzzleEffectPool.TryGetNextObject(muzzlePoint.position, Quaternion.LookRotation(ataqueDirection));
        // The tracer gets the distance so it ends at the hit point, or at full range on a miss.
        if (trailInstance != null)
            trailInstance.GetComponent<EffectTracer>().DoEffect(tracerDistance);

        // Se for 0, não faz nada. Se for 1, efeito de acerto normal + capsula, se for 2 efeito de acerto no inimigo
        if (tipoAcerto != 0)
        {
            impactEffectPool.TryGetNextObject(hitPoint, Quaternion.LookRotation(hitNormal));
            if (tipoAcerto == 1)
            {
                capsulaPool.TryGetNextObject(hitPoint, Quaternion.LookRotation(ataqueDirection));
                SoundManager.Instance.PlaySFXAt(53, hitPoint, clipVolume, 1f, 0.1f, 1f, 1.5f);
            }
            else
                SoundManager.Instance.PlaySFXAt(clipIdHit, hitPoint, clipVolume, 1f, 0.1f, 1f, 1.5f);
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if (anim != null)
            anim.SetBool("segurandoArmaDistancia", true);

        if (PhotonNetwork.OfflineMode && InimigoManager.Instance != null)
            InimigoManager.Instance.ResetarAtaqueOnEnter = false;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (anim != null)
            anim.SetBool("segurandoArmaDistancia", false);
    }
}
