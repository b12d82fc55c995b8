using UnityEngine;

[RequireComponent(typeof(Collider))]
public class TriggerMorte : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        // Any entering collider with VidaInimigo dies; colliders without one are ignored.
        VidaInimigo VidaInimigo = other.GetComponent<VidaInimigo>();

        if (VidaInimigo != null)
        {
            VidaInimigo.Morrer(true, -1);
        }
    }
}
