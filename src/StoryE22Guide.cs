/*
 * Shows or hides direction guide objects according to the round-scoped "E22_Email" flag, which
 * StoryE22P1 sets during its email scene. Start picks the arrows once from that flag, and each
 * battle-end event later switches the right arrow on.
 */
using UnityEngine;

public class StoryE22Guide : BaseBehaviour
{
    [SerializeField] private GameObject guideDown;
    [SerializeField] private GameObject guideUp;
    [SerializeField] private GameObject guideRight;
    [SerializeField] private GameObject guideTopRight;

    #region Fields

    /// <summary>
    /// Reads the flag with a default of false, so the up and top-right guides stay hidden until the
    /// email scene has run.
    /// </summary>
    private bool E22Email
    {
        get { return RoundStorage.Get("E22_Email", false); }
    }

    #endregion

    #region Event

    private void OnEnable()
    {
        GameWorld.EventManager.RegisterEvent<GameWorld.BattleEventArgs>(Core.GameEvent.Battle, BattleOver,
                                                                        GameWorld.EventManager.ListenerQueue.Game);
    }


    private void OnDisable()
    {
        GameWorld.EventManager.UnregisterEvent<GameWorld.BattleEventArgs>(Core.GameEvent.Battle, BattleOver,
            GameWorld.EventManager.ListenerQueue.Game);
    }

    #endregion


    private void Start()
    {
        if (E22Email)
        {
            guideDown.SetActive(false);
            guideRight.SetActive(false);
        }
        guideUp.SetActive(E22Email);
        guideTopRight.SetActive(E22Email);
    }

    private bool BattleOver(string eventName, object sender, GameWorld.BattleEventArgs args)
    {
        if (args.Status == GameWorld.BattleEventArgs.BattleStatus.End)
        {
            // Turned on at battle end whatever the flag, even after Start hid it.
            guideRight.SetActive(true);
        }
        return true;
    }
}
