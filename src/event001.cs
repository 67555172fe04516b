/*
 * Handler that adds one event point for each dodge.
 */
using UnityEngine;

public class event001 : specificEvent {
	public event001 () : base() {}

	public override void OnDodge () {
		parent.IncreaseScore(1);
	}
}
