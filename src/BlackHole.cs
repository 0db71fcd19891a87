using DG.Tweening;
using UnityEngine;

/// <summary>
/// The black hole of the E10 ending: its material's "_Distort" and "_Absorb" values rise from 0 to 1.
/// </summary>
public class BlackHole : MonoBehaviour
{
    public void StartDistort(float seconds) => Rise("_Distort", seconds);

    public void StartAbsorb(float seconds) => Rise("_Absorb", seconds);

    private void Rise(string property, float seconds)
    {
        var material = GetComponent<Renderer>().material;
        DOTween.To(value => material.SetFloat(property, value), 0f, 1f, seconds);
    }
}
