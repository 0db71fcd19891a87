using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The main camera: follows the player in x and y, shakes, and leaves the player for a zoom.
/// </summary>
public class CameraController : MonoBehaviour
{
    /// <summary>
    /// Rect shakes within a square, Round along a circle.
    /// </summary>
    public enum ShakeTypeEnum
    {
        Round,
        Rect
    }

    private bool _follow = true;
    private float _followZ;
    private Vector3 _shake;
    private Tween _zoom;

    private void Update()
    {
        if (_follow) CameraResetPostionAfterSwitchScene();
    }

    /// <summary>
    /// Puts the camera over the player at once.
    /// </summary>
    public void CameraResetPostionAfterSwitchScene()
    {
        var player = R.Player.GameObject;
        if (player)
        {
            var position = player.transform.position;
            transform.position = new Vector3(position.x, position.y, transform.position.z) + _shake;
        }
    }

    public void CameraShake(float duration, float strength, ShakeTypeEnum type)
    {
        StartCoroutine(Shake(duration, strength, type));
    }

    /// <summary>
    /// Stops following and moves to the target over the duration, zoom added to the follow distance (z).
    /// The scenes wait out the duration themselves.
    /// </summary>
    public void CameraZoom(Vector3 target, float duration, float zoom)
    {
        if (_follow) _followZ = transform.position.z;
        _follow = false;
        _zoom?.Kill();
        _zoom = transform.DOMove(new Vector3(target.x, target.y, _followZ + zoom), duration);
    }

    /// <summary>
    /// Back to the follow distance, following the player again.
    /// </summary>
    public void ZoomFinished()
    {
        _zoom?.Kill();
        var position = transform.position;
        transform.position = new Vector3(position.x, position.y, _followZ);
        _follow = true;
    }

    private IEnumerator Shake(float duration, float strength, ShakeTypeEnum type)
    {
        for (float t = 0f; t < duration; t += Time.deltaTime)
        {
            var angle = Random.Range(0f, 2f * Mathf.PI);
            var offset = type == ShakeTypeEnum.Rect
                ? new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * strength
                : new Vector3(Mathf.Cos(angle), Mathf.Sin(angle)) * strength;
            transform.position += offset - _shake;
            _shake = offset;
            yield return null;
        }
        transform.position -= _shake;
        _shake = Vector3.zero;
    }
}
