/*
 * Base trigger-zone wind: when a collider enters or leaves its 2D trigger, it passes itself to the
 * first IBlowable component on that collider, unless SelfFilter returns true or the collider
 * carries one of filteredTags. The base blows with zero direction and zero max acceleration and
 * leaves every level hook empty, so behaviour comes from subclasses overriding the virtual
 * members.
 */
using UnityEngine;

public class LocalWind : MonoBehaviour, IBlowee, ILevelItem
{
    public float power;

    public string[] filteredTags;

    public float maxHeroYSpeed;

    public float minHeroYSpeed;

    protected virtual void Start()
    {
    }

    public virtual Vector2 GetDir(IBlowable blowable, Vector2 pos)
    {
        return Vector2.zero;
    }

    public virtual float GetPower(IBlowable blowable, Vector2 pos)
    {
        return power;
    }

    public virtual float GetMaxAccelSqr()
    {
        return 0f;
    }

    public virtual void ParserIntegrator(Integrator integrator)
    {
    }

    public virtual GameObject GetGO()
    {
        return gameObject;
    }

    public virtual bool SelfFilter()
    {
        return false;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (SelfFilter())
        {
            return;
        }

        foreach (string tag in this.filteredTags)
        {
            if (other.CompareTag(tag))
            {
                return;
            }
        }
        // Only the first IBlowable found is notified, even if the collider holds several.
        System.Object[] comps = other.GetComponents(typeof(IBlowable));
        if (comps != null && comps.Length > 0)
        {
            IBlowable comp = (IBlowable)comps[0];
            comp._OnWindEnter(this);
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (SelfFilter())
        {
            return;
        }

        // Exit applies the same checks as entry, so a collider skipped on entry is also skipped
        // here, as long as SelfFilter and filteredTags are unchanged in between.
        foreach (string tag in this.filteredTags)
        {
            if (other.CompareTag(tag))
            {
                return;
            }
        }

        System.Object[] comps = other.GetComponents(typeof(IBlowable));
        if (comps != null && comps.Length > 0)
        {
            IBlowable comp = (IBlowable)comps[0];
            comp._OnWindExit(this);
        }
    }

    public virtual void OnReset()
    {
    }

    public virtual void OnPause(bool isPause)
    {

    }

    public virtual void OnEntertBlock(ILevelBlock block)
    {
        return;
    }

    public virtual void OnLeaveBlock(ILevelBlock block)
    {
        return;
    }

    public virtual void OnPickingTime(float time)
    {
    }
}
