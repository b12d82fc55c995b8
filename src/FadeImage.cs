/*
 * Makes the attached Image fully opaque and holds it for a given number of seconds, then fades its
 * alpha to zero; each new request restarts the sequence.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class FadeImage : MonoBehaviour {

	private Image image;
	private Coroutine cFadeOut;

	void Awake () {
		image = GetComponent<Image>();
	}

	public void ToggleAndFade(float duracao) {
		// Stopping the running fade keeps two coroutines from writing alpha at once, and the new
		// one resets alpha to 1.
		if(cFadeOut != null) {
			StopCoroutine(cFadeOut);
		}

		cFadeOut = StartCoroutine(FadeOut(duracao));
	}

	private IEnumerator FadeOut(float delay) {
		Color cor = image.color;
		cor.a = 1f;
		image.color = cor;

		yield return new WaitForSeconds(delay);

		float t = 0f;
		while(t <= 1f) {
			cor.a = Mathf.Lerp(1f, 0f, t);
			image.color = cor;
			// Adding twice deltaTime makes the fade take about 0.5 s at any frame rate.
			t += 2f * Time.deltaTime;
			yield return null;
		}

		// The loop exits once t passes 1, so alpha is set to exactly zero here.
		cor.a = 0f;
		image.color = cor;
	}
}
