/*
 * Drives this object's Animator from "Battle" events: while the component is enabled it listens on
 * the game queue. A Begin status fires the begin trigger and sets the in-battle bool true. An End
 * status fires the end trigger and sets it false. Transitions can therefore react either to the
 * one-shot trigger or to the lasting state.
 */
using GameWorld;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class BattleAnimatorControlTools : BaseBehaviour
{
    private Animator _animator;

    [SerializeField] private string _battleBeginTriggerName = "BattleBegin";
    [SerializeField] private string _battleEndTriggerName = "BattleEnd";
    [SerializeField] private string _isInBattle = "IsInBattle";

    private void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    private void OnEnable()
    {
        // Registering here and unregistering with the same name, handler and queue in OnDisable
        // stops a disabled object from animating.
        EventManager.RegisterEvent<BattleEventArgs>(
            "Battle", OnBattle,
            EventManager.ListenerQueue.Game
        );
    }

    private void OnDisable()
    {
        EventManager.UnregisterEvent<BattleEventArgs>(
            "Battle", OnBattle,
            EventManager.ListenerQueue.Game
        );
    }

    private bool OnBattle(string eventName, object sender, BattleEventArgs battleEventArgs)
    {
        BattleEventArgs.BattleStatus battleStatus = battleEventArgs.Status;
        switch (battleStatus)
        {
            case BattleEventArgs.BattleStatus.Begin:
                _animator.SetTrigger(_battleBeginTriggerName);
                _animator.SetBool(_isInBattle, true);
                break;
            case BattleEventArgs.BattleStatus.End:
                _animator.SetTrigger(_battleEndTriggerName);
                _animator.SetBool(_isInBattle, false);
                break;
            default:
                // Any status other than Begin or End throws, so a new status value needs its own
                // case here.
                throw new System.ArgumentOutOfRangeException();
        }

        return true;
    }
}
