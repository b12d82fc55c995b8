/*
 * Sets the audio source's enabled state to habilitar whenever a Player-tagged object enters this
 * trigger.
 */
using UnityEngine;

public class TriggerAudio : MonoBehaviour
{
    public AudioSource audioSource;
    public bool habilitar;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            audioSource.enabled = habilitar;
        }
    }
}
