/*
 * Randomizes the sibling AudioSource's pitch once at Awake within plus or minus range; for
 * example, pitch 1 with range 0.1 gives 0.9 to 1.1.
 */
using UnityEngine;

public class VariacaoPitch : MonoBehaviour
{
    public float range = 0.1f;

    void Awake()
    {
        AudioSource audioS = GetComponent<AudioSource>();

        audioS.pitch = Random.Range(audioS.pitch - range, audioS.pitch + range);

    }
}
