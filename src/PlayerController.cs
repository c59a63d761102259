/*
 * Moves the player from input, with a queued dodge roll and a delayed melee swing. Update reads
 * the mouse and Space and schedules follow-ups through Invoke. FixedUpdate then runs the swing
 * timers, rotates the melee arc, damages enemies tracked by the trigger callbacks, and writes the
 * Rigidbody2D velocity from either the roll or smoothed walking. Shared flags such as canMove,
 * canAttack, isRolling and rollQueued gate one another.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
	GameManager			_gameManager;

	public float 		moveSpeed = 6.5f;
	public float		accelTime = .06f;

	GameObject			_graphics;
	GameObject			_meleeArc;
	Animator			_anim;
	TrailRenderer		_trail;
	GameObject			_pointer;
	ParticleSystem		_dustTrail;

	EnemyAI				_enemyscript;
	AudioSource			_audio;
	
	bool				facingRight = true;

	/// <summary>
	/// Scales each axis on diagonals, so 6.5 × 0.7071 ≈ 4.6 per axis gives about 6.5 overall.
	/// </summary>
	public float		fixedDiagnolSpeed = .7071f;	//For working with faster move speed
	
	public AudioClip 	hurt1;
	public AudioClip 	hurt2;
	public AudioClip 	sword;
	public AudioClip 	deadSound;
	public AudioClip 	rollSound;
	
	public bool 		dead;
	
	float 				velocityXSmoothing;
	float 				velocityYSmoothing;

	Vector2				velocity = Vector2.zero;
	public Rigidbody2D	_body;

	Vector2				direction = Vector2.zero;

	//Roll
	bool 				rollQueued;
	float 				rollQueueTimer = .15f;
	float 				rollDistance = 4f;
	float 				rollTime;
	float				rollSpeed = 14f;
	float 				fRollTime;

	Vector2 			rollDirection = Vector2.zero;
	
	bool				isRolling;
	bool				rollBoolCD;
	float				rollCooldownT = .1f;

	public bool			dealingDamage;

	//Attack
	bool 				isAttacking;
	/// <summary>
	/// Timings measured from the click: the swing starts at 0.2 s and movement locks at 0.22 s.
	/// Attacks re-enable at 0.55 s and movement returns at 0.6 s.
	/// </summary>
	float 				moveTimeBeforeAttack = .22f;
	public bool 		canMove = true;
	public bool 		canAttack = true;
	float 				moveAfterAttackCooldown = .4f;
	float 				attackCooldown = .35f;
	float 				attackDelay = .2f;
	public float		angle;
	public float		arc = 170f;//cleave
	public float		swingDuration = .14f;
	public bool 		swinging = false;
	public float 		fSwingDuration = 0f;

	bool 				canFlip = true;

	/// <summary>
	/// Enemy-layer colliders currently in the melee trigger, with no duplicates. enemiesDamaged
	/// holds those already hit by the current swing.
	/// </summary>
	public	List<GameObject> 	meleeCollisions = new List<GameObject>();
	public	List<GameObject> 	enemiesDamaged = new List<GameObject>();
	

	public void PlayPainSound (bool small)
	{
		_audio.volume = .03f;
		_audio.pitch = Random.Range(.98f,1.2f);
		_audio.PlayOneShot(small ? hurt1 : hurt2);

	}

	public void PlayDeadSound ()
	{
		_audio.Stop();
		_audio.volume = .13f;
		_audio.PlayOneShot(deadSound);
	}

	public void PlayRollsound()
	{
		_audio.volume = .2f;
		_audio.pitch = Random.Range(.985f,1.15f);
		_audio.PlayOneShot(rollSound);
	}

	public void PlayAttacksound()
	{
		_audio.volume = .12f;
		_audio.pitch = Random.Range(.985f,1.15f);
		_audio.PlayOneShot(sword);
	}

	/// <summary>
	/// While damage is active, swinging stops after swingDuration. Damage ends one fixed step
	/// later, which resets the counter and shakes the camera.
	/// </summary>
	public void Cooldowns()
	{
		if (dealingDamage)
		{
			fSwingDuration += Time.deltaTime;
		
			if (fSwingDuration > swingDuration)
			swinging = false;

			if (fSwingDuration > swingDuration + Time.fixedDeltaTime)
			{
				fSwingDuration = 0f;
				dealingDamage = false;
				_gameManager.ShakeCamera(.25f);
			}
		}
	}

	public void AddMeleeCol(GameObject obj)
	{
		if (!meleeCollisions.Contains(obj))
			meleeCollisions.Add(obj);
	}

	public void RemoveMeleeCol(GameObject obj)
	{
		if (meleeCollisions.Contains(obj))
			meleeCollisions.Remove(obj);
	}
	
	void OnTriggerEnter2D (Collider2D triggeringCollider)
	{
		// Shifting both layers to single bits compares them exactly, so only Enemy-layer colliders
		// are tracked.
		if (1 << LayerMask.NameToLayer("Enemy") == 1 << triggeringCollider.gameObject.layer)
		{
			AddMeleeCol(triggeringCollider.gameObject);
		}
	}

	void OnTriggerExit2D (Collider2D triggeringCollider)
	{
		if (1 << LayerMask.NameToLayer("Enemy") == 1 << triggeringCollider.gameObject.layer)
		{
			RemoveMeleeCol(triggeringCollider.gameObject);
		}
	}

	public void MoveBeforeAttack ()
	{
		canMove = false;
	}

	public void RollCooldown()
	{
		rollBoolCD = false;
	}

	/// <summary>
	/// Runs rollQueueTimer after Space is pressed. It starts a roll of 4 / 14 ≈ 0.29 s and blocks
	/// rolls for 0.1 s. With no direction held, it rolls toward the facing side.
	/// </summary>
	public void RollQueueRelease()
	{
		rollQueued = false;
		isRolling = true;
		rollBoolCD = true;
		Invoke("RollCooldown", rollCooldownT);
		
		isRolling = true;
		rollTime = rollDistance / rollSpeed;
		fRollTime = 0;
		if (rollDirection.x > 0f && !facingRight)	Flip();
		else if (rollDirection.x < 0f && facingRight)	Flip();
		if (rollDirection.x == 0f && rollDirection.y == 0f)
			rollDirection.x = facingRight ? 1f : -1f;
		direction = rollDirection;

		PlayRollsound();

	}

	void Awake()
	{
		_audio 			= GetComponent<AudioSource>();
		_gameManager	= GameObject.FindGameObjectWithTag("GameController").transform.GetComponent<GameManager>();
		_body 			= GetComponent<Rigidbody2D>();
		_graphics		= transform.Find("Graphics").gameObject;
		_meleeArc		= GameObject.FindGameObjectWithTag("MeleeArc").gameObject;
		_anim 			= _graphics.transform.GetComponent<Animator>();
		_trail			= _meleeArc.transform.Find("Trail").transform.GetComponent<TrailRenderer>();
		_dustTrail 		= _graphics.transform.Find("DustTrail").GetComponent<ParticleSystem>();
	}

	void MoveAfterAttack()
	{
		canMove = true;
		_trail.enabled = false;
		canFlip = true;
	}

	void AttackCooldown()
	{
		canAttack = true;
	}
	
	/// <summary>
	/// Resets the arc to 0 degrees and mirrors it to the facing side, so each sweep starts from the
	/// same pose.
	/// </summary>
	void AttackDelay ()
	{
		swinging = true;
		PlayAttacksound();
		dealingDamage = true;
		
		_trail.enabled= true;
		Invoke("MoveAfterAttack", moveAfterAttackCooldown);
		Invoke("AttackCooldown", attackCooldown);
		angle = 0f;
		_meleeArc.transform.rotation = Quaternion.Euler(new Vector3(0f,0f,angle));

		if (_meleeArc.transform.localScale.x > 0f && !facingRight)
		{
			
			Vector3 theScaleArc = _meleeArc.transform.localScale;
			theScaleArc.x *= -1;
			_meleeArc.transform.localScale = theScaleArc;
		}
		else if (_meleeArc.transform.localScale.x < 0f && facingRight)
		{
			Vector3 theScaleArc = _meleeArc.transform.localScale;
			theScaleArc.x *= -1;
			_meleeArc.transform.localScale = theScaleArc;
		}
	}


	void Update()
	{
		if (!dead)
		{
			// Clicks are ignored while rolling or queued. Each swing resets enemiesDamaged, so
			// every enemy can be hit once.
			if (Input.GetMouseButtonDown(0) && canAttack && !isRolling && !rollQueued)
			{
			canAttack = false;
			isAttacking = true;
			canFlip = false;
			Invoke("MoveBeforeAttack", moveTimeBeforeAttack);
			Invoke("AttackDelay", attackDelay);
			enemiesDamaged = new List<GameObject>();

			}

			if (Input.GetKeyDown(KeyCode.Space) && !rollBoolCD && !isRolling && !rollQueued && canMove&& !isAttacking)
			{
					rollDirection = new Vector2(Input.GetAxisRaw("Horizontal"),Input.GetAxisRaw("Vertical"));
					rollQueued = true;
					Invoke("RollQueueRelease", rollQueueTimer);
			}

			if (rollQueued)
			{
				//Read direction mid-queue
					Vector2 tempRollDirection = new Vector2(Input.GetAxisRaw("Horizontal"),Input.GetAxisRaw("Vertical"));
					// Only non-zero axes overwrite, so releasing a key mid-queue keeps the
					// direction already chosen.
					if (tempRollDirection.x != 0) rollDirection.x = tempRollDirection.x;
					if (tempRollDirection.y != 0) rollDirection.y = tempRollDirection.y;
			}
		
		}
	}

	void FixedUpdate ()
	{
		if (!dead)
		{
			//Cooldowns
			Cooldowns();

			if (isAttacking)
			{
				// The attack bool stays true until the animator enters Hero_attack.
				if (_anim.GetCurrentAnimatorStateInfo(0).IsName("Hero_attack"))
				isAttacking = false;
			}

			if (swinging)
			{
				int dir = facingRight ? 1 : -1;

				// Sweeps 170 / 0.14 ≈ 1214 degrees per second, clockwise when facing right.
				angle -= dir * arc / swingDuration * Time.deltaTime;
				_meleeArc.transform.rotation = Quaternion.Euler(new Vector3(0f,0f,angle));

			}

			if (dealingDamage)
			{
				// Each tracked enemy takes 0.5 damage at most once per swing, and its parent must
				// hold CharacterStats.
				for (int f = meleeCollisions.Count - 1; f > -1; f--)
				{
					if (!enemiesDamaged.Contains(meleeCollisions[f]))
					{
						meleeCollisions[f].transform.parent.transform.GetComponent<CharacterStats>().RecieveDamage(0.5f, 0f, Vector3.zero);	//Deals damage
						enemiesDamaged.Add(meleeCollisions[f]);
					}
				}
			}

			_anim.SetBool("attack",isAttacking);
			
			// While canMove is false, no direction, flip or velocity is written.
			if (canMove)
			{
				//Get Direction
				if (!isRolling)
				{
					direction = new Vector2(Input.GetAxisRaw("Horizontal"),Input.GetAxisRaw("Vertical"));
				}

				//Set Direction
				if (direction.x > 0f && !facingRight)	Flip();
				else if (direction.x < 0f && facingRight)	Flip();

				_anim.SetBool("roll", isRolling);

				//Velocity
				//Reset
				float tempMoveSpeed = moveSpeed;
				
				//Update roll
				if (isRolling && canMove)
				{
					fRollTime += Time.deltaTime;	//Seconds of roll

					//Stop roll conditional
					if ( fRollTime >= rollTime)	//beyond roll duration reached
					isRolling = false;
					else
					{
						float tempRollSpeed = rollSpeed;
						//velocity/speed math
						if (fixedDiagnolSpeed != 0 && direction.y != 0 && direction.x != 0)
							{tempRollSpeed *= fixedDiagnolSpeed;}	//smooth the silk from => y > 1 | x > 1
						// Roll velocity is set directly rather than smoothed, with vertical speed
						// at 80%. Diagonal rolls move 14 × 0.7071 ≈ 9.9 per axis.
						velocity = new Vector2( (direction.x) * (tempRollSpeed), (direction.y) * (tempRollSpeed) * .8f);
						
						//Roll dust
						_dustTrail.enableEmission = true;
					}
				} //normal velocity, stops rolling velocity
				else
				{
						_dustTrail.enableEmission = false;
						//velocity/speed math
						if (fixedDiagnolSpeed != 0 && direction.y != 0 && direction.x != 0)
							{tempMoveSpeed *= fixedDiagnolSpeed;}	//smooth the silk from => y > 1 | x > 1

						float targetVelocityX = direction.x * (tempMoveSpeed);
						float targetVelocityY = direction.y * (tempMoveSpeed);
						// SmoothDamp eases each axis toward its target over about accelTime (0.06
						// s).
						velocity.x = Mathf.SmoothDamp(velocity.x,targetVelocityX, ref velocityXSmoothing, accelTime);
						velocity.y = Mathf.SmoothDamp(velocity.y,targetVelocityY, ref velocityYSmoothing, accelTime);
						
						_anim.SetFloat("speed",((direction.x != 0) || (direction.y != 0)) ? 1f : 0f);
				}
				//Add velocity
				_body.velocity = velocity;	//directional speed
				
			}
		}
		else
		{
			_anim.enabled = false;
		}

	}

	/// <summary>
	/// Mirrors only Graphics, since the melee arc is mirrored when a swing starts.
	/// </summary>
	void Flip()
	{
		facingRight = !facingRight;
		Vector3 theScale = _graphics.transform.localScale;
		theScale.x *= -1;
		_graphics.transform.localScale = theScale;
	}

}
