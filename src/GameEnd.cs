/*
 * Ends the game through the game manager when a Player-tagged collider enters this trigger.
 */
using UnityEngine;


public class GameEnd : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D other)
	{
		var tag = other.gameObject.tag;
		if (tag == "Player") {
			CIS.SingletonMonoBehaviourClass<GameLogicMgr>.instance.GameEnd();
		}
	}
}
