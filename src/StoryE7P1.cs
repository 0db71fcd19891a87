/*
 * Runs the supply-box part of E7 from round flags on Start. Until E7_P2 is set, it waits for the
 * box to break, then shows the guide, records both flags and plays e7t2. On later starts the box
 * is hidden instead. It also plays e7t5 once, when E7_P5 (set by StoryE7P2) is true and E7_P4 is
 * not.
 */
using System.Collections;
using UnityEngine;


public class StoryE7P1 : BaseBehaviour
{
    [SerializeField] private SupplyBoxAction _supplyBoxAction;
    [SerializeField] private GameObject guide;
    
    private bool _e7p2
    {
        get => RoundStorage.Get("E7_P2", false);
        set => RoundStorage.Set("E7_P2", value);
    }
    
    private bool _e7p4
    {
        get => RoundStorage.Get("E7_P4", false);
        set => RoundStorage.Set("E7_P4", value);
    }
    
    private bool _e7p5 => RoundStorage.Get("E7_P5", false);
    private bool _e7guide
    {
        get => RoundStorage.Get("E7_guide", false);
        set => RoundStorage.Set("E7_guide", value);
    }
    
    private void Start()
    {
        // Guide visibility is restored from its round flag, so it stays shown after the box has
        // broken.
        guide.SetActive(_e7guide);

        if (!_e7p2)
        {
            StartCoroutine(P1Coroutine());
        }
        else
        {
            _supplyBoxAction.gameObject.SetActive(false);
        }

        if (_e7p5 && !_e7p4)
        {
            _e7p4 = true;
            R.Audio.PlayVoiceOver("e7t5");
        }
    }

    IEnumerator P1Coroutine()
    {
        yield return _supplyBoxAction.WaitForBreak();
        _e7guide = true;
        guide.SetActive(true);
        // E7_P2 is set only after the break, so leaving before then restarts the wait on the next
        // Start.
        _e7p2 = true;
        
        yield return R.Audio.PlayVoiceOver("e7t2");
    }
}
