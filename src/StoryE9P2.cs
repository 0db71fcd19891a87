/*
 * Sets the left and right guides from E9_BossDie on Start. On trigger entry it plays e9t2 the
 * first time while the boss lives, and e9t3 the first time after it dies. Each line has its own
 * round flag, defaulting to true, so each plays at most once per round.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class StoryE9P2 : BaseBehaviour
{
    [SerializeField] private GameObject guideLeft;
    [SerializeField] private GameObject guideRight;

    private bool IsE9P2FirstBossNotDie
    {
        get => RoundStorage.Get("E9_P2BossNotDie", true);
        set => RoundStorage.Set("E9_P2BossNotDie", value);
    }
    
    private bool IsE9P2FirstBossDie
    {
        get => RoundStorage.Get("E9_P2BossDie", true);
        set => RoundStorage.Set("E9_P2BossDie", value);
    }
    

    private bool IsE9BossDie => RoundStorage.Get("E9_BossDie", false);

    private void Start()
    {
        guideLeft.SetActive(!IsE9BossDie);
        guideRight.SetActive(IsE9BossDie);
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (!collision.CompareTag("Player")) return;

        if (IsE9P2FirstBossNotDie && !IsE9BossDie)
        {
            IsE9P2FirstBossNotDie = false;
            R.Audio.PlayVoiceOver("e9t2");
        }
        // This condition and the one above need opposite boss states, so at most one line plays
        // per entry.
        if (IsE9P2FirstBossDie && IsE9BossDie)
        {
            IsE9P2FirstBossDie = false;
            R.Audio.PlayVoiceOver("e9t3");
        }
    }
}
