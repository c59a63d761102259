/*
 * Keeps this renderer one sorting order behind its parent sprite by copying the parent's order
 * every physics step.
 */
using UnityEngine;

public class SetLayerToParent : MonoBehaviour {

	Renderer cur;
	SpriteRenderer par;
	public bool update;
	bool isupdated;

	void Awake() {
		cur = GetComponent<Renderer>();
		par = transform.parent.transform.GetComponent<SpriteRenderer>();
	}

	void FixedUpdate() {
		cur.sortingOrder = par.sortingOrder - 1;
	}
}
