/*
 * Spins its transform around z at speed times direction degrees per second of TimeMgr time while
 * the game is not paused. With needAreaTrigger or needDoorTrigger set, it stays still until
 * OnAreaTriggerEnter sees a Player-tagged collider or OnActive is called. OnReset restores the
 * rotation, the direction and this waiting state, but only when needReset is set.
 */
using UnityEngine;

public class Rotator : MonoBehaviour, ILevelItem
{
    public float speed;
    public int direction = 1;
    public bool needReset;
    private Transform myTrans;
    private Quaternion initQuat;
    private int originalDirection;
    private bool triggered = true;


    public bool needAreaTrigger;
    public bool needDoorTrigger;
    
    void Awake()
    {
        myTrans = transform;

        initQuat = myTrans.rotation;

        triggered = true;
        if (needDoorTrigger || needAreaTrigger)
        {
            triggered = false;
        }

        originalDirection = direction;
    }

    public void OnReset()
    {
        if (!needReset)
        {
            return;
        }

        direction = originalDirection;

        // 重置状态
        myTrans.rotation = initQuat;
        triggered = true;
        if (needDoorTrigger || needAreaTrigger)
        {
            triggered = false;
        }
    }

    public void OnPause(bool isPause)
    {

        
    }

    void Update()
    {
        if (GameLogicMgr.instance != null && GameLogicMgr.instance.IsPause())
            return;
        if (!triggered)
        {
            return;
        }

        // eulerAngles.z comes back in 0 to 360, so the stored angle never grows without bound;
        // speed 90 with direction -1 turns a quarter turn per second the other way.
        float z = myTrans.rotation.eulerAngles.z;
        myTrans.rotation = Quaternion.Euler(0f, 0f, z + direction * speed * TimeMgr.instance.deltaTime);

    }

    public void OnAreaTriggerEnter(Collider2D coll)
    {
        if (coll.CompareTag("Player"))
        {
            triggered = true;
        }
    }

    public void OnAreaTriggerExit(Collider2D coll)
    {
        
    }

    public void OnActive(int index)
    {
        triggered = true;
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
