/*
 * Periodically shows and hides a speech balloon. A repeating timer alternates between a pop-in
 * scale tween from zero to one and a shrink tween that deactivates the balloon when it finishes.
 */
using DG.Tweening;
using UnityEngine;

public class DialogoPomba : MonoBehaviour {

	public GameObject balaoDialogo;
	[Tooltip("Segundos a esperar ate primeira repeticao")] public float delayInicial;
	[Tooltip("Segundos a esperar ate proxima repeticao")] public float delayRepeticao;
	public AnimationCurve curvaPopIn;

	private bool mostrar;
	private Vector3 scaleDesabilitado = Vector3.zero;

	void Start () {
		// Starts opposite to the balloon's current state, so a balloon that begins hidden is shown
		// on the first tick.
		mostrar = !balaoDialogo.activeSelf;

		// The method is invoked by its string name, so renaming ToggleMostrar stops the timer
		// without a compile error.
		InvokeRepeating("ToggleMostrar", delayInicial, delayRepeticao);
	}

	private void ToggleMostrar() {
		if(mostrar) {
			balaoDialogo.transform.localScale = scaleDesabilitado;
			balaoDialogo.SetActive(true);
			balaoDialogo.transform.DOScale(1f, 0.2f).SetEase(curvaPopIn);
		} else {
			balaoDialogo.transform.DOScale(0f, 0.2f).OnComplete(() => {
				balaoDialogo.SetActive(false);
			});
		}
		mostrar = !mostrar;
	}
}
