/*
 * Spins the Rigidbody around Y at velocidade degrees per second through MoveRotation and stops
 * while the game is paused; it needs a Rigidbody on the object.
 */
using UnityEngine;

public class RotacaoItem : MonoBehaviour
{
    public float velocidade;

    private Rigidbody rigidbodyItem;
    private Quaternion rotacao;

    private void Awake()
    {
        rigidbodyItem = GetComponent<Rigidbody>();
    }

    private void FixedUpdate()
    {
        if (GameManager.jogoPausado)
            return;

        rigidbodyItem.MoveRotation(rigidbodyItem.rotation * Quaternion.Euler(0f, velocidade * Time.deltaTime, 0f));
    }
}
