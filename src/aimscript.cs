/*
 * Turns an angle into an aim vector of length distance on each physics step. The angle either
 * oscillates, turns toward a target, or stays fixed, and debug rays show the result.
 */
using UnityEngine;
public class aimscript : MonoBehaviour {



	[System.Serializable]
	public class oscillation
	{
		Vector3 minDirection;
		Vector3 maxDirection;

		public bool active = true;
		public bool minMaxBool = true;
		public float speed = 1;

		public int direction = 1;

		public float minAngle = 60;
		public float maxAngle = 360;
	}
	[System.Serializable]
	public class seeking
	{
		public bool active;
		public Transform target;
		public float targetAngle;

		public bool lerp;
		public float lerpSpeed;

		public bool rate = true;
		public float speed = 1;
	}

	Vector3 direction;


	public oscillation oscillate;
	public seeking targeting;

	public bool debug = true;
	public float angle = 90;
	public float distance = 2;


	void Awake() {
		direction = Vector3.up;
	}

	void FixedUpdate() {
		if (oscillate.active) {
			if (oscillate.minMaxBool) {
				// Bounded mode steps angle by speed each physics step, clamps it at the limit it
				// crosses and reverses; a direction of 0 leaves the angle still.
				if (oscillate.direction > 0) {
					angle += oscillate.speed;
					if (angle > oscillate.maxAngle) {
						angle = oscillate.maxAngle;
						oscillate.direction *= -1;
					}
				}
				else if (oscillate.direction < 0) {
					angle -= oscillate.speed;
					if (angle < oscillate.minAngle) {
						angle = oscillate.minAngle;
						oscillate.direction *= -1;
					}
				}
			}
			else {
				// Unbounded mode keeps spinning by speed × direction degrees per step.
				angle += oscillate.speed * oscillate.direction;
			}

			direction = angleToVector(angle) * distance;
			if (debug && oscillate.minMaxBool) {
				Debug.DrawRay(transform.position, angleToVector(oscillate.minAngle) * distance, Color.black);
				Debug.DrawRay(transform.position, angleToVector(oscillate.maxAngle) * distance, Color.black);
			}
		}
		else if (targeting.active && targeting.target) {
			targeting.targetAngle = angleLookAt(targeting.target.position, transform.position);
			// MoveTowardsAngle takes the shorter way around and turns at most speed degrees per
			// step.
			angle = Mathf.MoveTowardsAngle(angle, targeting.targetAngle, targeting.speed);
			direction = angleToVector(angle) * distance;

			if (debug) {
				Debug.DrawRay(transform.position, (targeting.target.position - transform.position).normalized, Color.black);
			}
		}
		else {
			direction = angleToVector(angle) * distance;
		}

		if (debug) {
			Debug.DrawRay(transform.position, direction, Color.red);
		}
	}

	public Vector3 angleToVector(float a) {
		// Angles run clockwise from up: 0 gives (0,1), 90 gives (1,0) and 180 gives (0,-1).
		return new Vector3(Mathf.Sin(Mathf.Deg2Rad * a), Mathf.Cos(Mathf.Deg2Rad * a), 0);
	}

	public float angleLookAt(Vector3 p1, Vector3 p2) {
		float deltaY = p2.y - p1.y;
		float deltaX = p2.x - p1.x;

		// Deltas run from p1 to p2, so Atan2(x, y) is the bearing from p1 to p2, and adding 180
		// turns it to point from p2 toward p1. A target straight above gives 360, the same as 0.
		return (Mathf.Atan2(deltaX, deltaY)) * 180 / Mathf.PI + 180;

	}
}
