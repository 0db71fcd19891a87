/*
 * Drives one global wind whose strength and direction cycle through a four-state machine in
 * Update: it waits for a random gust, ramps power up, oscillates, then fades toward straight down
 * and waits again. Awake captures the inspector values of power, windDir and alterWindDir as the
 * peak power and the two direction endpoints. It then zeroes power, so play starts calm. Blowables
 * read the current _dir and power through the IBlowee methods, which ignore the blowable and
 * position, so every receiver gets the same wind.
 */
using UnityEngine;
using CIS;

public class GlobalWindGenerator : SingletonMonoBehaviourClass<GlobalWindGenerator>, IBlowee
{
    public Vector2 windDir;
    public Vector2 alterWindDir;

    /// <summary>
    /// Peak power captured in Awake from the inspector value, not the live power field.
    /// </summary>
    public float maxPower
    {
        get
        {
            return this.initPower;
        }
    }
    public float power;

    public float wavePerSecond;
    public float windAccel;
    public float waveSpeed;

    public enum State
    {
        Generating,
        Accel,
        Waving,
        Fall,
    }

    private float generateP;
    private float initWindAccel;
    private float initPower;
    private Vector2 initDir;
    private Vector2 alterInitDir;
    private Vector2 _dir;

    private float waveTime;
    private float waveTimer;
    private float fallTimer;
    private float initFallPower;
    private Vector2 initFallDir;
    private float fallTime;
    /// <summary>
    ///  计时触发风波
    /// </summary>
    private State state;
    private float windGenerateCondition;
    public bool debug;

    public Vector2 GetDir(IBlowable blowable, Vector2 pos)
    {
        return _dir;
    }
    public float GetPower(IBlowable blowable, Vector2 pos)
    {
        return power;
    }
    public float GetMaxAccelSqr()
    {
        return float.MaxValue;
    }
    public void ParserIntegrator(Integrator integrator)
    {

    }

    public Vector2 dir
    {
        get
        {
            return _dir;
        }
    }
    public GameObject GetGO()
    {
        return gameObject;
    }

    void Awake()
    {
        initPower = power;
        initDir = windDir.normalized;
        alterInitDir = alterWindDir.normalized;

        // 生成开始力为0
        this.initWindAccel = this.windAccel;
        this.power = 0;

        // Chance of a gust per Update call, scaled as if frames ran at 60 per second;
        // wavePerSecond 0.6 gives 0.01 per call.
        this.generateP = wavePerSecond / 60f;
        this.state = State.Generating;
    }

    void Update()
    {
        if (this.state == State.Generating)
        {
            if (UnityEngine.Random.Range(0f, 1f) < this.generateP)
            {
                // Starts just above zero and picks a per-gust acceleration between half and double
                // the inspector value; with windAccel 4 and power 6, the ramp lasts from 0.75 to 3
                // seconds.
                this.power = 0.01f;
                this.state = State.Accel;
                this.windAccel = UnityEngine.Random.Range(0.5f * this.initWindAccel, 2f * this.initWindAccel);

                // Each component is drawn between the matching components of the two configured
                // directions, then normalized, so each gust has its own second endpoint.
                this.alterWindDir = new Vector2(UnityEngine.Random.Range(this.initDir.x, this.alterInitDir.x), UnityEngine.Random.Range(this.alterInitDir.y, this.initDir.y)).normalized;
            }
        }

        else if (this.state == State.Accel)
        {
            // 加速到最大
            if (this.power < this.initPower)
            {
                // _dir is not updated while ramping, so it keeps what Fall left, or zero before
                // the first gust; power can pass initPower by up to one frame's step before the
                // switch.
                this.power += this.windAccel * TimeMgr.instance.deltaTime;
            }
            else
            {
                this.state = State.Waving;
                // waveTimer advances by waveSpeed and the limit below is multiplied by the same
                // factor, so waveSpeed changes the oscillation rate but the wave still lasts 6 to
                // 12 seconds.
                this.waveTime = UnityEngine.Random.Range(6f, 12f);
            }
        }

        else if (this.state == State.Waving)
        {
            this.waveTimer += TimeMgr.instance.deltaTime * this.waveSpeed;
            if (this.waveTimer < this.waveTime * this.waveSpeed)
            {
                // t starts at 1 and follows a cosine, so power swings between initPower/6 and
                // initPower (1 to 6 for initPower 6), and direction swings between alterWindDir at
                // t=1 and initDir at t=0.
                float t = (1f + Mathf.Cos(this.waveTimer)) / 2f;

                this.power = initPower / 6f + 5f * this.initPower / 6f * t;

                this._dir = Vector2.Lerp(initDir, alterWindDir, t).normalized;
            }
            else
            {
                this.waveTimer = 0f;
                this.state = State.Fall;
                this.fallTime = UnityEngine.Random.Range(0.5f, 1f);
                // Fall starts from whatever power and direction the wave ended on, so the fade has
                // no jump.
                this.initFallPower = this.power;
                this.initFallDir = this._dir;
            }
        }
        else if (this.state == State.Fall)
        {
            this.fallTimer += TimeMgr.instance.deltaTime;
            if (this.fallTimer < this.fallTime)
            {
                float t = this.fallTimer / this.fallTime;
                this.power = Mathf.Lerp(this.initFallPower, 0f, t);
                // Over 0.5 to 1 second, power drops linearly to 0 while the direction bends toward
                // straight down.
                this._dir = Vector2.Lerp(this.initFallDir, -Vector2.up, t).normalized;
            }
            else
            {
                // Timers are cleared here and in the Waving exit so the next cycle starts from
                // zero.
                this.fallTimer = 0f;
                this.power = 0f;
                this.state = State.Generating;
            }
        }
    }

    void OnGUI()
    {
        if (!debug)
        {
            return;
        }

        GUI.BeginGroup(new Rect(10, 100, 200, 200));
        GUILayout.Label("Win Dir: " + _dir);
        GUILayout.Label("Win power: " + power);
        GUILayout.Label("Win state: " + state);

        if (_dir.x != 0f || _dir.y != 0f)
        {
            Vector2 s = new Vector2(50f, 100f);
            Vector2 direction = _dir;
            // GUI y grows downward, so y is flipped; green is the live direction and red the two
            // endpoints, each 80 pixels long from (50,100).
            direction.y *= -1;
            GuiHelper.DrawLine(s, s + direction * 80, Color.green);

            direction = this.initDir;
            direction.y *= -1;
            GuiHelper.DrawLine(s, s + direction * 80, Color.red);

            direction = this.alterWindDir;
            direction.y *= -1;
            GuiHelper.DrawLine(s, s + direction * 80, Color.red);

        }

        GUI.EndGroup();
    }

}
