/*
 * Sets canDealDamage on any 2D trigger enter, and any exit clears it.
 */
using UnityEngine;

public class DamageEnemy : MonoBehaviour {

	public bool canDealDamage;

	void OnTriggerEnter2D (Collider2D triggeringCollider)
	{
		canDealDamage = true;
	}

	void OnTriggerExit2D (Collider2D triggeringCollider)
	{
		canDealDamage = false;
	}
}
