/*
 * On the first player entry into this trigger in a round, plays one line after half a second.
 * While the E9 boss lives it plays e9t1 and awards a trophy; once E9_BossDie is set it plays e9t9
 * instead.
 */
using System.Collections;
using UnityEngine;

public class StoryE9P1 : BaseBehaviour
{
    private bool IsFirst
    {
        get => RoundStorage.Get("E9_p1", true);
        set => RoundStorage.Set("E9_p1", value);
    }
    private bool IsE9BossDie => RoundStorage.Get("E9_BossDie", false);

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (!collision.CompareTag("Player")) return;

        if (IsFirst)
        {
            // The flag is cleared before the boss check, so only one of the two sequences plays
            // per round.
            IsFirst = false;
            if (!IsE9BossDie)
            {
                StartCoroutine(Sequence0());
            }
            else
            {
                StartCoroutine(Sequence1());
            }
        }
    }

    IEnumerator Sequence0()
    {
        yield return new WaitForSeconds(0.5f);
        R.Trophy.AwardTrophy(Trophy.TrophyEnum.欺);
        yield return R.Audio.PlayVoiceOver("e9t1");
    }

    IEnumerator Sequence1()
    {
        yield return new WaitForSeconds(0.5f);
        yield return R.Audio.PlayVoiceOver("e9t9");
    }
}
