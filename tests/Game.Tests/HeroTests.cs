/*
 * Checks the hero under the default controls in a fresh arena: walking, rolling, the sword swing,
 * being hurt, the heart display and game over. Input goes through Host.Hold, Host.Release and
 * Play.Press, and time through Play.Steps and Play.Seconds. Results are read from the hero's
 * position, its Rigidbody2D velocity, the Graphics child, clips, hearts and the manager's UI.
 */
using UnityEngine;
using Xunit;

public class HeroTests
{
	readonly GameObject hero;
	readonly CharacterStats stats;

	public HeroTests()
	{
		Arena.Start(false);
		hero = Arena.Hero;
		stats = hero.GetComponent<CharacterStats>();
	}

	Transform Graphics => hero.transform.Find("Graphics");
	Vector3 At => hero.transform.position;

	[Fact]
	public void WalkEasesToMoveSpeedFacesTheWayAndAnimates()
	{
		Animator anim = Graphics.GetComponent<Animator>();
		Host.Hold(KeyCode.A);
		Play.Steps(1);
		// One step of A moves the hero only slightly left. Thirty more steps ease the velocity to
		// -6.5 and flip Graphics to face left.
		Assert.InRange(At.x, -0.12f, -0.01f);
		Play.Steps(30);
		Assert.Equal(-6.5f, hero.GetComponent<Rigidbody2D>().velocity.x, 2);
		Assert.True(Graphics.localScale.x < 0);
		Assert.Equal(1f, anim.GetFloat("speed"));

		Host.Release(KeyCode.A);
		Host.Hold(KeyCode.D);
		Host.Hold(KeyCode.W);
		Play.Steps(30);
		Assert.True(Graphics.localScale.x > 0);
		// Holding D with W gives a diagonal at the same speed: 6.5 × 0.7071 ≈ 4.60 on each axis.
		Assert.Equal(6.5f * 0.7071f, hero.GetComponent<Rigidbody2D>().velocity.x, 2);
		Assert.Equal(6.5f * 0.7071f, hero.GetComponent<Rigidbody2D>().velocity.y, 2);

		Host.Release(KeyCode.D);
		Host.Release(KeyCode.W);
		// One step after the keys are released, the animator's speed is back to 0.
		Play.Steps(1);
		Assert.Equal(0f, anim.GetFloat("speed"));
	}

	[Fact]
	public void RollGoesTheWayHeldDuringTheQueueWithDustAndSound()
	{
		// Space queues the roll. With W held for six steps no roll sound plays yet, and the roll
		// starts one step after W is released, going upward.
		Play.Press(KeyCode.Space);
		Host.Hold(KeyCode.W);
		Play.Steps(6);
		Assert.DoesNotContain("HeroRoll", Play.Clips(hero));
		Host.Release(KeyCode.W);
		Play.Steps(1);
		Assert.Contains("HeroRoll", Play.Clips(hero));
		Vector3 moved = Roll();
		// 14 units a second for 4/14 s, vertical × 0.8.
		Assert.InRange(moved.y, 3.0f, 3.4f);
		Assert.Equal(0f, moved.x, 3);
	}

	[Fact]
	public void RollWithNoKeysGoesTheWayTheHeroFaces()
	{
		Host.Hold(KeyCode.A);
		Play.Steps(2);
		Host.Release(KeyCode.A);
		Play.Steps(30);
		Play.Press(KeyCode.Space);
		Play.Steps(7);
		// Facing left after A, a roll with no keys moves about 14 × 4/14 = 4 units left, with no
		// 0.8 factor on x.
		Assert.InRange(Roll().x, -4.3f, -3.8f);
	}

	/// <summary>How far the hero goes while the dust is on.</summary>
	Vector3 Roll()
	{
		ParticleSystem dust = Graphics.Find("DustTrail").GetComponent<ParticleSystem>();
		// The dust must come on within 3 steps. The distance is then measured until the dust goes
		// off, at most 30 steps later.
		Play.StepUntil(() => dust.enableEmission, 3);
		Vector3 start = At;
		Play.StepUntil(() => !dust.enableEmission, 30);
		return At - start;
	}

	[Fact]
	public void SwordHitsEachEnemyUnderTheArcOncePerSwingAndStopsTheHero()
	{
		GameObject boss = Arena.Boss;
		boss.transform.position = new Vector3(1.5f, 0, 0);
		CharacterStats bossStats = boss.GetComponent<CharacterStats>();
		TrailRenderer trail = Play.Part<TrailRenderer>(GameObject.FindGameObjectWithTag("MeleeArc"), "Trail");
		CameraShake shake = Arena.Manager._camShake;

		// For 8 steps after the click the boss is unhurt and the trail is off. Four steps later
		// the trail and the HeroSword clip are on, with no shake yet.
		Play.Press(KeyCode.Mouse0);
		Play.Steps(8);
		Assert.Equal(8f, bossStats.life);
		Assert.False(trail.enabled);
		Play.Steps(4);
		Assert.True(trail.enabled);
		Assert.Contains("HeroSword", Play.Clips(hero));
		Assert.Equal(0f, shake.shake);
		// With D held during the swing, the hit takes 0.5 and shakes the camera by about 0.2. The
		// hero stays at x 0, and the boss takes no second hit in the same swing.
		Host.Hold(KeyCode.D);
		Play.Steps(8);
		Assert.Equal(7.5f, bossStats.life);
		Assert.InRange(shake.shake, 0.15f, 0.25f);
		Play.Steps(7);
		Assert.Equal(0f, At.x, 3);
		Assert.Equal(7.5f, bossStats.life);
		// When the trail goes off the swing is over and D moves the hero again. A second click
		// lands a second 0.5.
		Play.Steps(5);
		Assert.False(trail.enabled);
		Assert.True(At.x > 0.05f);

		Host.Release(KeyCode.D);
		Play.Press(KeyCode.Mouse0);
		Play.Seconds(0.4f);
		Assert.Equal(7f, bossStats.life);
	}

	[Fact]
	public void HurtFlashesShakesPainsAndShowsHearts()
	{
		SpriteRenderer sprite = Graphics.GetComponent<SpriteRenderer>();
		// A hit of 1 with shake 0.3 leaves life 7, shown as FFFH. The sprite blinks off, on at
		// 0.14 s, off again by 0.24 s and on by 0.64 s.
		stats.RecieveDamage(1, 0.3f, Vector3.zero);
		Assert.Equal(7f, stats.life);
		Assert.False(sprite.enabled);
		Assert.Equal(0.3f, Arena.Manager._camShake.shake);
		Assert.Equal(new[] { "HeroHurtSmall" }, Play.Clips(hero));
		Assert.Equal("FFFH", Play.Hearts());
		Play.Seconds(0.14f);
		Assert.True(sprite.enabled);
		Play.Seconds(0.1f);
		Assert.False(sprite.enabled);
		Play.Seconds(0.4f);
		Assert.True(sprite.enabled);
	}

	[Fact]
	public void HeartsAreTwoLifePointsEachWithHalvesForOddAndFractionalLife()
	{
		// Life 8 - 2 = 6 reads FFFE, 5 reads FFHE, 4.5 still reads FFHE and 1 reads HEEE. Any
		// remainder under 2 in the last heart shows as H.
		stats.RecieveDamage(2, 0, Vector3.zero);
		Assert.Equal("FFFE", Play.Hearts());
		stats.RecieveDamage(1, 0, Vector3.zero);
		Assert.Equal("FFHE", Play.Hearts());
		stats.RecieveDamage(0.5f, 0, Vector3.zero);
		Assert.Equal("FFHE", Play.Hearts());
		stats.RecieveDamage(3.5f, 0, Vector3.zero);
		Assert.Equal("HEEE", Play.Hearts());
	}

	[Fact]
	public void HitsAboveOnePlayTheBigPainSound()
	{
		// 1.5 is above one, so the clip is HeroHurtBig, where a hit of 1 plays HeroHurtSmall.
		stats.RecieveDamage(1.5f, 0, Vector3.zero);
		Assert.Equal(new[] { "HeroHurtBig" }, Play.Clips(hero));
	}

	[Fact]
	public void GameOverFadesTheEndInHidesTheOthersAndStopsTheHero()
	{
		GameManager manager = Arena.Manager;
		// 8 damage empties life. The end background comes on nearly transparent and gains over 0.4
		// alpha in 0.6 s, while the win background stays off with red at 1.
		stats.RecieveDamage(8, 0, Vector3.zero);
		Assert.True(manager.endGameBackground.gameObject.activeSelf);
		float alpha = manager.endGameBackground.color.a;
		Assert.InRange(alpha, 0f, 0.05f);
		Play.Seconds(0.6f);
		Assert.True(manager.endGameBackground.color.a > alpha + 0.4f);
		Assert.False(manager.winGameBackground.gameObject.activeSelf);
		Assert.Equal(1f, manager.winGameBackground.color.r);
		// The boss and every listed archer are switched off, but the hero stays active.
		Assert.False(Arena.Boss.activeSelf);
		Assert.All(manager.charactersToUnpause, a => Assert.False(a.gameObject.activeSelf));
		Assert.True(hero.activeSelf);
		// Graphics turned 90°: the dust trail at its feet now lies to its right.
		Vector3 feet = Graphics.Find("DustTrail").position;
		Assert.Equal(0.5f, feet.x, 3);
		Assert.Equal(0f, feet.y, 3);
		Assert.Contains("HeroDead", Play.Clips(hero));
		// With the Graphics animator off, holding D for 0.4 s leaves x at 0. The restart panel
		// appears between 0.4 and 1.3 s after death.
		Assert.False(Graphics.GetComponent<Animator>().enabled);
		Host.Hold(KeyCode.D);
		Play.Seconds(0.4f);
		Assert.Equal(0f, At.x, 3);
		Assert.False(manager._restartPanel.activeSelf);
		Play.Seconds(0.9f);
		Assert.True(manager._restartPanel.activeSelf);
	}

	[Fact]
	public void GameOverHappensOnlyOnce()
	{
		// A second hit after death adds no second HeroDead.
		stats.RecieveDamage(8, 0, Vector3.zero);
		stats.RecieveDamage(1, 0, Vector3.zero);
		Assert.Single(Play.Clips(hero), "HeroDead");
	}

	[Fact]
	public void HeroKilledMidSwingNeitherSwingsNorWalksAgain()
	{
		// The hero is killed 13 steps into a swing. Afterwards neither D nor a new click moves it
		// or plays another HeroSword.
		Play.Press(KeyCode.Mouse0);
		Play.Steps(13);
		stats.RecieveDamage(8, 0, Vector3.zero);
		Play.Seconds(0.5f);
		Host.Hold(KeyCode.D);
		Play.Press(KeyCode.Mouse0);
		Play.Seconds(0.5f);
		Assert.Equal(0f, At.x, 3);
		Assert.Single(Play.Clips(hero), "HeroSword");
		Assert.False(Graphics.GetComponent<Animator>().enabled);
	}
}
