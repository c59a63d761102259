/*
 * Runs a boss that starts once the player reaches a start point, then alternates between walking
 * up to swing at the player, charging at a predicted player position, and blowing a horn that
 * spawns archers at life thresholds. FixedUpdate picks a target and an action each step. Invoke
 * callbacks later set or clear the shared flags that gate it: paused, reposition, charging,
 * canAttack and canHorn.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyAI : MonoBehaviour
{
	GameManager			_gameManager;
	
	public	float		moveSpeed = 5f;


	[HideInInspector]
	public	Vector3		target;
	GameObject			_graphics;
	
	Animator			_anim;
	DamagePlayer		_checkPlayerCollision;
	DamagePlayer		_checkPlayerCollisionCharge;
	GameObject			_playerBase;
	CharacterStats		_stats;
	CharacterStats		_playerStats;
	AudioSource			_audio;

	GameObject			_base;

	public	bool 		dead;
	bool				canHorn = true;
	float 				hornTimer = 3f;
	bool 				canMove = true;
	[HideInInspector]
	public bool			isHorning;
	float 				DelayBeforeAttack = .52f;
	bool 				canAttack = true;
	float 				pauseAfterAttack = 3f;
	float 				repositionTimer = .8f;
	float 				impatientTimer = 5f;
	float 				chargeTimer = 3f;
	float				chargeSpeed = 17.5f;
	float				impatientAttackCount = 2f;
	
	public	LayerMask	_bgCollider;

	GameObject AttackCollider;
	GameObject ChargeCollider;

	//Sounds
	public	AudioClip	hornsound;
	public 	AudioClip	hurtsound;
	public 	AudioClip	diesound;
	public AudioClip	swordsound;

	Vector3				trajectoryPrediction1 = Vector3.zero;
	Vector3				trajectoryPrediction2 = Vector3.zero;
	Vector3				prediction = Vector3.zero;

	public bool			facingRight = false;
	
	bool				isAttacking;
	float 				attackDelay;

	bool				paused = false;
	bool				reposition = false;

	float 				repositionOffset;
	float 				baseOffset;

	bool				impatientHitCheck;
	bool 				impatientChecker;
	bool				chargeAttackSequence = false;
	bool				charging = false;

	float 				fImpatientAttackCount;

	bool 				inflictChargeDamageOnlyOnce;
	bool 				chargeCalled;
	int 				summonStage = 0;
	/// <summary>
	/// Life fractions (life / maxLife) at or below which the horn is used for the matching summon
	/// stage.
	/// </summary>
	public float[] 		lifeSummon;
	public float[] 		summonCount;
	bool				startFight = false;

	public void playhorn()
	{
		_audio.volume = 1f;
		_audio.pitch = Random.Range(.98f,1.2f);
		_audio.PlayOneShot(hornsound);
	}

	public void playhurt()
	{
		_audio.volume = .6f;
		_audio.pitch = Random.Range(.98f,1.2f);
		_audio.PlayOneShot(hurtsound);
	}

	public void playdie()
	{
		_audio.volume = .6f;
		_audio.pitch = Random.Range(.98f,1.2f);
		_audio.PlayOneShot(diesound);
	}

	void Repositioner()
	{
		reposition = false;
	}

	/// <summary>
	/// Expects Graphics and Base children, Attack and Charge under Graphics with DamagePlayer, a
	/// tagged Player with a Base child, and a tagged GameController. baseOffset is the height of
	/// this root above its own Base.
	/// </summary>
	void Awake () {
		_stats = transform.GetComponent<CharacterStats>();
		_audio= GetComponent<AudioSource>();
		_graphics = transform.Find("Graphics").gameObject;
		_anim = _graphics.transform.GetComponent<Animator>();
		_checkPlayerCollision = _graphics.transform.Find("Attack").transform.GetComponent<DamagePlayer>();
		_checkPlayerCollisionCharge = _graphics.transform.Find("Charge").transform.GetComponent<DamagePlayer>();
		_playerBase = GameObject.FindGameObjectWithTag("Player").transform.Find("Base").gameObject;
		_base = transform.Find("Base").gameObject;
		_playerStats = _playerBase.transform.parent.transform.GetComponent<CharacterStats>();
		baseOffset = transform.position.y - _base.transform.position.y;
		_gameManager = GameObject.FindGameObjectWithTag("GameController").transform.GetComponent<GameManager>();

		AttackCollider = _graphics.transform.Find("Attack").gameObject;
		ChargeCollider = _graphics.transform.Find("Charge").gameObject;
	}

	/// <summary>
	/// Runs chargeTimer seconds after a charge is aimed. It starts the dash and resets chargeCalled
	/// and the hit-once flag, so the next charge can be scheduled and can hit again.
	/// </summary>
	void ChargeAttackTimer()
	{
		charging = true;
		chargeAttackSequence = false;
		chargeCalled = false;
		inflictChargeDamageOnlyOnce = false;
	}

	public void Die()
	{
		_anim.SetFloat("speed", 0f);
		_anim.SetBool("attack",false);
		_anim.SetBool("horn", false);
		_anim.SetBool("dead", true);
	}

	void Update()
	{

	}

	/// <summary>
	/// Runs impatientTimer seconds after the boss first gets within 2 units of the player. If no
	/// swing started in that time, a charge sequence begins, and both flags reset either way.
	/// </summary>
	void ImpatientCheck()
	{
		if (!impatientHitCheck)
			chargeAttackSequence = true;

		impatientChecker = false;
		impatientHitCheck = false;
	}

	void Attack () {
		canAttack = false;
		isAttacking = true;

		Invoke("SwordSound", DelayBeforeAttack - .3f);
		Invoke("AttackCooldown", attackDelay);
	}

	void AttackCooldown()
	{
		canAttack = true;
	}

	void SwordSound()
	{
		_audio.PlayOneShot((AudioClip)Resources.Load("Sounds/SwordSound"));
	}

	void CanUseHorn()
	{
		canHorn = true;
	}

	/// <summary>
	/// Has no effect while canHorn is false. After 2.6 s, HornOff spawns summonCount[summonStage]
	/// archers and advances the stage, and a separate CanUseHorn invoke restores canHorn.
	/// </summary>
	public void SpawnArcher()
	{
		if (canHorn)
		{
			isHorning 		= true;
			canHorn		= false;
			_anim.SetBool("horn", isHorning);
			_anim.SetBool("attack", false);
			_anim.SetFloat("speed", 0f);
			playhorn();
			Invoke("HornOff", 2.6f);
		}
	}

	void HornOff()
	{
		if (isHorning)
		{
			isHorning = false;
			_anim.SetBool("horn", isHorning);

			for (int i = 0; i < summonCount[summonStage]; i++)
				_gameManager.SpawnArcher();

			summonStage++;

		}
	}

	void FixedUpdate ()
	{
		// Before the fight starts, each fixed step closes the gate and sets a checkpoint once the
		// player is 2 units past the gate. The fight starts when the player is past startBoss and
		// within 8 units of it.
		if (!startFight)
		{
			if (_playerBase.transform.position.x - 2f > _gameManager.closeGate.transform.position.x)
			{
				_gameManager.closeGate.SetActive(true);
				_gameManager.SetCheckPoint();
			}

			if ((_playerBase.transform.position.x > _gameManager.startBoss.position.x) && (Vector2.Distance(_playerBase.transform.position, _gameManager.startBoss.position) < 8f))
			{
				startFight = true;
				chargeAttackSequence = true;
				_gameManager.StartBoss();
			}
		}

		if (!dead && !paused && startFight)
		{
			// Reaching the current stage's threshold forces a charge sequence, and the horn itself
			// is only blown from the arena center.
			if (canHorn && !isAttacking)
				if (_stats.life / _stats.maxLife <= lifeSummon[summonStage])
					chargeAttackSequence = true;


			if (!isHorning)
			{
				//Handle AI Requester
				if (canAttack)
				{
					Vector3 targetLocation = Vector3.zero;

					if (charging)
					{
						targetLocation = prediction;
						chargeAttackSequence = false;
					}
					else if (chargeAttackSequence)
						targetLocation = _gameManager.arenaCenter.transform.position;
					else
					{
						targetLocation = _playerBase.transform.position;
						
						if (reposition)
						{
							targetLocation.x += repositionOffset;
						}
					}
						
					
					if (canMove)
					{
						if (transform.position.x < targetLocation.x && !facingRight)
							Flip();
						else if (transform.position.x > targetLocation.x && facingRight)
							Flip();

					}
					target = targetLocation;

					// The boss counts as in range when it is within 1.3 units horizontally, and
					// within 0.45 units vertically with its base below the target.
					bool rangeHorizontal = Mathf.Abs(_base.transform.position.x - target.x) < 1.3f;
					bool rangeVertical = Mathf.Abs(_base.transform.position.y - target.y) < .45f && (_base.transform.position.y < target.y);
					

					if ((!impatientChecker) && (Vector3.Distance(_base.transform.position, _playerBase.transform.position) < 2f))
					{
						Invoke("ImpatientCheck", impatientTimer);
						impatientChecker = true;
					}



					// When the boss is nearly level in x (within 0.3) but out of vertical range,
					// it aims 3 units toward its own side for repositionTimer, so it approaches
					// from the side. Equal x positions keep the previous offset.
					if (!rangeVertical)
					{
						if (Mathf.Abs(_base.transform.position.x - target.x) < 0.3f && !reposition)
						{
							reposition = true;
							Invoke("Repositioner", repositionTimer);
							
							if (targetLocation.x < _base.transform.position.x)
								repositionOffset = 3f;

							if (targetLocation.x > _base.transform.position.x)
								repositionOffset = -3f;
						}

					}
					if (charging && Vector3.Distance(_base.transform.position, prediction) < 1.5f)
					{
						chargeAttackSequence = false;
						charging = false;
						Debug.Log("okay done");
					}
					

						if ((!rangeHorizontal) || (!rangeVertical))
					{
						// This is the distance per fixed step, not per second: 5 × 0.019 = 0.095,
						// or 17.5 × 0.019 = 0.3325 while charging. When charging, DamageCheck also
						// runs every step.
						float slowdownFactor = moveSpeed * .019f;	// Determines slowdown

						if (chargeAttackSequence)
						slowdownFactor = (95 / 1000f);	//self speed up when charge sequence

						if (charging)
						{
							slowdownFactor = chargeSpeed * .019f;
							DamageCheck();
						}
						_anim.SetFloat("speed", 1f);
						
						Vector2 pivotTargetPos = target;
						// The target is a base position but the root is what moves, so 70% of
						// baseOffset is added to the height. Once in horizontal range, only y
						// changes.
						pivotTargetPos.y += baseOffset * .7f;	//for imperfect base get to target height offset

						if (rangeHorizontal)
							pivotTargetPos.x = transform.position.x;

						transform.position = Vector2.MoveTowards(transform.position , pivotTargetPos, slowdownFactor);
					}
					else if (!reposition)
					{
							if (chargeAttackSequence)
							{
									
								if(canHorn && _stats.life / _stats.maxLife <= lifeSummon[summonStage] && summonStage <= 2)
								{
									Invoke("CanUseHorn", hornTimer);
									SpawnArcher();
									chargeAttackSequence = false;
								}
								else
								{	
								Debug.Log("charge!!!");
								_anim.SetFloat("speed", 0f);

								if (transform.position.x < _playerBase.transform.position.x && !facingRight)
									Flip();
								else if (transform.position.x > _playerBase.transform.position.x && facingRight)
									Flip();


								Debug.DrawLine(transform.position, _playerBase.transform.position, Color.red);
								
								// The current-to-previous vector points backward along the
								// player's motion, so subtracting it leads the player by 0.2 ×
								// distance. For example, a player moving right 10 units away gives
								// a prediction of player x + 2.
								trajectoryPrediction2 = trajectoryPrediction1;
								trajectoryPrediction1 = _playerBase.transform.position;
								
								Vector3 moveDirection = (trajectoryPrediction2 - trajectoryPrediction1).normalized;
							
								prediction = trajectoryPrediction1;

								float distanceFromEnemyToPlayer = Vector2.Distance(transform.position,  _playerBase.transform.position);

								prediction.x -=  (moveDirection.x * .2f) * distanceFromEnemyToPlayer;
								prediction.y -=  (moveDirection.y * .2f) * distanceFromEnemyToPlayer;

								moveDirection = (prediction - transform.position).normalized;
								// If a _bgCollider lies within 100 units, the prediction becomes
								// the hit point pushed 6 units further along the line.
								RaycastHit2D path = Physics2D.Raycast(transform.position,moveDirection, 100f,_bgCollider);
								Debug.DrawRay(transform.position, moveDirection* 100f, Color.yellow, .2f);
								if (path)
								{
									prediction = path.point;
									prediction += moveDirection * 6f;
								}
							
								Debug.DrawLine(transform.position, prediction, Color.magenta);

								// Only one ChargeAttackTimer is scheduled per aim, and the
								// prediction keeps updating until it fires.
								if (!chargeCalled)
								{
									chargeCalled = true;
									Invoke("ChargeAttackTimer", chargeTimer);
								}
								}

							}
							else
							{
								_anim.SetFloat("speed", 0f);
								Attack();
								impatientHitCheck = true;
								Debug.Log("swingggggg");
								chargeAttackSequence = false;
								charging = false;
							}
					
					}
					else
					{
						reposition = false;
					}

				}

				// Consumes isAttacking once: it pauses decisions for pauseAfterAttack and
				// schedules the hit at DelayBeforeAttack, so the attack bool is true for this step
				// only.
				if (isAttacking && !charging)
				{	
					paused = true;
					Invoke("PauseBeforeContinue", pauseAfterAttack);
					Invoke("DamageCheck", DelayBeforeAttack);

					_anim.SetBool("attack",isAttacking);
					isAttacking = false;
				}
				else
				{
					_anim.SetBool("attack",isAttacking);
				}
			}
		}
		else
		{
			_anim.SetBool("attack",false);
			_anim.SetFloat("speed", 0f);

			if (dead)
			{
				_anim.SetBool("dead",true);
			}

		}
	}

	void PauseBeforeContinue()
	{
		paused = false;
	}

	/// <summary>
	/// Swing checks always run, while charge checks run only until the first charge hit. A hit
	/// deals 7 damage with ±800 knockback and resets the miss count, and a charge hit also ends the
	/// charge. Two misses start a charge sequence.
	/// </summary>
	void DamageCheck () {
		if ((charging && !inflictChargeDamageOnlyOnce) || (!charging))
		{
			if ((_checkPlayerCollision.canDealDamage && !charging) || (_checkPlayerCollisionCharge.canDealDamage && charging))
			{
				_playerStats.RecieveDamage(7, .3f, new Vector3 ( facingRight ? 800 : -800 , 0, 0));
				fImpatientAttackCount = 0f;

				if (charging)
				{
					inflictChargeDamageOnlyOnce = true;
					charging = false;
				}
			}
			else
			{
				fImpatientAttackCount++;
				if (fImpatientAttackCount >= impatientAttackCount)
					chargeAttackSequence = true;

			}
		}
	}

	/// <summary>
	/// Mirroring Graphics also mirrors its Attack and Charge child colliders.
	/// </summary>
	void Flip ()
	{
		facingRight = !facingRight;
		Vector3 theScale = _graphics.transform.localScale;
		theScale.x *= -1;
		_graphics.transform.localScale = theScale;
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(target, 0.2f);
		if (_base)
		Gizmos.DrawSphere(_base.transform.position, 0.2f);

		Gizmos.color = Color.red;
		Gizmos.DrawSphere(prediction, 0.2f);
	}
}
