/*
 * Calls Morrer(true, -1) on each collider entering this trigger that has a VidaInimigo component;
 * anything else is ignored.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class TriggerMorte : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        VidaInimigo vidaInimigo = other.GetComponent<VidaInimigo>();

        if (vidaInimigo != null)
        {
            vidaInimigo.Morrer(true, -1);
        }
    }
}
