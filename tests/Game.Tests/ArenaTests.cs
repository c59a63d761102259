/*
 * Checks arena-wide behaviour on a fresh arena. It covers fire that burns only characters whose
 * Base is above its own, camera shake, the wheel's zoom limits, sprite sorting by base height,
 * restart after or before the checkpoint, and the canDealDamage flags of trigger areas. Each test
 * places the hero, steps with Play or feeds input through Host, then reads life, camera values,
 * sorting orders or flags.
 */
using UnityEngine;
using Xunit;

public class ArenaTests
{
	readonly GameObject hero;

	public ArenaTests()
	{
		Arena.Start(false);
		hero = Arena.Hero;
	}

	float Life => hero.GetComponent<CharacterStats>().life;

	[Fact]
	public void FireBurnsACharacterBehindItAtOnceThenEvery1_2SecondsUntilItLeaves()
	{
		// The fire's Base is at y -3.5; the hero's Base is 0.5 below the hero.
		hero.transform.position = new Vector3(4, -2.5f, 0);
		// The hero's Base sits at -2.5 - 0.5 = -3.0, above the fire's -3.5, so it burns. Life
		// falls from 8 to 7 within two steps, and the next burn lands between 1.1 and 1.24 s
		// later.
		Play.Steps(2);
		Assert.Equal(7f, Life);
		Play.Seconds(1.1f);
		Assert.Equal(7f, Life);
		Play.Seconds(0.14f);
		Assert.Equal(6f, Life);
		// With the hero back at the origin, 2.5 s pass with no further burn.
		hero.transform.position = Vector3.zero;
		Play.Seconds(2.5f);
		Assert.Equal(6f, Life);
	}

	[Fact]
	public void FireSparesACharacterInFrontOfIt()
	{
		// The Base at -3.6 - 0.5 = -4.1 lies below the fire's -3.5, in front of it, so 2.5 s pass
		// without harm.
		hero.transform.position = new Vector3(4, -3.6f, 0);
		Play.Seconds(2.5f);
		Assert.Equal(8f, Life);
	}

	[Fact]
	public void CameraShakeJittersWithinItsAmountAndComesBackToRest()
	{
		Transform camera = Camera.main.transform;
		Vector3 rest = camera.localPosition;
		// After one step the offset is nonzero but within 0.7, and the shake amount has fallen
		// from 0.1 to 0.08. Five more steps bring the camera exactly back to rest.
		Arena.Manager.ShakeCamera(0.1f);
		Play.Steps(1);
		float off = Vector3.Distance(camera.localPosition, rest);
		Assert.InRange(off, 0.0001f, 0.7f);
		Assert.Equal(0.08f, Arena.Manager._camShake.shake, 3);
		Play.Steps(5);
		Assert.Equal(rest, camera.localPosition);
	}

	[Fact]
	public void TheWheelZoomsWithin4And40()
	{
		// A wheel of -2.5 gives an orthographic size of 7.5. A wheel of +10 pins the size at the
		// minimum of 4, and -100 pins it at the maximum of 40.
		Host.SetWheel(-2.5f);
		Play.Steps(2);
		Assert.Equal(7.5f, Camera.main.orthographicSize);
		Host.SetWheel(10);
		Play.Steps(1);
		Assert.Equal(4f, Camera.main.orthographicSize);
		Host.SetWheel(-100);
		Play.Steps(1);
		Assert.Equal(40f, Camera.main.orthographicSize);
	}

	[Fact]
	public void SpritesSortByTheirBaseHeightAndTheShadowStaysBehind()
	{
		SpriteRenderer heroSprite = Play.Part<SpriteRenderer>(hero, "Graphics");
		SpriteRenderer shadow = Play.Part<SpriteRenderer>(hero, "Graphics/Shadow");
		// The orders fit -100 times the Base height. A Base at -0.5 gives 50, and with the hero at
		// y 2 the Base at 1.5 gives -150. The shadow stays one lower each time.
		Play.Seconds(0.34f);
		Assert.Equal(50, heroSprite.sortingOrder);
		Assert.Equal(80, Play.Part<SpriteRenderer>(Arena.Boss, "Graphics").sortingOrder);
		Assert.Equal(49, shadow.sortingOrder);
		hero.transform.position = new Vector3(0, 2, 0);
		Play.Seconds(0.34f);
		Assert.Equal(-150, heroSprite.sortingOrder);
		Assert.Equal(-151, shadow.sortingOrder);
	}

	[Fact]
	public void RestartAfterTheCheckpointStartsTheHeroThereWithTheArchersFree()
	{
		CheckPoint checkPoint = Arena.Manager._checkPoint;
		// x 13 is past the checkpoint, and one step lets that register before the restart.
		hero.transform.position = new Vector3(13, 0, 0);
		Play.Steps(1);
		Arena.Manager.RestartScene();
		// The old hero is destroyed while the checkpoint survives as the same instance. Arena.Hero
		// now gives the new hero, standing on the checkpoint.
		Assert.False(hero);
		Assert.True(checkPoint);
		Assert.Same(checkPoint, Arena.Manager._checkPoint);
		Assert.Equal(checkPoint.transform.position, Arena.Hero.transform.position);
		Assert.All(Arena.Manager.charactersToUnpause, a => Assert.False(a.bossFightPaused));
	}

	[Fact]
	public void RestartBeforeTheCheckpointStartsTheHeroAtTheStartWithTheArchersWaiting()
	{
		// x 8 is short of the checkpoint, so the new hero starts at the origin and the archers
		// stay paused.
		hero.transform.position = new Vector3(8, 0, 0);
		Play.Steps(1);
		Arena.Manager.RestartScene();
		Assert.Equal(Vector3.zero, Arena.Hero.transform.position);
		Assert.All(Arena.Manager.charactersToUnpause, a => Assert.True(a.bossFightPaused));
	}

	[Fact]
	public void TriggerFlagsAreUpWhileSomethingOverlaps()
	{
		DamagePlayer attack = Play.Part<DamagePlayer>(Arena.Boss, "Graphics/Attack");
		// A trigger carrying DamageEnemy is placed at (0, 20), apart from everything else. After
		// one step neither flag is up.
		GameObject sting = Arena.Make("Sting", null, 0, 20);
		sting.AddComponent<BoxCollider2D>().isTrigger = true;
		DamageEnemy enemyFlag = sting.AddComponent<DamageEnemy>();
		Play.Steps(1);
		Assert.False(attack.canDealDamage);
		Assert.False(enemyFlag.canDealDamage);

		// At x 22.7 the hero overlaps the boss's Attack trigger. Moving the hero to the sting
		// lowers that flag and raises the sting's, and leaving the sting lowers its flag too.
		hero.transform.position = new Vector3(22.7f, 0, 0);
		Play.Steps(1);
		Assert.True(attack.canDealDamage);
		hero.transform.position = new Vector3(0, 20, 0);
		Play.Steps(1);
		Assert.False(attack.canDealDamage);
		Assert.True(enemyFlag.canDealDamage);
		hero.transform.position = Vector3.zero;
		Play.Steps(1);
		Assert.False(enemyFlag.canDealDamage);
	}
}
