/*
 * Keeps a single instance alive through scene loads, plays sound effects by index into sfx and
 * loops background music on bgm. Each effect gets its own temporary GameObject with an
 * AudioSource, destroyed once the clip has played at its pitch. Music is switched by index or clip
 * and faded through a DOTween tween on the bgm source.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Keeps the sound bank alive across scenes: 2D and positional sound effects by id and the looping
/// background music.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public enum GameSfxs { ROUND_MSG = 15 }

    public static SoundManager Instance;

    [Header("Efeitos (indice = id)")]
    public AudioClip[] sfx;

    [Header("Musicas")]
    public AudioClip[] musicas;
    public AudioSource bgm;

    [Tooltip("Positional sounds stay 3D on mobile only when set")]
    public bool allowSpatialOnMobile;

    private void Awake()
    {
        // A second instance destroys its whole GameObject, as SaveManager does.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        // The first instance survives scene loads; later copies, such as one built with a scene
        // loaded again, destroy themselves.
        Instance = this;
        DontDestroyOnLoad(gameObject);
        // A source is added only when none is assigned; looping is set either way.
        if (bgm == null)
        {
            bgm = gameObject.AddComponent<AudioSource>();
        }
        bgm.loop = true;
    }

    public AudioClip GetSFXClip(int id)
    {
        // An id outside the bank gives null, and Tocar then plays nothing.
        return id >= 0 && id < sfx.Length ? sfx[id] : null;
    }

    public void PlaySFX(int id, float volume = 1, float pitch = 1, float pitchVariation = 0)
    {
        // Flat (spatialBlend 0) at the manager's own position.
        Tocar(id, transform.position, volume, pitch, pitchVariation, 0, 1);
    }

    public void PlaySFXAt(int id, Vector3 posicao, float volume, float pitch, float pitchVariation, float spatialBlend, float minDistance)
    {
        // Mobile plays positional sounds flat unless allowed.
        if (!allowSpatialOnMobile && Application.platform == RuntimePlatform.Android)
        {
            spatialBlend = 0;
        }
        Tocar(id, posicao, volume, pitch, pitchVariation, spatialBlend, minDistance);
    }

    private void Tocar(int id, Vector3 posicao, float volume, float pitch, float pitchVariation, float spatialBlend, float minDistance)
    {
        AudioClip clip = GetSFXClip(id);
        if (clip == null) return;

        GameObject obj = new GameObject("SFX_" + id);
        obj.transform.position = posicao;
        AudioSource fonte = obj.AddComponent<AudioSource>();
        fonte.clip = clip;
        fonte.volume = volume;
        // Pitch 1 with variation 0.1 gives a value from 0.9 to 1.1.
        fonte.pitch = pitch + Random.Range(-pitchVariation, pitchVariation);
        fonte.spatialBlend = spatialBlend;
        fonte.minDistance = minDistance;
        fonte.Play();
        // Lifetime scales with pitch: a 2 s clip at pitch 0.5 lives 4.1 s; the 0.1 floor caps
        // pitch 0 at 20.1 s.
        Destroy(obj, clip.length / Mathf.Max(0.1f, Mathf.Abs(fonte.pitch)) + 0.1f);
    }

    public void PlayBGM(int faixa, float volume)
    {
        // An index outside musicas throws.
        PlayBGM(musicas[faixa], volume);
    }

    public void PlayBGM(AudioClip clip, float volume)
    {
        bgm.clip = clip;
        bgm.volume = volume;
        bgm.Play();
    }

    public void FadeBGM(float volume, float duracao)
    {
        bgm.DOFade(volume, duracao);
    }
}
