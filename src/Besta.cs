/*
 * A crossbow-style ArmaFogo. Atacar raycasts along ataqueRay within alcance on the Atiravel layer.
 * On a hit, an enemy takes 20% of dano directly, the effects are sent to every client, and an
 * explosive dart carrying the full dano is placed at the hit point.
 */
using Photon.Pun;
using UnityEngine;

public class Besta : ArmaFogo
{
    [Tooltip("Dardo que sera lancado. Precisa ser do tipo 'Explosivo'")]
    public GameObject dardo;
    private RaycastHit tiroHit;
    
    public override void Atacar()
    {
        estaAtacando = true;
        tiroScreenShake.ShakeOnce();
        
        if (Physics.Raycast(ataqueRay, out tiroHit, alcance, mascaraAtiravel))
        {
            if (tiroHit.collider.CompareTag("Inimigo"))
            {
                // The cast truncates: dano 23 gives 4.6, so 4.
                tiroHit.collider.GetComponent<VidaInimigo>()
                    .LevarDano((int) (dano * 0.2f), tiroHit, identificador.IdJogador);
            }

            IniciarEfeitos(1, ataqueRay.direction, tiroHit.point, tiroHit.normal, tiroHit.distance);

            GameObject dardoInstancia;

            if (PhotonNetwork.OfflineMode)
            {
                dardoInstancia = Instantiate(dardo, tiroHit.point, Quaternion.LookRotation(tiroHit.normal));
            }
            else
            {
                // Online, the dart is a networked object whose instantiation data carries the
                // shooter's IdJogador; offline it is a plain instance.
                dardoInstancia = PhotonNetwork.Instantiate(dardo.name, tiroHit.point,
                    Quaternion.LookRotation(tiroHit.normal), 0, new object[] {identificador.IdJogador});
            }

            dardoInstancia.GetComponent<Explosivo>().SetDano(dano, identificador.IdJogador);

            // Parented to the struck collider so the dart moves with its target.
            dardoInstancia.transform.SetParent(tiroHit.collider.gameObject.transform);
        }
        else
        {
            IniciarEfeitos(0, ataqueRay.direction, tiroHit.point, tiroHit.normal, alcance);
        }

        estaAtacando = false;
    }
}
