/*
 * Floating text that, each time it is re-enabled, glides multiplicadorY units up from where it is
 * and deactivates itself after tempo seconds. The first enable is skipped.
 */
using DG.Tweening;
using UnityEngine;

public class TextoLoot : MonoBehaviour
{
    public float tempo = 0.5f;
    public float multiplicadorY = 1;
    Vector3 destino = Vector3.up;
    Vector3 velocity = Vector3.zero;
    bool primeiroEnable = true;

    // Update is called once per frame
    void Update()
    {
        transform.position = Vector3.SmoothDamp(transform.position, destino, ref velocity, tempo);
    }

    void DesativarTexto()
    {
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        if(primeiroEnable){ // se for o primeiro enable, não faz nada
            primeiroEnable = false;
        }
        else
        {
            // From (5, 0, 2) with multiplicadorY 2 the target is (5, 2, 2); velocity is cleared so
            // SmoothDamp starts fresh.
            destino = Vector3.up * multiplicadorY;
            destino += transform.position;
            velocity = Vector3.zero;

            Invoke("DesativarTexto", tempo);
        }
    }
}
