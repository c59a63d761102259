/*
 * Drives an enemy archer each physics step: it turns to face the player, walks toward a spot six
 * units to the player's side, and fires an arrow when level with the player and the attack is
 * ready. Cooldowns re-arms the attack after attackTimer seconds, and delayed Invokes spawn the
 * arrow and end the attack state. If a background collider lies within six units toward the
 * player, the archer keeps that side for three seconds and sets its target twelve units further
 * out. While isDead or bossFightPaused is set, movement stops and only the dead animation flag is
 * updated.
 */
using UnityEngine;
using UnityEngine.UI;

public class archerMove : MonoBehaviour {

    private BoxCollider2D _box;
    public Animator _anim;

    private GameObject _graphics;
    private GameObject _player;
    private GameObject _playerBase;
    private GameObject _arrowSpawnPosition;
    private GameObject _base;

    public LayerMask groundCollision;

    private AudioSource _audio;
    public AudioClip shootSound;
    public AudioClip archerDead;

    /// <summary>
    /// Flip toggles this together with the mirroring of the Graphics child, so the two stay in
    /// step.
    /// </summary>
    private bool facingRight = false;
    /// <summary>
    /// True when a shot may start; cleared on firing and set again by Cooldowns.
    /// </summary>
    private bool attackTimerBool = true;
    public bool bossFightPaused = false;
    public bool isDead = false;
    public bool playerInRange = false;
    public float attackTimer = 3.5f;

    private float fAttackTimer;
    private bool attack = false;
    private bool isAttacking = false;

    public bool maintainDirection;
    private bool maintainDirectionToLeft;

    private float shotDelaySpawn = 0.67f;
    private float animationTimer = 0.65f;

    public float speed = 4.0f;

    public void Die() {
        // Guards the death sound so repeated calls play it only once.
        if (!isDead) {
            _audio.volume = 1;
            _audio.pitch = Random.Range(0.98f, 1.2f);
            _audio.PlayOneShot(archerDead);

            isDead = true;
        }
    }

    private void ShootSound() {
        _audio.volume = 0.13f;
        _audio.pitch = Random.Range(0.98f, 1.2f);
        _audio.PlayOneShot(shootSound);
    }
    private void Awake() {
        _audio = GetComponent<AudioSource>();
        groundCollision = (1 << LayerMask.NameToLayer("BackgroundCollider")); // raycast will only hit background colliders

        _box = transform.GetComponent<BoxCollider2D>();
        _graphics = transform.FindChild("Graphics").gameObject;
        _player = GameObject.FindGameObjectWithTag("Player");
        _playerBase = _player.transform.Find("Base").gameObject;
        _arrowSpawnPosition = _graphics.transform.Find("ArrowSpawn").gameObject;
        _anim = _graphics.transform.GetComponent<Animator>();

        _base = transform.Find("Base").gameObject;
    }
    private void DisableMaintainDirection() {
        maintainDirection = false;
    }
    private void FixedUpdate() {
        if (!isDead && !bossFightPaused) {
            Cooldowns();

            // Compares x only, so the archer faces the player whatever the height difference.
            if (transform.position.x < _player.transform.position.x && !facingRight) {
                Flip();
            }
            else if (transform.position.x > _player.transform.position.x && facingRight) {
                Flip();
            }

            if (!isAttacking) {
                Vector3 target = _player.transform.position;
                bool toLeft = target.x < _base.transform.position.x;
                // Example: player at x=10, Base at x=12 gives toLeft true and target x=16, six
                // units on the archer's side of the player.
                target.x += toLeft ? 6f : -6f;

                if (Physics2D.Raycast(_base.transform.position, toLeft ? Vector2.left : Vector2.right, 6, groundCollision) || maintainDirection) { // if there's a wall between us and the player, maintain a certain distance from the player
                    if (maintainDirection) {
                        // Uses the side recorded when holding began, so with the player still at
                        // x=10 the target becomes x=28.
                        target.x += maintainDirectionToLeft ? 12f : -12f;
                    }
                    else {
                        // This branch only runs when maintainDirection is false, so at most one
                        // DisableMaintainDirection call is pending from here.
                        maintainDirection = true;
                        maintainDirectionToLeft = toLeft;
                        target.x += toLeft ? 12f : -12f;

                        Invoke("DisableMaintainDirection", 3f); // disable maintain direction after 3 seconds
                    }
                }

                bool rangeHorizontal = Mathf.Abs(_base.transform.position.x - target.x) < 1.3f;
                // Movement stops only when close horizontally and the Base sits slightly below the
                // target.
                bool rangeVertical = (Mathf.Abs(_base.transform.position.y - target.y) < 0.45f && _base.transform.position.y < target.y);

                if (!rangeHorizontal || !rangeVertical) {
                    // With speed 4 this moves 0.072 units per physics step.
                    transform.position = Vector2.MoveTowards(transform.position, target, speed * 0.018f);
                }

                // Only vertical alignment within 0.6 is checked, so a shot can start from any
                // horizontal distance.
                if (Mathf.Abs(_base.transform.position.y - target.y) < 0.6f && attackTimerBool) {
                    attack = true;
                    isAttacking = true;
                    attackTimerBool = false;

                    Invoke("ShootBullet", shotDelaySpawn);
                    // The attack state ends at 0.65 s, just before the arrow spawns at 0.67 s, so
                    // movement resumes first.
                    Invoke("StopAttacking", animationTimer);
                }

            }

            // attack is reset right after, so the animator sees a one-step pulse.
            _anim.SetBool("attack", attack);
            attack = false;
        }
        else {
            // Also reached while bossFightPaused, when this writes false.
            _anim.SetBool("dead", isDead);
        }
    }

    private void StopAttacking() {
        isAttacking = false;
    }

    private void ShootBullet() {
        ShootSound();

        GameObject proj = (GameObject)Instantiate(Resources.Load("arrow"), _arrowSpawnPosition.transform.position, transform.rotation);

        Vector3 target = _playerBase.transform.position;
        // Aims 0.4 units above the player's Base.
        target.y += 0.4f;
        float angle = AngleLookAt(target, proj.transform.position);
        proj.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));

        // Direction scaled to length 100 and added to the spawn point, so the projectile's target
        // point lies 100 units out along the shot line.
        Vector2 shotLine = (target - proj.transform.position).normalized * 100.0f;

        ProjectileShot pscript = proj.GetComponent<ProjectileShot>();
        pscript.targetPoint = (Vector2)proj.transform.position + shotLine;

        pscript.PassCharacter(_player);
    }

    private void Cooldowns() {
        if (!attackTimerBool) {
            fAttackTimer += Time.deltaTime;

            // Time.deltaTime inside FixedUpdate is the fixed step, so with 3.5 the next shot is
            // allowed 3.5 s after firing.
            if (fAttackTimer >= attackTimer) {
                attackTimerBool = true;
                fAttackTimer = 0.0f;
            }
        }
    }
    private void Flip() {
        facingRight = !facingRight;
        Vector3 theScale = _graphics.transform.localScale;
        // Only the Graphics child is mirrored, so the collider and Base keep their positions.
        theScale.x *= -1;
        _graphics.transform.localScale = theScale;
    }

    public float AngleLookAt(Vector3 p1, Vector3 p2) {
        float xDiff = p2.y - p1.y;
        float yDiff = p2.x - p1.x;
        // Adding 180 turns the angle of p1 to p2 into the angle from p2 toward p1; p1=(1,0),
        // p2=(0,0) gives 360, pointing right.
        return Mathf.Atan2(xDiff, yDiff) * 180 / Mathf.PI + 180;
    }
    private void OnDrawGizmos() {
    }
}
