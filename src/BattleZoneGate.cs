using UnityEngine;

/// <summary>
/// The barrier that shuts a battle zone: while it is up its collider blocks the way and its sprite shows.
/// </summary>
public class BattleZoneGate : MonoBehaviour
{
    public void Appear() => SetUp(true);

    public void DisAppear() => SetUp(false);

    private void SetUp(bool up)
    {
        GetComponent<Collider2D>().enabled = up;
        GetComponent<SpriteRenderer>().enabled = up;
    }
}
