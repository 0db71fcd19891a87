using UnityEngine;

/// <summary>
/// The story player's scripted actions: turning, and walking the way it faces. It stands still while a
/// freeze of the player (or of everything) is on.
/// </summary>
public class PlayerAction : MonoBehaviour
{
    public enum StateEnum
    {
        Idle,
        Walk
    }

    [SerializeField] private float _walkSpeed = 3f;
    private StateEnum _state;
    private bool _frozen;

    private void OnEnable()
    {
        if (WorldTime.Instance != null)
        {
            WorldTime.Instance.FrozenEvent += OnFrozen;
            WorldTime.Instance.ResumeEvent += OnResume;
        }
    }

    private void OnDisable()
    {
        if (WorldTime.Instance != null)
        {
            WorldTime.Instance.FrozenEvent -= OnFrozen;
            WorldTime.Instance.ResumeEvent -= OnResume;
        }
    }

    private void Update()
    {
        if (_state == StateEnum.Walk && !_frozen)
        {
            transform.position += Vector3.right * (Mathf.Sign(transform.localScale.x) * _walkSpeed * Time.deltaTime);
        }
    }

    /// <summary>
    /// Faces right for a positive direction, left for a negative one.
    /// </summary>
    public void TurnRound(int direction)
    {
        var scale = transform.localScale;
        scale.x = Mathf.Abs(scale.x) * Mathf.Sign(direction);
        transform.localScale = scale;
    }

    public void ChangeState(StateEnum state)
    {
        _state = state;
    }

    /// <summary>
    /// Walks the way it faces until StopMove.
    /// </summary>
    public void StartMove() => ChangeState(StateEnum.Walk);

    public void StopMove() => ChangeState(StateEnum.Idle);

    private void OnFrozen(object sender, WorldTime.FrozenArgs e)
    {
        if (e.Type != WorldTime.FrozenArgs.FrozenType.Target) _frozen = true;
    }

    private void OnResume(object sender, WorldTime.FrozenArgs e)
    {
        if (e.Type != WorldTime.FrozenArgs.FrozenType.Target) _frozen = false;
    }
}
