/*
 * Destroys this object at Start when the player already has flash level 2 or higher.
 */
using UnityEngine;

public class StoryE22VoiceOver : BaseBehaviour
{
    void Start()
    {
        if (R.Player.Attribute.flashLevel >= 2)
        {
            Destroy(gameObject);
        }
    }
}
