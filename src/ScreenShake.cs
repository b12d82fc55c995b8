using System;
using UnityEngine;
using EZCameraShake;

/// <summary>
/// A shake preset. A magnitude of 0 turns it off.
/// </summary>
[Serializable]
public class ScreenShake {
    public float magnitude = 0.5f;
    public float roughness = 0.6f;
    public float fadeInTime = 0.2f;
    public float fadeOutTime = 0.2f;

    public CameraShakeInstance ShakeOnce () {
        // The method returns null when magnitude is 0 or the player turned shaking off, so callers
        // must handle a missing instance.
        if (magnitude == 0 || (Opcoes.Instance != null && Opcoes.Instance.screenShake == 0))
            return null;
        return CameraShaker.Instance.ShakeOnce (magnitude, roughness, fadeInTime, fadeOutTime);
    }

    public CameraShakeInstance StartShake() {
        if (magnitude == 0 || (Opcoes.Instance != null && Opcoes.Instance.screenShake == 0))
            return null;
        // The shake sustains until StopShake fades it out over fadeOutTime.
        return CameraShaker.Instance.StartShake(magnitude, roughness, fadeInTime);
    }

    public void StopShake(CameraShakeInstance shakeInstance) {
        // Accepts the null that StartShake returns for a zero magnitude.
        if (shakeInstance != null)
            shakeInstance.StartFadeOut(fadeOutTime);
    }

}
