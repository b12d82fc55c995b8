/*
 * Drives two screen overlays and a heartbeat sound from damage. Each hit gives a short flash. When
 * the lowest player health drops below vidaCritica, a vignette appears, and its alpha and the
 * sound's pitch and volume grow as that health falls. While the critical vignette is showing, hit
 * flashes are skipped. The flag that marks it is cleared only when the vignette's fade-out
 * completes. Every fade is a DOTween tween.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DanoEfeito : MonoBehaviour
{
    // Vignette setup
    public Image imageDano; // Used on each hit effect
    public Image imageVidaCritica; // Used when health drops below certain level

    // Sounds
    private AudioSource som;

    // Efeitos
    public float maxAlphaDano = 1;
    public float maxAlphaVidaCritica = 1;

    public int vidaCritica = 50;

    // Controls
    private float fadeDuration = 0.2f;
    private float minVolume = 0.05f;

    private bool mostrandoVidaCritica = false;

    private void Awake() {
        som = GetComponent<AudioSource>();
        imageDano.enabled = false;
        imageVidaCritica.gameObject.SetActive(false);
        // Scaled once here, so the critical vignette peaks at 60% of the inspector value; for
        // example, 1 becomes 0.6.
        maxAlphaVidaCritica = maxAlphaVidaCritica * 0.6f;
    }

    public void AplicarEfeitoDano()
    {
        if (mostrandoVidaCritica)
        {
            return;
        }

        imageDano.enabled = true;
        // Half of fadeDuration fades in to maxAlphaDano and half fades back to zero, which is 0.1
        // s each. The image is then disabled.
        Sequence vignetteSequence = DOTween.Sequence();
        vignetteSequence
            .Append(imageDano.DOFade(maxAlphaDano, fadeDuration/2))
            .Append(imageDano.DOFade(0, fadeDuration/2).OnComplete(() =>
            {
                imageDano.enabled = false;
            }));
        
        vignetteSequence.Play();
    }

    // Chamado quando um jogador local tem a vida alterada
    public void AtualizarVidaCritica()
    {

        bool achouJogadorLocal = false;
        int vidaLocal = 0;
        // Achar o jogador local e verificar a vida dele
        for (int i = 0; i < GameManager.Instance.vidaJogadores.Length; i++)
        {
            if (GameManager.Instance.vidaJogadores[i] != null)
            {
                if (achouJogadorLocal == false || GameManager.Instance.vidaJogadores[i].vidaAtual < vidaLocal)
                {
                    achouJogadorLocal = true;
                    vidaLocal = GameManager.Instance.vidaJogadores[i].vidaAtual;
                }
            }
        }


        if (achouJogadorLocal && vidaLocal < vidaCritica) // Health is critical
        {
            mostrandoVidaCritica = true;
            if (!imageVidaCritica.gameObject.activeSelf) // Needs to show
            {
                imageVidaCritica.gameObject.SetActive(true);
            }
            // Update vignette
            float alpha = maxAlphaVidaCritica - ((maxAlphaVidaCritica / vidaCritica) * vidaLocal);
            imageVidaCritica.DOFade(alpha, fadeDuration);
                if (vidaLocal > 0)
                {
                    // As health nears zero, pitch rises from 1 toward 1.3 and volume rises from
                    // minVolume toward minVolume + 0.2. At health 25 of 50, pitch is 1.15 and
                    // volume is 0.05 + 0.1 = 0.15.
                    float pitch = 1f + (0.3f - ((0.3f / vidaCritica) * vidaLocal));
                    float volume = minVolume + (0.2f - ((0.2f / vidaCritica) * vidaLocal));

                    som.DOPitch(pitch, fadeDuration); // Heart pulse
                    if (!som.isPlaying) som.Play();
                    som.DOFade(volume, fadeDuration);
                } else
                {
                    // At zero health the sound keeps its last pitch and volume, unless no player
                    // is left alive.
                    if (!GameManager.Instance.ExisteJogadorVivo()) // Fim de jogo
                    {
                        PararSom();
                    }
                    
                }
        } else // Health is okay
        {
            imageVidaCritica.DOFade(0,fadeDuration).OnComplete(() => 
            {
                imageVidaCritica.gameObject.SetActive(false);
                mostrandoVidaCritica = false;
            });

            PararSom();


        }
    }

    private void PararSom()
    {
        som.DOFade(0, fadeDuration).OnComplete(()=>
        {
            som.Stop();
            // Volume and pitch are reset after stopping, so the next critical episode starts from
            // the quiet baseline.
            som.volume = minVolume;
            som.pitch = 1;
        });
    }

    public void CancelarVidaCritica()
    {

        // Does the same as the healthy branch of AtualizarVidaCritica, but fades over 0.4 s
        // instead of 0.2 s.
        imageVidaCritica.DOFade(0,fadeDuration*2).OnComplete(() => 
        {
            imageVidaCritica.gameObject.SetActive(false);
            mostrandoVidaCritica = false;
        });

        PararSom();
    }
}
