/*
 * Flag for a guard post, set while a guard holds it.
 */
using UnityEngine;

public class Posicionamento : MonoBehaviour
{
    public bool ocupado;
}
