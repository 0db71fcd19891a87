/*
 * A level item that floats on a sine path, swings away when hit and is pushed around by wind
 * zones. While blown, SinMove is off and Update drives position through the Integrator: wind
 * direction times power becomes acceleration, walls reverse it, and a per-axis braking
 * acceleration set on wind entry runs for a timed window. _OnWindEnter and _OnWindExit switch this
 * mode on and prime the braking, and once the wind has left and the velocity turns back, the
 * lantern tweens back onto its sine path. If needArearTrigger is set, nothing moves until a Player
 * enters the area trigger.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class Lantern : Attackable,ILevelItem,IBlowable {

	/// <summary>
	/// Gates Update; Awake and OnReset set it to the inverse of needArearTrigger, and
	/// OnAreaTriggerEnter sets it when a Player arrives.
	/// </summary>
	private bool areaTriggered = true;
	/// <summary>
	/// False while the hit swing from React is playing; reported through Available.
	/// </summary>
	private bool available = true;
	public Animator lightAnimator1;
	public Animator lightAnimator2;
	public Animator lightBackground;
	public GameObject particleEffectPrefab;
	public Transform upperFireTarget;
	public Transform bottomFireTarget;
	public Transform blowPinTargetTrans;
	public float maxSpeedInWind;
	public bool needArearTrigger;

	/// <summary>
	/// Square of maxSpeedInWind, compared against sqrMagnitude so no square root is needed.
	/// </summary>
	private float maxSpeedSquare;
	private Animator animator;
	private Transform myTrans;
	private Integrator integrator;
	private SinMove sinmove;
	private IBlowee currBlowee;
	private bool beBlowed;
	private bool isCollideWithWall;
	private Vector2 lastVel = Vector2.zero;
	private Vector2 collideNormal;
	/// <summary>
	/// Braking acceleration computed in _OnWindEnter, added to the wind force until
	/// dampingInWindTimer runs out.
	/// </summary>
	private Vector2 dampingInWindAccel;
	/// <summary>
	/// dampingInWindTime is the braking duration and dampingInWindTimer counts it down; a timer of
	/// zero means no braking is pending.
	/// </summary>
	private float dampingInWindTime;
	private float dampingInWindTimer;
	/// <summary>
	/// Direction of travel on wind entry; the velocity component along it is removed when braking
	/// ends or the wind exits.
	/// </summary>
	private Vector2 intoWindDir;

	public float windAffectFactor = 1.0f;
	public float dampingFactor = 1.0f;
	// Use this for initialization
	void Awake () {
		animator = GetComponent<Animator>();
		if(animator != null) {
			animator.StopPlayback();
		}
		myTrans = transform;
		integrator = GetComponent<Integrator>();
		sinmove = GetComponent<SinMove>();

		maxSpeedSquare = maxSpeedInWind * maxSpeedInWind;

		areaTriggered = !needArearTrigger;
	}

	protected override void Start () {
		base.Start ();
	}

	void OnTriggerEnter2D(Collider2D coll) {
		if(integrator == null) {
			return;
		}
		if(coll.CompareTag("Wall") || coll.CompareTag("Land")) {
			// Bounces back along the reverse of travel at speed 0.4 to 0.5, so a velocity of (3,4)
			// becomes about (-0.27,-0.36) at 0.45.
			collideNormal = -integrator.vel.normalized;
			integrator.vel = collideNormal * Random.Range(0.4f,0.5f);
			isCollideWithWall = true;		
		}
	}

	void OnTriggerExit2D(Collider2D coll) {
		if (integrator == null) {
			return;
		}
		if(coll.CompareTag("Wall") || coll.CompareTag("Land")) {
			isCollideWithWall = false;
		}
	}

	// Update is called once per frame
	public override void Update () {
		if (CIS.SingletonMonoBehaviourClass<GameLogicMgr>.instance.IsPause ()) {
				return;
		}

		if (!areaTriggered) {
			return;
		}

		base.Update ();
		if (beBlowed) {


			Vector2 myPosition = myTrans.position;
			if(currBlowee != null) {
				// Wind force plus the entry braking; windAffectFactor scales only the wind part.
				var outerForce =  currBlowee.GetDir(this,myPosition) * currBlowee.GetPower(this,myPosition)*windAffectFactor+dampingInWindAccel;
				if(isCollideWithWall) {
					// Against a wall the force is flipped and cut to 60-80%, and halved again if
					// one step would push speed past the cap.
					outerForce = -outerForce  * Random.Range(0.6f,0.8f);
					if((integrator.vel+outerForce*Time.deltaTime).sqrMagnitude > maxSpeedSquare){
						outerForce  *= 0.5f;
					}
				}
				integrator.accel =  outerForce;
				
				// The speed cap only drops the acceleration when no braking window is running.
				if(dampingInWindTimer == 0 && integrator.vel.sqrMagnitude > maxSpeedSquare) {
					integrator.accel =  Vector2.zero;
				}
			}
			
			myTrans.position = integrator.Integrate(myPosition);
			var currVel = integrator.vel.normalized;
			// After the wind has exited, a reversal of heading (a negative dot product with the
			// last frame's heading) ends the blown state: the sine path restarts from here, and
			// the lantern eases over 0.5 s to the path's current point before SinMove resumes.
			if(currBlowee == null && Vector2.Dot(currVel,lastVel) < 0) {
				
					beBlowed = false;
					sinmove.SetInitPos(myPosition);
					Debug.Log("blowed outsied");
					myTrans.DOMove(sinmove.GetCurrentPos(),0.5f).OnComplete(() => {
						sinmove.enabled = true;
					});

			}else if(dampingInWindTimer > 0) {
				// Counted down with TimeMgr's delta time, not Time.deltaTime.
				dampingInWindTimer -= CIS.SingletonMonoBehaviourClass<TimeMgr>.instance.deltaTime;
			}else if(dampingInWindTimer < 0) {

				// Braking is over: strip the velocity along the entry direction and drop the
				// braking acceleration.
				Vector2 accelComponent = Vector3.Project (integrator.vel , intoWindDir);
				integrator.vel+= -accelComponent;
				dampingInWindTimer = 0;
				dampingInWindAccel = Vector2.zero;
			}
			lastVel = currVel;
		}
	}

	IEnumerator _PlayAnimation(string name,float time) {
		yield return new WaitForSeconds(time);
		if(animator != null) {
			// Plays the hit3 state once the delay has passed.
			animator.Play("hit3");
		}

		var angle = Random.Range(-40.0f,40.0f);
		if(lightAnimator1 != null) {
			lightAnimator1.transform.rotation = Quaternion.Euler(0, 0, angle);

			lightAnimator1.Play ("lanternLight");			
		}


		if(lightAnimator2 != null) {
			// The second light is turned 50 to 110 degrees further than the first, so the two
			// beams spread apart.
			lightAnimator2.transform.rotation = Quaternion.Euler(0,0, angle+ Random.Range(50.0f,110.0f));
			lightAnimator2.Play("lanternLightAlter");
		}

		if(lightBackground != null) {
			lightBackground.Play("lanternLightBackground");			
		}
		// Two copies of the effect are parented to the lantern and placed at the upper and bottom
		// fire targets, with the bottom one flipped.
		if(particleEffectPrefab != null) {
			var upFire = Object.Instantiate(particleEffectPrefab);
			upFire.transform.parent = this.transform;
			upFire.transform.localPosition = Vector2.zero;
			upFire.transform.rotation = Quaternion.Euler(0,180,0);
			upFire.transform.position = upperFireTarget.position;

			var bottomFire = Object.Instantiate(particleEffectPrefab);
			bottomFire.transform.parent = this.transform;
			bottomFire.transform.localPosition = Vector2.zero;
			bottomFire.transform.rotation = Quaternion.Euler(0,180,-180);
			bottomFire.transform.position = bottomFireTarget.position;
		}
	}

	public override void PlayAnimationAfterTime(string name, float time)
	{
		if(animator != null) {
			StartCoroutine(_PlayAnimation(name,time));	
		}
	}

	public override void React(Vector2 dir, float delay = 0.0f)
	{
		// No hit swing happens while the wind drives the lantern.
		if (beBlowed) {
			return;
		}
		base.React (dir, 0.0f);
		var  sinEnabled = sinmove.enabled;
		sinmove.enabled = false;
		Vector2 initPos = myTrans.position;
		// This is the int overload of Random.Range, so the swing reaches 25 to 29 units along dir.
		Vector2 endPos = initPos + dir.normalized * Random.Range (25, 30);

		Sequence s = DOTween.Sequence ();
		// Stays false until the swing sequence's final callback runs.
		available = false;
		s.AppendInterval (delay);
		s.Append (myTrans.DOMove (endPos, 0.2f));
		s.Append (myTrans.DOMove (initPos, 0.3f));
		s.AppendCallback (() => {
				// A wind that came in during the swing keeps SinMove off while it drives the lantern.
				sinmove.enabled = sinEnabled && !beBlowed;
				available = true;
		});
	}

	public override bool Available ()
	{
		return available;
	}

	public void OnReset()
	{
		if (integrator != null) {
				integrator.vel = Vector2.zero;
				integrator.accel = Vector2.zero;
				lastVel = Vector2.zero;
				intoWindDir = Vector2.zero;
				dampingInWindAccel = Vector2.zero;
				dampingInWindTimer = 0.0f;
		}

		// Only a stopped SinMove is reset; a running one keeps its state.
		if (sinmove != null && ! sinmove.enabled) {
				sinmove.OnReset();
		}
		// A lantern still in the wind leaves it and goes back onto its sine path.
		if (beBlowed) {
				beBlowed = false;
				currBlowee = null;
				sinmove.enabled = true;
		}
		available = true;
		areaTriggered = ! needArearTrigger;
	}

	public void OnPause(bool isPause)
	{

	}



	public void _OnWindEnter(IBlowee  wind)
	{
		if (integrator == null) {
				return ;
		}

		// Hands position control over to the integrator path in Update.
		sinmove.enabled = false;
		currBlowee = wind;
		beBlowed = true;
		var  dis = wind.GetGO().transform.position - myTrans.position;
		var  vel = integrator.vel;
		if(dis.x == 0) {
			dampingInWindAccel.x = 0;
			dampingInWindTime = 0;
		}else{
			// Braking that stops the x velocity over the distance to the wind's centre, from v² =
			// 2ad: a vel.x of 4 and a dis.x of 2 give an accel of -4 acting for 1 s.
			dampingInWindAccel.x = -(vel.x * vel.x) / (2 * dis.x);
			if(dampingInWindAccel.x == 0) 
				dampingInWindTime = 0;
			else 
				dampingInWindTime = Mathf.Abs(vel.x / dampingInWindAccel.x);
		}
		if(dis.y == 0) {
			dampingInWindAccel.y = 0;
			dampingInWindTimer = 0;
		}else{
			dampingInWindAccel.y = -(vel.y * vel.y) / (2 * dis.y);
			if(dampingInWindAccel.y == 0)
				dampingInWindTimer = 0;
			else 
				dampingInWindTimer = Mathf.Abs(vel.y / dampingInWindAccel.y);
		}
	
		// The longer of the two per-axis braking times sets the single timer that both axes share.
		dampingInWindTime = Mathf.Max(dampingInWindTime,dampingInWindTimer);
		dampingInWindTimer = dampingInWindTime;

		intoWindDir = integrator.vel.normalized;
	}
	
	public void _OnWindExit(IBlowee  wind)
	{
		if (integrator == null) {
				return ;
		}
		if (currBlowee != null) {
			// Only the wind currently driving the lantern can end the blown motion; an exit from
			// any other wind is ignored.
			if (wind == currBlowee) {
					var pt = (Vector2)myTrans.position;

					if (blowPinTargetTrans == null) {
							// With no pin target, the wind's force is reversed and scaled by
							// dampingFactor, and motion along the entry direction is removed.
							integrator.accel = -wind.GetDir(this,pt)*wind.GetPower(this,pt)*dampingFactor;
							Vector2 accelComponent  = Vector3.Project (integrator.vel , intoWindDir);
							integrator.vel+=  -accelComponent;
					} else {
							var target = (Vector2)blowPinTargetTrans.position;
				
							var dis = target - pt;
							var vel = integrator.vel;
							// Per-axis braking to stop at the pin target, using the same v² = 2ad
							// rule as on entry.
							if(dis.x == 0)
								integrator.accel.x = 0;
							else 
								integrator.accel.x = -(vel.x * vel.x) / (2 * dis.x);
							if(dis.y == 0)
								integrator.accel.y = 0;
							else 
								integrator.accel.y = -(vel.y * vel.y) / (2 * dis.y);
					}
					// With currBlowee cleared, the reversal check in Update can now return the
					// lantern to its sine path.
					currBlowee = null;
			}
		}
	}

	public Bounds GetBounds()
	{
		// An empty Bounds at the origin with zero size.
		return new Bounds ();
	}

	public void OnAreaTriggerEnter(Collider2D coll) {
		if (coll.CompareTag ("Player")) {
			areaTriggered = true;
		}
	}

	public void OnAreaTriggerExit(Collider2D coll) {
	}

	public void OnEntertBlock(ILevelBlock block) {
	}

	public void OnLeaveBlock(ILevelBlock block) {
	}
}
