using UnityEngine;

/// <summary>
/// The main camera (R.Camera).
/// </summary>
public class CameraManager
{
    public Transform Transform => UnityEngine.Camera.main.transform;

    public CameraController Controller => UnityEngine.Camera.main.GetComponent<CameraController>();
}
