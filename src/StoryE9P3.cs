/*
 * Plays a line when the player enters this trigger, once per round for each boss state. Before the
 * E9 boss dies it plays e9t4, or e9t10 when E9_p4FirstBossNotDie is false; after the boss dies it
 * plays e9t5.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class StoryE9P3 : BaseBehaviour
{
    private bool IsE9P3FirstBossNotDie
    {
        get => RoundStorage.Get("E9_P3BossNotDie", true);
        set => RoundStorage.Set("E9_P3BossNotDie", value);
    }
    
    private bool IsE9P3FirstBossDie
    {
        get => RoundStorage.Get("E9_P3BossDie", true);
        set => RoundStorage.Set("E9_P3BossDie", value);
    }

    /// <summary>
    /// Only read here and defaulting to true, so e9t4 is chosen unless that flag has been set to
    /// false.
    /// </summary>
    private bool IsE9P4FirstBossNotDie => RoundStorage.Get("E9_p4FirstBossNotDie", true);
    private bool IsE9BossDie => RoundStorage.Get("E9_BossDie", false);
    

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (!collision.CompareTag("Player")) return;

        if (IsE9P3FirstBossNotDie && !IsE9BossDie)
        {
            IsE9P3FirstBossNotDie = false;
            R.Audio.PlayVoiceOver(IsE9P4FirstBossNotDie ? "e9t4" : "e9t10");
        }
        // Needs the opposite boss state from the check above, so one entry plays at most one line.
        if (IsE9P3FirstBossDie && IsE9BossDie)
        {
            IsE9P3FirstBossDie = false;
            R.Audio.PlayVoiceOver("e9t5");
        }
    }
}
