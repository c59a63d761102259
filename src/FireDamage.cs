/*
 * Deals damage over time to whatever is inside its 2D trigger. Each entering collider gets one
 * fireDamage record and exits remove it. FixedUpdate ticks every record, which calls RecieveDamage
 * with 1 damage and a (-30, 30) knockback each time its timer passes 1.2 s.
 */
using System.Collections.Generic;
using UnityEngine;

public class FireDamage : MonoBehaviour {

	float 								time = 1.2f;
	float 								damage = 1f;
	/////////// Class Code ///////////
	
	public float 						damageTime = 2.5f;
	GameObject							fireBase;

	float								ftime;
	float 								fDamageTime;
	
	List<fireDamage> damageTargets = new List<fireDamage>();


void Awake()
{
	fireBase = transform.FindChild("Base").gameObject;
}

	private void OnTriggerEnter2D(Collider2D triggeringCollider) {
		// Stays true only when the collider is not yet tracked, so each collider is added once.
		bool isNewTarget = true;

		for (int t = 0; t < damageTargets.Count; t++) {
			if (damageTargets[t].character == triggeringCollider.gameObject) //For enemies not actually attacking when within trail
			{
				isNewTarget = false;
				break;
			}
		}	

		if (isNewTarget)
		{
			fireDamage newTarget = new fireDamage(time, triggeringCollider.gameObject, damage, fireBase);
			damageTargets.Add(newTarget);
		}
	}

	private void OnTriggerExit2D(Collider2D triggeringCollider)
	{
		// Walks backwards so RemoveAt skips nothing, and every record for the collider is removed.
		for (int t = damageTargets.Count - 1; t > -1; t--) {
			if (damageTargets[t].character == triggeringCollider.gameObject) {
				damageTargets.RemoveAt(t);
			}
		}	
	}

	void FixedUpdate()
	{
		for (int t = 0; t < damageTargets.Count; t++) {
			damageTargets[t].tick();
		}

	}

	public class fireDamage
	{
		public GameObject 				firePos;
		public GameObject	 			characterPos;
		public GameObject 				character;
		public CharacterStats 			stats;

		public float					time;
		public float					fTimer;
		public float 					damage;
	

		/// <summary>
		/// Expects the collider's parent to have a Base child. Its CharacterStats may be missing,
		/// which proc checks.
		/// </summary>
		public fireDamage(float t, GameObject c, float d, GameObject f)
		{
			firePos = f;
			//Base of Char
			characterPos = c.transform.parent.transform.Find("Base").gameObject;
			time = t;
			fTimer = t;
			character = c;
			stats = c.transform.parent.transform.GetComponent<CharacterStats>();
			damage = d;
		}

		/// <summary>
		/// Time only accrues while the fire's base is lower than the character's base. fTimer
		/// starts at time, so the first qualifying step deals damage at once and then again every
		/// 1.2 s.
		/// </summary>
		public void tick()
		{
			float baseYpos = characterPos.transform.position.y;
			float fireYpos = firePos.transform.position.y;

			if ((fireYpos - baseYpos) < 0)
			fTimer += Time.deltaTime;

			if (fTimer > time)
			{
				fTimer = 0f;
				proc();
			}
		}

		public void proc()
		{
			if (stats == null) return;

			stats.RecieveDamage(damage, .25f, new Vector3(-30f,30f,0f));		

		}
	} 

}
