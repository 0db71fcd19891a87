/*
 * Puts the scene into Shi mode on Start: hides the UI, the player and Windy, shows _shi, switches
 * the mode and mobile controls, and awards trophy 14; OnDestroy shows the player and Windy again,
 * leaves SHI mobile controls and destroys _shi.
 */
using UnityEngine;

public class StoryE11P5 : BaseBehaviour
{
    [SerializeField] private GameObject _shi;

    private void Start()
    {
        R.Ui.HideUI();
        _shi.SetActive(true);
        // EnterMode is skipped when Shi mode is already on.
        if (!R.Mode.IsInShiMode())
        {
            R.Mode.EnterMode(Mode.AllMode.Shi);
        }
        MobileInputPlayer.Instance.EnterSHI();
        R.Trophy.AwardTrophy(14);
        R.Audio.PlayVoiceOver("e11t15");
        R.Player.GameObject.SetActive(false);
        if (R.Windy)
        {
            R.Windy.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        MobileInputPlayer.Instance.ExitSHI();
        R.Player.GameObject.SetActive(true);
        if (R.Windy)
        {
            R.Windy.SetActive(true);
        }
        Destroy(_shi);
    }
}
