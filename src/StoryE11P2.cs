/*
 * Sends the player back at a trigger: each entry plays a voice line and raises a counter kept in
 * RoundStorage, which starts at 1.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class StoryE11P2 : BaseBehaviour
{
    [SerializeField] private Transform _point1;
    private int _times
    {
        get => RoundStorage.Get("E11_p2_times", 1);
        set => RoundStorage.Set("E11_p2_times", value);
    }
    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (!collision.CompareTag("Player"))
        {
            return;
        }

        // Counts 1 to 3 play a line and move the player to _point1; count 4 plays e11t5 and lets
        // the player through; 5 and above do nothing. Example: a stored 3 plays e11t4, moves the
        // player and stores 4.
        switch (_times)
        {
            case 1:
                R.Audio.PlayVoiceOver("e11t2");
                R.Player.SetPosition(_point1.position);   
                break;
            case 2:
                R.Audio.PlayVoiceOver("e11t3");
                R.Player.SetPosition(_point1.position);   
                break;
            case 3:
                R.Audio.PlayVoiceOver("e11t4");
                R.Player.SetPosition(_point1.position);   
                break;
            case 4:
                R.Audio.PlayVoiceOver("e11t5");
                break;
            default:
                break;
        }
        _times++;
    }
}
