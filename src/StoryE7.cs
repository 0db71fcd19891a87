/*
 * Plays e7t1 the first time the player enters this trigger while the linked supply box is still
 * unopened, waits for the box to break, then plays e7t2.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class StoryE7 : BaseBehaviour
{
    [SerializeField] private SupplyBoxAction _supplyBoxAction;
    /// <summary>
    /// This is an instance field, not round storage, so the guard resets each time this component
    /// is created.
    /// </summary>
    private bool isFirst = true;

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (!collision.CompareTag("Player")) return;

        if (isFirst && !_supplyBoxAction.Opened)
        {
            isFirst = false;
            StartCoroutine(Sequence0());
        }
    }

    IEnumerator Sequence0()
    {
        yield return R.Audio.PlayVoiceOver("e7t1");
        yield return _supplyBoxAction.WaitForBreak();
        yield return R.Audio.PlayVoiceOver("e7t2");
    }
}
