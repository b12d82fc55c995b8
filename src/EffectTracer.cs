/*
 * Tunes a tracer so that each particle covers dist before it dies. For example, dist 50 at speed
 * 100 gives a 0.5 s lifetime.
 */
using UnityEngine;

public class EffectTracer : MonoBehaviour
{
    public ParticleSystem particle;
    public float speed = 100f;

    public void DoEffect(float dist)
    {
        var main = particle.main;
        main.startSpeed = speed;
        main.startLifetime = dist / speed;
    }
}
