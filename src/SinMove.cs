/*
 * Moves its transform on a closed loop around a center point initPos: x follows bias·cos(timer)
 * and y follows bias·sin(timer + 22.5°), one lap every 2π seconds of TimeMgr time. With
 * autoRotate, the center itself orbits rotateCenterTrans at a fixed radius, its angle advancing
 * rotateSpeed·direction radians per second. randomStart shifts the loop phase by 0.3 to 4 seconds.
 */
using UnityEngine;

public class SinMove : MonoBehaviour, ILevelItem
{
    public int direction = 1;
    public bool randomStart;
    public float bias;
    public bool autoRotate;
    public Transform rotateCenterTrans;
    public float rotateSpeed;

    private Transform myTrans;
    private Vector2 initPos;
    private Vector2 originalPos;
    private int originalDirection;
    private float waitTime;
    private float timer = 0f;
    private float autoRotateTimer;
    private float radius;
    private int sinDirection = 1;

    private float sinDirectionTimer = 0f;

    private float sinDirectionTime;

    void Awake()
    {
        myTrans = transform;
        initPos = myTrans.position;
        originalPos = this.initPos;
        originalDirection = direction;
        if (this.autoRotate)
        {
            // rotateCenterTrans must be set whenever autoRotate is on; the radius is fixed here
            // and recomputed only by SetInitPos.
            this.radius = Vector2.Distance(this.initPos, this.rotateCenterTrans.position);
        }

        sinDirectionTimer = 0f;
        sinDirectionTime = UnityEngine.Random.Range(2f, 3f);
    }

    public void SetInitPos(Vector2 pos)
    {
        // Recomputing the radius and angle from pos keeps the orbit continuous from the new center
        // instead of jumping back to the old angle.
        this.initPos = pos;
        if (this.autoRotate)
        {
            this.radius = Vector2.Distance(this.initPos, this.rotateCenterTrans.position);
            Vector2 direction = initPos - new Vector2(this.rotateCenterTrans.position.x, this.rotateCenterTrans.position.y);
            this.autoRotateTimer = Mathf.Atan2(direction.y, direction.x);
        }
    }

    public Vector2 GetCurrentPos()
    {
        // Same formula as Update; at timer 0 the offset is (bias, about 0.38·bias).
        return new Vector2(initPos.x + bias * Mathf.Cos(timer), initPos.y + bias * Mathf.Sin(timer + 22.5f * Mathf.Deg2Rad));
    }

    void Start()
    {
        if (randomStart)
        {
            waitTime = UnityEngine.Random.Range(0.3f, 4f);
        }
        else
        {
            waitTime = 0;
        }

        // The wait only offsets the starting phase; the object moves from the first frame.
        timer = waitTime;

        if (autoRotate)
        {
            Vector2 direction = this.myTrans.position - this.rotateCenterTrans.position;
            autoRotateTimer = Mathf.Atan2(direction.y, direction.x);
        }
    }

    public void OnReset()
    {
        direction = originalDirection;
        // timer and autoRotateTimer keep running, so the loop and orbit continue from their
        // current phase.
        this.myTrans.position = originalPos;
        this.initPos = originalPos;

        this.sinDirectionTimer = 0f;
        this.sinDirection = 1;
    }

    public void OnPause(bool isPause)
    {

    }

    public Vector2 GetRotateLinearVel()
    {
        if (this.autoRotate)
        {
            Vector2 direction = (this.rotateCenterTrans.position - this.myTrans.position);
            // Rotating the vector toward the center by 90° and scaling it by
            // rotateSpeed·(−direction) gives the orbit's tangent velocity, with magnitude
            // rotateSpeed times the current distance; a distance of 2 and rotateSpeed 1.5 give a
            // speed of 3. The loop's own motion is not included.
            Vector2 vel = Quaternion.Euler(0f, 0f, 90f) * direction * this.rotateSpeed * (-this.direction);
            return vel;
        }
        return Vector2.zero;
    }

    void Update()
    {
        if (GameLogicMgr.instance.IsPause())
            return;
        timer += TimeMgr.instance.deltaTime ;

        this.sinDirectionTimer += TimeMgr.instance.deltaTime;
        if (this.sinDirectionTimer > this.sinDirectionTime)
        {
            this.sinDirection *= -1;
            this.sinDirectionTimer = 0f;
            this.sinDirectionTime = UnityEngine.Random.Range(2f, 3f);
        }

        if (autoRotate)
        {
            autoRotateTimer += this.rotateSpeed * TimeMgr.instance.deltaTime * direction;

            this.initPos.x = rotateCenterTrans.position.x + radius * Mathf.Cos(autoRotateTimer);
            this.initPos.y = rotateCenterTrans.position.y + radius * Mathf.Sin(autoRotateTimer);
        }

        myTrans.position = new Vector2(initPos.x + bias * Mathf.Cos(timer), initPos.y + bias * Mathf.Sin(timer + 22.5f * Mathf.Deg2Rad));
    }

    public void OnEntertBlock(ILevelBlock block)
    {
        return;
    }

    public void OnLeaveBlock(ILevelBlock block)
    {
        return;
    }

    public void OnPickingTime(float time)
    {
    }
}
