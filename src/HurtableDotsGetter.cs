using UnityEngine;

/// <summary>
/// On a Gear: the dots that are drawn to the player it kills.
/// </summary>
public class HurtableDotsGetter : MonoBehaviour
{
    public ParticleSystem dotsParticleSystem;
}
