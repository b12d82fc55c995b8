/*
 * Spins this object around its Y axis, both automatically and by left-mouse drag. The first click
 * stops the automatic spin. Each enable restores the starting rotation and the automatic setting.
 */
using UnityEngine;

public class RotacaoView : MonoBehaviour
{
    public float velocidade = 200;
    public bool rotacaoAutomatica = true;
    bool rotacionarAux;
    [Tooltip("Multiplicador da velocidade quando rotacionado pelo mouse")]
    public float multiplicador = 1;

    Quaternion rotacaoInicial;
    
    private void Awake()
    {
        // Awake runs before OnEnable, so this rotation is stored before OnEnable first resets to
        // it.
        rotacaoInicial = transform.rotation;
    }
    private void Start()
    {
        rotacionarAux = rotacaoAutomatica;
    }
    // Update is called once per frame
    void Update()
    {
        if(rotacionarAux)
        {
            // At velocidade 200 and a 0.02 s frame, this turns -4 degrees.
            float distanciaFrame = -velocidade * Time.deltaTime;
            transform.Rotate(new Vector3(0, distanciaFrame, 0));
        }

        if(Input.GetMouseButton(0))
        {
            float distanciaFrame = -Input.GetAxis("Mouse X") * velocidade * multiplicador * Time.deltaTime;
            transform.Rotate(new Vector3(0, distanciaFrame, 0));
        }
        // Checked after the automatic spin above, so the frame of the click still gets one
        // automatic step.
        if(Input.GetMouseButtonDown(0))
        {
            rotacionarAux = false;
        }

    }

    public void ResetRotation() {
        transform.rotation = rotacaoInicial;
    }
    private void OnEnable()
    {
        ResetRotation();
        
        rotacionarAux = rotacaoAutomatica;
    }
}
