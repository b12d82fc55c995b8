/*
 * Keeps this GameObject alive across scene loads by marking it in Awake.
 */
using UnityEngine;

public class Permanencia : MonoBehaviour
{
	void Awake ()
    {
        DontDestroyOnLoad(gameObject);
	}
}
