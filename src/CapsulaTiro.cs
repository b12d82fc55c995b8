/*
 * Shell casing that starts each enable with a random velocity: vertical in ±forcaVertical and both
 * horizontal axes in ±forcaHorizontal. It plays an impact sound on its first collision only, and
 * OnEnable clears the flag so a reused casing sounds again.
 */
using UnityEngine;

public class CapsulaTiro : MonoBehaviour
{
    public Rigidbody rb;
    public float forcaVertical = 2, forcaHorizontal = 4;
    private bool jaColidiu;

    private void OnEnable()
    {
        float forcaY = Random.Range(-forcaVertical, forcaVertical);
        float forcaX = Random.Range(-forcaHorizontal, forcaHorizontal);
        float forcaZ = Random.Range(-forcaHorizontal, forcaHorizontal);
        rb.velocity = new Vector3(forcaX, forcaY, forcaZ);
        jaColidiu = false;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (!jaColidiu)
        {
            SoundManager.Instance.PlaySFXAt(40, transform.position, 1f, 1f, 0.1f, 1f, 1f);
            jaColidiu = true;
        }
    }
}
