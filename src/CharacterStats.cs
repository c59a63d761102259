using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


/// <summary>
/// Health holder for three kinds of character: hero (hearts), minion (archer) or, when neither flag
/// is set, the boss (fill bar).
/// </summary>
public class CharacterStats : MonoBehaviour {

	public float life = 8;
	public float maxLife = 8;
	
	public bool isHero;
	public bool isMinion;

	public Image bossHealth;
	public Sprite fullHeart;
	public Sprite emptyHeart;
	public Sprite halfHeart;

	EnemyAI _enemyscript;

	public SpriteRenderer _characterGraphics;
	public PlayerController _controller;
	GameManager _gameManager;
	CameraShake _shake;

	Rigidbody2D _body;
	BoxCollider2D _box;

	bool gameOver;

	List<Image> _hearts = new List<Image>();

	/// <summary>
	/// Expects a child named "Graphics" and an object tagged "GameController"; a hero also needs an
	/// object tagged "Life" whose children are the heart Images, one per two points of life.
	/// </summary>
	void Awake() {
		_characterGraphics = transform.Find("Graphics").transform.GetComponent<SpriteRenderer>();
		_gameManager = GameObject.FindGameObjectWithTag("GameController").transform.GetComponent<GameManager>();

		if (isHero) {
			_controller = GetComponent<PlayerController>();
			GameObject _heartHolder = GameObject.FindGameObjectWithTag("Life");

			foreach (Transform _heart in _heartHolder.transform) {
				_hearts.Add(_heart.transform.GetComponent<Image>());
			}

			SetHeartImages();//subtracts the number of hearts by 1 so it wont do a neagtive hearth when using the half.sprite function
		}
		else if (!isMinion) {
			_enemyscript = transform.GetComponent<EnemyAI>();
		}

		if (isMinion) {
			_body = transform.GetComponent<Rigidbody2D>();
			_box = transform.GetComponent<BoxCollider2D>();
		}
	}

	/// <summary>
	/// The hero, boss and minion branches each subtract damage once, picked by the isHero and
	/// isMinion flags; pushdirection is not read here.
	/// </summary>
	public void RecieveDamage(float damage, float shake, Vector3 pushdirection) {
		if (isHero) {
			life -= damage;
			Debug.Log("Damage: " + damage);


			// Flash pattern: hidden now, then shown and hidden on timers until it is visible again
			// at 0.54 s.
			_characterGraphics.enabled = false;

			_gameManager.ShakeCamera(shake);

			Invoke("MoveOn", 0.25f);
			Invoke("SpriteOn", 0.1f);
			Invoke("SpriteOff", 0.2f);
			Invoke("SpriteOn", 0.3f);
			Invoke("SpriteOff", 0.42f);
			Invoke("SpriteOn", 0.54f);

			// Hits above 1 point play a different pain sound than hits of 1 or less.
			if (damage > 1) {
				_controller.PlayPainSound(false);
			}
			else {
				_controller.PlayPainSound(true);
			}

			SetHeartImages();//update function subtracts the number of hearts by 1 so it wont do a neagtive hearth when using the half.sprite function

			// The gameOver flag keeps later hits at zero life from triggering game over, the death
			// sound and the rotation again.
			if (life <= 0 && !gameOver) {
				_gameManager.GameOver();
				transform.Find("Graphics").transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
				gameOver = true;
				_controller.PlayDeadSound();
				_controller.canMove = false;
				_controller.dead = true;
			}
		}

		// A dead boss takes no more hits, so Die, YouWin and the death sound run once.
		if (!isHero && !isMinion && !_enemyscript.dead) {
			life -= damage;
			Debug.Log("Damage: " + damage);
			SetBossHealth();

			if (life <= 0) {
				GetComponent<EnemyAI>().dead = true;
				GetComponent<EnemyAI>().Die();
				_gameManager.YouWin();
				_enemyscript.playdie();

				// Half-speed time after the boss dies; nothing here restores it, and Invoke delays
				// stretch with it.
				Time.timeScale = 0.5f;
			}
			else {
				_characterGraphics.enabled = false;

				Invoke("SpriteOn", 0.1f);
				Invoke("SpriteOff", 0.2f);
				Invoke("SpriteOn", 0.3f);
				Invoke("SpriteOff", 0.42f);
				Invoke("SpriteOn", 0.54f);
				if (_enemyscript.isHorning == false)
                {
					_enemyscript.playhurt();
				}

			}
		}


		if (!isHero && isMinion) {
			life -= damage;
			Debug.Log("Damage: " + damage);

			if (life <= 0) {
				GetComponent<archerMove>().Die();
				_body.velocity = Vector2.zero;
				_box.enabled = false;
				// Moving the dead minion's sprite to the "Shadow" sorting layer draws it beneath
				// the living characters.
				_characterGraphics.GetComponent<SpriteRenderer>().sortingLayerName = "Shadow";
			}
			else {
				_characterGraphics.enabled = false;

				Invoke("SpriteOn", 0.1f);
				Invoke("SpriteOff", 0.2f);
				Invoke("SpriteOn", 0.3f);
				Invoke("SpriteOff", 0.42f);
				Invoke("SpriteOn", 0.54f);
			}
		}

	}

	/// <summary>
	/// fillAmount runs 0..1; life 6 of maxLife 8 gives 0.75. Life below zero gives a negative
	/// value, which the Image clamps.
	/// </summary>
	public void SetBossHealth() {
		bossHealth.fillAmount = life / maxLife;
	}

    public void MoveOn() {
	}

	public void SpriteOff() {
		_characterGraphics.enabled = false;
	}

	public void SpriteOn() {
		_characterGraphics.enabled = true;
	}

	/// <summary>
	/// Two life points per heart. With life 5: hearts 0 and 1 are full (5/2-1 = 1.5), heart 2 is
	/// half (5 is odd and 2.5 &gt;= 2), the rest are empty. Works on float life, so a fractional
	/// life such as 4.5 also counts as odd.
	/// </summary>
	public void SetHeartImages() {
		for (int i = 0; i < _hearts.Count; i++) {
			if (life / 2 - 1 >= i) {
				_hearts[i].sprite = fullHeart;
			}
			else {
				if (life % 2 != 0 && life / 2 >= i) {
					_hearts[i].sprite = halfHeart;
				}
				else {
					_hearts[i].sprite = emptyHeart;
				}
			}
		}
	}
}
