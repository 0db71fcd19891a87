using UnityEngine;

/// <summary>
/// The player (R.Player): its object, position, attributes and scripted actions.
/// </summary>
public class PlayerManager
{
    private GameObject _player;

    /// <summary>
    /// The object tagged Player, or null when there is none. Found once and kept, so it is still known while
    /// inactive.
    /// </summary>
    public GameObject GameObject => _player ? _player : (_player = GameObject.FindWithTag("Player"));

    public Transform Transform => GameObject.transform;

    public PlayerAttribute Attribute { get; } = new PlayerAttribute();

    public PlayerAction ActionController => GameObject ? GameObject.GetComponent<PlayerAction>() : null;

    /// <summary>
    /// The platform user's name. There is no sign-in service here, so it is empty.
    /// </summary>
    public string UserName => string.Empty;

    public void SetPosition(Vector3 position)
    {
        GameObject.transform.position = position;
    }
}
