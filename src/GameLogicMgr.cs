/*
 * Runs the level flow as a singleton. Awake indexes every child GameSection by its sectionName.
 * Start resolves the player and camera controllers from their GameObjects and pushes the section
 * named "first". PushSection moves between sections by calling leave on the current one and enter
 * on the next, and a section flagged isEnd ends the game, after which later pushes are ignored.
 * Pause, SkipSection and Reset forward to whichever section is current, and Pause also drives
 * Time.timeScale and a tutorial overlay, while StartPlay and EndPlay measure a level's real time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CIS;
using mPa;
using DG.Tweening;
using DG.Tweening.Core;


public class GameLogicMgr : CIS.SingletonMonoBehaviourClass<GameLogicMgr>
{
	private GameSection _currGameSection;
	public GameObject playerControllerGo;
	public IPlayerController playerController;
	public GameObject cameraControllerGo;
	public ICameraController cameraController;
	private Hashtable sectionMap = new Hashtable();
	private Dictionary<string,GameSection>  gameSectionDic = new Dictionary<string, GameSection>();
	public UnityEngine.UI.Image tutorialSprite;
	private bool isPause;
	public bool IsGameEnd  {
		get { 
			return isGameEnd;
		}
	}

	private bool isGameEnd;
	//关卡结束
	public void EndPlay() {
		// Elapsed real time since StartPlay: a level started at 10.0 and ended at 72.5 logs 62.5.
		var dt = Time.realtimeSinceStartup - startTime;
		Debug.Log ("totalTime: " + dt);
	}

	/// <summary>
	/// A negative value means no level timer is running; StartPlay only sets it while it is
	/// negative, so repeated calls keep the first start time.
	/// </summary>
	private float startTime = -1.0f;
	public void StartPlay() {
		if (startTime < 0.0f) {
			startTime = Time.realtimeSinceStartup;
		}
	}

	public bool debug;

	public GameSection currGameSection {
		get {
			return _currGameSection;
		}
	}

	void Awake() {
		// Passing true includes inactive children; Dictionary.Add throws if two sections share a
		// sectionName.
		var gameSections = GetComponentsInChildren<GameSection> (true);
		foreach (var gameSection in gameSections) {
			gameSectionDic.Add(gameSection.sectionName,gameSection);
		}
	}

	public IEnumerator LoadSectionAsync(string fileName,System.Action<GameObject> callback) {
		// Polls the request once per frame; after loading, the prefab is instantiated and the
		// callback receives the loaded asset itself.
		var resourceRequest = Resources.LoadAsync<GameObject>(fileName);
		while(! resourceRequest.isDone) {
			yield return 0;
			
		}
		var gameObject = (GameObject) resourceRequest.asset;
		Instantiate(gameObject);
		if(callback != null) {
			callback(gameObject);
		}

	}

	public void LoadSection(string fileName,System.Action<GameObject> callback) {
			// A synchronous load that instantiates nothing; the callback receives the prefab.
			var go = Resources.Load<GameObject>(fileName);
			if(callback != null) {
				callback(go);
			}
	}

	// Use this for initialization
	void Start () {
		// In debug mode no controllers are resolved and no section is pushed.
		if(debug) {
			return;
		}
		playerController = (IPlayerController)playerControllerGo.GetComponent (typeof(IPlayerController));
		cameraController = (ICameraController)cameraControllerGo.GetComponent (typeof(ICameraController));
		if (!gameSectionDic.ContainsKey("first")) {
			Debug.LogError("First section not found! Must have a 'first' section");
		}

		var firstSection = gameSectionDic ["first"];
		PushSection (firstSection);
	}

	public void ReLoadCurrentSection() {
	}

	public void ClearLevelTimeText() {
		// Back to -1 so the next StartPlay starts a fresh timer.
		startTime = -1.0f;
	}

	public void RegisterLevelItem(GameSection section,ILevelItem item) {
		if(section != null)  {
		
		}
	}

	public GameSection GetGameSection(string sectionName) {


			if(gameSectionDic.ContainsKey(sectionName)) {
				return gameSectionDic[sectionName];
			}

		return null;
	}

	public void GameEnd() {
		// Once this is set, every later PushSection returns at once; the current section is left
		// with no next section.
		isGameEnd = true;
		if (_currGameSection != null) {
				_currGameSection.OnSectionLeave (null);
		}
	}

	public void PushSection(GameSection section,bool needMask = false) {
		if (isGameEnd) {
				return;
		}
		// Pushing a section marked isEnd ends the game instead of entering it.
		if (section != null && section.isEnd) {
				GameEnd();
				return;
		}
		if (_currGameSection != null) {
			_currGameSection.OnSectionLeave(section);
			if(needMask) {
				// Snaps the overlay to opaque black, then fades it out over two seconds to cover
				// the switch.
				var mask = CIS.SingletonMonoBehaviourClass<SHICameraController>.instance.overlayMask;
				mask.enabled = true;
				var c = Color.black;
			c.a = 0;
				mask.color = c;
				mask.DOFade(1.0f,0).OnComplete(() => {
					mask.DOFade(0,2.0f);	
				});

			}
			var prevSection = _currGameSection;
			_currGameSection = section;
			if(!section.isEnd) {
				section.OnSectionEnter(prevSection);
			}
		} else {
			// First push: there is no previous section, and the section also sets up its first
			// block.
			_currGameSection = section;
			section.OnSectionEnter(null);
			section.SetupFirtBlock();

		}
	}

	public void SkipSection() {
		if (_currGameSection != null) {
				_currGameSection.OnSectionSkip ();
		}
	}

	public void Pause(bool _isPause, bool timeScale = false,bool showTutorial = false) {
		isPause = _isPause;
		if (showTutorial) {
			tutorialSprite.gameObject.SetActive(true);
		}
		if (_isPause) {
			if (timeScale) {
					Time.timeScale = 0;
			}
			if (showTutorial) {
				var mask = CIS.SingletonMonoBehaviourClass<SHICameraController>.instance.overlayMask;
				var c = Color.black;
				c.a = 0;
				mask.color = c;
				mask.enabled = true;
				// SetUpdate(true) lets these tweens run even while timeScale is 0.
				mask.DOFade(0.65f,0.2f).SetUpdate(true);
				DOTween.ToAlpha(() => tutorialSprite.color, x => tutorialSprite.color = x, 1.0f, 0.2f).SetUpdate(true);
			}
		} else {
			if(showTutorial ) {
				var mask = CIS.SingletonMonoBehaviourClass<SHICameraController>.instance.overlayMask;
				mask.DOFade(0,0.2f).SetUpdate(true).OnComplete(() => {
					mask.enabled = false;
				});
				// When hiding the tutorial, time resumes only after this fade-out finishes, so the
				// overlay animates before play continues.
				DOTween.ToAlpha(() => tutorialSprite.color, x => tutorialSprite.color = x, 0, 0.2f).SetUpdate(true).OnComplete(() => {
					if (timeScale) {
						Time.timeScale = 1;
					}
				tutorialSprite.gameObject.SetActive(false);
				});

			}else {
				if (timeScale) {
					Time.timeScale = 1;
				}
			}
		}
		// The section is told the new pause state whichever branch above ran.
		if(_currGameSection != null) {
			_currGameSection.OnSectionPause( isPause);
		}
	}

	public bool IsPause() {
			return isPause;
	}

	public void Reset() {
		if (_currGameSection != null) {
				_currGameSection.OnSectionReset();
		}
	}

	public void ChangePlayerController(GameObject playerGo) {
		playerControllerGo = playerGo;
		playerController = (IPlayerController)playerControllerGo.GetComponent (typeof(IPlayerController));
		if (playerControllerGo == null || playerController == null) {
				Debug.LogError ("failed to change player controller");
		}
	}
}
