/*
 * Counts deaths in Shi mode in a static field and reacts at set counts. Deaths 1 to 3 play voice
 * lines, death 5 plays a howl sequence, and death 10 runs a closing sequence. That sequence pays
 * 100 coins, leaves Shi mode and opens the level select.
 */
using System.Collections;
using UnityEngine;

public class StoryE11P6 : BaseBehaviour
{
    /// <summary>
    /// Static, so the count is shared by every caller and nothing in this class resets it; counts
    /// 4, 6 to 9 and above 10 do nothing.
    /// </summary>
    private static int _deathTimes = 0;

    public static void OnShiPlayerDie()
    {
        _deathTimes++;
        Trigger();
    }

    private static void Trigger()
    {
        switch (_deathTimes)
        {
            case 1:
                R.Audio.PlayVoiceOver("e11t16");
                break;
            case 2:
                R.Audio.PlayVoiceOver("e11t17");
                break;
            case 3:
                R.Audio.PlayVoiceOver("e11t18");
                break;
            case 5:
                // Static methods have no MonoBehaviour instance to run coroutines on, so
                // R.Coroutine starts them.
                R.Coroutine.Start(Sequence0());
                break;
            case 10:
                R.Coroutine.Start(Sequence1());
                break;
            default:
                break;
        }
    }
    
    
    private static IEnumerator Sequence0()
    {
        R.Audio.PlayVoiceOver("e11t19");
        var audio = R.Audio.PlayEffect(SfxEnum.sfx_howl_long);
        // Polls each frame until the howl effect stops, then plays the pop sound.
        while (audio.isPlaying)
        {
            yield return null;
        }
        R.Audio.PlayEffect(SfxEnum.sfx_pop_bubble);
    }

    private static IEnumerator Sequence1()
    {
        InputSetting.Stop();
        yield return R.Audio.PlayVoiceOver("e11t20");
        R.Ui.BlackScene.Alpha = 0f;
        R.Audio.StopBGM(false);
        yield return R.Audio.PlayVoiceOver("e11t21");
        R.Equipment.CoinNum += 100;
        InputSetting.Resume();
        R.Mode.ExitMode(Mode.AllMode.Shi);
        R.Ui.ShowUI(false);
        R.Ui.LevelSelect.OpenWithAnim(true,true);
    }
    
}
