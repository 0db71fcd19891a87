using UnityEngine;

/// <summary>A colour laid over the whole screen; clear shows the game.</summary>
public class FullScreenColorMaskController : SingletonMono<FullScreenColorMaskController>
{
    public Color color = Color.clear;
}
