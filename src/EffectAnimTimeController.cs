/*
 * Freezes and resumes an effect's Animator and Rigidbody2D velocity in response to WorldTime
 * freeze and resume events, which it subscribes to while enabled. Player-type events are ignored,
 * and Target-type events only apply when their target is this GameObject. While frozen, SetSpeed
 * stores the velocity instead of applying it, and resume applies that stored velocity.
 */
using DG.Tweening;
using UnityEngine;

public class EffectAnimTimeController : BaseBehaviour
{
    /// <summary>
    /// Velocity held while paused; zero means nothing is pending.
    /// </summary>
    public Vector2 currentSpeed;

    [SerializeField]
    public bool isPause;

    public Animator anim;

    private void Start()
    {
        anim = GetComponent<Animator>();
    }

    #region unity callback

    private void OnEnable()
    {
        // Subscription happens only if WorldTime exists when this component is enabled.
        if (SingletonMono<WorldTime>.Instance != null)
        {
            SingletonMono<WorldTime>.Instance.FrozenEvent += ClipFrozen;
            SingletonMono<WorldTime>.Instance.ResumeEvent += ClipResume;
        }
    }

    private void OnDisable()
    {
        if (SingletonMono<WorldTime>.Instance != null)
        {
            SingletonMono<WorldTime>.Instance.FrozenEvent -= ClipFrozen;
            SingletonMono<WorldTime>.Instance.ResumeEvent -= ClipResume;
        }
    }

    private void OnDestroy()
    {

    }

    private void Update()
    {

    }

    #endregion

    public void SetSpeed(Vector2 speed)
    {
        // For example, SetSpeed((3,0)) during a freeze changes nothing until resume applies (3,0).
        if (isPause)
        {
            currentSpeed = speed;
        }
        else
        {
            this.GetComponent<Rigidbody2D>().velocity = speed;
        }
    }

    private void ClipFrozen(object obj, WorldTime.FrozenArgs e)
    {
        if (e.Type == WorldTime.FrozenArgs.FrozenType.Player)
        {
            return;
        }
        if (e.Type == WorldTime.FrozenArgs.FrozenType.Target && this.gameObject != e.Target)
        {
            return;
        }
        // Skips a second freeze so an already stopped animator is not touched again.
        if (isPause)
        {
            return;
        }
        isPause = true;
        if (anim != null)
        {
            anim.speed = 0;
        }
    }

    private void ClipResume(object obj, WorldTime.FrozenArgs e)
    {
        if (e.Type == WorldTime.FrozenArgs.FrozenType.Player)
        {
            return;
        }
        if (e.Type == WorldTime.FrozenArgs.FrozenType.Target && this.gameObject != e.Target)
        {
            return;
        }
        if (!isPause)
        {
            return;
        }
        // A speed stored during the pause is applied to the Rigidbody2D, then cleared.
        if (currentSpeed != Vector2.zero)
        {
            this.GetComponent<Rigidbody2D>().velocity = currentSpeed;
        }
        currentSpeed = Vector2.zero;
        if (anim != null)
        {
            // Animator speed becomes 1 whatever it was before the freeze.
            anim.speed = 1;
        }
        isPause = false;
    }

    public void Pause()
    {

    }

    public void Resume()
    {

    }
}
