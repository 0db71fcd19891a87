using DG.Tweening;
using UnityEngine;

public class ParticleSystemAttractor : MonoBehaviour
{
    /// <summary>
    /// Draws a particle system to the target: it moves to the target's position plus offset over time.
    /// </summary>
    public void Attract(ParticleSystem system, Transform target, Vector3 offset, float time)
    {
        system.transform.DOMove(target.position + offset, time);
    }
}
