using UnityEngine;

/// <summary>
/// The game's UI: the HUD and the parts the story scenes drive through R.Ui. The parts are made
/// with it, each on a child object, and the UI camera with them.
/// </summary>
public class UIController : SingletonMono<UIController>
{
    public UITerminal Terminal { get; private set; }
    public UITutorial Tutorial { get; private set; }
    public UILevelSelect LevelSelect { get; private set; }
    public UIBlackScene BlackScene { get; private set; }
    public UIToast Toast { get; private set; }
    public UIVolume Volume { get; private set; }
    public UIPause Pause { get; private set; }
    public UIFlash Flash { get; private set; }
    public UINotification uiNotifacation { get; private set; }
    public UIEndTitle EndTitle { get; private set; }

    /// <summary>The UI camera's object.</summary>
    public GameObject CameraGO { get; private set; }

    /// <summary>Whether the HUD is shown.</summary>
    public bool IsHudShown { get; private set; } = true;

    private void Awake()
    {
        Terminal = Part<UITerminal>("Terminal");
        Tutorial = Part<UITutorial>("Tutorial");
        LevelSelect = Part<UILevelSelect>("LevelSelect");
        BlackScene = Part<UIBlackScene>("BlackScene");
        Toast = Part<UIToast>("Toast");
        Volume = Part<UIVolume>("Volume");
        Pause = Part<UIPause>("Pause");
        Flash = Part<UIFlash>("Flash");
        uiNotifacation = Part<UINotification>("Notification");
        EndTitle = Part<UIEndTitle>("EndTitle");
        CameraGO = Part<Camera>("UICamera").gameObject;
    }

    private T Part<T>(string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.parent = transform;
        return go.AddComponent<T>();
    }

    /// <summary>Hides the HUD, at once or with a short fade.</summary>
    public Coroutine HideUI(bool fade = false)
    {
        IsHudShown = false;
        return StartCoroutine(UIPart.WaitRoutine(fade ? UIPart.AnimTime : 0f));
    }

    /// <summary>Shows the HUD, at once or with a short fade.</summary>
    public Coroutine ShowUI(bool fade)
    {
        IsHudShown = true;
        return StartCoroutine(UIPart.WaitRoutine(fade ? UIPart.AnimTime : 0f));
    }
}
