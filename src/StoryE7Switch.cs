/*
 * On Start, sets the gate's open type to None when E7_Finish, written by StoryE7P3, is true in
 * save storage.
 */
using UnityEngine;
public class StoryE7Switch : BaseBehaviour
{
    [SerializeField] private SceneGate _gate;

    private bool E7Finish => SaveStorage.Get("E7_Finish", false);
    
    void Start()
    {
        if (E7Finish)
        {
            _gate.openType = SceneGate.OpenType.None;
        }
    }
}
