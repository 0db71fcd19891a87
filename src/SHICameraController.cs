/*
 * Drives a 2D camera that follows the player with velocity look-ahead and eased catch-up, clamped
 * to scene borders, and also runs mask fades, zooms and shakes. Each frame Update either snaps to
 * a set target transform or, while following, eases currentX toward the player plus the
 * look-ahead, sets currentY directly from the player, and clamps both. ReloadLimitBorder fills the
 * limits that the clamp reads, and SetCurrentPos resets the eased state.
 */
using System;
using UnityEngine;
using DG.Tweening;
using CIS;

public class SHICameraController : SingletonMonoBehaviourClass<SHICameraController>,ICameraController {
	private Transform HeroTrans
	{
		get {
			return GameLogicMgr.instance.playerController.Transform;
		}
	}

	private IPlayerController playerController
	{
		get {
			return GameLogicMgr.instance.playerController;
		}
	}
	public Transform leftLimitTrans;
	public Transform rightLimitTrans;
	public Transform DownLimitTrans;
	public Transform UpLimitTrans;
	public Camera mainCam;
	public Vector2 offset;
	public SpriteRenderer mask;
	public SpriteRenderer overlayMask;

	public float leftLimit; //左边场景边界  
	public float rightLimit; //右边边场景界  
	float cameraMultiplier;  //相机相速度的倍数，方便相机快速追上角色  
	bool follow = true;
	public float xOffsetSeconds;

	float ScreenWidth;  //屏幕宽度  
	float ScreenHeight; //屏幕高度  
	//加了这两个，在纵轴方向上也可以偏移  
	public float downLimit;
	public float upLimit;
	Transform targetTrans;

	float currentX;
	float currentY;
	float lastVelocityX;
	float lastX;
	float lastY;

	void Awake()
	{
	    ScreenWidth = Screen.width;
	    ScreenHeight = Screen.height;
		// Seeding currentX from the placed position keeps the first eased frame from sweeping in
		// from zero.
		currentX = transform.localPosition.x;
	}

	public GameObject GetGO()
	{
		return gameObject;
	}

	bool shakeCamera;
	public void FadeInMask(float time, float endValue, Action doneCallback)
	{
		mask.enabled = true;
		// Alpha is forced to zero so the fade always starts from transparent.
		mask.color = new Color(mask.color.r, mask.color.g, mask.color.b, 0);
		mask.DOFade(endValue, time).OnComplete(() =>
		{
			if (doneCallback != null){
				doneCallback();
			}
		});
	}
	public void FadeOutMask(float time, float endValue, Action doneCallback)
	{
		mask.DOFade(endValue, time).OnComplete(() =>
		{
			if (doneCallback != null){
				doneCallback();
			}
			mask.enabled = false;
		});
	}

	public void ZoomTo(Vector2 destPos, float size, float duration)
	{
		float currSize = mainCam.orthographicSize;
		float orgZ = transform.position.z;
		DOTween.To((float x) =>
		{
			mainCam.orthographicSize = x;
		}, currSize, size, duration);
		// While following with no target, Update rewrites the local position every frame, so this
		// move only holds once following is off.
		transform.DOMove(new Vector3(destPos.x, destPos.y, orgZ), duration);
	}

	public void SetSize(float size)
	{
		mainCam.orthographicSize = size;
	}

	public void EnableFollowPlayer(bool enable)
	{
		follow = enable;
	}

	public void SetTargetTrans(Transform trans){
		targetTrans = trans;
	}

	public void ShakeCamera(float duration, float strength, float vibration)
	{
		shakeCamera = true;
		// Update sets the local position every frame, so shaking the parent adds to that position
		// instead of being overwritten.
		Transform t = transform.parent;
		t.DOShakePosition(duration, strength, (int)vibration).OnComplete(() =>
		{
			shakeCamera = false;
		});
	}

	public void ReloadLimitBorder(Transform up, Transform down, Transform left, Transform right)
	{
	    leftLimitTrans = left;
	    rightLimitTrans = right;
	    DownLimitTrans = down;
	    UpLimitTrans = up  ;
	    leftLimit = leftLimitTrans.position.x;
	    rightLimit = rightLimitTrans.position.x;
	    // The vertical limits include half the screen height here, while the horizontal limits get
	    // their half-width margin in Update.
	    downLimit = DownLimitTrans.position.y + ScreenHeight / 2f;
	    upLimit = UpLimitTrans.position.y - ScreenHeight / 2f;
	}

	public void SetCurrentPos(float x, float y)
	{
		currentX = x;
		// Only currentX carries over, since Update replaces currentY on every follow frame.
		currentY = y;
	}

	void Update()
	{
		if (targetTrans != null)
		{
			transform.position = new Vector3(targetTrans.position.x, targetTrans.position.y, transform.position.z);
			return;
		}

		if (!follow) return;
		Vector3 targetPos = HeroTrans.position;
		var tx = targetPos.x;
		var ty = targetPos.y;
		var velocityX = playerController == null ? 0 : playerController.Velocity.x;

        var futureTargetX = velocityX * xOffsetSeconds + offset.x;
        var offsetY = offset.y;
		//dynamic offset, bigger offset when hero moves fast
		if (Mathf.Abs(lastVelocityX - velocityX) > 1f)
		{
			cameraMultiplier = 1.5f;
		}
		lastVelocityX = velocityX;

		// cameraMultiplier starts at zero, so the camera holds still horizontally until the
		// multiplier is raised. With a gap of 10, deltaTime 0.02 and multiplier 1.5, it moves 0.3
		// this frame.
		currentX = currentX + (tx + futureTargetX - currentX) * TimeMgr.instance.deltaTime * cameraMultiplier;
        currentY = ty+offsetY;

        currentX = Mathf.Clamp(currentX, leftLimit + ScreenWidth / 2f, rightLimit - ScreenWidth / 2f);
        currentY = Mathf.Clamp(currentY, downLimit, upLimit);
		transform.localPosition = new Vector3(currentX, currentY, transform.localPosition.z);
		//改变摄像机倍率，相机慢慢追上角色
		if (Mathf.Abs(tx + futureTargetX - currentX) > 1)
		{
		    // The multiplier keeps growing while the gap exceeds one unit, and only drops back
		    // when a velocity jump resets it to 1.5.
		    cameraMultiplier += TimeMgr.instance.deltaTime;
		}
	}
}
