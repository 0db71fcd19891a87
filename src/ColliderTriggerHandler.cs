/*
 * Base class offering two overridable trigger hooks that do nothing by default.
 */
using UnityEngine;

public class ColliderTriggerHandler : MonoBehaviour {
	public bool entered;
	public virtual void _onTriggerEnter2D(Collider2D coll) {

	}

	public virtual void _onTriggerExit2D(Collider2D coll) {
	}
}
