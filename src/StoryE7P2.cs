/*
 * Closes the scene gate and raises the battle zone gate in E7 based on round flags. Start always
 * sets E7_P5, which StoryE7P1 reads. Once StoryE7P3 has set E7_P6, the next Start marks E7_P7 and
 * plays e7t8 before closing the gates. Once E7_P8 is set, it plays e7t10 and closes them if that
 * has not happened yet. E7_CloseGate then keeps the gates closed on every later Start.
 */
using System.Collections;
using UnityEngine;

public class StoryE7P2 : BaseBehaviour
{
    [SerializeField] private SceneGate gate;
    [SerializeField] private BattleZoneGate _battleZoneGate;
    
    private bool _e7p5
    {
        get => RoundStorage.Get("E7_P5", false);
        set => RoundStorage.Set("E7_P5", value);
    }
    private bool _e7p6
    {
        get => RoundStorage.Get("E7_P6", false);
        set => RoundStorage.Set("E7_P6", value);
    }
    private bool _e7p7
    {
        get => RoundStorage.Get("E7_P7", false);
        set => RoundStorage.Set("E7_P7", value);
    }
    private bool _e7p8 => RoundStorage.Get("E7_P8", false);

    private bool gateClose
    {
        get => RoundStorage.Get("E7_CloseGate", false);
        set => RoundStorage.Set("E7_CloseGate", value);
    }

    private void Start()
    {
        if (gateClose)
        {
            gate.openType = SceneGate.OpenType.None;
            _battleZoneGate.Appear();
        }
        _e7p5 = true;

        // E7_P6 is set by StoryE7P3. Setting E7_P7 sends StoryE7P3 down the e7t9 path on the next
        // visit, and keeps e7t8 to this one.
        if (_e7p6 && !_e7p7)
        {
            _e7p7 = true;
            StartCoroutine(Sequence0());
        }

        // Skipped once gateClose is set, so e7t10 plays at most once per round and never after
        // Sequence0 has closed the gates.
        if (_e7p8 && !gateClose)
        {
            R.Audio.PlayVoiceOver("e7t10");
            gateClose = true;
            gate.openType = SceneGate.OpenType.None;
            _battleZoneGate.Appear();
        }
    }
    
    IEnumerator Sequence0()
    {
        yield return R.Audio.PlayVoiceOver("e7t8");
        // Gates close only after e7t8 finishes; if the scene is left earlier, gateClose stays
        // false although E7_P7 is already true.
        gateClose = true;
        gate.openType = SceneGate.OpenType.None;
        _battleZoneGate.Appear();
    }
}
