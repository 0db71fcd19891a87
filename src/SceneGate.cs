using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A way out of the room to another scene. The player walking into an open gate leaves through it.
/// </summary>
public class SceneGate : MonoBehaviour
{
    public enum OpenType
    {
        None,
        Left,
        Right
    }

    /// <summary>
    /// The side it opens to; None keeps it shut.
    /// </summary>
    public OpenType openType;

    [SerializeField] private string _sceneName;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player")) Enter(true);
    }

    /// <summary>
    /// Leaves for the gate's scene. With onlyIfOpen a shut gate does nothing; the scenes pass false to send
    /// the player through whatever its open type.
    /// </summary>
    public void Enter(bool onlyIfOpen)
    {
        if (onlyIfOpen && openType == OpenType.None) return;
        SceneManager.LoadScene(_sceneName);
    }
}
