using UnityEngine;

public class TriShotgun : ArmaFogo
{
    [Header("TriShotgun")]
    public Transform pontaArma2;
    public Transform pontaArma3;
    Ray tiroShotgun;
    RaycastHit tiroHit;

    public override void Atacar()
    {
        estaAtacando = true;
        tiroScreenShake.ShakeOnce();

        // Visto que funciona igual a pistola, mas com 3 ataques ao mesmo tempo, apenas precisamos nos preocupar com o raycast
        // Cada ataque vem de pontos diferentes, além de cada ataque ter a sua inclinação

        Atirar(Quaternion.identity, transform.position); // Region central
        // Side shots leave from the extra muzzles, tilted 10° in either direction around the up
        // axis.
        Atirar(Quaternion.AngleAxis(-10, new Vector3(0, 1, 0)), pontaArma2.position); // Região direita
        Atirar(Quaternion.AngleAxis(10, new Vector3(0, 1, 0)), pontaArma3.position); // Região esquerda

        estaAtacando = false;
    }

    void Atirar(Quaternion offsetAngulo, Vector3 origem)
    {
        // The ray is copied from ataqueRay so each shot keeps its own origin and direction. Each
        // shot hits and deals damage on its own, so one enemy can be hit up to three times.
        tiroShotgun = ataqueRay;
        tiroShotgun.origin = origem; // Ponto inicial do Ray, mudando de acordo com o disparo específico
        tiroShotgun.direction = offsetAngulo * ataqueRay.direction; // Direção do Ray, com sua inclinação específica

        if (Physics.Raycast(tiroShotgun, out tiroHit, alcance, mascaraAtiravel))
        {
            // Se o tiro acertar o inimigo, o inimigo leva dano
            if (tiroHit.collider.CompareTag("Inimigo"))
            {
                tiroHit.collider.GetComponent<VidaInimigo>().LevarDano(dano, tiroHit, identificador.IdJogador);
            }
            IniciarEfeitos(1, tiroShotgun.direction, tiroHit.point, tiroHit.normal, tiroHit.distance);
        }
        else // Se a arma não bateu em nada
        {
            IniciarEfeitos(0, tiroShotgun.direction, tiroHit.point, tiroHit.normal, alcance);
        }
    }
}
