/*
 * Drives the hero. Left click runs a timed melee swing, right click a roll, middle click throws a
 * spear at the cursor, and Space switches between keyboard movement and walking toward the cursor.
 * Update reads input and schedules the phases with Invoke. FixedUpdate sweeps the melee arc, deals
 * damage and moves the hero, then calls Cooldowns to end the swing. The trigger callbacks fill
 * meleeCollisions, and enemiesDamaged limits each enemy to one hit per click.
 */
using UnityEngine;
using System.Collections.Generic;

public class movement : MonoBehaviour {

	[System.NonSerialized]
	public CameraShake _camShake;

	GameObject _graphics;
	GameObject _meleeArc;
	Animator _anim;
	TrailRenderer _trail;

	GameObject _pointer;

	ParticleSystem _dustTrail;

	AudioSource _audio;
	public AudioClip sword;

	GameObject _Spear;

	public bool isRolling;
    public bool dealingDamage;
    public bool isAttacking;

	bool facingRight = true;
    public float angle;
    public bool swinging;
    public float fSwingDuration;
    public bool mouseControl;

	float velocityXSmoothing;
	float velocityYSmoothing;
	public Rigidbody2D _body;
    Vector2 velocity = Vector2.zero;

    Vector3 travelToPoint = Vector3.zero;
	Vector3 spearDirection = Vector3.zero;


	public bool canFlip = true;

	public float rollSpeed = 16.9f;

	public float rollingTimer = 0.3f;

	public float rollCooldown = 2f;
	public bool rollCooldownBool = true;

	/// <summary>
	/// Enemy-layer objects touching this trigger; the damage loop reaches their parent's
	/// CharacterStats.
	/// </summary>
	public List<GameObject> meleeCollisions = new List<GameObject>();
	/// <summary>
	/// Objects already hit by the current attack. It is replaced on each click, so an enemy takes
	/// one hit per swing.
	/// </summary>
	public List<GameObject> enemiesDamaged = new List<GameObject>();

	//movement
    public float moveTimeBeforeAttack = 0.2f;
    public bool canMove = true;
    public bool canAttack = true;

    public float moveAfterAttackCooldown = 0.6f;
	public float attackCooldown = 0.4f;


	public float attackDelay = 0.2f;
    public float arc = 170;
    public float swingDuration = 0.14f;
	public float moveSpeed = 6.5f;
	public float accelTime = .06f;
	/// <summary>
	/// Roughly 1/√2: with both axes held, each axis moves at 6.5 × 0.7071 ≈ 4.6, keeping the
	/// diagonal speed near 6.5.
	/// </summary>
	public float fixedDiagnolSpeed = .7071f;

    public void MoveBeforeAttack()
    {
        canMove = false;
    }

    public void AddMeleeCol(GameObject obj)
    {
        if (meleeCollisions.Contains(obj) == false)
        {
            meleeCollisions.Add(obj);
        }
    }

    public void RemoveMeleeCol(GameObject obj)
    {
        if (meleeCollisions.Contains(obj))
        {
            meleeCollisions.Remove(obj);
        }
    }

    void OnTriggerEnter2D(Collider2D triggeringCollider)
    {
        // Shifting both sides by the same layer index reduces this to a test that the collider is
        // on the Enemy layer.
        if (1 << LayerMask.NameToLayer("Enemy") == 1 << triggeringCollider.gameObject.layer)
        {
            AddMeleeCol(triggeringCollider.gameObject);
        }
    }

    void OnTriggerExit2D(Collider2D triggeringCollider)
    {
        if (1 << LayerMask.NameToLayer("Enemy") == 1 << triggeringCollider.gameObject.layer)
        {
            RemoveMeleeCol(triggeringCollider.gameObject);
        }
    }

    void Awake()
    {
		_audio = GetComponent<AudioSource>();
		_camShake = GetComponent<CameraShake>();
		_pointer = GameObject.Find("Pointer");
        _body = GetComponent<Rigidbody2D>();
        _graphics = transform.FindChild("Graphics").gameObject;
		_meleeArc = GameObject.FindGameObjectWithTag("MeleeArc").gameObject;
		_anim = _graphics.transform.GetComponent<Animator>();
		_trail = _meleeArc.transform.Find("Trail").transform.GetComponent<TrailRenderer>();
		_dustTrail = _graphics.transform.Find("DustTrail").GetComponent<ParticleSystem>();
    }

    void Update()
    {
		if (Input.GetKeyDown(KeyCode.Space)) {
			mouseControl = (mouseControl == false) ? true : false;
		}

        if (Input.GetMouseButtonDown(0) && canAttack)
        {//input.getmousebutton(0) is left mouse click
            // With the defaults, movement locks at 0.2 s and the swing and damage start at 0.2 s.
            // The next attack is allowed at 0.6 s, and movement and flipping return at 0.8 s.
            canAttack = false;
			isAttacking = true;
			canFlip = false;
            Invoke("MoveBeforeAttack", moveTimeBeforeAttack);
            Invoke("AttackDelay", attackDelay);

			enemiesDamaged = new List<GameObject>();
        }

		if (Input.GetMouseButtonDown(1) && !isRolling && rollCooldownBool) {
			isRolling = true;
			canFlip = false;
			// The roll lasts rollingTimer (0.3 s) and cannot start again until rollCooldown (2 s)
			// after the click.
			Invoke("Rolling", rollingTimer);
			_camShake.shake = 0.2f;
			_dustTrail.enableEmission = true;

			rollCooldownBool = false;
			Invoke("RollCooldown", rollCooldown);
		}

		if (Input.GetMouseButtonDown(2)) {
			// The spear comes from Resources, is rotated toward the cursor, and gets the cursor's
			// world point as the targetPoint that ProjectileShot flies to.
			_Spear = (GameObject)Instantiate(Resources.Load("Spear"), transform.position, transform.rotation);

			Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			float angle = AngleLookAt(position, _Spear.transform.position) - 90;
			_Spear.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));

			_Spear.GetComponent<ProjectileShot>().targetPoint = position;
		}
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

    void AttackDelay()
    {
        swinging = true;
		_audio.PlayOneShot((AudioClip)Resources.Load("Sounds/SwordSound"));
        dealingDamage = true;
		_trail.enabled = true;
        Invoke("MoveAfterAttack", moveAfterAttackCooldown);
        Invoke("AttackCooldown", attackCooldown);
        angle = 0;
        _meleeArc.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));

		if (_meleeArc.transform.localScale.x > 0 && !facingRight) {
			Vector3 tScale = _meleeArc.transform.localScale;
			tScale.x *= -1;
			_meleeArc.transform.localScale = tScale;
		}
		else if (_meleeArc.transform.localScale.x < 0 && facingRight) {
			Vector3 tScale = _meleeArc.transform.localScale;
			tScale.x *= -1;
			_meleeArc.transform.localScale = tScale;
		}
    }

	void Rolling() {
		isRolling = false;
		_dustTrail.enableEmission = false;

		canFlip = true;
	}

	void RollCooldown() {
		rollCooldownBool = true;
	}

    void FixedUpdate()
    {
        if (isAttacking)
        {
            // isAttacking is cleared as soon as the animator enters Hero_attack, so the attack
            // bool set below acts as a short pulse.
            if (_anim.GetCurrentAnimatorStateInfo(0).IsName("Hero_attack"))
            {
               isAttacking = false;

            }
        }

        if (swinging)
        {
            int dir = (facingRight) ? 1 : -1;
            // The arc sweeps arc / swingDuration degrees per second: 170 / 0.14 ≈ 1214, about 24°
            // per 0.02 s step. It turns clockwise when facing right.
            angle -= dir * arc / swingDuration * Time.deltaTime;
            _meleeArc.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
        }

        if (dealingDamage)
        {
            // Each touching enemy not yet in enemiesDamaged takes 2 damage once, on the
            // CharacterStats of the collider object's parent.
            for (int i = meleeCollisions.Count - 1; i > - 1; i -- )
            {
                if (enemiesDamaged.Contains(meleeCollisions[i]) == false)
                {//if it does not contain
                    meleeCollisions[i].transform.parent.transform.GetComponent<CharacterStats>().RecieveDamage(2, 0, Vector3.zero);
                    enemiesDamaged.Add(meleeCollisions[i]);//if the melee collisions contains an enemythat it has dealt damage to
                }
            }
        }

		_anim.SetBool("attack", isAttacking);

		if (!mouseControl) {
			// Input is zeroed while canMove is false, so SmoothDamp eases the hero to a stop
			// during the attack lock.
			Vector2 input = canMove ? new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical")) : Vector2.zero;
			float targetSpeed = moveSpeed;
			
			if (fixedDiagnolSpeed != 0 && input.y != 0 && input.x != 0) {
				targetSpeed = moveSpeed * fixedDiagnolSpeed;
			}

			float targetVelocityX = input.x * targetSpeed;
			float targetVelocityY = input.y * targetSpeed;

			velocity.x = Mathf.SmoothDamp(velocity.x, targetVelocityX, ref velocityXSmoothing, accelTime);
			velocity.y = Mathf.SmoothDamp(velocity.y, targetVelocityY, ref velocityYSmoothing, accelTime);

			_anim.SetFloat("speed", (input.x != 0 || input.y != 0) ? 1 : 0);

			if (canFlip) {
				if (input.x > 0 && !facingRight) {
					Flip();
				}
				else if (input.x < 0 && facingRight) {
					Flip();
				}
			}

		}
		else {
			velocity = Vector2.zero;
			if (!swinging && canMove) {
				Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);


				if (canMove && !isAttacking && !dealingDamage) {
					if (transform.position.x < position.x && !facingRight) {
						Flip();
					}
					else if (transform.position.x > position.x && facingRight) {
						Flip();
					}
				}

				_pointer.transform.rotation = Quaternion.Euler(new Vector3(0, 0, AngleLookAt(position, _pointer.transform.position) - 90));

				angle = 0;
				_meleeArc.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));

				// A new target is taken only when the cursor is more than 1.5 units away and no
				// roll is running, and walking stops within 1 unit. Small cursor moves near the
				// hero therefore don't restart walking, and a roll keeps its course.
				if (Vector2.Distance(transform.position, position) > 1.5f && !isRolling) {

					travelToPoint = position;
				}

				if (Vector2.Distance(transform.position, travelToPoint) > 1) {
					// The default step is 6.5 × 0.019 ≈ 0.12 units per physics step, or about 2.1
					// while rolling with rollSpeed 16.9.
					float moveProj = moveSpeed * 0.019f;
					if (isRolling) {
						moveProj *= rollSpeed;
					}
					transform.position = Vector2.MoveTowards(transform.position, travelToPoint, moveProj);

					_anim.SetFloat("speed", 1);
				}
				else {
					_anim.SetFloat("speed", 0);
				}
			}
		}

        // Keyboard mode eases velocity toward the input; mouse mode zeroes it and moves the hero
        // toward travelToPoint itself.
        _body.velocity = velocity;
        Cooldowns();
    }

    public void Cooldowns()
    {
        if (dealingDamage)
        {
            // swinging ends once the timer passes swingDuration, and dealingDamage one fixed step
            // later, so the damage loop still runs once with the arc stopped. The timer then
            // resets for the next attack.
            fSwingDuration += Time.deltaTime;
            if (fSwingDuration > swingDuration)
            {
                swinging = false;
            }
            if (fSwingDuration > swingDuration + Time.fixedDeltaTime)
            {
                fSwingDuration = 0;
                dealingDamage = false;
				_camShake.shake = 0.22f;
            }
        }
    }

    public float AngleLookAt(Vector3 p1, Vector3 p2)
    {
        float deltaY = p2.y - p1.y;
        float deltaX = p2.x - p1.x;

        // This version uses Atan2(y, x), a counterclockwise angle from +x. Adding 180 points it
        // from p2 toward p1, so passing the cursor as p1 gives the bearing toward the cursor.
        return (Mathf.Atan2(deltaY, deltaX)) * 180 / Mathf.PI + 180;//0-180 and -0- -180 since y and x

    }

	void Flip()
    {
		
		// Only the Graphics child is mirrored here; AttackDelay mirrors the melee arc separately.
		facingRight = !facingRight;
        Vector3 theScale = _graphics.transform.localScale;
        theScale.x *= -1;
        _graphics.transform.localScale = theScale;
    }
}
