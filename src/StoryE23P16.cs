/*
 * Runs a trigger-started dialogue of yes/no questions shown on three TextMesh objects, and the
 * last answers set and save the game difficulty. Entering the trigger locks the area with battle
 * gates and air walls and starts Sequence0. Update turns L2 and R2 presses into the static choice
 * value that the sequence polls. After the questions the walls come down, the screen fades to
 * black and the scene gate is entered. OnDestroy lowers the walls and hides the mobile L2/R2
 * buttons in any case.
 */
using System.Collections;
using DG.Tweening;
using ExtensionMethods;
using I2.Loc;
using UnityEngine;

public class StoryE23P16 : BaseBehaviour
{
    /// <summary>
    /// Shared poll value: 0 is idle, 1 is waiting, 2 means yes (L2) and 3 means no (R2). Each wait
    /// loop sets it to 1 first, which discards any press made earlier.
    /// </summary>
    public static int choice;

    [SerializeField] private TextMesh _question;
    [SerializeField] private TextMesh _yes;
    [SerializeField] private TextMesh _no;
    [SerializeField] private SceneGate _gate;

    [SerializeField] private BattleZoneGate _gateL;
    [SerializeField] private BattleZoneGate _gateR;
    [SerializeField] private GameObject _airWall1;
    [SerializeField] private GameObject _airWall2;

    #region Unity lifecycle

    private void OnDestroy()
    {
        _gateL.DisAppear();
        _gateR.DisAppear();
        _airWall1.SetActive(false);
        _airWall2.SetActive(false);
        SingletonMono<MobileInputPlayer>.Instance.HideL2R2(true);
    }

    #endregion

    #region Unity Events
    /// <summary>
    /// Runs every frame, whether or not a question is shown. If both buttons are pressed in one
    /// frame, R2 wins because it is checked second.
    /// </summary>
    private void Update()
    {
        if (Core.Input.Game.L2.OnPressed)
        {
            choice = 2;            
        }
        if (Core.Input.Game.R2.OnPressed)
        {
            choice = 3;
        }

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            StartCoroutine(Sequence0());
            // Removing the collider keeps a second entry from starting the sequence again.
            Destroy(GetComponent<Collider2D>());
        }
    }

    #endregion

    #region Coroutine sequence

    IEnumerator Sequence0()
    {
        _gateL.Appear();
        _gateR.Appear();
        _airWall1.SetActive(true);
        _airWall2.SetActive(true);
        var userName = R.Player.UserName;
        // A null or empty user name is replaced with the localized anonymous label.
        if (string.IsNullOrEmpty(userName))
        {
            userName = ScriptLocalization.ui.anonymous;
        }
        /*
        * On_Screnn_Script
        * 
        * Show [User Name]
        */
        _question.text = ScriptLocalization.Story.e23s8 + "\n" + userName;
        _yes.text = ScriptLocalization.Story.e23s14;
        _no.text = ScriptLocalization.Story.e23s15;
        // With byte length n under Encoding.Default, the size is 100 - 2n clamped to 16..40. Names
        // up to 30 bytes get 40, 35 bytes give 30, and 42 or more bytes give 16.
        _question.fontSize = Mathf.Clamp(-4 * System.Text.Encoding.Default.GetBytes(userName).Length / 2 + 100, 16, 40);
        yield return Fade(0, 1);


        // Shows the mobile L2/R2 buttons labelled with the yes and no texts while the answer is
        // awaited.
        SingletonMono<MobileInputPlayer>.Instance.ShowL2R2(_yes.text, _no.text);
        choice = 1;
        // Waits in fixed-update steps until Update stores 2 or 3.
        while (choice < 2)
        {
            yield return new WaitForFixedUpdate();
        }

        yield return Fade(1, 0);
        SingletonMono<MobileInputPlayer>.Instance.HideL2R2(false);
        switch (choice)
        {
            case 2:
                /*
                 * On_Screen_Script
                 * Yes
                 */
                R.Audio.PlayEffect(381);
                break;
            // A no here shows a shaken reply with silent fades before moving on; a yes only plays
            // its sound.
            case 3:
                /*
                 * On_Screen_Script
                 * No
                 */
                R.Audio.PlayEffect(380);
                
                _question.text = ScriptLocalization.Story.e23s9;
                _yes.text = string.Empty;
                _no.text = string.Empty;
                _question.fontSize = 40;
                yield return Fade(0, 1, false);
                yield return _question.transform.DOShakePosition(2, 0.1f).WaitForCompletion();
                yield return Fade(1, 0, false);
                break;

        }

        /*
        * Choice 2
        */
        choice = 0;
        _question.text = ScriptLocalization.Story.e23s10;
        _yes.text = ScriptLocalization.Story.e23s14;
        _no.text = ScriptLocalization.Story.e23s15;
        _question.fontSize = 40;
        yield return Fade(0, 1);

        SingletonMono<MobileInputPlayer>.Instance.ShowL2R2(_yes.text, _no.text);
        choice = 1;
        while (choice < 2)
        {
            yield return new WaitForFixedUpdate();
        }
        SingletonMono<MobileInputPlayer>.Instance.HideL2R2(false);
        yield return Fade(1, 0);
        // The second answer only picks between the yes and no sounds; both lead to the third
        // question.
        switch (choice)
        {
            case 2:
                /*
                 * On_Screen_Script
                 * Yes
                 */
                R.Audio.PlayEffect(381);
                break;
            case 3:
                /*
                 * On_Screen_Script
                 * No
                 */
                R.Audio.PlayEffect(380);
                break;
        }

        /*
         * Choice 3
         */
        choice = 0;
        _question.text = ScriptLocalization.Story.e23s11;
        _yes.text = ScriptLocalization.Story.e23s14;
        _no.text = ScriptLocalization.Story.e23s15;
        yield return Fade(0, 1);

        SingletonMono<MobileInputPlayer>.Instance.ShowL2R2(_yes.text, _no.text);
        choice = 1;
        while (choice < 2)
        {
            yield return new WaitForFixedUpdate();
        }
        SingletonMono<MobileInputPlayer>.Instance.HideL2R2(false);

        yield return Fade(1, 0);
        _yes.text = string.Empty;
        _no.text = string.Empty;
        // Yes sets difficulty 1 and saves at once. No asks a fourth question: its yes keeps
        // difficulty 1 and its no sets 0, and each is saved and confirmed with the text from
        // DifficultyStr.
        switch (choice)
        {
            case 2:
                {
                    /*
                        * On_Screen_Script
                        * 
                        * Change Difficulty to Standard
                    */
                    R.GameData.Difficulty = 1;
                    R.GameData.Save(true);
                    _question.text = ScriptLocalization.Story.e23s12;
                    yield return Fade(0, 1);
                    choice = 0;
                    break;
                }
            case 3:
                /*
                * On_Screen_Script
                * 
                * Action 1
                * Yes
                * 
                * Action 2
                * No
                */
                _question.text = ScriptLocalization.Story.e23s16;
                _yes.text = ScriptLocalization.Story.e23s14;
                _no.text = ScriptLocalization.Story.e23s15;
                yield return Fade(0, 1);

                SingletonMono<MobileInputPlayer>.Instance.ShowL2R2(_yes.text, _no.text);
                choice = 1;
                while (choice < 2)
                {
                    yield return new WaitForFixedUpdate();
                }
                SingletonMono<MobileInputPlayer>.Instance.HideL2R2(false);
                yield return Fade(1, 0);
                _yes.text = string.Empty;
                _no.text = string.Empty;
                switch (choice)
                {
                    case 2:
                        /*
                                             * On_Screen_Script
                                             * Yes
                                             * 
                                             * Change Difficulty to Standard
                                            */
                        R.GameData.Difficulty = 1;
                        R.GameData.Save(true);
                        _question.text = DifficultyStr();
                        yield return Fade(0, 1);
                        break;
                    case 3:
                        /*
                                             * On_Screen_Script
                                             * No
                                             * 
                                             * Change Difficulty to Easy
                                            */
                        R.GameData.Difficulty = 0;
                        R.GameData.Save(true);
                        _question.text = DifficultyStr();
                        yield return Fade(0, 1);
                        break;
                }
                choice = 0;
                break;
        }



        /*
         * Play transition to the stage
         */
        _gateL.DisAppear();
        // Lowers the gates and air walls and blocks the pause menu during the 3-second fade to
        // black. It then shows the UI and enters the scene gate before re-enabling pause.
        _gateR.DisAppear();
        _airWall1.SetActive(false);
        _airWall2.SetActive(false);
        R.Ui.Pause.Enabled = false;
        yield return R.Ui.BlackScene.FadeBlack(3);
        R.Audio.PlayEffect(347);
        UIStartController.IsEnterWithVoice = true;
        yield return R.Ui.ShowUI(false);
        _gate.Enter(false);
        R.Ui.Pause.Enabled = true;

    }

    /// <summary>
    /// Maps difficulty 0 to 3 to a localized line; any other value gives an empty string.
    /// </summary>
    string DifficultyStr() {
        switch (R.GameData.Difficulty) {
            case 0:
                return ScriptLocalization.Story.e23s13;
            case 1:
                return ScriptLocalization.Story.e23s12;
            case 2:
                return ScriptLocalization.Story.e23s17;
            case 3:
                return ScriptLocalization.Story.e23s18;
            default:
                return string.Empty;
        }
    }
    #endregion

    /// <summary>
    /// Fades the question, yes and no texts together from startValue to endValue over 1 second.
    /// Unless withAudio is false, it plays sound 2 when fading in and 139 when fading out. Only the
    /// no tween is returned, which is enough because all three start together with the same
    /// duration.
    /// </summary>
    YieldInstruction Fade(float startValue, float endValue, bool withAudio = true) {
        if (withAudio) {
            R.Audio.PlayEffect(startValue < endValue ? 2 : 139, transform.position);
        }
        float duration = 1;
        DOTween.To(alpha => {
            _question.color = _question.color.SetAlpha(alpha);
        }, startValue, endValue, duration);
        DOTween.To(alpha => {
            _yes.color = _yes.color.SetAlpha(alpha);
        }, startValue, endValue, duration);
        return DOTween.To(alpha => {
            _no.color = _no.color.SetAlpha(alpha);
        }, startValue, endValue, duration).WaitForCompletion();
    }
}
