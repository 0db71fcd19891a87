/*
 * Plays the ending that follows a battle: while enabled it listens for the Battle event, and when
 * one reports End it runs MainCoroutine. MainCoroutine blocks input, zooms the camera, fades the
 * night sprites out and the day sprites in, and pulls a black hole over the screen. It then shows
 * the end title and a terminal message. Update keeps the black hole on the camera while it is
 * active. Finally the E10_Finish flag is written both to SaveStorage and to the save data, before
 * the level select opens.
 */
using System.Collections;
using DG.Tweening;
using I2.Loc;
using UnityEngine;

public class StoryE10P4 : BaseBehaviour
{
    [SerializeField] private Transform _day;
    [SerializeField] private Transform _night;
    [SerializeField] private BlackHole blackHole;
    /// <summary>
    /// Write-only; stores the flag in SaveStorage under E10_Finish.
    /// </summary>
    private bool e10Finish
    {
        set { SaveStorage.Set("E10_Finish", value); }
    }
    
    private void OnEnable()
    {
        // Registered in OnEnable and removed in OnDisable, so the handler is called only while
        // this object is enabled.
        GameWorld.EventManager.RegisterEvent<GameWorld.BattleEventArgs>("Battle", BattleOver, GameWorld.EventManager.ListenerQueue.Game);
    }

    private void OnDisable()
    {
        GameWorld.EventManager.UnregisterEvent<GameWorld.BattleEventArgs>("Battle", BattleOver, GameWorld.EventManager.ListenerQueue.Game);
    }

    private void Update()
    {
        if (blackHole.gameObject.activeSelf)
        {
            // Only x and y follow the camera; the black hole keeps its own z.
            var position = blackHole.transform.position;
            position.x = R.Camera.Transform.position.x;
            position.y = R.Camera.Transform.position.y;
            blackHole.transform.position = position;
        }
    }

    private bool BattleOver(string eventName, object sender, GameWorld.BattleEventArgs args)
    {
        if (args.Status == GameWorld.BattleEventArgs.BattleStatus.End)
        {
            StartCoroutine(MainCoroutine());
        }

        // Returns true for every battle status, not only End.
        return true;
    }

    private IEnumerator MainCoroutine()
    {
        InputSetting.Stop();
        yield return new WaitForSeconds(2);
        yield return R.Audio.PlayVoiceOver("e10t26");
        R.Camera.Controller.CameraZoom(R.Player.Transform.position + new Vector3(0f,1f,0f),9,5f);
        var t27 = R.Audio.PlayVoiceOver("e10t27");
        yield return new WaitForSeconds(9);
        yield return t27;
        
        R.Camera.Controller.ZoomFinished();
        yield return new WaitForSeconds(1);
        // GetComponentsInChildren includes _night itself; Fade skips any transform without a
        // SpriteRenderer, and all the 5-second fades run at the same time.
        foreach (var item in _night.GetComponentsInChildren<Transform>())
        {
            Fade(item,0f,5);
        }
        
        foreach (var item in _day.GetComponentsInChildren<Transform>())
        {
            Fade(item,1f,5);
        }
        
        R.Camera.Controller.CameraZoom(transform.position + new Vector3(0f, 18f, 0f), 10, -28f);
        var t28 = R.Audio.PlayVoiceOver("e10t28");
        
        blackHole.gameObject.SetActive(true);
        yield return new WaitForSeconds(3);
        blackHole.StartDistort(8);
        blackHole.StartAbsorb(10);
        yield return new WaitForSeconds(7);
        yield return t28;
        
        CameraFilterUtils.Create<CameraFilterPack_Real_VHS>();
        R.Audio.PlayEffect(SfxEnum.sfx_shock,R.Player.Transform.position);
        R.Audio.PlayEffect(SfxEnum.sfx_shock01, R.Player.Transform.position);
        yield return new WaitForSeconds(0.5f);
        CameraFilterUtils.Remove<CameraFilterPack_Real_VHS>();

        
        R.Audio.StopBGM();
        yield return R.Ui.EndTitle.Show(false);
        R.Ui.BlackScene.Alpha = 1;
        R.Audio.PlayEffect(SfxEnum.sfx_dialog_appear);
        yield return new WaitForSeconds(0.85f);
        R.Audio.PlayEffect(SfxEnum.sfx_dialog_disappear);
        yield return new WaitForSeconds(1.6f);
        R.Audio.PlayEffect(SfxEnum.sfx_pop_bubble);
        yield return new WaitForSeconds(1.2f);
        R.Audio.PlayEffect(SfxEnum.sfx_pop_cork);
        yield return new WaitForSeconds(2.8f);
        R.Audio.PlayEffect(SfxEnum.sfx_window_disappear);
        yield return new WaitForSeconds(2.4f);
        R.Ui.BlackScene.Alpha = 0;
        yield return R.Ui.Terminal.OpenWithAnim(Color.yellow);
        yield return R.Ui.Terminal.Println(ScriptLocalization.Story.e10s14);
        yield return new WaitForSeconds(3);
        yield return R.Ui.Terminal.CloseWithAnim();
        R.Ui.BlackScene.Alpha = 1;
        e10Finish = true;
        InputSetting.Resume();
        R.Ui.BlackScene.Alpha = 0;
        R.Trophy.AwardTrophy(12);
        // Adds the key with value 1, or sets it to 1 if it is already there, so an existing
        // E10_Finish entry causes no duplicate-key error.
        yield return SaveManager.ModifySaveData((gameData) =>
        {
            if (gameData.ThisSaveValidStorage.ContainsKey("E10_Finish"))
            {
                gameData.ThisSaveValidStorage["E10_Finish"] =  1;
            }
            else
            {
                gameData.ThisSaveValidStorage.Add("E10_Finish",  1);
            }
        });
        yield return R.Ui.LevelSelect.OpenWithAnim(true,true);

    }

    private void Fade(Transform transform, float endValue, float duration)
    {
        SpriteRenderer spriteRenderer = transform.GetComponent<SpriteRenderer>();
        if (spriteRenderer != null) spriteRenderer.DOFade(endValue, duration);
    }
}
