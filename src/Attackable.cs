/*
 * Base node for a chain of attackable objects, each linked to the next through next. Its virtual
 * hooks default to accepting every action, always being available and not affecting gravity, and
 * subclasses override them. Start wraps next in the array that Next returns. While the game is not
 * paused, Update points an optional notification sprite at next.
 */
using System;
using UnityEngine;
using DG.Tweening;
using CIS;

[Serializable]
public class Attackable : MonoBehaviour
{
	public Attackable next;
	public int index = 0;
	public float overrideVelY = 0f;

	public bool needNextNotification = false;  //下一个可攻击物体是否需要一个提示图片
	public SpriteRenderer nextNotificationSprite = null; //提示图片，类似箭头
	public float nextNotificationRadius = 1f;   //提示图片与自己的距离

	protected Tween attackerJumpTween = null;

	protected Attackable[] _next = null;

	public float futureTime = 0.13333334f;//velocityOffsetX的时长,无论上台阶下台阶，只要时间到了，需要有个横向速度，到时候不会撞在上一个/下一个地块上
	public float gravityFactor = 1f;
	public float horizenalAccelFactor = 1f;

	protected virtual void Start()
	{
		// Next returns null until Start has run, and it does not see later changes to next. A null
		// next gives an array holding one null element.
		_next = new Attackable[]{ next };
	}  

	public virtual bool IsFixYSpeed(Attackable next)
	{
		return false;
	}
	public virtual float GetFutureTime(Attackable next)
	{
		return futureTime;
	}
	public virtual void PlayAnimationAfterTime(string name,float time)
	{
		
	}
	public virtual void SetJumpTween(Tween tween)
	{
		attackerJumpTween = tween;
	} 
	
	
	public virtual bool Action(Attackable next)
	{
		return true;
	}
	public virtual bool Available()
	{
		return true;
	}
	public virtual void React(Vector2 dir, float delay = 0)
	{
		
	}
	public virtual Attackable[] Next()
	{
		return _next;
	}
	public virtual bool AffectGravity()
	{
		return false;
	}

	public virtual void Update()
	{
		if (GameLogicMgr.instance.IsPause())
		    return;

		if (next != null && nextNotificationSprite != null)
		{
		    Vector2 dir = next.transform.position - transform.position;
		    // The sprite is reset to the origin each frame so that Translate does not pile up.
		    // Translate then moves it along the rotated x axis, so a radius of 1 places the sprite
		    // 2 units toward next.
		    nextNotificationSprite.transform.localPosition = Vector2.zero;
		    nextNotificationSprite.transform.rotation = Quaternion.FromToRotation(Vector2.right, dir);
		    nextNotificationSprite.transform.Translate(nextNotificationRadius*2, 0, 0);
		}
	}

	public virtual void OnPickingTime(float time)
	{
		
	}
} 
