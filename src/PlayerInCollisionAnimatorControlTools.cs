/*
 * Holds an Animator bool true while a collider tagged "Player" overlaps this object's 2D trigger,
 * and sets it false when that collider leaves; other colliders are ignored.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
[RequireComponent(typeof(Animator))]
public class PlayerInCollisionAnimatorControlTools : BaseBehaviour
{
    private Animator _animator;
    /// <summary>
    /// Must name a bool parameter on the attached Animator's controller for SetBool to take effect.
    /// </summary>
    [SerializeField] private string _boolName = "PlayerInCollision";

    private void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    void Update()
    {
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!collision.CompareTag("Player")) return;
        _animator.SetBool(_boolName, true);
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (!collision.CompareTag("Player")) return;
        _animator.SetBool(_boolName, false);
    }

    public void OnTriggerStay2D(Collider2D collision)
    {
        if (!collision.CompareTag("Player")) return;
    }
}
