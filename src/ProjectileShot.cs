/*
 * Moves a projectile toward targetPoint by speed × 0.012 units per physics step (0.24 for speed
 * 20), and destroys it after lifeTime seconds or on its first trigger contact.
 */
using UnityEngine;

public class ProjectileShot : MonoBehaviour {

	public Vector3 targetPoint = Vector3.zero;
	public float speed = 20;
	public float lifeTime = 4;
	private CharacterStats _stats;

	public void PassCharacter(GameObject player) {
		_stats = player.transform.GetComponent<CharacterStats>();
	}

	void Start() {
		Invoke("DestroyAfterTime", lifeTime);
	}

	void DestroyAfterTime() {
		Destroy(gameObject);
	}

	void FixedUpdate() {
		transform.position = Vector2.MoveTowards(transform.position, targetPoint, speed * 0.012f);
	}

	/// <summary>
	/// The 1 damage goes to the character given to PassCharacter, not to the collider entered.
	/// </summary>
	void OnTriggerEnter2D (Collider2D triggeringCollider) {
		_stats.RecieveDamage(1, 0.14f, Vector3.zero);

		Destroy(gameObject);
	}
}
