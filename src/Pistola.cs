using UnityEngine;

public class Pistola : ArmaFogo
{
    RaycastHit tiroHit;

    public override void Atacar()
    {
        // The flag blocks weapon switching but is cleared within this call, since the attack
        // completes instantly.
        estaAtacando = true;
        tiroScreenShake.ShakeOnce();
        // Detecta se o raycast do tiro colidiu com algum objeto
        if (Physics.Raycast(ataqueRay, out tiroHit, alcance, mascaraAtiravel))
        {
            // Se o tiro acertar o inimigo, o inimigo leva dano
            if (tiroHit.collider.CompareTag("Inimigo"))
            {
                tiroHit.collider.GetComponent<VidaInimigo>().LevarDano(dano, tiroHit, identificador.IdJogador);
            }
            IniciarEfeitos(1, ataqueRay.direction, tiroHit.point, tiroHit.normal, tiroHit.distance);
        }
        else // Se a arma não bateu em nada
        {
            // On a miss, tiroHit holds no valid hit, and the effect is drawn out to full range
            // instead.
            IniciarEfeitos(0, ataqueRay.direction, tiroHit.point, tiroHit.normal, alcance);
        }

        estaAtacando = false;
    }
}
