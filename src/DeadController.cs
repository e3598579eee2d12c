/*
 * Switches the Animator and the listed rigidbodies between two states, and always makes the listed
 * colliders solid.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeadController : MonoBehaviour {

	public List<Rigidbody2D> rbs;
	public List<Collider2D> cols;
	private Animator anim;
	public Rigidbody2D r2;
	// Use this for initialization
	void Start () {
		anim = GetComponent<Animator>();
	}

	/// <summary>
	/// anim is set in Start, so calling this before Start has run throws.
	/// </summary>
	public void SetRigid(bool flag)
	{
		anim.enabled = flag;
		foreach (var r in rbs) {
			r.isKinematic = flag;
			r.useAutoMass = flag;
		}
		foreach (var col in cols) {
			col.isTrigger = false;
		}
		r2.gravityScale = 1;
	}
}
