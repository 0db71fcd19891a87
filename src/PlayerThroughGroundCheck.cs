/*
 * Each physics step, logs a warning and pauses the editor when the player falls below this object,
 * unless isOpen is cleared.
 */
using UnityEngine;

public class PlayerThroughGroundCheck : MonoBehaviour
{
	public bool isOpen = true;

	void Start()
	{

	}

	void Update()
	{

	}

	void FixedUpdate()
	{
		if (!isOpen) return;

		GameObject player = R.Player.GameObject;
		if (player)
		{
			// Compares world heights only, so any x or z distance still triggers the pause.
			if (player.transform.position.y < transform.position.y)
			{
				Log.Warning("目前玩家掉落到比我低的位置了");
				// Debug.Break pauses play mode in the editor and does nothing in a built player.
				Debug.Break();
			}
		}
	}
}
