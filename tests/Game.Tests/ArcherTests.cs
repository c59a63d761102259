/*
 * Exercises the archer and its arrows in a fresh arena for each test: the archer's hurt flash and
 * death, its shot at a hero standing in line with it, its walk when a wall lies toward the hero,
 * and an arrow's flight, hit and lifetime. The constructor leaves only the first archer of the
 * manager's list active, so one archer takes part. Tests move the hero and that archer, clear
 * bossFightPaused and step the game with Play.
 */
using UnityEngine;
using Xunit;

public class ArcherTests
{
	readonly GameObject hero;
	archerMove archer;

	public ArcherTests()
	{
		// xUnit builds a new instance for each test, so every test starts from its own arena and
		// its own references.
		Arena.Start(false);
		hero = Arena.Hero;
		archer = Arena.Manager.charactersToUnpause[0];
		Arena.Manager.charactersToUnpause[1].gameObject.SetActive(false);
	}

	CharacterStats HeroStats => hero.GetComponent<CharacterStats>();

	[Fact]
	public void HurtFlashesAndDeathStopsTheArcherOnTheShadowLayer()
	{
		CharacterStats stats = archer.GetComponent<CharacterStats>();
		SpriteRenderer sprite = Play.Part<SpriteRenderer>(archer.gameObject, "Graphics");
		Rigidbody2D body = archer.GetComponent<Rigidbody2D>();
		// Two hits of 1 are expected to kill the archer. The first only blanks the sprite, which
		// is back by 0.6 s.
		stats.RecieveDamage(1, 0, Vector3.zero);
		Assert.False(sprite.enabled);
		Play.Seconds(0.6f);
		Assert.True(sprite.enabled);
		Assert.False(archer.isDead);

		// Setting a nonzero velocity before the killing hit shows that death zeroes the velocity.
		body.velocity = new Vector2(1, 1);
		stats.RecieveDamage(1, 0, Vector3.zero);
		Assert.True(archer.isDead);
		Assert.Equal(new[] { "ArcherDead" }, Play.Clips(archer.gameObject));
		Assert.Equal(0f, body.velocity.x);
		Assert.False(archer.GetComponent<BoxCollider2D>().enabled);
		Assert.Equal("Shadow", sprite.sortingLayerName);
		Vector3 at = archer.transform.position;
		// The hero is moved 20 units away and the archer is unpaused, yet the dead archer must
		// stay where it fell for a whole second.
		hero.transform.position = new Vector3(20, 0, 0);
		archer.bossFightPaused = false;
		Play.Seconds(1);
		Assert.Equal(at, archer.transform.position);
	}

	[Fact]
	public void ALevelArcherShootsAnArrowStraightAtTheHero()
	{
		// Hero and archer share y 20, 9 units apart, and after one step the archer is already
		// attacking.
		hero.transform.position = new Vector3(5, 20, 0);
		archer.transform.position = new Vector3(14, 20, 0);
		archer.bossFightPaused = false;
		Play.Steps(1);
		Assert.True(Play.Part<Animator>(archer.gameObject, "Graphics").GetBool("attack"));
		// The arrow must appear between 0.62 and 0.68 s into the attack, spawned more than half a
		// unit toward the hero.
		Play.Seconds(0.62f);
		Assert.Null(GameObject.Find("arrow(Clone)"));
		Play.Seconds(0.06f);
		GameObject arrow = GameObject.Find("arrow(Clone)");
		Assert.NotNull(arrow);
		Assert.Contains("ArcherShoot", Play.Clips(archer.gameObject));
		Vector3 spawn = arrow.transform.position;
		Assert.True(spawn.x < archer.transform.position.x - 0.5f);

		// The hit must come within 60 steps and takes exactly 1 of the hero's 8 life.
		Assert.True(Play.StepUntil(() => HeroStats.life < 8, 60));
		Assert.Equal(7f, HeroStats.life);
		Play.Steps(1);
		// Object's == treats a destroyed object as null, so this holds once the arrow is gone,
		// even though the reference remains.
		Assert.True(arrow == null);
	}

	[Fact]
	public void AWallWithinSixUnitsTowardTheHeroSendsTheArcherTwelveUnitsFurtherForTheWindow()
	{
		// The hero past the gate closes it (its face at x 9.75) and frees the archers; the archer
		// stands 2 above the hero, so it walks without shooting.
		hero.transform.position = new Vector3(13, 0, 0);
		Play.Steps(1);
		archer.transform.position = new Vector3(6, 2, 0);
		Play.Steps(1);
		Assert.True(archer.maintainDirection);
		// One 0.072 step toward x 13 - 6 - 12 = -5, on this step and the next.
		Assert.Equal(5.929f, archer.transform.position.x, 3);
		Play.Steps(1);
		Assert.Equal(5.858f, archer.transform.position.x, 3);

		// After the 3 s window, 6.75 units from the gate is out of the probe's reach.
		Play.Seconds(3);
		Assert.False(archer.maintainDirection);
		// Once the window is over, an archer placed at x 3 heads right toward the hero again,
		// going from 3 to 3.064 in one step.
		archer.transform.position = new Vector3(3, 2, 0);
		Play.Steps(1);
		Assert.False(archer.maintainDirection);
		Assert.Equal(3.064f, archer.transform.position.x, 3);
	}

	[Fact]
	public void AProjectileFliesToItsTargetAndHurtsWhomItWasPassedOnContact()
	{
		// The arrow is made straight from the resource, 10 units left of its target on y 5. One
		// step moves it 0.24.
		GameObject arrow = (GameObject)Object.Instantiate(Resources.Load("arrow"), new Vector3(0, 5, 0), Quaternion.Euler(Vector3.zero));
		ProjectileShot shot = arrow.GetComponent<ProjectileShot>();
		shot.targetPoint = new Vector3(10, 5, 0);
		shot.PassCharacter(hero);
		Play.Steps(1);
		Assert.Equal(0.24f, arrow.transform.position.x, 3);
		// The hero at (3, 5.2) stands in the arrow's path. Within 20 steps contact costs 1 life
		// and destroys the arrow.
		hero.transform.position = new Vector3(3, 5.2f, 0);
		Assert.True(Play.StepUntil(() => !arrow, 20));
		Assert.Equal(7f, HeroStats.life);
	}

	[Fact]
	public void AProjectileThatTouchesNothingVanishesAfterItsLifetime()
	{
		// Nothing lies along y 30, so the arrow's end comes only from its lifetime, which runs out
		// between 3.98 and 4.02 s.
		GameObject arrow = (GameObject)Object.Instantiate(Resources.Load("arrow"), new Vector3(0, 30, 0), Quaternion.Euler(Vector3.zero));
		arrow.GetComponent<ProjectileShot>().targetPoint = new Vector3(100, 30, 0);
		Play.Seconds(3.98f);
		Assert.True(arrow);
		Play.Seconds(0.04f);
		Assert.False(arrow);
		Assert.Equal(8f, HeroStats.life);
	}
}
